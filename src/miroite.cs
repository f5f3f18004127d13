/*
 * Makes a sparkle that grows and shrinks on a sine of time, with a random speed and phase.
 */
using UnityEngine;

public class miroite : MonoBehaviour
{
	float decal;
	float scale;
	float speed;
	public Transform tLowLeft;
	public Transform tUpRight;
	public float t;
	public float tlast;
	public float tdiff;

	void Start ()
	{
		scale = 2;
		speed = Random.Range (8f, 12f);
		tlast = tdiff = 1;

		gameObject.transform.localScale = Vector3.zero;
		decal = Random.Range (0, 1.0f);
	}

	void Update ()
	{
		t = (Mathf.Sin (decal + Time.time * speed) + 1) / 2;
		gameObject.transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one * scale, t);

		// tdiff holds the previous change of t. This fires when t turns from falling to rising,
		// near scale zero. There the sparkle takes a new scale, turns 30 to 50 degrees and jumps
		// to a random point between tLowLeft and tUpRight.
		if (Mathf.Sign (tdiff) < 0 && Mathf.Sign (tdiff) != Mathf.Sign (t - tlast))
		{
			scale = Random.Range (0.5f, 1.5f);
            gameObject.transform.Rotate(new Vector3(0,0, Random.Range (30f, 50f)));
            gameObject.transform.position = new Vector3(Random.Range (tLowLeft.position.x, tUpRight.position.x), Random.Range (tLowLeft.position.y, tUpRight.position.y), 1f);
        }
		tdiff = t - tlast;
		tlast = t;
	}


}
