/*
 * Applies AspectUtility's rescale and reposition once at start. With bSmallest set, X and Y both
 * take the smaller scale factor to keep proportions, and Z becomes 1.
 */
using UnityEngine;

public class rePositionUI : MonoBehaviour {
    public bool bSmallest;

    // Use this for initialization
    void Start()
    {
        Vector3 scale = AspectUtility.guiReScale(gameObject.transform.localScale);
        if (!bSmallest)
        {
            gameObject.transform.localScale = scale;
        }
        else
        {
            gameObject.transform.localScale = new Vector3(Mathf.Min(scale.x, scale.y), Mathf.Min(scale.x, scale.y), 1);
        }
        gameObject.transform.position = AspectUtility.guiRePosition(gameObject.transform.position);
    }
}
