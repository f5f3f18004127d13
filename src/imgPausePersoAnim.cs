/*
 * Animates the pause-screen Image with one of five sprite sets, chosen from the currentPERSO
 * preference. It uses unscaled time, so the animation keeps running while Time.timeScale is 0. A
 * value outside 1 to 5 leaves the Image's sprite unchanged.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class imgPausePersoAnim : MonoBehaviour {
    public Sprite[] sprs1;
    public Sprite[] sprs2;
    public Sprite[] sprs3;
    public Sprite[] sprs4;
    public Sprite[] sprs5;
    float percent = 0;
	public float speedSprites = 4;
	public float percentSpr;
	public int idSpr;
	public int oldSpr;
	Image img;
    public int idPerso = 0;
    void OnEnable ()
	{
        
        idSpr = 0;
		percentSpr = 0;
		img = this.gameObject.GetComponent<Image>();
        // Read on each enable, so a changed preference takes effect the next time the object is
        // shown.
        idPerso = PlayerPrefs.GetInt("currentPERSO");
        switch (idPerso)
        {
            case 1: img.sprite = sprs1[idSpr]; break;
            case 2: img.sprite = sprs2[idSpr]; break;
            case 3: img.sprite = sprs3[idSpr]; break;
            case 4: img.sprite = sprs4[idSpr]; break;
            case 5: img.sprite = sprs5[idSpr]; break;
        }
        
        StopAllCoroutines ();
		StartCoroutine (Anim ());
	}
	IEnumerator Anim ()
	{
		percent =0;
		while (true)
		{
			percentSpr+=Time.unscaledDeltaTime*speedSprites;
			// A long frame advances several sprites at once, e.g. speed 4 and a 0.6 s frame give
			// 2.4, which is two steps with 0.4 kept.
			while (percentSpr>=1)
			{
				percentSpr--;
				idSpr++;
				if (idSpr>=sprs1.Length)
				{
					idSpr=0;
				}
			}
			if (oldSpr != idSpr)
			{
                switch (idPerso)
                {
                    case 1: img.sprite = sprs1[idSpr]; break;
                    case 2: img.sprite = sprs2[idSpr]; break;
                    case 3: img.sprite = sprs3[idSpr]; break;
                    case 4: img.sprite = sprs4[idSpr]; break;
                    case 5: img.sprite = sprs5[idSpr]; break;
                } 
				
				oldSpr = idSpr;
			}
			percent+=Time.unscaledDeltaTime*0.5f;
			while (percent>1f)
			{
				percent--;
			}
			yield return null;
		}
	}
}
