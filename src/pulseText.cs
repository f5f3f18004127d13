/*
 * On enable, makes the parent Button interactable and starts an endless pulse. Each second, the
 * text scales between 0.975 and 1.025 of its scale at enable. Its alpha fades between 0.2 and 1,
 * peaking at half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class pulseText : MonoBehaviour
{
	Text txtToPulse;
	AnimationCurve animPulse;
	AnimationCurve animAlpha;

	Vector3 oldScale;

	void OnEnable ()
	{
		gameObject.transform.parent.gameObject.GetComponent<Button> ().interactable = true;
		txtToPulse = gameObject.GetComponent<Text> ();
		animPulse = new AnimationCurve (new Keyframe (0, 0.975f), new Keyframe (0.5f, 1.025f), new Keyframe (1, 0.975f));
		animAlpha = new AnimationCurve (new Keyframe (0, 0.2f), new Keyframe (0.5f, 1f), new Keyframe (1, 0.2f));
		oldScale = gameObject.transform.localScale;
		StartCoroutine (Pulse ());
	}

	// The base scale comes back, so the next enable does not take a pulsed scale as its base.
	void OnDisable ()
	{
		gameObject.transform.localScale = oldScale;
	}

	IEnumerator Pulse ()
	{
		float percent = 0;

		while (true)
		{
			float curveValue = animPulse.Evaluate (percent);
			// Only x and y follow the curve, and z is fixed at 1.
			gameObject.transform.localScale = new Vector3 (curveValue * oldScale.x, curveValue * oldScale.y, 1.0f);

			curveValue = animAlpha.Evaluate (percent);
			// Only alpha changes, so the text keeps whatever colour it had.
			txtToPulse.color = new Color (txtToPulse.color.r, txtToPulse.color.g, txtToPulse.color.b, curveValue);

			percent += Time.deltaTime;
			// Subtracting 1 keeps the overshoot, so 1.01 becomes 0.01 and the cycle does not
			// drift.
			if (percent > 1)
			{
				percent--;
			}

			yield return null;
		}
	}
}
