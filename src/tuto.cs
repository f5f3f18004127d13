/*
 * A three-step touch tutorial: hold the right half of the screen, then the left half, then hold
 * with two fingers, and finally fade everything out. OnEnable starts the tutorial coroutine, which
 * sets image alphas and writes bPressing. Update reads bPressing and swaps the arrow and thumb
 * sprites to make them flicker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class tuto : MonoBehaviour
{
    public Image imgLine;
    public Image imgLeftThumb;
    public Sprite sprLeftThumb0;
    public Sprite sprLeftThumb1;
    public Image imgLeftArrow;
    public Sprite sprLeftArrow0;
    public Sprite sprLeftArrow1;
    public Image imgRightThumb;
    public Sprite sprRightThumb0;
    public Sprite sprRightThumb1;
    public Image imgRightArrow;
    public Sprite sprRightArrow0;
    public Sprite sprRightArrow1;
    public Image img1StraightArrow;
    public Image img2StraightArrow;
    public Sprite sprStraightArrow0;
    public Sprite sprStraightArrow1;
    public AudioSource audioBlip;
    public float lapsFlickArrow;
    public float lapsFlickThumb;
    public bool bPressing = false;
    void OnEnable()
    {
        // Each enable starts a fresh run from step one; lapsFlickThumb is not reset and keeps its
        // previous value.
        StartCoroutine("tutorial");
        lapsFlickArrow = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Drains 10 per second, so the arrows swap every 0.1 s. The while loop adds back whole
        // units, so one long frame still toggles only once and keeps the phase; for example 1 -
        // 2.5 = -1.5 becomes 0.5.
        lapsFlickArrow -= Time.deltaTime * 10f;
        if(lapsFlickArrow <= 0){
            while(lapsFlickArrow <= 0){
                lapsFlickArrow ++;
            }
            // img1StraightArrow's current sprite sets the phase for all four arrows.
            if(img1StraightArrow.sprite == sprStraightArrow0){
                img1StraightArrow.sprite = sprStraightArrow1;
                img2StraightArrow.sprite = sprStraightArrow1;
                imgLeftArrow.sprite = sprLeftArrow1;
                imgRightArrow.sprite = sprRightArrow1;
            }else{
                img1StraightArrow.sprite = sprStraightArrow0;
                img2StraightArrow.sprite = sprStraightArrow0;
                imgLeftArrow.sprite = sprLeftArrow0;
                imgRightArrow.sprite = sprRightArrow0;
            }
        }
        // While input is held, the thumbs stay on sprite 0 and lapsFlickThumb is not drained, so
        // the flicker resumes where it stopped.
        if(bPressing){
            imgRightThumb.sprite = sprRightThumb0;
            imgLeftThumb.sprite = sprLeftThumb0;
        }else{
            // Drains 2 per second, so the thumbs swap every 0.5 s.
            lapsFlickThumb -= Time.deltaTime * 2f;
            if(lapsFlickThumb <= 0){
                while(lapsFlickThumb <= 0){
                    lapsFlickThumb ++;
                }
                if(imgRightThumb.sprite == sprRightThumb0){
                    imgRightThumb.sprite = sprRightThumb1;
                    imgLeftThumb.sprite = sprLeftThumb1;
                }else{
                    imgRightThumb.sprite = sprRightThumb0;
                    imgLeftThumb.sprite = sprLeftThumb0;
                }
            }
            
        }
    }
    /// <summary>
    /// Each step's timeInput starts at 0.5. It counts down while the right input is held and back
    /// up (capped at 0.5) while released, so a step needs 0.5 s of net hold. Holding 0.3 s and
    /// releasing 0.1 s leaves 0.3 s to go.
    /// </summary>
    IEnumerator tutorial(){
        float timeInput = 0.5f;
        float timeFade = 0;
        while(timeInput > 0){
            imgLine.color = new Color(imgLine.color.r,imgLine.color.g,imgLine.color.b,timeFade);
            // Re-zeroed every frame so these stay hidden during step one.
            imgLeftThumb.color = new Color(1,1,1,0);
            imgLeftArrow.color = new Color(1,1,1,0);
            img1StraightArrow.color = new Color(1,1,1,0);
            img2StraightArrow.color = new Color(1,1,1,0);
            imgRightThumb.color = new Color(imgRightThumb.color.r,imgRightThumb.color.g,imgRightThumb.color.b,timeFade);
            // timeFade rises 2 per second, so fades take 0.5 s.
            timeFade += 2 * Time.deltaTime;
            timeFade = Mathf.Clamp01(timeFade);
            float mousePressX = Input.mousePosition.x;
            // A press counts only strictly right of the screen's horizontal middle.
            if((Input.GetMouseButton(0) && mousePressX > (Screen.width * 0.5f))){
                bPressing = true;
                timeInput -= Time.deltaTime;
            }else{
                bPressing = false;
                timeInput += Time.deltaTime;
            }
            timeInput = Mathf.Clamp(timeInput, 0, 0.5f);
            // The red channel is timeInput*2, so it falls from 1 to 0 as the hold completes. At
            // timeInput 0.25 the red is 0.5.
            imgRightArrow.color = new Color(timeInput*2, imgRightArrow.color.g ,imgRightArrow.color.b ,timeFade);
            yield return null;
        }
        // A blip and a 0.25 s pause mark the end of each step.
        audioBlip.PlayScheduled(0);
        yield return new WaitForSeconds(0.25f);
        timeInput = 0.5f;
        timeFade = 0;
        while(timeInput > 0){
            imgLeftThumb.color = new Color(imgLeftThumb.color.r,imgLeftThumb.color.g,imgLeftThumb.color.b,timeFade);
            img1StraightArrow.color = new Color(1,1,1,0);
            img2StraightArrow.color = new Color(1,1,1,0);
            // The right thumb and arrow fade out as the left thumb fades in, over the same 0.5 s.
            imgRightThumb.color = new Color(imgRightThumb.color.r,imgRightThumb.color.g,imgRightThumb.color.b, 1 - timeFade);
            imgRightArrow.color = new Color(imgRightArrow.color.r, imgRightArrow.color.g, imgRightArrow.color.b, 1 - timeFade);
            timeFade += 2 * Time.deltaTime;
            timeFade = Mathf.Clamp01(timeFade);
            
            float mousePressX = Input.mousePosition.x;
            // A press counts only strictly left of the middle, so a press exactly at the middle
            // counts in neither step.
            if((Input.GetMouseButton(0) && mousePressX < (Screen.width * 0.5f))){
                bPressing = true;
                timeInput -= Time.deltaTime;
            }else{
                bPressing = false;
                timeInput += Time.deltaTime;
            }
           
            timeInput = Mathf.Clamp(timeInput, 0, 0.5f);
            imgLeftArrow.color = new Color(timeInput*2, imgLeftArrow.color.g,imgLeftArrow.color.b, timeFade);
            yield return null;
        }
        
        
        audioBlip.PlayScheduled(0);
        yield return new WaitForSeconds(0.25f);
        timeInput = 0.5f;
        timeFade = 0;
        while(timeInput > 0){
            imgLeftThumb.color = new Color(imgLeftThumb.color.r,imgLeftThumb.color.g,imgLeftThumb.color.b, timeFade);
            imgLeftArrow.color = new Color(imgLeftArrow.color.r,imgLeftArrow.color.g,imgLeftArrow.color.b, 1 - timeFade);
            imgRightThumb.color = new Color(imgRightThumb.color.r,imgRightThumb.color.g,imgRightThumb.color.b,timeFade);
            // The right arrow is forced invisible in this step.
            imgRightArrow.color = new Color(imgRightArrow.color.r,imgRightArrow.color.g,imgRightArrow.color.b, 0);
            timeFade += 2 * Time.deltaTime;
            timeFade = Mathf.Clamp01(timeFade);
            // In the editor this step accepts the mouse button held with either Shift key. On a
            // device it needs more than one touch, anywhere on screen.
            if(Application.isEditor){
                if(Input.GetMouseButton(0) &&(Input.GetKey(KeyCode.RightShift) ||Input.GetKey(KeyCode.LeftShift))){
                    bPressing = true;
                    timeInput -= Time.deltaTime;
                }else{
                    bPressing = false;
                    timeInput += Time.deltaTime;
                }
            }else{
                if(Input.touchCount > 1){
                    bPressing = true;
                    timeInput -= Time.deltaTime;
                }else{
                    bPressing = false;
                    timeInput += Time.deltaTime;
                }
            }
            
            timeInput = Mathf.Clamp(timeInput, 0, 0.5f);

            // Both straight arrows share the same red ramp as the hold progresses.
            img1StraightArrow.color = new Color(timeInput*2, img1StraightArrow.color.g,img1StraightArrow.color.b, timeFade);
            img2StraightArrow.color = new Color(timeInput*2, img2StraightArrow.color.g,img2StraightArrow.color.b, timeFade);
            yield return null;
        }
        
        audioBlip.PlayScheduled(0);
        yield return new WaitForSeconds(0.25f);

        // The final fade covers the line, the left thumb, the straight arrows and the right thumb;
        // the left and right arrows are not faded here.
        timeFade = 0;
        while(timeFade < 1){
            imgLine.color = new Color(imgLine.color.r,imgLine.color.g,imgLine.color.b,1 - timeFade);
            imgLeftThumb.color = new Color(imgLeftThumb.color.r,imgLeftThumb.color.g,imgLeftThumb.color.b,1 - timeFade);
            img1StraightArrow.color = new Color(img1StraightArrow.color.r,img1StraightArrow.color.g,img1StraightArrow.color.b, 1 - timeFade);
            img2StraightArrow.color = new Color(img2StraightArrow.color.r,img2StraightArrow.color.g,img2StraightArrow.color.b, 1 - timeFade);
            
            imgRightThumb.color = new Color(imgRightThumb.color.r,imgRightThumb.color.g,imgRightThumb.color.b,1 - timeFade);
            timeFade += 2 * Time.deltaTime;
            timeFade = Mathf.Clamp01(timeFade);
            yield return null;
        }
        // Setting white with zero alpha hides every image. It also clears the red values left by
        // the ramps, and any alpha the last loop pass left above zero.
        imgLine.color = new Color(1,1,1,0);
        imgLeftThumb.color = new Color(1,1,1,0);
        imgLeftArrow.color = new Color(1,1,1,0);
        img1StraightArrow.color = new Color(1,1,1,0);
        img2StraightArrow.color = new Color(1,1,1,0);
        imgRightThumb.color = new Color(1,1,1,0);
        imgRightArrow.color = new Color(1,1,1,0);
    }
}
