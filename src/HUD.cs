/*
 * Animates an in-game panel. Show, Hide and BtPlay only set targets and reset progress, and Update
 * advances them with unscaled time, so Time.timeScale does not affect them. percentY drives a
 * slide along one of two curves, two alpha percentages move toward their targets at the same
 * speed, and a frame image steps through idle or hit sprites every 0.2 seconds. When a slide ends,
 * engine._bShown records whether the panel was being shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public float percentY;
    public float speed;
    public bool bShow;
    public bool bPlay;
    public float percentAlphaAll;
    public float percentAlphaTargetAll;

    public float percentAlphaBKGquit;
    public float percentAlphaTargetBKGquit;
    public float percentAlphaFrag;
    public float percentAlphaTargeFrag;

    private AnimationCurve animFadepercentIn = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
    /// <summary>
    /// The show curve starts 2560 units up, overshoots to -100 at 90% and settles at 0. The hide
    /// curve mirrors it, dipping to -100 before leaving for 2560.
    /// </summary>
    private AnimationCurve animSlideShow = new AnimationCurve(new Keyframe(0f, 2560f), new Keyframe(0.9f, -100f), new Keyframe(1f, 0f));
    private AnimationCurve animSlideHide = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, -100f), new Keyframe(1f, 2560f));

    public CanvasGroup canvasGrHUDinGame, canvasGrFadeAll, canvasGrFadeBKGquit;
    CanvasGroup canvasGrFadeBKGquit2Frag;
    public Image imgFrag;
    int idFrag;
    public Sprite[] sprsFragIdle, sprsFragHit;
    public bool bFragVisible;
    bool bFragHit;
    float laps;
    public float speedAnimFrag;

    void OnEnable()
    {
        // Starts parked at the hidden end, 2560, with percentY at 1, so no slide runs until Show
        // or Hide.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, animSlideHide.Evaluate(1f), 0f);

        percentY = 1f;
        bShow = false;
        bPlay = false;
        // 0.0001 differs from the 0 target, so the first Update runs both fade blocks once and
        // writes alpha 0 to the overlay groups.
        percentAlphaAll = percentAlphaBKGquit = 0.0001f;
        percentAlphaTargetAll = percentAlphaTargetBKGquit = 0f;

        percentAlphaAll = percentAlphaBKGquit = 0.0001f;
        percentAlphaTargetAll = percentAlphaTargetBKGquit = 0f;

        bFragHit = bFragVisible = false;
        idFrag = 0;
        if (speedAnimFrag == 0f)
            speedAnimFrag = 1f;

        imgFrag.enabled = false;
        // The quit fade block in Update writes this group's alpha, so imgFrag's object needs a
        // CanvasGroup.
        canvasGrFadeBKGquit2Frag = imgFrag.gameObject.GetComponent<CanvasGroup>();
    }

    public void FragHit()
    {
        // Restarts the hit sequence at its first sprite. Update only advances it while
        // bFragVisible is true.
        bFragHit = true;
        idFrag = 0;
        laps = 0.2f;
        imgFrag.enabled = true;
        imgFrag.sprite = sprsFragHit[idFrag];
    }

    // Update is called once per frame
    void Update()
    {
        if (bFragVisible)
        {
            laps -= Time.unscaledDeltaTime;
            // Adding 0.2 instead of resetting keeps the cadence when a frame overshoots, but a
            // long hitch still advances just one sprite.
            if (laps <= 0f)
            {
                laps += 0.2f;
                idFrag++;
            }
            if (bFragHit)
            {
                // Hit sprites stop on the last frame, while idle sprites loop back to 0.
                if (idFrag > sprsFragHit.Length - 1)
                    idFrag = sprsFragHit.Length - 1;
                imgFrag.sprite = sprsFragHit[idFrag];
            }
            else
            {
                if (idFrag >= sprsFragIdle.Length)
                    idFrag = 0;
                imgFrag.sprite = sprsFragIdle[idFrag];
            }
        }

        if (percentY < 1f)
        {
            // At speed 2, a slide takes half a second of unscaled time.
            percentY += Time.unscaledDeltaTime * speed;
            if (percentY >= 1f)
            {
                percentY = 1f;
                // Reached only on the frame the slide ends, so the flag is written once per Show
                // or Hide.
                if (bShow)
                    engine._bShown = true;
                else
                    engine._bShown = false;
            }
            if (bShow)
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, animSlideShow.Evaluate(percentY), 0f);
            else
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, animSlideHide.Evaluate(percentY), 0f);
        }

        // Each fade steps linearly by unscaledDeltaTime*speed and clamps at its target, so the
        // block goes idle once the value matches.
        if (percentAlphaAll != percentAlphaTargetAll)
        {
            if (percentAlphaAll < percentAlphaTargetAll)
            {
                percentAlphaAll += Time.unscaledDeltaTime * speed;
                if (percentAlphaAll >= percentAlphaTargetAll)
                {
                    percentAlphaAll = percentAlphaTargetAll;
                }
            }
            else
            {
                percentAlphaAll -= Time.unscaledDeltaTime * speed;
                if (percentAlphaAll <= percentAlphaTargetAll)
                {
                    percentAlphaAll = percentAlphaTargetAll;
                }
            }
            canvasGrFadeAll.alpha = animFadepercentIn.Evaluate(percentAlphaAll);
            // The in-game HUD takes the inverse of the overlay alpha only when the target is 0 or
            // 1. Show's target of 1 fades it out as the overlay appears.
            if (percentAlphaTargetAll == 0f || percentAlphaTargetAll == 1f)
                canvasGrHUDinGame.alpha = 1f - animFadepercentIn.Evaluate(percentAlphaAll);
        }

        if (percentAlphaBKGquit != percentAlphaTargetBKGquit)
        {
            if (percentAlphaBKGquit < percentAlphaTargetBKGquit)
            {
                percentAlphaBKGquit += Time.unscaledDeltaTime * speed;
                if (percentAlphaBKGquit >= percentAlphaTargetBKGquit)
                {
                    percentAlphaBKGquit = percentAlphaTargetBKGquit;
                }
            }
            else
            {
                percentAlphaBKGquit -= Time.unscaledDeltaTime * speed;
                if (percentAlphaBKGquit <= percentAlphaTargetBKGquit)
                {
                    percentAlphaBKGquit = percentAlphaTargetBKGquit;
                }
            }
            canvasGrFadeBKGquit.alpha = animFadepercentIn.Evaluate(percentAlphaBKGquit);
            // The frame's group is opaque only while the frame is visible and the quit background
            // targets full alpha. Any other target, including Show's 0.5, sets it to 0.
            if (bFragVisible && percentAlphaTargetBKGquit == 1f)
                canvasGrFadeBKGquit2Frag.alpha = 1f;
            else
                canvasGrFadeBKGquit2Frag.alpha = 0f;
        }
    }

    public void Show()
    {
        // Snaps to the show curve's start at 2560 and restarts both fades from 0, so each runs its
        // full length.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, animSlideShow.Evaluate(0f), 0f);
        percentY = 0f;
        bShow = true;
        bPlay = false;
        canvasGrFadeAll.gameObject.SetActive(true);
        percentAlphaTargetAll = 1f;
        percentAlphaAll = 0f;
        canvasGrFadeBKGquit.gameObject.SetActive(true);
        canvasGrFadeBKGquit2Frag.gameObject.SetActive(true);
        percentAlphaTargetBKGquit = 0.5f;
        percentAlphaBKGquit = 0f;
        bFragVisible = true;
        imgFrag.enabled = true;
    }

    public void Hide()
    {
        // Starts the hide curve from its on-screen end (0); percentY 0 runs the slide out.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, animSlideHide.Evaluate(0f), 0f);
        percentY = 0f;
        percentAlphaTargetAll = 0f;
        percentAlphaTargetBKGquit = 0f;
        bShow = false;
        bPlay = false;
    }

    /// <summary>
    /// Fades the overlays out without sliding the panel, leaving percentY and bShow untouched.
    /// </summary>
    public void BtPlay()
    {
        bPlay = true;
        percentAlphaTargetAll = 0f;
        percentAlphaTargetBKGquit = 0f;
    }
}
