/*
 * Fades an Image in over lapsRef seconds, then fades it out over another lapsRef while the loading
 * text fades in, and then loads a scene. bPong marks the second phase, and laps counts down within
 * each phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    Image img;
    public Text txtLoading;
    public float lapsRef = 2f;
    public float laps;
    public bool bPong;
    // Start is called before the first frame update
    private void Start()
    {
        Screen.sleepTimeout = -1;   //SleepTimeout.NeverSleep;
        img = gameObject.GetComponent<Image>();
        img.color = new Color(1f, 1f, 1f, 0f);
        txtLoading.color = new Color(1f, 1f, 1f, 0f);
        bPong = false;
        laps = lapsRef;
    }

    // Update is called once per frame
    private void Update()
    {
        if (laps >= 0f)
            laps -= Time.deltaTime;
        else
        {
            // When laps drops below zero, the first phase restarts the timer for the second phase,
            // and the second phase requests the scene load.
            if (!bPong)
            {
                bPong = true;
                laps = lapsRef;
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("JMcFloyd_Menu_2.0");
            }
        }
        // Alpha is 1 - laps/lapsRef, so with lapsRef 2 and laps 0.5 the image is at 0.75.
        if (!bPong)
            img.color = new Color(1f, 1f, 1f, Mathf.Clamp01(1f - (laps/lapsRef)));
        else
        {
            img.color = new Color(1f, 1f, 1f, Mathf.Clamp01(laps / lapsRef));
            txtLoading.color = new Color(1f, 1f, 1f, Mathf.Clamp01(1f - (laps / lapsRef)));
        }
    }
}
