using UnityEngine;
using UnityEngine.UI;

public class FadeInGame : MonoBehaviour
{
    Image img;
    public float lapsRef, laps;
    public bool bPong;
    // Start is called before the first frame update
    void Start()
    {
        img = gameObject.GetComponent<Image>();
        img.color = new Color(0f, 0f, 0f, 1f);
        bPong = true;
        // Zero means lapsRef was never set; it also avoids dividing by zero below.
        if (lapsRef == 0f)
            lapsRef = 1.4f;
        laps = lapsRef;
    }

    // Update is called once per frame
    void Update()
    {
        // laps is clamped to exactly 0 here, so the else branch is reached on the next frame.
        if (laps > 0f)
        {
            laps -= Time.deltaTime;
            if (laps < 0f)
                laps = 0f;
        }
        else
        {
            if (bPong)
            {
                // Deactivates the parent, so the overlay and its siblings stop updating together.
                gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
        if (!bPong)
            img.color = new Color(0f, 0f, 0f, Mathf.Clamp01(1f - (laps / lapsRef)));
        else
        {
            img.color = new Color(0f, 0f, 0f, Mathf.Clamp01(laps / lapsRef));
        }
    }
}
