using UnityEngine;

/// <summary>
/// Sits on the main camera; Shake moves it around its place by up to amount, fading out over seconds.
/// </summary>
public class CameraShake : MonoBehaviour {
	static CameraShake instance;
	float amount;
	float duration;
	float lapsShake;
	Vector3 lastOffset;

	void Awake() {
		instance = this;
	}

	public static void Shake(float amount, float seconds) {
		if (!instance)
			return;
		instance.amount = amount;
		instance.duration = seconds;
		instance.lapsShake = seconds;
	}

	void LateUpdate() {
		transform.position -= lastOffset;
		lastOffset = Vector3.zero;
		if (lapsShake > 0f) {
			lapsShake -= Time.deltaTime;
			lastOffset = (Vector3)(Random.insideUnitCircle * amount * Mathf.Max(lapsShake, 0f) / duration);
			transform.position += lastOffset;
		}
	}
}
