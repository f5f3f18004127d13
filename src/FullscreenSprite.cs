/*
 * Scales a background sprite to the camera width and scrolls it vertically as the camera moves, so
 * layers of different heights travel different distances. RecalcBkg sets the scale and vertical
 * range from the main camera and its FollowCamera limits. LateUpdate then maps the camera height
 * linearly into that range.
 */
using UnityEngine;

public class FullscreenSprite : MonoBehaviour
{
    public enum eParamDistr { FAR, NEAR, CLOSE };
    public eParamDistr dist;
 
    private Camera cam;
    private FollowCamera fcam;
    double dSpriteSizeX;
    public double dCamSizeHeight, dCamSizeWidth, dPercent, dInvDenom, dPosYMin, dPosYMax, dRatioSpr;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        RecalcBkg();
    }
    public void RecalcBkg()
    {
        cam = Camera.main;
        fcam = cam.GetComponent<FollowCamera>();

        dSpriteSizeX = spriteRenderer.sprite.bounds.size.x;
        dCamSizeHeight = cam.orthographicSize * 2;
        double ratioSS = (double)Screen.width / Screen.height;
        // Screens narrower than 9:16 are treated as 9:16, so the width never drops below that
        // aspect.
        if (ratioSS < 9d / 16d)
            ratioSS = 9d / 16d;
        dCamSizeWidth = (cam.orthographicSize * 2) * ratioSS;
        switch (dist)
        {
            case eParamDistr.CLOSE:
                // Height scale is the width scale times texture height over a per-layer reference
                // of 768, 512 or 256. For example, a 768-pixel CLOSE texture gets equal x and y
                // scale.
                dRatioSpr = spriteRenderer.sprite.texture.height / 768d;
                transform.localScale = new Vector3((float)(dCamSizeWidth / dSpriteSizeX), (float)((dCamSizeWidth * dRatioSpr) / dSpriteSizeX), 1.0f);
                break;
            case eParamDistr.NEAR:
                dRatioSpr = spriteRenderer.sprite.texture.height / 512d;
                transform.localScale = new Vector3((float)(dCamSizeWidth / dSpriteSizeX), (float)((dCamSizeWidth * dRatioSpr) / dSpriteSizeX), 1.0f);
                break;
            case eParamDistr.FAR:
                dRatioSpr = spriteRenderer.sprite.texture.height / 256d;
                transform.localScale = new Vector3((float)(dCamSizeWidth / dSpriteSizeX), (float)((dCamSizeWidth*dRatioSpr) / dSpriteSizeX), 1.0f);
                break;
        }
        dPosYMin = spriteRenderer.bounds.max.y + fcam.minCamY - cam.orthographicSize;
        dPosYMax = spriteRenderer.bounds.min.y + fcam.maxCamY + cam.orthographicSize;
        dInvDenom = 1d / (fcam.maxCamY - fcam.minCamY);
    }

    public void LateUpdate()
    {
        // dPercent is 0 at minCamY and 1 at maxCamY. With limits 0 and 100 and the camera at 25,
        // the sprite sits a quarter of the way from dPosYMin to dPosYMax, and no clamping is
        // applied.
        dPercent = ((double)cam.transform.position.y - fcam.minCamY) * dInvDenom;
        transform.position = new Vector2(0f, (float)(dPosYMin + dPercent * (dPosYMax - dPosYMin)));

    }
}
