/*
 * Persists across scenes and loads SF_SOUND and SF_MUSIC from PlayerPrefs into static flags. Each
 * flag is on only for a stored nonzero value, so a missing key means off.
 */
using UnityEngine;

public class simpleTestFirstTime : MonoBehaviour
{
	public bool bFirstTime;

	public static bool _bSoundOn;
	public static bool _bMusicOn;

	void Awake ()
	{
		DontDestroyOnLoad (transform.gameObject);
		bFirstTime = true;

		if (!PlayerPrefs.HasKey ("SF_SOUND") || PlayerPrefs.GetInt ("SF_SOUND") == 0)
		{
			_bSoundOn = false;
		}
		else
		{
			_bSoundOn = true;
		}

		if (!PlayerPrefs.HasKey ("SF_MUSIC") || PlayerPrefs.GetInt ("SF_MUSIC") == 0)
		{
			_bMusicOn = false;
		}
		else
		{
			_bMusicOn = true;
		}
	}

}
