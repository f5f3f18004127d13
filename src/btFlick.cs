/*
 * Drives a flickering, fading UI button on unscaled time, so it keeps animating while the time
 * scale is stopped. OnEnable replaces zero speeds with defaults, hides the Image and starts
 * alternate, plus pulse when bPulse is set. alternate swaps between two sprites on a fixed
 * interval. It fades the Image in or out according to bInteractable, switching the Button and the
 * raycast target along with it. While bTextStart is set, it also moves the Text alpha toward
 * percentAlphaTextTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class btFlick : MonoBehaviour
{

    public Sprite sprImg;
    public Sprite sprImgBis;
    bool bBis;


    Image img;
    public float percentAlpha;
    public bool bInteractable;
    public float percentAlphaTextTarget;
    public float percentAlphaText;
    public bool bTextStart;
    public Text textButton;
    public float speedAlpha;
    public float speedFlick;

    public bool bPulse;
    public float percentPulse;
    public float speedPulse;

    public bool bExceptPause;
    private void OnEnable()
    {
        bBis = false;
        // A zero left in the Inspector would freeze the fade, flicker or pulse, so zero falls back
        // to a default.
        if (speedAlpha == 0) speedAlpha = 2f;
        if (speedFlick == 0) speedFlick = 1f;
        if (speedPulse == 0) speedPulse = 2f;
        img = this.gameObject.GetComponent<Image>();
        StopAllCoroutines();
        // Without an Image nothing starts; the loop also needs a Button on the same object, which
        // it fetches without a null check.
        if (img != null)
        {
            percentAlpha = 0f;
            img.color = new Color(img.color.r, img.color.g,img.color.b, percentAlpha);
            StartCoroutine(alternate(0.1f));
            if (bPulse) StartCoroutine(pulse());
        }
    }

    IEnumerator pulse()
    {
        percentPulse = 0f;
        do
        {
            percentPulse += speedPulse * Time.unscaledDeltaTime;
            // Scale stays between 0.95 and 1; |sin| repeats every π, so at the default speed 2 one
            // beat lasts about 1.57 s.
            this.gameObject.transform.localScale = Vector3.one*0.95f + Vector3.one*0.05f *Mathf.Abs(Mathf.Sin(percentPulse));
            yield return null;

        } while (1 == 1);
    }

    IEnumerator alternate(float interval)
    {

        // Hides the Image for five real seconds, then makes it opaque, before the loop starts.
        if (bExceptPause)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
            yield return new WaitForSecondsRealtime(5f);
            img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
        }

        float refInterval = interval;
        do
        {
            
                // Countdown with carry-over: adding interval back keeps any time past zero, so at
                // speedFlick 1 and interval 0.1 the sprite swaps every 0.1 s on average.
                refInterval -= speedFlick * Time.unscaledDeltaTime;
                if (refInterval <= 0)
                {
                    bBis = !bBis;
                if (bBis) { img.sprite = sprImg; }
                else { img.sprite = sprImgBis;  }

                refInterval += interval;
                }
              

            if (bInteractable )
            {
                if (percentAlpha < 1f)
                {
                    percentAlpha += speedAlpha * Time.unscaledDeltaTime;
                    // The Button becomes clickable once the Image is a quarter visible (0.125 s at
                    // speedAlpha 2), but raycasts are enabled only at full alpha (0.5 s).
                    if (percentAlpha >= 0.25f)
                    {
                        if (!this.gameObject.GetComponent<Button>().interactable) this.gameObject.GetComponent<Button>().interactable = true;
                    }

                if (percentAlpha >= 1f) { percentAlpha = 1f; img.raycastTarget = true; }
                    img.color = new Color(img.color.r, img.color.g, img.color.b, percentAlpha);

                }

            }
            else
            {
                // Disabling happens at once, before the fade-out, so a button that is hiding
                // cannot be clicked.
                if (this.gameObject.GetComponent<Button>().IsInteractable())
                {
                    this.gameObject.GetComponent<Button>().interactable = false;
                    img.raycastTarget = false;
                }
                if (percentAlpha > 0f)
                {
                    percentAlpha -= speedAlpha * Time.unscaledDeltaTime;
                    if (percentAlpha <= 0f) percentAlpha = 0f;
                    img.color = new Color(img.color.r, img.color.g, img.color.b, percentAlpha);

                }
            }


            if (bTextStart)
            {

                // Steps toward the target from either side and clamps on arrival, so the alpha
                // stops exactly at the target.
                if (percentAlphaTextTarget != percentAlphaText)
                {
                    if (percentAlphaText > percentAlphaTextTarget)
                    {
                        percentAlphaText -= speedAlpha * Time.unscaledDeltaTime;
                        if (percentAlphaText <= percentAlphaTextTarget) percentAlphaText = percentAlphaTextTarget;
                        textButton.color = new Color(textButton.color.r, textButton.color.g, textButton.color.b, percentAlphaText);
                    }
                    else  if (percentAlphaText < percentAlphaTextTarget)
                    {
                        percentAlphaText += speedAlpha * Time.unscaledDeltaTime;
                            if (percentAlphaText >= percentAlphaTextTarget) percentAlphaText = percentAlphaTextTarget;
                        textButton.color = new Color(textButton.color.r, textButton.color.g, textButton.color.b, percentAlphaText);

                    }
                }
            }
           
        yield return null;
        } while (1 == 1);
    }
}
