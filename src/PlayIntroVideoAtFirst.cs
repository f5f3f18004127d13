/*
 * Keeps one intro object alive across scene loads. A duplicate calls e.dontPlayVideoButMusic and
 * destroys itself, and the static flag lets the video start once per run.
 */
using UnityEngine;

public class PlayIntroVideoAtFirst : MonoBehaviour {

	public static bool _bintrovideoplayed=false;
	public engineMenu e;

	void Awake ()
	{
		if (GameObject.FindGameObjectsWithTag("videointro").Length > 1) {
			e.dontPlayVideoButMusic();
			Destroy(this.gameObject);
		}
		DontDestroyOnLoad (base.gameObject);
		if (!_bintrovideoplayed) {
			_bintrovideoplayed = true;
			StartCoroutine (e.PlayVideoCoroutine ("FINAL04output.mp4"));
		}
	}
}
