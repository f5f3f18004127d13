/*
 * Loops a UI Image through sprs at speedSprites sprites per second of scaled time, restarting at
 * the first sprite each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImgAnim : MonoBehaviour {
	public Sprite[] sprs;
	float percent = 0;
	public float speedSprites = 4;
	public float percentSpr;
	public int idSpr;
	public int oldSpr;
	Image img;
	void OnEnable ()
	{
		idSpr = 0;
		percentSpr = 0;
		img = this.gameObject.GetComponent<Image>();
		img.sprite = sprs[idSpr];
		StopAllCoroutines ();
		StartCoroutine (Anim ());
	}
	IEnumerator Anim ()
	{
		percent =0;
		while (true)
		{
			percentSpr+=Time.deltaTime*speedSprites;
			// At most one sprite advances per update, and the fraction left over carries into the
			// next update.
			if (percentSpr>=1)
			{
				percentSpr--;
				idSpr++;
				if (idSpr>=sprs.Length)
				{
					idSpr=0;
				}
			}
			if (oldSpr != idSpr)
			{
                img.sprite = sprs[idSpr];
				oldSpr = idSpr;
			}
			percent+=Time.deltaTime*0.5f;
			if (percent>1)
			{
				percent--;
			}
			yield return null;
		}
	}
}
