using UnityEngine;

public class aspectCamera : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float targetRatio = 1080.0f / 2220.0f;       // portrait target ratio
 
        // determine the game window's current aspect ratio
        float windowaspect = (float)Screen.width / Screen.height/targetRatio;

        Camera cam = GetComponent<Camera>();
        Rect rect;

        // windowaspect is the screen ratio divided by the target, so below 1 the screen is
        // narrower and the bars go above and below.
        if (windowaspect < 1.0f) // window narrower than the target
        {
            // scale height
            // scaleheight = windowaspect / targetaspect
            rect = cam.rect;

            rect.width = 1.0f;
            rect.height = windowaspect;
            rect.x = 0;
            rect.y = (1.0f - windowaspect) / 2.0f;

            cam.rect = rect;
        }
        else 
        {
            // scale width
            // scalewidth = targetaspect / windowaspect
            float scalewidth = 1/windowaspect;
            rect = cam.rect;

            // Bars go left and right. On 1080x1920, windowaspect is about 1.156, so width is about
            // 0.865 and x about 0.068.
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            cam.rect = rect;
        }
    }
 
    // Update is called once per frame
    void Update()
    {
 
    }
}
