/*
 * Bobs a UI Image by shifting its RectTransform pivot along an animation curve while cycling
 * through its sprites. OnEnable resets the sprite index and the curve baseline, then restarts
 * Buoy. Each frame Buoy advances the frame timer, swaps the sprite when the index changes, and
 * adds only the change in the curve value to the pivot. OnDisable removes the accumulated offset,
 * so repeated enables do not drift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuoyAnimation: MonoBehaviour
{
    public Sprite[] sprs;
    public float speedSprites;
    public float percentSpr;
    public int idSpr, oldSpr;

    Image img;
    RectTransform rectT;
    float percent;
    public AnimationCurve animBuoy;

    float oldEval;
    private void OnEnable()
    {
        // Baseline for the per-frame differences; the first frame also evaluates at 0, so it adds
        // nothing.
        oldEval = animBuoy.Evaluate(0f);
        idSpr = 0; percentSpr = 0f;
        img = this.gameObject.GetComponent<Image>();
        img.sprite = sprs[idSpr];
        rectT = this.gameObject.GetComponent<RectTransform>();
        StopAllCoroutines();
        StartCoroutine(Buoy());
    }

    private void OnDisable()
    {
        // Gives back the offset added since the enable, so the next enable starts from the same
        // pivot.
        rectT.pivot = new Vector2(rectT.pivot.x, rectT.pivot.y - (oldEval - animBuoy.Evaluate(0f)));
    }

    IEnumerator Buoy()
    {
        percent = 0f;
        do
        {
            percentSpr += Time.deltaTime *speedSprites;
            if (percentSpr >= 1f)
            {
                percentSpr--;
                idSpr++;
                if (idSpr >= sprs.Length) idSpr = 0;
            }
            if (oldSpr != idSpr)
            {
                img.sprite = sprs[idSpr];
            oldSpr = idSpr;
                }
            float newEval = animBuoy.Evaluate(percent);
            rectT.pivot = new Vector2(rectT.pivot.x, rectT.pivot.y + (newEval - oldEval));//adding diff only
            oldEval = newEval;

            // At half a cycle per second the curve runs its 0..1 range over two seconds, then
            // wraps.
            percent += Time.deltaTime *0.5f;
            if (percent > 1f) percent--;
            yield return null;

        } while (1 == 1);
    }
}
