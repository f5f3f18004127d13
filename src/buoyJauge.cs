/*
 * Makes a UI element float. It waits for a top anchor and sets its rest height halfway to the
 * previous buoy. Each frame it sways its pivot with a random-phase sine and eases its position
 * from the top anchor toward that rest height. The two static fields are shared by all instances;
 * while _moderationMovePercentY is positive, each buoy is first pulled toward _moderationMoveY by
 * that fraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class buoyJauge : MonoBehaviour
{
    public static float _moderationMoveY;
    public static float _moderationMovePercentY;

    public float positionYPercent;
    
    public RectTransform rectT, rectTTop;
    
	float percent;
    
    public AnimationCurve animBuoy;
    public float percentTopFluidInfluence;
    public Transform tTop;
    public float speedDetach;
    public float moderation;
    public Transform tPreviousBuoy;

    float some2PI;
    private void OnEnable()
    {
        
        rectT = this.gameObject.GetComponent<RectTransform>();
       
        percentTopFluidInfluence = 0.01f;
        speedDetach = Random.Range(1f, 1.2f);
        StopAllCoroutines();
        StartCoroutine(Buoy());
    }
 

    IEnumerator Buoy()
    {
        // Polls once per frame until tTop is set; nothing moves before then.
        while (rectTTop == null) { if (tTop != null) rectTTop = tTop.gameObject.GetComponent<RectTransform>(); yield return null; }

        percent = 0f;
        float sign = 1f;


        float restY = rectT.position.y;
        // The rest height is the midpoint between this object's start y and tPreviousBuoy, which
        // must be assigned.
        float halfGap = (tPreviousBuoy.position.y - restY) * 0.5f; restY += halfGap;

        some2PI = Random.Range(0f, Mathf.PI * 2f);


        do
        {
            // Decays from 0.01 toward 0; the next lerps use this value and 0.01 minus it, so the
            // pull shifts from the top anchor to restY.
            percentTopFluidInfluence = Mathf.Lerp(percentTopFluidInfluence, 0, Time.deltaTime * speedDetach);
            
            
            // Pivot x is overwritten with the sway each frame, while pivot y accumulates the small
            // sine minus the current top influence.
            rectT.pivot = new Vector2(moderation*Mathf.Sin(some2PI + (Mathf.PI * 2f) * percent), rectT.pivot.y + moderation*(0.01f* Mathf.Sin(some2PI + (Mathf.PI * 2f) * percent)- percentTopFluidInfluence));



            Vector3 v3Pos;


            v3Pos = rectT.position;
            positionYPercent = this.gameObject.transform.position.y / v3Pos.y;

            if (_moderationMovePercentY >0f)
            {
            v3Pos.y = Mathf.Lerp(v3Pos.y, _moderationMoveY, _moderationMovePercentY);

            v3Pos.y = Mathf.Lerp(v3Pos.y, rectTTop.position.y, percentTopFluidInfluence);
            v3Pos.y = Mathf.Lerp(v3Pos.y, restY, 0.01f - percentTopFluidInfluence);
            }
            else
            {
                v3Pos.y = Mathf.Lerp(v3Pos.y, rectTTop.position.y, percentTopFluidInfluence);
                v3Pos.y = Mathf.Lerp(v3Pos.y, restY, 0.01f - percentTopFluidInfluence);
            }
            rectT.position = new Vector2(v3Pos.x, v3Pos.y);

            percent += Time.deltaTime * 0.5f;
            if (percent > 1f) { percent--; sign *= -1f; }
            yield return null;

        } while (1 == 1);
    }

}
