/*
 * Each time the object is enabled, stretches a RectTransform's right anchor by the screen aspect
 * relative to 9:16.
 */
using UnityEngine;

public class expandWidth : MonoBehaviour
{
    public float Screenwidth;
    public float Screenheight;
    public float realRatio;
    public float idealRatio;
    public float ratioRatio;
    public bool bIngame; //not ingame = menu

    void OnEnable()
    {
        Screenwidth = Screen.width;
        Screenheight = Screen.height;
        realRatio = Screenwidth / Screenheight;
        idealRatio = 9f / 16f;
        // ratioRatio is 1 at 9:16. A 1080x2340 screen gives 0.4615/0.5625 ≈ 0.82, which pulls the
        // right anchor inward.
        ratioRatio = realRatio / idealRatio;
        if (!bIngame)
            gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(ratioRatio, 1f);
        else
        {
            gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
            gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(ratioRatio, 1);
            // In game, the width is then set to 1440 units relative to those anchors.
            gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1440);
        }
    }

}
