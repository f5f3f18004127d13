/*
 * Reads the Image component's material at start and writes animSpeed, defaulting to 1 when left at
 * zero, into its _Speed shader property.
 */
using UnityEngine;
using UnityEngine.UI;

public class defilSky : MonoBehaviour
{
    
    public Material mat_BCKG;
    public int _MyFloatIDScroll_BCKG;
    public float animSpeed;

    // Start is called before the first frame update
    void Start()
    {
        mat_BCKG = gameObject.GetComponent<Image>().material;
        if (animSpeed == 0)
          animSpeed = 1f;
 

        _MyFloatIDScroll_BCKG = Shader.PropertyToID("_Speed");
        mat_BCKG.SetFloat(_MyFloatIDScroll_BCKG, animSpeed);
    }
}
