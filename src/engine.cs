/*
 * Runs one level from start to scene change. Start loads the ship and level profile files for the
 * system language, sets localized pause texts and starts a coroutine that eases the engine volume.
 * Update is a state machine on the static _GameState: InitLevel builds the level from the piskel
 * texture, one pixel per cell, then waitStart counts down, Playing runs the timer, objectives and
 * score, the pause states freeze time, and EndOfLevel leads to a wait that saves totals to
 * PlayerPrefs. Every write to the two mixer parameters is capped by the sound and music settings
 * from setSoundAndMusic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class engine : MonoBehaviour
{
	/// <summary>
	/// States read by Update. InitLevel runs once and moves to waitStart, then Playing. Playing
	/// goes either to Pause, then Pausing and UnPause, or through EndOfLevel to waitDebriefStart.
	/// waitDebriefStart ends in None, which falls to the default case and does nothing.
	/// </summary>
	public enum _GameSateFSM
	{
		None,
		InitLevel,
		waitStart,
		Pause,
		Pausing,
		UnPause,
		Playing,
		PlayerLoosingPh01,
		waitDebriefStart,
		HUDDebriefStartReadyToShow,
		HUDDebriefStartWaitUntilShown,
		DeBrief,
		HUDDebriefStartHide,
		waitEndFade
	}

	public enum _ObjectiveType
	{
		None,
		Human,
		GoldCoin,
		SilverCoin,
		NbMaxHits,
		NbMaxLandings,
		Animal
	}

	/// <summary>
	/// Ship choice read from PlayerPrefs "currentPERSO". Its int value indexes psc.ProfilShips
	/// directly, while prefabPlayer and audioSelectPerso are indexed with that value minus one.
	/// </summary>
	public enum _JanusPERSO
	{
		None,
		Janus,
		Jared,
		Jasper,
		James,
		Janyce,
		frag,
		proof
	}

	public Transform tTuto;

	public Human2.Animal2Type animalType;

	/// <summary>
	/// Points per event. ActualizeScore uses them for the running total, and InitLevel truncates
	/// each one to int when it sums the level's maximum score.
	/// </summary>
	public static float SCORE_HUMAN = 20f;

	public static float SCORE_ANIMAL = 50f;

	public static float SCORE_ZOMBIEONBOARD = -20f;

	public static float SCORE_ZOMBIESPROTCH = 5f;

	public static float SCORE_GOLDCOIN = 1f;

	public static float SCORE_NO_DAMAGE = 20f;

	public static float SCORE_NO_LANDING = 20f;

	public static float SCORE_ONE_SECOND = 10f;

	/// <summary>
	/// Rebuilt from scratch by ActualizeScore from the static Human2 and coin counters, so it never
	/// holds stale increments.
	/// </summary>
	public float scoreTotal;

	/// <summary>
	/// Remaining time in seconds, counting down during Playing. setupLevelFromProfile falls back to
	/// 22.22 when the profile gives zero or less.
	/// </summary>
	public float scoreTimeInSec;

	/// <summary>
	/// Value of scoreTimeInSec on the previous Playing frame. Its ceiling is compared with the
	/// current ceiling to detect the frame where a new whole second is reached.
	/// </summary>
	public float scoreTimeInSecOld;

	/// <summary>
	/// Copied from the level profile's Obj1_Value by setupLevelFromProfile, along with the next two
	/// thresholds.
	/// </summary>
	public float scoreMedal1;

	public float scoreMedal2;

	public float scoreMedal3;

	private Light lightLevel;

	public Transform tBkgFAR;

	private SpriteRenderer sprBkgFAR;

	private FullscreenSprite fullSSFAR;

	public Transform tBkgNEAR;

	private SpriteRenderer sprBkgNEAR;

	private FullscreenSprite fullSSNEAR;

	public Transform tBkgCLOSE;

	private SpriteRenderer sprBkgCLOSE;

	private FullscreenSprite fullSSCLOSE;

	private Texture2D piskel;

	/// <summary>
	/// Read from PlayerPrefs in Start. It indexes pc.Profils and suffixes every per-level
	/// PlayerPrefs key, such as "MAX" and "TOTAL_HUMAN".
	/// </summary>
	public int currentLevel;

	/// <summary>
	/// Per-level placement counters. InitLevel zeroes them and the piskel scan increments them, one
	/// per placed object of that kind.
	/// </summary>
	public int lvlNbGround;

	public Transform prefabGroundEnding1Up;

	public Transform prefabGroundEnding2Up;

	public Transform prefabGroundEnding3Up;

	public Transform prefabGroundEnding1UL;

	public Transform prefabGroundEnding1UR;

	public Transform prefabGroundEnding1DL;

	public Transform prefabGroundEnding1DR;

	public Transform prefabGroundFull1;

	public Transform prefabGroundFull2;

	public Transform prefabGroundFull3;

	public Transform prefabGroundMiddle1;

	public Transform prefabGroundMiddle2;

	public Transform prefabGroundMiddle3;

	public Transform prefabGroundLeft;

	public Transform prefabGroundRight;

	public Transform prefabCoinGold;

	public Transform prefabCoinSilver;

	public int lvlNbVaisseau;

	/// <summary>
	/// Indexed by _Personnality minus one, clamped into range, so each ship value selects its own
	/// prefab.
	/// </summary>
	public Transform [] prefabPlayer;

	public int lvlNbHomme;

	public Transform prefabHuman2;

	public int lvlNbAnimal;

	public Transform prefabAnimal2;

	public int lvlNbHommeZombie;

	public int lvlNbRock1;

	public Transform prefabRock1;

	public int lvlNbRock2;

	public Transform prefabRock2;

	public int lvlNbRock3;

	public Transform prefabRock3;

	public int lvlNbAnimPas;

	public int lvlNbCoinGold;

	public int lvlNbCoinSilver;

	public Transform prefabHookInLevel;

	private Transform tHookInLevel;

	public GameObject GOFadeIn;

	public GameObject fluid;

	public GameObject rawImg;

	public TextMeshPro textTime2;

	public int nbHC;

	public int nbAC;

	public float nbBestScore;

	public Text textDialog;

	/// <summary>
	/// Static, so the choice stays readable by other classes without a reference to this instance.
	/// </summary>
	public static _JanusPERSO _Personnality;

	/// <summary>
	/// Static state shared across the scene. It persists across scene loads until Start sets it
	/// back to InitLevel.
	/// </summary>
	public static _GameSateFSM _GameState;

	/// <summary>
	/// Copied from _GameState at the top of every Update, so the static value can be watched on the
	/// instance.
	/// </summary>
	public _GameSateFSM DebugGameState;

	/// <summary>
	/// Treated as a signal that the pause HUD has finished showing or hiding. Pause waits for true
	/// and UnPause waits for false, while this class only ever sets it to false.
	/// </summary>
	public static bool _bShown;

	/// <summary>
	/// Objective counts. setupLevelFromProfile zeroes them, and the end of InitLevel fills them
	/// from what the piskel scan placed.
	/// </summary>
	public int _ObjNbZombies;

	public int _ObjNbAnimPas;

	public int _ObjNbGoldCoins;

	public int _ObjNbSilverCoins;

	public int _ObjNbHits;

	/// <summary>
	/// Hit and landing counters, zeroed per level and saved as TOTAL_NO_DAMAGE and TOTAL_NO_LANDING
	/// when the debrief wait ends.
	/// </summary>
	public int _CptNbHits;

	public int _ObjNbLandings;

	public int _CptNbLandings;

	public HUD hudPause;

	public Text txtTextDynMission;

	public Text txtTextDynMissionConfirmReplay;

	public Text txtTextDynMissionConfirmMainMenu;

	public GameObject UIs;

	/// <summary>
	/// Countdown reused by two states: 2 seconds before Playing starts, and 6 seconds between
	/// EndOfLevel and saving the totals.
	/// </summary>
	public float waitGameState;

	public float waitGameLapsRef;

	private Container pc;

	private ContainerShip psc;

	/// <summary>
	/// Taken from the ship profile and handed to every placed human and animal. Zombies get 0
	/// instead.
	/// </summary>
	private float percentPara;

	/// <summary>
	/// Caps every value written to the music parameter. setSoundAndMusic sets it to 0 when music is
	/// on and -80 when off, and because each write uses Mathf.Min, an off setting holds the
	/// parameter at -80 whatever fade is running.
	/// </summary>
	public float audioMixerVolumeFromPauseMUSIC;

	/// <summary>
	/// Same cap as above, for the effects parameter.
	/// </summary>
	public float audioMixerVolumeFromPauseFX;

	/// <summary>
	/// Current faded mixer value. mix eases it toward audioMixerVolumeTarget at
	/// audioMixerVolumeTargetSpeed, and the scene-leaving coroutines also drive it directly.
	/// </summary>
	public float audioMixerVolume;

	public float audioMixerVolumeTarget;

	public float audioMixerVolumeTargetSpeed;

	public AudioSource audioMusic;

	private useFluid usef;

	public AudioSource audioEngine;

	private float oldVolumeMusic;

	private float oldVolumeFX;

	public AudioSource audioBtSelect;

	public AudioSource audioBtCancel;

	public AudioSource [] audioSelectPerso;

	public Text tDynMissionPause;

	public Text tPleaseWaitLoading;

	public Text tQuitGame;

	public Text tMsgQuitGame;

	public Text tRestartGame;

	public Text tMsgRestartGame;

	/// <summary>
	/// Static target for the engine AudioSource volume. playEngineSound eases toward it, and
	/// waitDebriefStart forces it to 0 every frame.
	/// </summary>
	public static float _targetEngineCurve=0f;

	public float witnessTargetEngineCurve;

	public Text txtPauseMonologue;

	/// <summary>
	/// Consecutive "#000000" tiles found in the current row. generatePlatformOld consumes the list
	/// when the run ends.
	/// </summary>
	private List<Transform> tempoPlatformListOld;

    private List<Transform> tempoPlatformListNew;
    /// <summary>
    /// Whether each neighbour of a "#2C1501" pixel has that same color and is fully opaque. These
    /// flags pick which ground prefab is placed.
    /// </summary>
    private bool bleft = true;
    private bool bright = true;
    private bool bup = true;
    private bool bdown = true;

    public bool bMedal1;

	public bool bMedal2;

	public bool bMedal3;

	private Transform pl;

	private Color piskup;

	private Color piskdown;

	private Color piskleft;

	private Color piskright;

	public float letterPause = 0.015f;

	/// <summary>
	/// Seconds left of the red and yellow timer blink. It is set to 1.5 whenever a time malus
	/// lands.
	/// </summary>
	private float lapsInRed;

	/// <summary>
	/// Scale the player object eases toward in waitDebriefStart: 1 after ship setup and 1.5 after
	/// EndOfLevel.
	/// </summary>
	public float targetScaleNP;

	public CanvasGroup grBtPause;

	public CanvasGroup grBtConfirmReplay;

	public CanvasGroup grBtConfirmMainMenu;

	public CanvasGroup grCanvasGeneral;

	/// <summary>
	/// Fade value shared by showCanvasGeneral and hideCanvasGeneral and written into
	/// grCanvasGeneral.alpha.
	/// </summary>
	public float percentCanvasGeneralAlpha;

	public AudioSource audioHit;

	public CanvasGroup grPleaseWaitLoading;

	/// <summary>
	/// Set on the first call to loadInGameScene, so a second confirm press cannot start a second
	/// load on this instance.
	/// </summary>
	private bool bAvoidRepeat;

	/// <summary>
	/// Text revealed character by character by TypeText.
	/// </summary>
	public string message;

	public Text textComp;

	private int cpt;

	public Image imgBtSound;

	public Sprite spBtSoundOn;

	public Sprite spBtSoundOff;

	public Image imgBtMusic;

	public Sprite spBtMusicOn;

	public Sprite spBtMusicOff;

    // Start is called before the first frame update
    void Start()
    {
		// Sets the sound and music caps before any mixer parameter is written below or in
		// InitLevel.
		setSoundAndMusic();

		// -1 is Unity's SleepTimeout.NeverSleep, so the device screen does not dim during play.
		Screen.sleepTimeout = -1;
		// Time.timeScale persists across scene loads, and the replay path reloads this scene while
		// paused at 0, so it is restored here.
		Time.timeScale = 1f;
		grPleaseWaitLoading.gameObject.SetActive(false);
		// The next Update builds the level from this state.
		_GameState = _GameSateFSM.InitLevel;
		UIs.SetActive(value: true);
		hudPause.gameObject.SetActive(value: false);
		// GameObject.Find returns null when no object has that name, and GetComponent on it then
		// throws, so the scene must contain this light.
		lightLevel = GameObject.Find("LevelDirectionalLight").GetComponent<Light>();
		sprBkgFAR = tBkgFAR.gameObject.GetComponent<SpriteRenderer>();
		sprBkgNEAR = tBkgNEAR.gameObject.GetComponent<SpriteRenderer>();
		sprBkgCLOSE = tBkgCLOSE.gameObject.GetComponent<SpriteRenderer>();
		// Defaults to ship value 1 when nothing is stored. None (0) would make the minus-one
		// indexing elsewhere go negative.
		if (!PlayerPrefs.HasKey("currentPERSO"))
		{
			PlayerPrefs.SetInt("currentPERSO", 1);
		}
		_Personnality = (_JanusPERSO)PlayerPrefs.GetInt("currentPERSO");
		// French, German, Spanish and Portuguese get their own ship profile file, and every other
		// language uses the default file.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.French:
			psc = ContainerShip.Load("ProfilShip_newFR");
			break;
		case SystemLanguage.German:
			psc = ContainerShip.Load("ProfilShip_newDE");
			break;
		case SystemLanguage.Spanish:
			psc = ContainerShip.Load("ProfilShip_newES");
			break;
		case SystemLanguage.Portuguese:
			psc = ContainerShip.Load("ProfilShip_newPT");
			break;
		default:
			psc = ContainerShip.Load("ProfilShip");
			break;
		}
		// GetInt returns 0 when the key is missing, so a fresh install starts at level 0, which is
		// the tutorial level.
		currentLevel = PlayerPrefs.GetInt("currentLevel");
		switch (Application.systemLanguage)
		{
		case SystemLanguage.French:
			pc = Container.Load("Profil_newFR");
			break;
		case SystemLanguage.German:
			pc = Container.Load("Profil_newDE");
			break;
		case SystemLanguage.Spanish:
			pc = Container.Load("Profil_newES");
			break;
		case SystemLanguage.Portuguese:
			pc = Container.Load("Profil_newPT");
			break;
		default:
			pc = Container.Load("Profil");
			break;
		}
		// The fluid object's useFluid component is kept in usef. Its tEnergySources and enabled
		// flag are set later when the player pixel is found.
		usef = fluid.GetComponent<useFluid>();
		usef.interval = 1;
		// Localized labels for the pause and confirmation panels, chosen by the same language
		// cases as the profile files.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.French:
			tDynMissionPause.text = "JEU EN PAUSE";
			tPleaseWaitLoading.text = "Chargement...";
			tMsgQuitGame.text = "VAS-TU ABANDONNER CES HUMAINS A UNE MORT CERTAINE ??";
			tQuitGame.text = "Quitter la partie";
			tMsgRestartGame.text = "VEUX-TU VRAIMENT RECOMMENCER CETTE MISSION?";
			tRestartGame.text = "Recommencer";
			break;
		case SystemLanguage.German:
			tDynMissionPause.text = "DAS SPIEL PAUSIERT";
			tPleaseWaitLoading.text = "Bitte warte auf das Laden";
			tMsgQuitGame.text = "WOLLEN SIE DIESE MENSCHEN EINEM BESTIMMTEN TOD VERLASSEN?";
			tQuitGame.text = "Spiel verlassen";
			tMsgRestartGame.text = "DIESE MISSION NEU STARTEN?";
			tRestartGame.text = "Neustart";
			break;
		case SystemLanguage.Spanish:
			tDynMissionPause.text = "JUEGO PAUSADO";
			tPleaseWaitLoading.text = "Por favor, espere mientras carga";
			tMsgQuitGame.text = "Vas a dejar a estos humanos a una cierta muerte?";
			tQuitGame.text = "Salir del juego";
			tMsgRestartGame.text = "REINICIAR ESTA MISION?";
			tRestartGame.text = "Reiniciar";
			break;
		case SystemLanguage.Portuguese:
			tDynMissionPause.text = "JOGO PAUSADO";
			tPleaseWaitLoading.text = "Aguarde carregamento";
			tMsgQuitGame.text = "VOCE VAI DEIXAR ESTES HUMANOS PARA UMA DETERMINADA MORTE?";
			tQuitGame.text = "Desistir do jogo";
			tMsgRestartGame.text = "REINICIAR ESTA MISSAO?";
			tRestartGame.text = "Reiniciar";
			break;
		default:
			tDynMissionPause.text = "GAME PAUSED";
			tPleaseWaitLoading.text = "Please Wait Loading...";
			tMsgQuitGame.text = "ARE YOU GOING TO LEAVE THESE HUMANS TO A CERTAIN DEATH ??";
			tQuitGame.text = "Quit Game";
			tMsgRestartGame.text = "RESTART THIS MISSION?";
			tRestartGame.text = "Restart";
			break;


		}
		// Runs for the life of this object and sets the engine volume every frame.
		StartCoroutine(playEngineSound());
	}

    /// <summary>
    /// Moves the engine volume toward _targetEngineCurve at 10 units per scaled second without
    /// overshoot. From 0 to a target of 1 takes 0.1 s. It scales with Time.deltaTime, which is 0
    /// while Time.timeScale is 0, so the volume freezes during pause. The effects parameter is
    /// written once at start, capped at 4 or at the sound setting.
    /// </summary>
    private IEnumerator playEngineSound()
	{
		float current = 0f;
		
		audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, 4f));
		while (true)
		{
			// Either branch clamps to the target once it is crossed, so current never oscillates
			// around it.
			if (current < _targetEngineCurve)
			{
				current += Time.deltaTime * 10f;
				if (current > _targetEngineCurve)
				{
					current = _targetEngineCurve;
				}
			}
			else if (current > _targetEngineCurve)
			{
				current -= 10f * Time.deltaTime;
				if (current < _targetEngineCurve)
				{
					current = _targetEngineCurve;
				}
			}
			audioEngine.volume = current;
			// Mirrors the eased volume into a public field so it can be read on the instance.
			witnessTargetEngineCurve = current;
			yield return null;
		}
	}

    /// <summary>
    /// Applies one ship profile to the newly spawned player. Out-of-range values of perso return
    /// false and leave the player untouched. The prefab must carry both Rigidbody2D and newPlayer
    /// components.
    /// </summary>
    public bool setupLevelFromProfileShip(_JanusPERSO perso, Transform newplayer)
	{
		if ((int)perso >= 0 && (int)perso < psc.ProfilShips.Length)
		{
			Rigidbody2D rb = newplayer.gameObject.GetComponent<Rigidbody2D>();
			newPlayer player = newplayer.gameObject.GetComponent<newPlayer>();
			player.eng = this;
			player.centerZone = psc.ProfilShips[(int)perso].centerZone;
			player.attackAngle = psc.ProfilShips[(int)perso].AngleAttaque;
			player.power = psc.ProfilShips[(int)perso].power;
			// percentPara is kept here rather than on the player, because InitLevel later passes
			// it to each human and animal it places.
			percentPara = psc.ProfilShips[(int)perso].percentPara;
			player.percentChoc = psc.ProfilShips[(int)perso].percentChoc;
			// Maps percentChoc from 0..1 onto 65..150, and Lerp clamps the factor. For example,
			// 0.5 gives 65 + 0.5 × 85 = 107.5.
			player.valueLimitFromPercentChoc = Mathf.Lerp(65f, 150f, psc.ProfilShips[(int)perso].percentChoc);
			player.power = psc.ProfilShips[(int)perso].power;
			// Physics values come straight from the profile, so mass, drag and gravity differ per
			// ship.
			rb.mass = psc.ProfilShips[(int)perso].RgB2D_Mass;
			rb.drag = psc.ProfilShips[(int)perso].RgB2D_Drag;
			rb.gravityScale = psc.ProfilShips[(int)perso].RgB2D_GravityScale;
			// Resets the debrief growth target, in case EndOfLevel had raised it.
			targetScaleNP = 1f;
			return true;
		}
		return false;
	}

    /// <summary>
    /// Applies one level profile. Out-of-range levels return false and change nothing. It reads
    /// psc.ProfilShips at _Personnality without its own bounds check, so it relies on the ship
    /// profile being valid, which InitLevel checks first.
    /// </summary>
    public bool setupLevelFromProfile(int curlev)
	{
		if (curlev >= 0 && curlev < pc.Profils.Length)
		{
			// Chained assignment gives the three mission labels the same level name.
			txtTextDynMissionConfirmReplay.text= txtTextDynMissionConfirmMainMenu.text = txtTextDynMission.text = pc.Profils[curlev].name;
			scoreMedal1 = pc.Profils[curlev].Obj1_Value;
			scoreMedal2 = pc.Profils[curlev].Obj2_Value;
			scoreMedal3 = pc.Profils[curlev].Obj3_Value;
			message = pc.Profils[curlev].DialogTEXTPerso01;
			txtPauseMonologue.text = pc.Profils[curlev].Objective2;
			textDialog.text = psc.ProfilShips[(int)_Personnality].dialog;
			// Background sprite names from the profile are looked up under a Resources folder.
			sprBkgFAR.sprite = Resources.Load<Sprite>("BackgroundsPNG/" + pc.Profils[curlev].BkgFAR);
			sprBkgNEAR.sprite = Resources.Load<Sprite>("BackgroundsPNG/" + pc.Profils[curlev].BkgNEAR);
			sprBkgCLOSE.sprite = Resources.Load<Sprite>("BackgroundsPNG/" + pc.Profils[curlev].BkgCLOSE);
			audioMusic.clip = Resources.Load<AudioClip>("BackgroundMusics/" + pc.Profils[curlev].BkgMusic);
			// Starts music muted at -80 and lets mix ease it toward 0 at speed 0.5. At 60 fps the
			// first frame moves about 0.83% of the gap, from -80 to about -79.33.
			audioMixerVolumeTarget = 0f;
			audioMixerVolumeTargetSpeed = 0.5f;
			audioMixerVolume = -80f;
			audioMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
			audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
			// Music starts here while still at -80, so it fades in instead of cutting in.
			audioMusic.Play();
			fullSSFAR = tBkgFAR.gameObject.GetComponent<FullscreenSprite>();
			fullSSNEAR = tBkgNEAR.gameObject.GetComponent<FullscreenSprite>();
			fullSSCLOSE = tBkgCLOSE.gameObject.GetComponent<FullscreenSprite>();
			// Recalculated after the new sprites are assigned, since the sprites may differ per
			// level.
			fullSSFAR.RecalcBkg();
			fullSSNEAR.RecalcBkg();
			fullSSCLOSE.RecalcBkg();
			lightLevel.color = new Color(pc.Profils[curlev].LightR, pc.Profils[curlev].LightG, pc.Profils[curlev].LightB);
			usef.lightR = 1f;
			usef.lightG = 1f;
			usef.lightB = 1f;
			// The same curve is used for all three channels. It dips to 0.96 and 0.95 between
			// values of 1.
			usef.animR = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 0.96f), new Keyframe(0.75f, 1f), new Keyframe(1f, 0.95f));
			usef.animG = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 0.96f), new Keyframe(0.75f, 1f), new Keyframe(1f, 0.95f));
			usef.animB = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 0.96f), new Keyframe(0.75f, 1f), new Keyframe(1f, 0.95f));
			// This texture is the level layout that InitLevel scans.
			piskel = Resources.Load<Texture2D>("piskelLevelsPNG/" + pc.Profils[curlev].Piskel);
			// Chained assignment zeroes every objective count before InitLevel fills them from the
			// scan.
			_ObjNbZombies = (_ObjNbAnimPas = (_ObjNbGoldCoins = (_ObjNbSilverCoins = (_ObjNbHits = (_ObjNbLandings = 0)))));
			// Clears both the static malus carried over from a previous level and the red blink.
			scoreTimeInSecOld = Human2._malusTimeInSec = (lapsInRed = 0f);
			// The normal timer yellow, the same color the blink falls back to.
			textTime2.color = new Color(1f, 0.9176f, 0f, 1f);
			string text = "ready !";
			switch (Application.systemLanguage)
			{
			case SystemLanguage.French:
				text = "Pret !";
				break;
			case SystemLanguage.German:
				text = "Fertig !";
				break;
			case SystemLanguage.Spanish:
				text = "Listo !";
				break;
			case SystemLanguage.Portuguese:
				text = "Pronto !";
				break;
			default:
				text = "ready !";
				break;
			}
			textTime2.text = "";
			// Each '%' wraps the text built so far in line breaks, and other characters are
			// appended. For example, "a%b" gives "a", then "\na\n", then "\na\nb". None of the
			// ready strings contains '%', so they are copied unchanged.
			for (int i = 0; i != text.Length; i++)
			{
				if (text[i] == '%')
				{
					textTime2.text = "\n" + textTime2.text + "\n";
				}
				else
				{
					textTime2.text += text[i];
				}
			}
			textTime2.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
			scoreTimeInSec = pc.Profils[curlev].TimeInSec;
			// A missing or zero time in the profile would end the level at once, so 22.22 seconds
			// is used instead.
			if (scoreTimeInSec <= 0f)
			{
				scoreTimeInSec = 22.22f;
			}
			scoreTotal = 0f;
			animalType = pc.Profils[curlev].AnimalType;
			nbHC = (nbAC = -1);
			// Static coin catch counters shared with coin objects, reset so a new level starts
			// from zero.
			coin._nbGoldCatch = (coin._nbSilverCatch = 0);
			_CptNbHits = (_CptNbLandings = 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Closes one run of black ground tiles. For two or more tiles, the first is replaced by
	/// prefabGroundLeft and the last by prefabGroundRight, each spawned under the old tile and then
	/// unparented so it keeps the same world position. Every tile gets Rock bounds spanning the
	/// run: tiles at x 12, 24 and 36 all get 12..36. A single tile gets bounds equal to its own x.
	/// </summary>
	private void generatePlatformOld()
    {
		if(tempoPlatformListOld.Count >= 2)
        {
			Transform first = tempoPlatformListOld[0];
			Transform last = tempoPlatformListOld[tempoPlatformListOld.Count-1];
			float xmin = first.position.x;
			float xmax = last.position.x;
			// last is reassigned on each tile after the first, and on reaching the final tile it
			// differs from the previous one, so when the loop ends it again points at the final
			// tile.
			foreach (Transform tt in tempoPlatformListOld)
			{
				if(first == tt)
                {
					Transform t2 = Instantiate<Transform>(prefabGroundLeft, first);
					t2.SetParent(null, true);
					Destroy(first.gameObject);
					Rock r = t2.Find("collWallHuman").GetComponent<Rock>();
					r.platformXMin = xmin;
					r.platformXMax = xmax;
				}
				else if(last != tt)
                {
					last = tt;
					Rock r = tt.Find("collWallHuman").GetComponent<Rock>();
					r.platformXMin = xmin;
					r.platformXMax = xmax;
				}
			}
			Transform t = Instantiate < Transform >(prefabGroundRight, last);
			t.SetParent(null, true);
			Rock r2 = t.Find("collWallHuman").GetComponent<Rock>();
			r2.platformXMin = xmin;
			r2.platformXMax = xmax;
			Destroy(last.gameObject);
			Destroy(first.gameObject);
		}
		else
        {
			// Runs with exactly one tile, since callers only call when the list is not empty.
			Rock r2 = tempoPlatformListOld[0].Find("collWallHuman").GetComponent<Rock>();
			r2.platformXMin = tempoPlatformListOld[0].position.x;
			r2.platformXMax = tempoPlatformListOld[0].position.x;
		}
		// Emptied so the next run in the row starts fresh.
		tempoPlatformListOld.Clear();
    }
	/// <summary>
	/// Same steps as generatePlatformOld, applied to tempoPlatformListNew.
	/// </summary>
	private void generatePlatformNew()
    {
		if (tempoPlatformListNew.Count >= 2)
		{
			Transform first = tempoPlatformListNew[0];
			Transform last = tempoPlatformListNew[tempoPlatformListNew.Count - 1];
			float xmin = first.position.x;
			float xmax = last.position.x;
			foreach (Transform tt in tempoPlatformListNew)
			{
				if (first == tt)
				{
					
					Transform t2 = Instantiate<Transform>(prefabGroundLeft, first);
					t2.SetParent(null, true);

					Destroy(first.gameObject);
					Rock r = t2.Find("collWallHuman").GetComponent<Rock>();
					r.platformXMin = xmin;
					r.platformXMax = xmax;
				}
				else if (last != tt)
				{
					last = tt;
					Rock r = tt.Find("collWallHuman").GetComponent<Rock>();
					r.platformXMin = xmin;
					r.platformXMax = xmax;
				}
			}
			Transform t = Instantiate<Transform>(prefabGroundRight, last);
			t.SetParent(null, true);
			Rock r2 = t.Find("collWallHuman").GetComponent<Rock>();

			r2.platformXMin = xmin;
			r2.platformXMax = xmax;
			Destroy(last.gameObject);
			Destroy(first.gameObject);
		}
		else
		{
			Rock r2 = tempoPlatformListNew[0].Find("collWallHuman").GetComponent<Rock>();
			r2.platformXMin = tempoPlatformListNew[0].position.x;
			r2.platformXMax = tempoPlatformListNew[0].position.x;
		}
        // Emptied so the next run starts fresh.
        tempoPlatformListNew.Clear();
    }

    // Update is called once per frame
    void Update()
    {
		DebugGameState = _GameState;
		switch (_GameState)
		{
		// Runs for a single frame. It spawns and configures everything, then switches to
		// waitStart.
		case _GameSateFSM.InitLevel:
		{
			// StartCoroutine runs the body up to its first yield before returning, so the reset on
			// the next line restarts the fade at 0.
			StartCoroutine("showCanvasGeneral");
			percentCanvasGeneralAlpha = 0f;
			// Two seconds of the pulsing ready text before play begins.
			waitGameLapsRef = (waitGameState = 2f);
			lvlNbGround = 0;
			lvlNbVaisseau = 0;
			lvlNbHomme = 0;
			lvlNbHommeZombie = 0;
			lvlNbRock1 = 0;
			lvlNbRock2 = 0;
			lvlNbRock3 = 0;
			lvlNbAnimPas = 0;
			tempoPlatformListOld = new List<Transform>();
			tempoPlatformListNew = new List<Transform>();
			// These Human2 counters are static and survive scene reloads, so they are cleared here
			// for each level.
			Human2._nbHuman2AloneInLevel = 0;
			Human2._nbHuman2CatchUp = 0;
			Human2._nbHuman2Sprotch = 0;
			Human2._malusTimeInSec = 0f;
			Human2._nbHuman2ZC = 0;
			Human2._nbHuman2ZSprotch = 0;
			Human2._nbHuman2Zombified = 0;
			Human2._nbAnimal2AloneInLevel = 0;
			Human2._nbAnimal2CatchUp = 0;
			visualFeedBackPoints._waitNext = 0f;
			// Clamps _Personnality minus one into the prefab array. For example, 3 gives index 2,
			// None gives 0, and a value beyond the array gives the last prefab.
			pl = Instantiate(prefabPlayer[Mathf.Min(prefabPlayer.Length - 1, Mathf.Max(0, -1 + (int)_Personnality))]);
			// The ship is set up first: setupLevelFromProfile reads the ship dialog, and the
			// placement below passes percentPara, which this call sets.
			if (!setupLevelFromProfileShip(_Personnality, pl))
			{
				Debug.Log("PB INITIALIZATION SHIP IN XML LOAD !");
			}
			if (!setupLevelFromProfile(currentLevel))
			{
				Debug.Log("PB INITIALIZATION LEVEL IN XML LOAD !");
			}
			Transform tLimitDownLeft = GameObject.Find("LimitDownLeft").transform;
			Transform tLimitUpRight = GameObject.Find("LimitTopRight").transform;
			int row;
			// GetPixel's y grows upward in the texture, so row 0 is the lowest world row.
			for (row = 0; row != piskel.height; row++)
			{
				// Column of the last black tile in this row, or -1 before one is found. It detects
				// gaps that end a run.
				int firstElementInAPlatform = -1;
				for (int i = 0; i != piskel.width; i++)
				{
					Color pixel = piskel.GetPixel(i, row);
					// Converts each 0..1 channel back to a byte by multiplying by 256 and
					// truncating, with 256 clamped to 255. A stored byte b gives b/255 × 256,
					// which truncates to b for b ≤ 254, and 255 gives 256, which clamps to 255.
					// For example, 128 gives 128.5, which becomes 128.
					int red = (int)(pixel.r * 256f);
					if (red == 256)
					{
						red--;
					}
					int green = (int)(pixel.g * 256f);
					if (green == 256)
					{
						green--;
					}
					int blue = (int)(pixel.b * 256f);
					if (blue == 256)
					{
						blue--;
					}
					// Only fully opaque pixels place anything. Alpha 0 and partial alpha are
					// skipped, and alpha is reset only for the next read.
					int alpha = (int)(pixel.a * 256f);
					if (alpha == 0)
					{
						alpha = 256;
						continue;
					}
					if (alpha != 256)
					{
						alpha = 256;
						continue;
					}
					// Converts the pixel grid to world space: 12 units per column and 12.75 per
					// row. For example, i=10 and row=40 give (12, 38.25).
					Vector3 cellPos = new Vector3(i * 12f - 108f, row * 12.75f - 471.75f, 0f);
					// Formats the color as "#RRGGBB" for the switch below. For example, 255, 0,
					// 194 gives "#FF00C2".
					string hexColor = "#" + red.ToString("X2") + green.ToString("X2") + blue.ToString("X2");

					// A pending run is closed before this pixel is handled if the pixel is not
					// black, if this is the last column, or if there was a gap. For example, with
					// black at columns 3 and 4 and a gap at 5, the pixel at 6 satisfies 6 > 4 + 1,
					// so tiles 3 and 4 are closed first.
					if (tempoPlatformListOld.Count > 0)
					{
						if (hexColor != "#000000" || i == piskel.width - 1 || i > firstElementInAPlatform + 1)
						{
							generatePlatformOld();
						}
					}
					if (tempoPlatformListNew.Count > 0)
					{
						if (hexColor != "#000000" || i == piskel.width - 1 || i > firstElementInAPlatform + 1)
						{
							generatePlatformNew();
						}
					}
					// Colors with no case are logged and skipped. "#FF0051", "#848484" and
					// "#FF00C2" are skipped without a log.
					switch (hexColor)
					{
					case "#FF0051":
						continue;
					default:
						Debug.Log("found UNKNOWN piskel: " + hexColor);
						continue;
					case "#848484":
					case "#FF00C2":
						continue;
					case "#00FFFF":
						tHookInLevel = Instantiate(prefabHookInLevel);
						// -144 / 12 is -12, so the hook sits 6.25 right of and 12 below the cell
						// corner.
						tHookInLevel.position = cellPos + new Vector3(6.25f, -144f / 12f, 0f);
						continue;
					case "#0020FF":
						// Janyce spawns 12 above the cell and every other ship 12 below. If
						// several pixels have this color, the last one scanned sets the position.
						if (_Personnality == _JanusPERSO.Janyce)
						{
							pl.position = cellPos + new Vector3(9.5f, 144f / 12f, 0f);
						}
						else
						{
							pl.position = cellPos + new Vector3(9.5f, -144f / 12f, 0f);
						}
						// Points the fluid's first energy source and the camera at the player
						// before enabling the fluid.
						usef.tEnergySources[0] = pl;
						usef.enabled = true;
						Camera.main.GetComponent<FollowCamera>().target = pl.gameObject;
						lvlNbVaisseau++;
						continue;
					case "#FFFFFF":
					{
						Human2 human = Instantiate(prefabHuman2).gameObject.GetComponent<Human2>();
						human.bAnimal = false;
						human.bZ = false;
						human.fluid = usef;
						human.tPlayer = pl;
						human.percentPara = percentPara;
						human.tLimitDownLeft = tLimitDownLeft;
						human.tLimitUpRight = tLimitUpRight;
						// Humans on the lowest row are offset -10 instead of -12.
						if (row == 0)
						{
							human.transform.position = cellPos + new Vector3(9f, -120f / 12f, 0f);
						}
						else
						{
							human.transform.position = cellPos + new Vector3(9f, -144f / 12f, 0f);
						}
						lvlNbHomme++;
						continue;
					}
					case "#11FF00":
					{
						Human2 zombie = Instantiate(prefabHuman2).gameObject.GetComponent<Human2>();
						zombie.bAnimal = false;
						zombie.bZ = true;
						zombie.fluid = usef;
						zombie.tPlayer = pl;
						// Zombies get 0 instead of the ship's percentPara.
						zombie.percentPara = 0f;
						zombie.tLimitDownLeft = tLimitDownLeft;
						zombie.tLimitUpRight = tLimitUpRight;
						zombie.transform.position = cellPos + new Vector3(9f, -144f / 12f, 0f);
						lvlNbHommeZombie++;
						continue;
					}
					case "#C100FF":
					{
						Human2 animal = Instantiate(prefabAnimal2).gameObject.GetComponent<Human2>();
						animal.bAnimal = true;
						// The animal type comes from the level profile, so every animal in a level
						// is the same type.
						animal.animal2Type = animalType;
						animal.bZ = false;
						animal.fluid = usef;
						animal.tPlayer = pl;
						animal.percentPara = percentPara;
						animal.tLimitDownLeft = tLimitDownLeft;
						animal.tLimitUpRight = tLimitUpRight;
						animal.transform.position = cellPos + new Vector3(6.5f, -144f / 12f, 0f);
						lvlNbAnimPas++;
						continue;
					}
					case "#000000":
					{
						Transform tTile = null;
						// The int overload of Random.Range excludes the maximum, so this picks 0,
						// 1 or 2.
						switch (UnityEngine.Random.Range(0, 3))
						{
						case 0:
							tTile = Instantiate(prefabGroundMiddle1);
							break;
						case 1:
							tTile = Instantiate(prefabGroundMiddle2);
							break;
						default:
							tTile = Instantiate(prefabGroundMiddle3);
							break;
						}
						tTile.position = cellPos;
						// The tile joins the open run, and its column becomes the reference for
						// gap detection.
						tempoPlatformListOld.Add(tTile);
						lvlNbGround++;
						firstElementInAPlatform = i;
						continue;
					}
					// For a solid ground pixel, the prefab depends on which of its four neighbours
					// are also "#2C1501". Each neighbour read repeats the byte conversion above.
					case "#2C1501":
					{
						bleft = (bright = (bup = (bdown = true)));
						piskup = piskel.GetPixel(i, row - 1);
						piskdown = piskel.GetPixel(i, row + 1);
						piskleft = piskel.GetPixel(i - 1, row);
						piskright = piskel.GetPixel(i + 1, row);
						piskup = piskel.GetPixel(i, row - 1);
						red = (int)(piskup.r * 256f);
						if (red == 256)
						{
							red--;
						}
						green = (int)(piskup.g * 256f);
						if (green == 256)
						{
							green--;
						}
						blue = (int)(piskup.b * 256f);
						if (blue == 256)
						{
							blue--;
						}
						alpha = (int)(piskup.a * 256f);
						// The direction letter prefix keeps the four comparisons apart. A
						// neighbour that is not fully opaque gives an empty string and so never
						// matches.
						string neighbourHex = ((alpha == 256) ? ("u" + red.ToString("X2") + green.ToString("X2") + blue.ToString("X2")) : "");
						// bup comes from the pixel at row - 1 and bdown from the one at row + 1.
						bup = neighbourHex == "u2C1501";
						piskdown = piskel.GetPixel(i, row + 1);
						red = (int)(piskdown.r * 256f);
						if (red == 256)
						{
							red--;
						}
						green = (int)(piskdown.g * 256f);
						if (green == 256)
						{
							green--;
						}
						blue = (int)(piskdown.b * 256f);
						if (blue == 256)
						{
							blue--;
						}
						alpha = (int)(piskdown.a * 256f);
						neighbourHex = ((alpha == 256) ? ("d" + red.ToString("X2") + green.ToString("X2") + blue.ToString("X2")) : "");
						bdown = neighbourHex == "d2C1501";
						piskleft = piskel.GetPixel(i - 1, row);
						red = (int)(piskleft.r * 256f);
						if (red == 256)
						{
							red--;
						}
						green = (int)(piskleft.g * 256f);
						if (green == 256)
						{
							green--;
						}
						blue = (int)(piskleft.b * 256f);
						if (blue == 256)
						{
							blue--;
						}
						alpha = (int)(piskleft.a * 256f);
						neighbourHex = ((alpha == 256) ? ("l" + red.ToString("X2") + green.ToString("X2") + blue.ToString("X2")) : "");
						bleft = neighbourHex == "l2C1501";
						piskright = piskel.GetPixel(i + 1, row);
						red = (int)(piskright.r * 256f);
						if (red == 256)
						{
							red--;
						}
						green = (int)(piskright.g * 256f);
						if (green == 256)
						{
							green--;
						}
						blue = (int)(piskright.b * 256f);
						if (blue == 256)
						{
							blue--;
						}
						alpha = (int)(piskright.a * 256f);
						neighbourHex = ((alpha == 256) ? ("r" + red.ToString("X2") + green.ToString("X2") + blue.ToString("X2")) : "");
						bright = neighbourHex == "r2C1501";
						Transform tTile;
						// Exact patterns of the four flags choose corner prefabs. For example, a
						// match only on the right and at row + 1 gives prefabGroundEnding1DL.
						// Columns 2 and width - 3 with a single vertical match also get corners.
						// Otherwise, no match at row + 1 gives one of the three Up prefabs, and
						// anything else gives one of the three Full ones.
						if (!bleft && !bup && bright && bdown)
						{
							switch (UnityEngine.Random.Range(0, 3))
							{
							case 0:
								tTile = Instantiate(prefabGroundEnding1DL);
								break;
							case 1:
								tTile = Instantiate(prefabGroundEnding1DL);
								break;
							default:
								tTile = Instantiate(prefabGroundEnding1DL);
								break;
							}
						}
						else
						{
							if (bleft && !bup && !bright && bdown)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1DR);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1DR);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1DR);
									break;
								}
							}
							else if (!bleft && bup && bright && !bdown)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1UL);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1UL);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1UL);
									break;
								}
							}
							else if (bleft && bup && !bright && !bdown)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1UR);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1UR);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1UR);
									break;
								}
							}
							else if (i == 2 && !bleft && !bright && !bdown && bup)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1UR);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1UR);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1UR);
									break;
								}
							}
							else if (i == piskel.width - 3 && !bleft && !bright && !bdown && bup)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1UL);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1UL);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1UL);
									break;
								}
							}
							else if (i == 2 && !bleft && !bright && bdown && !bup)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1DR);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1DR);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1DR);
									break;
								}
							}
							else if (i == piskel.width - 3 && !bleft && !bright && bdown && !bup)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1DL);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding1DL);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding1DL);
									break;
								}
							}
							else if (!bdown)
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundEnding1Up);
									break;
								case 1:
									tTile = Instantiate(prefabGroundEnding2Up);
									break;
								default:
									tTile = Instantiate(prefabGroundEnding3Up);
									break;
								}
							}
							else
							{
								switch (UnityEngine.Random.Range(0, 3))
								{
								case 0:
									tTile = Instantiate(prefabGroundFull1);
									break;
								case 1:
									tTile = Instantiate(prefabGroundFull2);
									break;
								default:
									tTile = Instantiate(prefabGroundFull3);
									break;
								}
							}
						}
						// Solid ground tiles are not counted in lvlNbGround.
						tTile.position = cellPos;
						continue;
					}
					// These three colors spawn the same rock prefab and differ only in typeRock:
					// IMMOBILE, LEFT or RIGHT.
					case "#A57643":
					{
						Rock rock = Instantiate(prefabRock1).gameObject.GetComponent<Rock>();
						rock.transform.position = cellPos;
						rock.tLimitDownLeft = tLimitDownLeft;
						rock.tLimitUpRight = tLimitUpRight;
						rock.typeRock = Rock.rockMove.IMMOBILE;
						lvlNbRock1++;
						continue;
					}
					case "#FF7B00":
					{
						Rock rock = Instantiate(prefabRock1).gameObject.GetComponent<Rock>();
						rock.transform.position = cellPos;
						rock.tLimitDownLeft = tLimitDownLeft;
						rock.tLimitUpRight = tLimitUpRight;
						rock.typeRock = Rock.rockMove.LEFT;
						lvlNbRock1++;
						continue;
					}
					case "#FF0000":
					{
						Rock rock = Instantiate(prefabRock1).gameObject.GetComponent<Rock>();
						rock.transform.position = cellPos;
						rock.tLimitDownLeft = tLimitDownLeft;
						rock.tLimitUpRight = tLimitUpRight;
						rock.typeRock = Rock.rockMove.RIGHT;
						lvlNbRock1++;
						continue;
					}
					// These two rock kinds get a position only, with no limits or typeRock.
					case "#875621":
						Instantiate(prefabRock2).transform.position = cellPos;
						lvlNbRock2++;
						continue;
					case "#623300":
						Instantiate(prefabRock3).transform.position = cellPos;
						lvlNbRock3++;
						continue;
					case "#F2FF00":
					{
						coin goldCoin = Instantiate(prefabCoinGold).gameObject.GetComponent<coin>();
						// -84 / 12 is -7, so coins sit 6 right of and 7 below the cell corner.
						goldCoin.transform.position = cellPos + new Vector3(6f, -84f / 12f, 0f);
						goldCoin.fluid = usef;
						goldCoin.tLimitDownLeft = tLimitDownLeft;
						goldCoin.tLimitUpRight = tLimitUpRight;
						goldCoin.bAI = false;
						lvlNbCoinGold++;
						continue;
					}
					case "#C1C1C1":
					{
						coin silverCoin = Instantiate(prefabCoinSilver).gameObject.GetComponent<coin>();
						silverCoin.transform.position = cellPos + new Vector3(6f, -84f / 12f, 0f);
						silverCoin.fluid = usef;
						silverCoin.tLimitDownLeft = tLimitDownLeft;
						silverCoin.tLimitUpRight = tLimitUpRight;
						silverCoin.bAI = false;
						lvlNbCoinSilver++;
						continue;
					}
					}
				}
			}
			// Each constant is truncated to int before multiplying, and silver coins use the gold
			// value. For example, 5 humans, 1 animal, 2 zombies, 10 gold, no silver and 90 seconds
			// give 100 + 50 + 10 + 10 + 0 + 90 + 20 + 20 = 300.
			float maxScore = lvlNbHomme * (int)SCORE_HUMAN + lvlNbAnimPas * (int)SCORE_ANIMAL + lvlNbHommeZombie * (int)SCORE_ZOMBIESPROTCH + lvlNbCoinGold * (int)SCORE_GOLDCOIN + lvlNbCoinSilver * (int)SCORE_GOLDCOIN + (int)scoreTimeInSec + (int)SCORE_NO_DAMAGE + (int)SCORE_NO_LANDING;
			// The highest score this level can give.
			PlayerPrefs.SetInt("MAX" + currentLevel, (int)maxScore);
			// Level 0 gets the tutorial object and camera limit 0, level 1 gets -195, and every
			// later level gets 335.
			if (currentLevel == 0)
			{
				Camera.main.GetComponent<FollowCamera>().maxCamY = 0f;
				tTuto.gameObject.SetActive(value: true);
			}
			else if (currentLevel == 1)
			{
				Camera.main.GetComponent<FollowCamera>().maxCamY = -195f;
				tTuto.gameObject.SetActive(value: false);
			}
			else
			{
				Camera.main.GetComponent<FollowCamera>().maxCamY = 335f;
				tTuto.gameObject.SetActive(value: false);
			}
			// The objectives are exactly the counts just placed, so the completion checks in
			// Playing compare catches against these.
			_ObjNbZombies = lvlNbHommeZombie;
			_ObjNbAnimPas = lvlNbAnimPas;
			_ObjNbGoldCoins = lvlNbCoinGold;
			_ObjNbSilverCoins = lvlNbCoinSilver;
			// Sized for every human and zombie placed, so the player can hold all of them at once.
			pl.GetComponent<newPlayer>().human2Picked = new GameObject[lvlNbHomme + lvlNbHommeZombie];
			_GameState = _GameSateFSM.waitStart;
			break;
		}
		case _GameSateFSM.waitStart:
			// mix keeps the music fading in from the -80 set by the level profile.
			mix();
			if (waitGameState > 0f)
			{
				waitGameState -= Time.deltaTime;
				// The ready text scale follows 1.25 × sin of the remaining time, floored at 1. At
				// 2 s that gives about 1.14, the peak of 1.25 comes near 1.57 s, and below about
				// 0.93 s the scale stays at 1.
				float pulse = 1.25f * Mathf.Sin(waitGameState);
				textTime2.transform.localScale = new Vector3(Mathf.Max(1f, pulse), Mathf.Max(1f, pulse), 1f);
			}
			else
			{
				waitGameState = 0f;
				textTime2.transform.localScale = new Vector3(1f, 1f, 1f);
				UIs.SetActive(value: true);
				_GameState = _GameSateFSM.Playing;
			}
			break;
		case _GameSateFSM.Pause:
			// The first Pause frame freezes time and opens the HUD. Later frames wait for _bShown
			// before ducking the audio.
			if (!hudPause.isActiveAndEnabled)
			{
				Time.timeScale = 0f;
				hudPause.gameObject.SetActive(value: true);
				hudPause.Show();
				hudPause.percentAlphaTargetAll = 1f;
				hudPause.percentAlphaTargetBKGquit = 0.7f;
				grBtPause.gameObject.SetActive(value: true);
				grBtConfirmReplay.gameObject.SetActive(value: false);
				grBtConfirmMainMenu.gameObject.SetActive(value: false);
				// The voice clip is indexed by ship value minus one, matching prefabPlayer.
				audioSelectPerso[-1 + (int)_Personnality].Play();
			}
			if (!_bShown)
			{
				break;
			}
			// The mixer values are saved so UnPause can restore them.
			audioMusic.outputAudioMixerGroup.audioMixer.GetFloat("volumeMusicParam", out oldVolumeMusic);
			audioEngine.outputAudioMixerGroup.audioMixer.GetFloat("volumeFXParam", out oldVolumeFX);
			audioMixerVolume = -20f;
			audioMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, -20f));
			// Music drops to -20 and effects to -80, both still under the user caps.
			audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, -80f));
			_GameState = _GameSateFSM.Pausing;
			break;
		case _GameSateFSM.Pausing:
			// Escape or the HUD play flag first closes an open confirmation panel. Only with
			// neither panel open does it resume through btPause.
			if (!Input.GetKeyUp(KeyCode.Escape) && !hudPause.bPlay)
			{
				break;
			}
			if (grBtConfirmReplay.gameObject.activeInHierarchy)
			{
				btReplayCancelled();
			}
			else if (grBtConfirmMainMenu.gameObject.activeInHierarchy)
			{
				btMainMenuCancelled();
			}
			else
			{
				btPause();
			}
			break;
		case _GameSateFSM.UnPause:
			// Time resumes once the HUD reports it is hidden. Restored values are capped again, so
			// a sound or music toggle made during pause takes effect.
			if (!_bShown)
			{
				Time.timeScale = 1f;
				hudPause.gameObject.SetActive(value: false);
				audioMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, oldVolumeMusic));
				audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, oldVolumeFX));
				_GameState = _GameSateFSM.Playing;
			}
			break;
		case _GameSateFSM.Playing:
		{
			mix();
			// A pause HUD still active after resuming is switched off here.
			if (hudPause.gameObject.activeInHierarchy && hudPause.bShow)
			{
				hudPause.gameObject.SetActive(value: false);
			}
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				btPause();
				break;
			}

			// here we exec the gameplay based around time
			scoreTimeInSecOld = scoreTimeInSec;
			// Human2 adds time penalties into a static malus. It is subtracted once here, starts a
			// 1.5 s blink, and is cleared so it is not applied twice.
			scoreTimeInSec -= Time.deltaTime + Human2._malusTimeInSec;
			if (Human2._malusTimeInSec > 0f)
			{
				lapsInRed = 1.5f;
			}
			Human2._malusTimeInSec = 0f;
			// The level ends at -1 rather than 0, because Mathf.Ceil of any value in (-1, 0] is 0,
			// so the counter shows "0" for a full second first.
			if (scoreTimeInSec <= -1f)
			{
				scoreTimeInSec = 0f;
				switch (Application.systemLanguage)
				{
				case SystemLanguage.French:
					textTime2.text = "\nTemps\nEcoule!";
					break;
				case SystemLanguage.German:
					textTime2.text = "\nDie Zeit\nist um!";
					break;
				case SystemLanguage.Spanish:
					textTime2.text = "\nSe acabo\nel tiempo";
					break;
				case SystemLanguage.Portuguese:
					textTime2.text = "\nAcabou\no tempo!";
					break;
				default:
					textTime2.text = "\nTime's\nup!";
					break;
				}
				EndOfLevel();
				break;
			}
			// Whole seconds rounded up, then split. For example, 125.3 becomes 126, which gives 2
			// minutes and 6 seconds, shown as "02:06".
			int seconds = (int)Mathf.Ceil(scoreTimeInSec) % 60;
			int minutes = ((int)Mathf.Ceil(scoreTimeInSec) - seconds) / 60;
			// Below 11 seconds the plain number is shown. It pops to scale 2 on each new second
			// and eases back to 1. For example, a drop from 10.02 to 9.99 has ceilings 11 and 10,
			// so "10" appears.
			if (Mathf.Ceil(scoreTimeInSec) < 11f)
			{
				if (Mathf.Ceil(scoreTimeInSecOld) == 1f + Mathf.Ceil(scoreTimeInSec))
				{
					textTime2.transform.localScale = new Vector3(2f, 2f, 1f);
					textTime2.text = ((int)Mathf.Ceil(scoreTimeInSec)).ToString("F0");
				}
				else
				{
					float scale = Mathf.Lerp(textTime2.transform.localScale.x, 1f, 2f * Time.deltaTime);
					textTime2.transform.localScale = new Vector3(scale, scale, 1f);
				}
				if (textTime2.text == "0")
				{
					switch (Application.systemLanguage)
					{
					case SystemLanguage.French:
						textTime2.text = "\nTemps\nEcoule!";
						break;
					case SystemLanguage.German:
						textTime2.text = "\nDie Zeit\nist um!";
						break;
					case SystemLanguage.Spanish:
						textTime2.text = "\nSe acabo\nel tiempo!";
						break;
					case SystemLanguage.Portuguese:
						textTime2.text = "\nAcabou\no tempo!";
						break;
					default:
						textTime2.text = "\nTime's\nup!";
						break;
					}
				}
			}
			else if (Mathf.Ceil(scoreTimeInSecOld) == 1f + Mathf.Ceil(scoreTimeInSec))
			{
				textTime2.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
			}
			if (lapsInRed > 0f)
			{
				lapsInRed -= Time.deltaTime;
				if (lapsInRed < 0f)
				{
					lapsInRed = 0f;
					textTime2.color = new Color(1f, 0.9176f, 0f, 1f);
				}
				else
				{
					// Tenths rounded up choose the color: odd gives red, even gives yellow, so it
					// alternates every 0.1 s. For example, 1.45 gives 15 and red, and 1.35 gives
					// 14 and yellow.
					int tenths = (int)Mathf.Ceil(lapsInRed * 10f);
					textTime2.color = ((tenths % 2 == 1) ? new Color(1f, 0f, 0f, 1f) : new Color(1f, 0.9176f, 0f, 1f));
				}
			}
			// All five conditions must hold to clear the stage: no free humans or animals left,
			// all gold and silver caught, and enough zombies dealt with.
			bool bHumansDone = false;
			if (Human2._nbHuman2AloneInLevel == 0)
			{
				bHumansDone = true;
			}
			bool bGoldDone = false;
			if (coin._nbGoldCatch >= _ObjNbGoldCoins)
			{
				bGoldDone = true;
			}
			bool bSilverDone = false;
			if (coin._nbSilverCatch >= _ObjNbSilverCoins)
			{
				bSilverDone = true;
			}
			bool bAnimalsDone = false;
			if (Human2._nbAnimal2AloneInLevel == 0)
			{
				bAnimalsDone = true;
			}
			bool bZombiesDone = false;
			// Zombies caught plus zombies squashed, minus humans turned into zombies, must reach
			// the placed count. For example, 2 + 2 - 1 = 3 meets an objective of 3.
			if (Human2._nbHuman2ZC + Human2._nbHuman2ZSprotch - Human2._nbHuman2Zombified >= _ObjNbZombies)
			{
				bZombiesDone = true;
			}
			if (bHumansDone & bGoldDone & bSilverDone & bAnimalsDone & bZombiesDone)
			{
				switch (Application.systemLanguage)
				{
				case SystemLanguage.French:
					textTime2.text = "\nMission\nAccomplie!";
					break;
				case SystemLanguage.German:
					textTime2.text = "\nBuhne\nfrei!";
					break;
				case SystemLanguage.Spanish:
					textTime2.text = "\nEscenario\ndespejado!";
					break;
				case SystemLanguage.Portuguese:
					textTime2.text = "\nFase\nconcluida!";
					break;
				default:
					textTime2.text = "\nStage\nClear!";
					break;
				}
				EndOfLevel();
			}
			else
			{
				// The score is only recomputed while the level continues, and waitDebriefStart
				// keeps it current afterwards.
				ActualizeScore();
			}
			break;
		}
		case _GameSateFSM.waitDebriefStart:
		{
			// The player eases toward targetScaleNP, which EndOfLevel sets to 1.5.
			float scale = Mathf.Lerp(pl.localScale.x, targetScaleNP, Time.deltaTime);
			pl.localScale = Vector3.one * scale;
			mix();
			if (waitGameState > 0f)
			{
				waitGameState -= Time.deltaTime;
				ActualizeScore();
				// Fades the engine sound out on every frame of the wait.
				_targetEngineCurve = 0f;
				break;
			}
			// After the 6-second wait from EndOfLevel, the totals are saved once and the state
			// moves to None so this does not run again.
			PlayerPrefs.SetInt("TOTAL_HUMAN" + currentLevel, Human2._nbHuman2CatchUp);
			PlayerPrefs.SetInt("TOTAL_ANIMAL" + currentLevel, Human2._nbAnimal2CatchUp);
			PlayerPrefs.SetInt("TOTAL_ZSPROTCH" + currentLevel, Human2._nbHuman2ZSprotch);
			PlayerPrefs.SetInt("TOTAL_ZCATCH" + currentLevel, Human2._nbHuman2ZC);
			PlayerPrefs.SetInt("TOTAL_GOLDCOIN" + currentLevel, coin._nbGoldCatch);
			// The remaining time is saved rounded up, so 3.2 seconds left is stored as 4.
			PlayerPrefs.SetInt("TOTAL_EXTRATIME" + currentLevel, (int)Mathf.Ceil(scoreTimeInSec));
			PlayerPrefs.SetInt("TOTAL_NO_DAMAGE" + currentLevel, _CptNbHits);
			PlayerPrefs.SetInt("TOTAL_NO_LANDING" + currentLevel, _CptNbLandings);
			// Moving to None stops this state, so the totals are written once.
			_GameState = _GameSateFSM.None;
			break;
		}
		case _GameSateFSM.HUDDebriefStartReadyToShow:
			mix();
			// Opens the HUD and clears _bShown, then waits in the next state until it is set
			// again.
			hudPause.Show();
			_bShown = false;
			_GameState = _GameSateFSM.HUDDebriefStartWaitUntilShown;
			break;
		case _GameSateFSM.HUDDebriefStartWaitUntilShown:
			mix();
			if (!_bShown)
			{
				break;
			}
			_GameState = _GameSateFSM.DeBrief;
			break;
		case _GameSateFSM.DeBrief:
			mix();
			// The debrief stays until the HUD raises its play flag.
			if (!hudPause.bPlay)
			{
				break;
			}
			_GameState = _GameSateFSM.HUDDebriefStartHide;
			break;
		case _GameSateFSM.HUDDebriefStartHide:
			mix();
			hudPause.Hide();
			// Restarts the fade object with bPong false, which is the setting hideCanvasGeneral
			// also uses.
			GOFadeIn.transform.parent.gameObject.SetActive(value: true);
			GOFadeIn.GetComponent<FadeInGame>().bPong = false;
			GOFadeIn.GetComponent<FadeInGame>().laps = GOFadeIn.GetComponent<FadeInGame>().lapsRef;
			_GameState = _GameSateFSM.waitEndFade;
			break;
		case _GameSateFSM.waitEndFade:
			mix();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Eases the mixer value toward its target by Lerp with factor deltaTime × speed, so each frame
	/// closes a fixed share of the gap. At speed 0.5 and 60 fps, about 0.83% is closed per frame.
	/// The parameters are written only while the value differs from the target.
	/// </summary>
	private void mix()
	{
		if (audioMixerVolumeTarget != audioMixerVolume)
		{
			audioMixerVolume = Mathf.Lerp(audioMixerVolume, audioMixerVolumeTarget, Time.deltaTime * audioMixerVolumeTargetSpeed);
			audioMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
			audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
		}
	}

	/// <summary>
	/// Counts caught humans, caught animals, squashed zombies and gold coins. For example, 3
	/// humans, 1 animal, 2 squashed and 4 gold give 60 + 50 + 10 + 4 = 124.
	/// </summary>
	private void ActualizeScore()
	{
		scoreTotal = Human2._nbHuman2CatchUp * SCORE_HUMAN;
		scoreTotal += Human2._nbAnimal2CatchUp * SCORE_ANIMAL;
		scoreTotal += Human2._nbHuman2ZSprotch * SCORE_ZOMBIESPROTCH;
		scoreTotal += coin._nbGoldCatch * SCORE_GOLDCOIN;
	}

	/// <summary>
	/// Started by EndOfLevel. After 4 scaled seconds it fades the general canvas out over about 1
	/// second, which normally ends before the 6 second debrief wait sets None. It then fades the
	/// audio to -80 over 1 unscaled second and loads the next scene asynchronously.
	/// </summary>
	private IEnumerator hideCanvasGeneral()
	{
		yield return new WaitForSeconds(2.5f);
		Pixeliser.Out();
		yield return new WaitForSeconds(1.5f);
		GOFadeIn.transform.parent.gameObject.SetActive(value: true);
		GOFadeIn.GetComponent<FadeInGame>().bPong = false;
		GOFadeIn.GetComponent<FadeInGame>().laps = GOFadeIn.GetComponent<FadeInGame>().lapsRef;
		percentCanvasGeneralAlpha = 1f;
		// Leaves the first fade early if the state has already reached None.
		while (percentCanvasGeneralAlpha != 0f && _GameState != _GameSateFSM.None)
		{
			percentCanvasGeneralAlpha -= Time.deltaTime * 1f;
			if (percentCanvasGeneralAlpha < 0f)
			{
				percentCanvasGeneralAlpha = 0f;
			}
			grCanvasGeneral.alpha = percentCanvasGeneralAlpha;
			yield return null;
		}
		percentCanvasGeneralAlpha = 1f;
		audioMixerVolumeTarget = -80f;
		float savVol = audioMixerVolume;
		while (percentCanvasGeneralAlpha != 0f)
		{
			percentCanvasGeneralAlpha -= Time.unscaledDeltaTime;
			if (percentCanvasGeneralAlpha < 0f)
			{
				percentCanvasGeneralAlpha = 0f;
			}
			// Linear fade from the volume at this moment to -80. For example, from -20 at halfway
			// this gives -50.
			audioMixerVolume = Mathf.Lerp(savVol, audioMixerVolumeTarget, 1f - percentCanvasGeneralAlpha);
			audioMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
			audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
			yield return null;
		}
		AsyncOperation op = SceneManager.LoadSceneAsync("RenmeTia_Debriefing_2.0");
		while (!op.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Started in InitLevel. It runs Pixeliser.In, restarts the fade object with bPong true, and
	/// raises the general canvas alpha from 0 to 1 over about 1 scaled second.
	/// </summary>
	private IEnumerator showCanvasGeneral()
	{
		Pixeliser.In();
		GOFadeIn.transform.parent.gameObject.SetActive(value: true);
		GOFadeIn.GetComponent<FadeInGame>().bPong = true;
		GOFadeIn.GetComponent<FadeInGame>().laps = GOFadeIn.GetComponent<FadeInGame>().lapsRef;
		percentCanvasGeneralAlpha = 0f;
		while (percentCanvasGeneralAlpha != 1f)
		{
			percentCanvasGeneralAlpha += Time.deltaTime * 1f;
			if (percentCanvasGeneralAlpha > 1f)
			{
				percentCanvasGeneralAlpha = 1f;
			}
			grCanvasGeneral.alpha = percentCanvasGeneralAlpha;
			yield return null;
		}
	}

	/// <summary>
	/// Ends play. It starts the leaving sequence and gives waitDebriefStart 6 seconds, moves the
	/// player to layer 24, disables the hook collider if there is one, fades the mixer toward -80
	/// at speed 0.25, and makes the player grow to 1.5.
	/// </summary>
	private void EndOfLevel()
	{
		StartCoroutine("hideCanvasGeneral");
		_GameState = _GameSateFSM.waitDebriefStart;
		waitGameState = 6f;
		newPlayer player = pl.gameObject.GetComponent<newPlayer>();
		player.gameObject.layer = 24;
		if (player.GOHooker != null)
		{
			player.GOHooker.GetComponent<CircleCollider2D>().enabled = false;
		}
		audioMixerVolumeTarget = -80f;
		audioMixerVolumeTargetSpeed = 0.25f;
		targetScaleNP = 1.5f;
	}

    /// <summary>
    /// Toggles the pause only from Playing or Pausing. Presses in any other state do nothing.
    /// </summary>
    public void btPause()
	{
		if (_GameState == _GameSateFSM.Playing)
		{
			_GameState = _GameSateFSM.Pause;
			audioBtSelect.Play();
		}
		else if (_GameState == _GameSateFSM.Pausing)
		{
			 hudPause.Hide();
			_GameState = _GameSateFSM.UnPause;
			audioBtCancel.Play();
		}
	}

    /// <summary>
    /// Swaps the pause buttons for the replay confirmation and makes the background fully opaque.
    /// </summary>
    public void btReplay()
	{
		grBtPause.gameObject.SetActive(value: false);
		grBtConfirmReplay.gameObject.SetActive(value: true);
		grBtConfirmMainMenu.gameObject.SetActive(value: false);
		hudPause.percentAlphaTargetAll = 1f;
		hudPause.percentAlphaTargetBKGquit = 1f;
		audioBtSelect.Play();
	}

    /// <summary>
    /// Same as btReplay, but for the main menu confirmation.
    /// </summary>
    public void btMainMenu()
	{
		grBtPause.gameObject.SetActive(value: false);
		grBtConfirmReplay.gameObject.SetActive(value: false);
		grBtConfirmMainMenu.gameObject.SetActive(value: true);
		hudPause.percentAlphaTargetAll = 1f;
		hudPause.percentAlphaTargetBKGquit = 1f;
		audioBtSelect.Play();
	}

	/// <summary>
	/// Returns to the pause buttons with the background at 0.7 alpha, as when the pause first
	/// opens.
	/// </summary>
	public void btReplayCancelled()
	{
		grBtPause.gameObject.SetActive(value: true);
		grBtConfirmReplay.gameObject.SetActive(value: false);
		grBtConfirmMainMenu.gameObject.SetActive(value: false);
		hudPause.percentAlphaTargetAll = 1f;
		hudPause.percentAlphaTargetBKGquit = 0.7f;
		audioBtCancel.Play();
	}

	public void btMainMenuCancelled()
	{
		grBtPause.gameObject.SetActive(value: true);
		grBtConfirmReplay.gameObject.SetActive(value: false);
		grBtConfirmMainMenu.gameObject.SetActive(value: false);
		// Like the replay cancel, this restores the full pause layout.
		hudPause.percentAlphaTargetAll = 1f;
		hudPause.percentAlphaTargetBKGquit = 0.7f;
		audioBtCancel.Play();
	}

	public void btReplayConfirmed()
	{
		audioBtSelect.Play();
		StartCoroutine(HUDFragHitToReplay());
	}

	/// <summary>
	/// Time.timeScale is still 0 while paused, so the wait uses real time. Then the active scene is
	/// reloaded.
	/// </summary>
	private IEnumerator HUDFragHitToReplay()
	{
		hudPause.FragHit();
		yield return new WaitForSecondsRealtime(2f);
		yield return StartCoroutine(loadInGameScene(SceneManager.GetActiveScene().name));
	}

	public void btMainMenuConfirmed()
	{
		audioBtSelect.Play();
		StartCoroutine(HUDFragHitToMainMenu());
	}

	/// <summary>
	/// Time is resumed first so the scaled 0.8 s wait can finish.
	/// </summary>
	private IEnumerator HUDFragHitToMainMenu()
	{
		Time.timeScale = 1f;
		hudPause.FragHit();
		yield return new WaitForSeconds(0.8f);
		audioHit.PlayScheduled(0.0);
		yield return StartCoroutine(loadInGameScene("JMcFloyd_Menu_2.0"));
	}

	/// <summary>
	/// Fades the confirmation panels out, then fades in the loading group while easing the volume
	/// to -80 under the music cap, each over 1 unscaled second, and then loads the scene. Unscaled
	/// time keeps it moving while paused.
	/// </summary>
	private IEnumerator loadInGameScene(string scene)
	{
		if (bAvoidRepeat)
		{
			yield return null;
			yield break;
		}
		bAvoidRepeat = true;
		float percentAlpha = 1f;
		grPleaseWaitLoading.alpha = 0f;
		while (percentAlpha != 0f)
		{
			percentAlpha -= Time.unscaledDeltaTime;
			if (percentAlpha < 0f)
			{
				percentAlpha = 0f;
			}
			grBtConfirmReplay.alpha = percentAlpha;
			grBtConfirmMainMenu.alpha = percentAlpha;
			yield return null;
		}
		percentAlpha = 1f;
		grPleaseWaitLoading.gameObject.SetActive(true);
		grBtConfirmReplay.gameObject.SetActive(value: false);
		grBtConfirmMainMenu.gameObject.SetActive(value: false);
		audioMixerVolumeTarget = -80f;
		float savVol = audioMixerVolume;
		while (percentAlpha != 0f)
		{
			percentAlpha -= Time.unscaledDeltaTime;
			if (percentAlpha < 0f)
			{
				percentAlpha = 0f;
			}
			grPleaseWaitLoading.alpha = 1f - percentAlpha;
			// Linear fade from the saved volume. For example, from -20 at halfway this gives -50.
			audioMixerVolume = Mathf.Lerp(savVol, Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolumeTarget), 1f - percentAlpha);
			audioMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
			audioEngine.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
			yield return null;
		}
		AsyncOperation op = SceneManager.LoadSceneAsync(scene);
		while (!op.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Stores -1E+07 as this level's best score.
	/// </summary>
	public void BtReset()
	{
		nbBestScore = -1E+07f;
		PlayerPrefs.SetFloat("BESTSCORE" + currentLevel, nbBestScore);
	}

	/// <summary>
	/// After 0.65 s it appends message to the existing dialog text one character at a time. A 0.005
	/// s wait is shorter than a frame, so in practice one character is added per frame.
	/// </summary>
	public IEnumerator TypeText()
	{
		yield return new WaitForSeconds(65f / 100f);
		foreach (char c in message.ToCharArray())
		{
			textDialog.text += c;
			yield return new WaitForSeconds(0.005f);
		}
	}

	/// <summary>
	/// A missing flag is first stored as 1, so the first press turns sound off. The caps are then
	/// reapplied. The next mixer write picks up the new cap, or the next step of any running fade.
	/// </summary>
	public void btSounClicked()
    {
		if (!PlayerPrefs.HasKey("SF_SOUND"))
        {
			PlayerPrefs.SetInt("SF_SOUND", 1);
        }
		if (PlayerPrefs.GetInt("SF_SOUND") == 0)
		{
			PlayerPrefs.SetInt("SF_SOUND", 1);
		}
        else
        {
			PlayerPrefs.SetInt("SF_SOUND", 0);
		}
		setSoundAndMusic();
	}
	/// <summary>
	/// Same toggle as btSounClicked, for the music flag.
	/// </summary>
	public void btMusicClicked()
	{
		if (!PlayerPrefs.HasKey("SF_MUSIC"))
		{
			PlayerPrefs.SetInt("SF_MUSIC", 1);
		}
		if (PlayerPrefs.GetInt("SF_MUSIC") == 0)
		{
			PlayerPrefs.SetInt("SF_MUSIC", 1);
		}
		else
		{
			PlayerPrefs.SetInt("SF_MUSIC", 0);
		}
		setSoundAndMusic();
	}

	/// <summary>
	/// Reads both flags, treating a missing one as on. It sets each button sprite and the matching
	/// cap: 0 when on, -80 when off.
	/// </summary>
	public void setSoundAndMusic()
    {
		if (!PlayerPrefs.HasKey("SF_SOUND"))
		{
			PlayerPrefs.SetInt("SF_SOUND", 1);
		}
		if (PlayerPrefs.GetInt("SF_SOUND") == 1)
		{
			imgBtSound.sprite = spBtSoundOn;
			audioMixerVolumeFromPauseFX = 0;
		}
		else
		{
			imgBtSound.sprite = spBtSoundOff;
			audioMixerVolumeFromPauseFX = -80;
		}


		if (!PlayerPrefs.HasKey("SF_MUSIC"))
		{
			PlayerPrefs.SetInt("SF_MUSIC", 1);
		}
		if (PlayerPrefs.GetInt("SF_MUSIC") == 1)
		{
			imgBtMusic.sprite = spBtMusicOn;
			audioMixerVolumeFromPauseMUSIC = 0;
		}
		else
		{
			imgBtMusic.sprite = spBtMusicOff;
			audioMixerVolumeFromPauseMUSIC = -80;
		}
	}
}
