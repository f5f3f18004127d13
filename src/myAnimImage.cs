/*
 * Loops an Image through sprs. percent counts down at speed per second, and each time it passes
 * zero the next sprite shows. At speed 2 each sprite lasts half a second, and speed is floored at
 * 0.1.
 */
using UnityEngine;
using UnityEngine.UI;
public class myAnimImage : MonoBehaviour {

	public Image img;
	public int idSpr;
	public Sprite[] sprs;
	public float speed;
	public float percent;
	// Use this for initialization
	void Start () {
		img = gameObject.GetComponent<Image> ();
		speed = Mathf.Max(speed, 0.1f);
		percent = 1;
		idSpr = 0;
		img.sprite = sprs[idSpr];
	}
	
	// Update is called once per frame
	void Update () {

		percent -= Time.deltaTime*speed;
		if (percent < 0)
		{
			percent ++;
			idSpr++;
			if (idSpr >= sprs.Length)
			{
				idSpr = 0;
			}
			img.sprite = sprs[idSpr];
		}
	}
}
