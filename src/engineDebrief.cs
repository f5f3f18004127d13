/*
 * Runs the end-of-level debrief screen and then hands off to ship selection. OnEnable reads the
 * finished level's counters from PlayerPrefs and its name and medal thresholds from a loaded
 * Container profile, then starts the debrief coroutine. The coroutine counts each scoring category
 * up, raising scoreTotal, spawning floating buoy objects and calling ChkMedalsAndAdjustFluid every
 * frame to award medals and set the liquid gauge height. It then saves the high score and unlock
 * flags and waits for btSelectShip to set the static _fsm to SELECT_SHIP before cross-fading
 * panels. Update eases mixer volume and drives medal shine, and the button handlers load the menu
 * or the play scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// The step of the screen is held in the static _fsm, which the debrief coroutine, Update and the
/// button handlers read and write.
/// </summary>
public class engineDebrief : MonoBehaviour {

	/// <summary>
	/// Parent whose children are each expected to carry a ParticleSystem; OnEnable caches them and
	/// ChkMedalsAndAdjustFluid starts them when the third medal is reached.
	/// </summary>
	public Transform ps;
	/// <summary>
	/// Main modules of pss, filled in the same index order so mpss[i] belongs to pss[i].
	/// </summary>
	public ParticleSystem.MainModule[] mpss;

	public ParticleSystem[] pss;

	/// <summary>
	/// Static, so it is shared by every instance of this component.
	/// </summary>
	public static DEBRIEF_FSM _fsm;
	public CanvasGroup grSelectShip;
	public CanvasGroup grDebrief;

	/// <summary>
	/// Fade progress from 0 to 1 for the debrief and ship-select panels; loadInGameScene uses its
	/// own local of the same name.
	/// </summary>
	public float percentAlpha;
	
	public int currentLevel;
	private Container pc;
	public Text[] txtLeft;
	public Text[] txtRight;
	public Text txtScoreTotal;
	public Text txtMission;
	public Transform[] tMedals;
	/// <summary>
	/// Built from tMedals in OnEnable in the same order; ChkMedalsAndAdjustFluid spins entry 0 for
	/// the first medal, entry 2 for the second and entry 1 for the third.
	/// </summary>
	private medalDebrief[] medalsDebrief;
	public Image imgFluidBKG;
	public RectTransform rectFl;
	public float topFromMin;
	/// <summary>
	/// Holds the fluid image's bottom and top offsets read in OnEnable, used once to set the
	/// starting fill.
	/// </summary>
	public float topToMax;
	public Transform tLimit1;
	public Transform tLimit2;
	public Transform tLimit3;
	/// <summary>
	/// Start from the local y of tLimit1 and tLimit3; OnEnable then replaces limitMaxY with the
	/// liquid top's local y, and these two bound every gauge height afterwards.
	/// </summary>
	public float limitMinY;
	public float limitMaxY;
	public Transform liquidTopFront;
	public Transform liquidTopBack;
	public Transform tObjectFloating;
	public GameObject prefabHumanSwim;
	public GameObject prefabHumanHelp;
	public GameObject prefabZombieSwim;
	public GameObject prefabScrewSwim;
	public GameObject[] prefabAnimalsSwim;
	public AudioSource blipTime;
	public AudioSource blipMalus;
	public Button btNext;
	public AudioSource audioSelectBt;
	public AudioSource audioMedal1;
	public AudioSource audioMedal2;
	public AudioSource audioMedal3;
	public AudioSource audioReward;
	private bool bFirstAnimalDone;//some times the animal is instantiated in debrief not underwater, in this case the first animal has no effect
	
	public Text txtdebug1;
	public Text txtdebug2;
	public Text txtdebug3;
	
	/// <summary>
	/// INIT is set on enable, PLAYING while counting and waiting, SELECT_SHIP by btSelectShip, and
	/// the two GOTO states by the scene-loading handlers.
	/// </summary>
	public enum DEBRIEF_FSM {INIT, PLAYING, SELECT_SHIP, GOTOMAINMENU, GOTOPLAY};

	public Text tSave;
	
	/// <summary>
	/// Per-level counters read from PlayerPrefs keys made of the counter name followed by
	/// currentLevel.
	/// </summary>
	int TOTAL_HUMAN;
	int TOTAL_ANIMAL;
	int TOTAL_ZSPROTCH;
	int TOTAL_ZCATCH;
	int TOTAL_GOLDCOIN;
	int TOTAL_EXTRATIME;
	int TOTAL_NO_DAMAGE;
	int TOTAL_NO_LANDING;
	/// <summary>
	/// Each flag is set once its threshold is crossed, so a medal's sound and spin play at most
	/// once per enable.
	/// </summary>
	private bool bMedal1;
	private bool bMedal2;
	private bool bMedal3;

	public float scoreTotal;
	/// <summary>
	/// Assigned together with scoreTotal in every counting phase; the gauge height is computed from
	/// this value.
	/// </summary>
	public float scoreTotalET1;
	
	/// <summary>
	/// Defaults only; OnEnable overwrites all three with the current level's objective values.
	/// </summary>
	int scoreMedal1 = 25;
	int scoreMedal2 = 151;
	int scoreMedal3 = 301;

	/// <summary>
	/// Full scale of the gauge, set to the third medal threshold plus 70.
	/// </summary>
	private float scoreMaxFromLevel;

	private float precalc;

	public float limitYTopMin; //low score
	public float limitYTopMax;//hight score

	private bool bNewHighScore;

	/// <summary>
	/// Last buoy in the floating chain; each spawned buoy links to it and then takes its place.
	/// </summary>
	public Transform tPreviousBuoy;

	/// <summary>
	/// Gauge fill fraction computed in ChkMedalsAndAdjustFluid.
	/// </summary>
	public float temoin;
	/// <summary>
	/// Seconds left before Update makes the medals shine again.
	/// </summary>
	private float nextShine;
	
	public float audioMixerVolume;
	public float audioMixerVolumeTarget;
	
	/// <summary>
	/// Caps from the sound and music settings: 0 when enabled, -80 when switched off; Update and
	/// loadInGameScene apply the smaller of the cap and audioMixerVolume.
	/// </summary>
	private float audioMixerVolumeFromPauseMUSIC;
	private float audioMixerVolumeFromPauseFX;
	public AudioSource audioLevelMusic;

	public CanvasGroup grPleaseWaitLoading;
	public Text txtTipOfTherDay;

	/// <summary>
	/// Set when loadInGameScene starts, after which the play handlers and the loader return at
	/// once.
	/// </summary>
	private bool bAvoidRepeat;
	private bool bForceShine;
	private bool bMoveFluid;
	

	/// <summary>
	/// Resets the whole screen each time the object is enabled, then starts the debrief coroutine.
	/// </summary>
	private void OnEnable () {

		setSoundAndMusic ();
		// The start value sits just below the target so Update sees them differ and pushes the
		// mixer parameters on the next frame.
		audioMixerVolumeTarget=5*1;
		audioMixerVolume=audioMixerVolumeTarget-0.01f;

		
		switch (Application.systemLanguage) {
			
			case SystemLanguage.French:tSave.text="Sauve";break;
			case SystemLanguage.German:tSave.text="Gespeichert";break;
			case SystemLanguage.Spanish:tSave.text="Guardado";break;
			case SystemLanguage.Portuguese:tSave.text="Salvo";break;
			default:tSave.text="Saved";break;
		}


		// Caches every child particle system with its main module so the third medal can start
		// them all.
		int npss=ps.gameObject.transform.childCount;
				
		pss=new ParticleSystem[npss];

		mpss=new ParticleSystem.MainModule[npss];
				
		for(int i=0;i!=npss;i++){
						
			pss[i]=ps.gameObject.transform.GetChild(i).GetComponent<ParticleSystem>();

			mpss[i]=pss[i].main;
		}

		grPleaseWaitLoading.gameObject.SetActive(false);
		
		// currentLevel is a zero-based index into pc.Profils, while btLevel keys count from 1, so
		// the next level's key is currentLevel+2; for example level index 4 checks btLevel6.
		currentLevel=PlayerPrefs.GetInt("currentLevel");
		
		// Up to index 28 the Next button shows only if the next level is already unlocked; from
		// index 29 on it is hidden.
		if( currentLevel<=28){
			
			if (PlayerPrefs.GetInt("btLevel" + Mathf.Min(30,(currentLevel+2)).ToString ()) == 1){
				
				btNext.gameObject.GetComponent<btFlick>().bInteractable=true;
				btNext.gameObject.GetComponent<btFlick>().enabled=true;
				btNext.interactable=true;
				btNext.gameObject.SetActive(true);
				
			}else{
				
				btNext.gameObject.GetComponent<btFlick>().bInteractable=false;
				btNext.gameObject.GetComponent<btFlick>().enabled=false;
				btNext.interactable=false;
				
				btNext.gameObject.SetActive(false);
				
			}
		}else{
			
			btNext.gameObject.GetComponent<btFlick>().bInteractable=false;
			btNext.gameObject.GetComponent<btFlick>().enabled=false;
			btNext.interactable=false;
			btNext.enabled=true;
			btNext.gameObject.SetActive(false);
			
		}

		// Returns the state to INIT so Update clears any pending forced shine until the coroutine
		// moves to PLAYING.
		_fsm=DEBRIEF_FSM.INIT;
		
		grSelectShip.alpha = 0.0f;
		grSelectShip.gameObject.SetActive(false);
		grDebrief.alpha = 0.0f;
		grDebrief.gameObject.SetActive(true);

		switch (Application.systemLanguage) {
			
			case SystemLanguage.French:pc = Container.Load("Profil_newFR");break;
			case SystemLanguage.German:pc = Container.Load("Profil_newDE");break;
			case SystemLanguage.Spanish:pc = Container.Load("Profil_newES");break;
			case SystemLanguage.Portuguese:pc = Container.Load("Profil_newPT");break;
			default: pc = Container.Load("Profil");break;
		}
		
		txtMission.text=pc.Profils[currentLevel].name;

		// Medal thresholds come from the profile objectives, cast to int.
		scoreMedal1 = (int)pc.Profils[currentLevel].Obj1_Value;
        scoreMedal2 = (int) pc.Profils[currentLevel].Obj2_Value;
        scoreMedal3 = (int) pc.Profils[currentLevel].Obj3_Value;
		
		txtdebug1.text=scoreMedal1.ToString("F0");
		txtdebug2.text=scoreMedal2.ToString("F0");
		txtdebug3.text=scoreMedal3.ToString("F0");

		medalsDebrief=new medalDebrief[tMedals.Length];

		for (int i=0;i!=tMedals.Length;i++){

			medalsDebrief[i]=tMedals[i].gameObject.GetComponent<medalDebrief>();

		}
		
		nextShine=10;
		
		// Takes the fluid image's current top and bottom offsets as its range, then starts the
		// fill 5% of the way from bottom to top.
		rectFl = imgFluidBKG.GetComponent<RectTransform>();
		topToMax = rectFl.offsetMax.y;
		topFromMin = rectFl.offsetMin.y;
        rectFl.offsetMax = new Vector2(rectFl.offsetMax.x, Mathf.Lerp(topFromMin, topToMax, 0.05f));
		
		
		//init debrief scenario
		TOTAL_HUMAN = PlayerPrefs.GetInt("TOTAL_HUMAN" +( currentLevel).ToString());
		TOTAL_ANIMAL  = PlayerPrefs.GetInt("TOTAL_ANIMAL" + (  currentLevel).ToString());
		TOTAL_ZSPROTCH = PlayerPrefs.GetInt("TOTAL_ZSPROTCH" + (  currentLevel).ToString());
		TOTAL_ZCATCH  = PlayerPrefs.GetInt("TOTAL_ZCATCH" + (  currentLevel).ToString());
		TOTAL_GOLDCOIN  = PlayerPrefs.GetInt("TOTAL_GOLDCOIN" + (  currentLevel).ToString());
		TOTAL_EXTRATIME  = PlayerPrefs.GetInt("TOTAL_EXTRATIME"  + (  currentLevel).ToString());
		TOTAL_NO_DAMAGE  = PlayerPrefs.GetInt("TOTAL_NO_DAMAGE" + ( currentLevel).ToString());
		TOTAL_NO_LANDING = PlayerPrefs.GetInt("TOTAL_NO_LANDING" + (  currentLevel).ToString());	
		
		// For example a third threshold of 300 gives a full scale of 370.
		scoreMaxFromLevel= scoreMedal3+70;

		bMedal1=false;
		bMedal2=false;
		bMedal3=false;

		// Starts the buoy chain at tLimit1's world height, read before the markers below are
		// moved.
		tPreviousBuoy.position=new Vector3(0,tLimit1.position.y,0);

		// Read before the markers move, so they bound the original marker span.
		limitMinY=tLimit1.transform.localPosition.y;
		limitMaxY=tLimit3.transform.localPosition.y;
		
		// Places each medal marker at its threshold's share of the span; with span 0 to 500,
		// threshold 100 and full scale 370, the marker lands at about 135.1.
		tLimit1.transform.localPosition=new Vector3(tLimit1.transform.localPosition.x,
			limitMinY + (limitMaxY - limitMinY) * scoreMedal1 / scoreMaxFromLevel, 
			tLimit1.transform.localPosition.z);

		tLimit2.transform.localPosition=new Vector3(tLimit2.transform.localPosition.x,
			limitMinY + (limitMaxY - limitMinY) * scoreMedal2 / scoreMaxFromLevel, 
			tLimit1.transform.localPosition.z);

		tLimit3.transform.localPosition=new Vector3(tLimit3.transform.localPosition.x,
			limitMinY + (limitMaxY - limitMinY) * scoreMedal3 / scoreMaxFromLevel, 
			tLimit1.transform.localPosition.z);
			
		
		// From here on the gauge spans from tLimit1's original height to the liquid top's original
		// height, and both liquid tops are dropped to the bottom so the gauge starts empty.
		limitMaxY = liquidTopFront.transform.localPosition.y;
		
		liquidTopFront.transform.localPosition=new Vector3(liquidTopFront.transform.localPosition.x,
			limitMinY,
			liquidTopFront.transform.localPosition.z);
		
		liquidTopBack.transform.localPosition=new Vector3(liquidTopBack.transform.localPosition.x,
			limitMinY,
			liquidTopBack.transform.localPosition.z);
		

				
		scoreTotal = 0;
		scoreTotalET1 = 0;
		
		// Hides all eight result rows; each phase of the coroutine shows its own row as it starts.
		for(int i=0;i!=txtLeft.Length;i++){
			
			txtLeft[i].gameObject.SetActive(false);
			txtRight[i].gameObject.SetActive(false);
			txtScoreTotal.gameObject.SetActive(true);
			
			txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal+"</size> <size=60>pts</size></color>";
		}
		
		bFirstAnimalDone = false;

		// Stops any debrief already running from an earlier enable so only one counts at a time.
		StopAllCoroutines();
				
		StartCoroutine(debrief());
	}

	/// <summary>
	/// Fades the debrief in, then runs up to eight counting phases in a fixed order: zombies
	/// aboard, screws, humans, animals, bonus kills, no landing, no damage and extra time. Each
	/// phase uses one fixed row of txtLeft and txtRight and adds to the score left by the phases
	/// before it. It then saves the score and unlocks, waits for the ship-select button, and
	/// cross-fades to ship selection.
	/// </summary>
	IEnumerator debrief(){

		string strZOMBIE;
		string strABORD;
		string strECROU;
		string strHUMAIN;
		string strGirafe;
		string strOursBlanc;
		string strVache;
		string strCerf;
		string strKangourou;
		string strPanda;
		string stranimal;
		string stranimaux;
		string strPASDATTERRISSAGE;
		string strPASDECHOC;
		string strBONUSDETEMPS;
		
		switch (Application.systemLanguage) {
			
			case SystemLanguage.French:strZOMBIE="ZOMBIE";
				strABORD="A BORD";
				strECROU="ECROU";
				strHUMAIN="HUMAIN";
				strGirafe="GIRAFE";
				strOursBlanc="OURS BLANC"; 
				strVache="VACHE";
				strCerf="CERF";
				strKangourou="KANGOUROU";
				strPanda= "PANDA";
				stranimal="ANIMAL";
				stranimaux="ANIMAUX";
				strPASDATTERRISSAGE="PAS D ATTERRISSAGE";
				strPASDECHOC="PAS DE CHOC";
				strBONUSDETEMPS="BONUS DE TEMPS";
				break;
			case SystemLanguage.German:strZOMBIE="ZOMBIE";
				strABORD="AN BORD";
				strECROU="SCHRAUBE";
				strHUMAIN="MENSCH";
				strGirafe="GIRAFFE";
				strOursBlanc="EISBAR"; 
				strVache="KUH";
				strCerf="REH";
				strKangourou="KANGURU";
				strPanda= "PANDA";
				stranimal="TIER";
				stranimaux="TIERE";
				strPASDATTERRISSAGE="KEINE LANDUNG";
				strPASDECHOC="KEIN TREFFER";
				strBONUSDETEMPS="ZUSATZLICHE ZEIT";
				break;
			case SystemLanguage.Spanish:strZOMBIE="ZOMBI";
				strABORD="A BORDO";
				strECROU="TORNILLO";
				strHUMAIN="HUMANO";
				strGirafe="JIRAFA";
				strOursBlanc="OSO BLANCO"; 
				strVache="VACA";
				strCerf="CIERVO";
				strKangourou="CANGOURO";
				strPanda= "PANDA";
				stranimal="ANIMAL";
				stranimaux="ANIMALES";
				strPASDATTERRISSAGE="NO ATERRIZAR";
				strPASDECHOC="NO GOLPEAR";
				strBONUSDETEMPS="TIEMPO ADICIONAL";
				break;
			case SystemLanguage.Portuguese:strZOMBIE="ZUMBI";
				strABORD="A BORDO";
				strECROU="PARAFUSO";
				strHUMAIN="HUMANO";
				strGirafe="GIRAFA";
				strOursBlanc="OURSO POLAR"; 
				strVache="VACA";
				strCerf="CORCA";
				strKangourou="CANGURU";
				strPanda= "PANDA";
				stranimal="ANIMAL";
				stranimaux="ANIMAIS";
				strPASDATTERRISSAGE="SEM POUSO";
				strPASDECHOC="SEM ERROU";
				strBONUSDETEMPS="TEMPO EXTRA";
				break;
			default: 
				strZOMBIE="ZOMBIE";
				strABORD="ONBOARD";
				strECROU="SCREW";
				strHUMAIN="HUMAN";
				strGirafe="GIRAFFE";
				strOursBlanc="WHITE BEAR"; 
				strVache="COW";
				strCerf="DEER";
				strKangourou="KANGAROO";
				strPanda= "PANDA";
				stranimal="ANIMAL";
				stranimaux="ANIMALS";
				strPASDATTERRISSAGE="NO LANDING";
				strPASDECHOC="NO HIT";
				strBONUSDETEMPS="EXTRA TIME";
				break;
		}

		// Highest whole count reached in the current phase, so a buoy or blip fires only when that
		// count grows.
		int oldCount = 0; 

		_fsm=DEBRIEF_FSM.PLAYING;
		
		// Fades in over about one second; clamping to exactly 1 is what lets the loop's equality
		// test end.
		percentAlpha=0;
		while(percentAlpha!=1){
			
			percentAlpha+=Time.deltaTime;
			if(percentAlpha>1){percentAlpha=1;}
			
			grDebrief.alpha = percentAlpha;
			
			yield return null;
		}
		
		// Each counting phase runs for one second: currentCount moves linearly from 0 to the
		// total, and the score becomes the phase's base plus count times the per-item value. With
		// three items, after half a second the count is 1.5 and the label shows Ceil, so 2.
		if(TOTAL_ZCATCH>0){
			
			txtLeft[0].gameObject.SetActive(true);
			txtRight[0].gameObject.SetActive(true);
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			// Score from earlier phases, so this phase adds on top of it instead of replacing it.
			float scoreTotalREF=scoreTotal;
			oldCount = 0;
			
			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, TOTAL_ZCATCH, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount*engine.SCORE_ZOMBIEONBOARD);
				
				txtLeft[0].text="<color=#FF0000><size=60>"+((int)Mathf.Ceil(currentCount))+"</size></color><color=#FFFFFF><size=60> "+strZOMBIE;
				// An "s" is appended to the word when the shown count is above one.
				if(((int)Mathf.Ceil(currentCount))>1){txtLeft[0].text+="s";}
				txtLeft[0].text+=" "+strABORD+"</size></color>";
				
				txtRight[0].text="<color=#FF8400><size=60>"+(int)(currentCount*engine.SCORE_ZOMBIEONBOARD)+"</size></color>"; 
				
				ChkMedalsAndAdjustFluid();
				
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>"; 
				
				// One buoy spawns per frame in which the rounded-up count grows; a long frame that
				// skips a number spawns only one for that frame.
				if(oldCount<(int)Mathf.Ceil(currentCount)){
					oldCount=(int)Mathf.Ceil(currentCount);
					// Spawned under tObjectFloating, then moved two levels up while keeping its
					// world position; it is linked to the previous buoy and becomes the new end of
					// the chain.
					GameObject go=GameObject.Instantiate(prefabZombieSwim, tObjectFloating);
					go.transform.SetParent(tObjectFloating.parent.parent,true);
					go.GetComponent<buoyJauge>().tTop=tObjectFloating;
					go.GetComponent<buoyJauge>().tPreviousBuoy=tPreviousBuoy;
					tPreviousBuoy=go.transform;
				}
				
				yield return null;
			}
		}
		
		
		
		// Coins are shown with the screw label and spawn the screw prefab.
		if(TOTAL_GOLDCOIN>0){
			
			txtLeft[1].gameObject.SetActive(true);
			txtRight[1].gameObject.SetActive(true);
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			float scoreTotalREF=scoreTotal;
			
			oldCount = 0; 
			
			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, TOTAL_GOLDCOIN, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount*engine.SCORE_GOLDCOIN);
				
				txtLeft[1].text="<color=#FFFF00><size=60>"+((int)Mathf.Ceil(currentCount))+"</size></color><color=#FFFFFF><size=60> "+strECROU;
				
				
				
				if(((int)Mathf.Ceil(currentCount))>1){txtLeft[1].text+="s";}
				
				txtLeft[1].text+="</size></color>";
				
				txtRight[1].text="<color=#FE0072><size=60>"+(int)(currentCount*engine.SCORE_GOLDCOIN)+"</size></color>";
				
				ChkMedalsAndAdjustFluid();
				
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>";
				
				if(oldCount<(int)Mathf.Ceil(currentCount)){
					oldCount=(int)Mathf.Ceil(currentCount);
					GameObject go=GameObject.Instantiate(prefabScrewSwim, tObjectFloating);
					go.transform.SetParent(tObjectFloating.parent.parent,true);
					go.GetComponent<buoyJauge>().tTop=tObjectFloating;
					go.GetComponent<buoyJauge>().tPreviousBuoy=tPreviousBuoy;
					tPreviousBuoy=go.transform;
				}
				
				yield return null;
			}
		}
		
		
		// Humans spawn one of two prefabs with equal odds, since Random.Range with int bounds
		// returns 0 or 1.
		if(TOTAL_HUMAN>0){
			
			txtLeft[2].gameObject.SetActive(true);
			txtRight[2].gameObject.SetActive(true);
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			float scoreTotalREF=scoreTotal;
			oldCount = 0; 
			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, TOTAL_HUMAN, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount*engine.SCORE_HUMAN);
				
				txtLeft[2].text="<color=#FFFF00><size=60>"+((int)Mathf.Ceil(currentCount))+"</size></color><color=#FFFFFF><size=60> "+strHUMAIN;
				if(((int)Mathf.Ceil(currentCount))>1){txtLeft[2].text+="s";}
				txtLeft[2].text+="</size></color>";
				
				txtRight[2].text="<color=#FE0072><size=60>"+(int)(currentCount*engine.SCORE_HUMAN)+"</size></color>";
				
				ChkMedalsAndAdjustFluid();
				
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>";
				
				if(oldCount<(int)Mathf.Ceil(currentCount)){
					oldCount=(int)Mathf.Ceil(currentCount);
					GameObject go=GameObject.Instantiate(UnityEngine.Random.Range(0,2)==0 ? prefabHumanHelp : prefabHumanSwim, tObjectFloating);
					
					go.transform.SetParent(tObjectFloating.parent.parent,true);
					go.GetComponent<buoyJauge>().tTop=tObjectFloating;
					go.GetComponent<buoyJauge>().tPreviousBuoy=tPreviousBuoy;
					tPreviousBuoy=go.transform;
				}
				
				
				yield return null;
			}
		}
		
		
		
		// The animal label depends on the level's AnimalType; named animals get an "s" when the
		// truncated count is above one, and other types switch between the singular and plural
		// words.
		if(TOTAL_ANIMAL>0){
			
			txtLeft[3].gameObject.SetActive(true);
			txtRight[3].gameObject.SetActive(true);
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			float scoreTotalREF=scoreTotal;
			
			oldCount = 0; 
			
			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, TOTAL_ANIMAL, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount*engine.SCORE_ANIMAL);
				
				txtLeft[3].text="<color=#FFFF00><size=60>"+((int)Mathf.Ceil(currentCount))+"</size></color><color=#FFFFFF><size=60>" +
				                " ";
				
				
				switch(pc.Profils[currentLevel].AnimalType){
					case Human2.Animal2Type.Girafe:
						txtLeft[3].text+=strGirafe;
						if((int)currentCount>1){txtLeft[3].text+="s";}
						break;
					case Human2.Animal2Type.OursBlanc:
						txtLeft[3].text+=strOursBlanc;
						if((int)currentCount>1){txtLeft[3].text+="s";}						break;
					case Human2.Animal2Type.Cow:
						txtLeft[3].text+=strVache;
						if((int)currentCount>1){txtLeft[3].text+="s";}						break;
					case Human2.Animal2Type.Deer:
						txtLeft[3].text+=strCerf;
						if((int)currentCount>1){txtLeft[3].text+="s";}						break;
					case Human2.Animal2Type.Kangaroo:
						txtLeft[3].text+=strKangourou;
						if((int)currentCount>1){txtLeft[3].text+="s";}						break;
					case Human2.Animal2Type.Panda:
						txtLeft[3].text+=strPanda;
						if((int)currentCount>1){txtLeft[3].text+="s";}
						break;
					default:
						
						if((int)currentCount>1){txtLeft[3].text+= stranimaux;}
						else{txtLeft[3].text+= stranimal;}
						break;
				}
				
				
				txtLeft[3].text+="</size></color>";
				
				txtRight[3].text="<color=#FE0072><size=60>"+(int)(currentCount*engine.SCORE_ANIMAL)+"</size></color>";
				
				ChkMedalsAndAdjustFluid();
				
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>";
				
				
				
				if(oldCount<(int)Mathf.Ceil(currentCount)){
					
					oldCount=(int)Mathf.Ceil(currentCount);
					// The prefab is picked by the AnimalType's integer value, so prefabAnimalsSwim
					// must be ordered like that enum.
					GameObject go=GameObject.Instantiate(prefabAnimalsSwim[(int)pc.Profils[currentLevel].AnimalType], tObjectFloating);
					
					// The first animal stays under tObjectFloating and its buoyJauge is not
					// enabled here; later animals are enabled and moved up with the others.
					if(!bFirstAnimalDone){
						bFirstAnimalDone=true;
					}else{
						go.GetComponent<buoyJauge>().enabled=true;
						go.transform.SetParent(tObjectFloating.parent.parent,true);
					}
					
					go.GetComponent<buoyJauge>().tTop=tObjectFloating;
					go.GetComponent<buoyJauge>().tPreviousBuoy=tPreviousBuoy;
					
					// After an animal, the chain's end becomes the back liquid surface instead of
					// the animal.
					tPreviousBuoy=liquidTopBack;
					
				}
				
				
				yield return null;
			}
		}
		
		// Bonus kills add engine.SCORE_ZOMBIESPROTCH per zombie, and the row's words are fixed
		// rather than taken from the localized strings.
		if(TOTAL_ZSPROTCH>0){
			
			txtLeft[4].gameObject.SetActive(true);
			txtRight[4].gameObject.SetActive(true);
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			float scoreTotalREF=scoreTotal;
			
			oldCount = 0; 

			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, TOTAL_ZSPROTCH, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount*engine.SCORE_ZOMBIESPROTCH);
				
				txtLeft[4].text="<size=60><color=#FF0000>BONUSKILL</color><color=#FFFFFF> ZOMBIE";
				if(((int)Mathf.Ceil(currentCount))>1){txtLeft[4].text+="s";}
				txtLeft[4].text+="</color></size>";
				
				txtRight[4].text="<color=#FE0072><size=60>"+(int)(currentCount*engine.SCORE_ZOMBIESPROTCH)+"</size></color>";
				
				ChkMedalsAndAdjustFluid();
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>";
				
				// The malus blip plays each time the count passes a whole zombie.
				if(oldCount<(int)Mathf.Ceil(currentCount)){
					oldCount=(int)Mathf.Ceil(currentCount);
					
					blipMalus.PlayScheduled(0);
					
				}
				
				yield return null;
			}
		}
		
		
		
		// This bonus applies only when the landing counter is zero; the count runs from 0 up to
		// the bonus value itself, so the added score equals it.
		if(TOTAL_NO_LANDING==0){
			
			txtLeft[5].gameObject.SetActive(true);
			txtRight[5].gameObject.SetActive(true);
			
			blipTime.PlayScheduled(0);
			blipTime.PlayScheduled(Time.time+1);
			blipTime.PlayScheduled(Time.time+2);
			
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			float scoreTotalREF=scoreTotal;
			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, engine.SCORE_NO_LANDING, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount);
				
				txtLeft[5].text="<color=#52FF9B><size=60>BONUS</size></color><color=#FFFFFF><size=60> "+strPASDATTERRISSAGE+"</size></color>";
				txtRight[5].text="<color=#FE0072><size=60>"+(int)(currentCount)+"</size></color>"; 
				
				ChkMedalsAndAdjustFluid();
				
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>"; 
				
				yield return null;
			}
		}
		
		
		// Same scheme for a zero damage counter, using the no-damage bonus value.
		if(TOTAL_NO_DAMAGE==0){
			
			txtLeft[6].gameObject.SetActive(true);
			txtRight[6].gameObject.SetActive(true);
			
			float lapssecs = 1.0f;
			
			float currentCount = 0;
			
			float scoreTotalREF=scoreTotal;

			blipTime.PlayScheduled(0);
			blipTime.PlayScheduled(1);
			blipTime.PlayScheduled(2);
			
			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, engine.SCORE_NO_DAMAGE, 1.0f - lapssecs / 1.0f);
				
				scoreTotalET1=scoreTotal=scoreTotalREF+(currentCount);
				
				txtLeft[6].text="<color=#52FF9B><size=60>BONUS</size></color><color=#FFFFFF><size=60> "+strPASDECHOC+"</size></color>";
				txtRight[6].text="<color=#FE0072><size=60>"+(int)(currentCount)+"</size></color>"; 
				
				ChkMedalsAndAdjustFluid();
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>"; 
				
				yield return null;
			}
		}
		
		// Extra time counts for two seconds, and currentCount is a number of seconds shown as
		// minutes and seconds; 75 gives sec 15 and min 1, shown as 01:15.
		if(TOTAL_EXTRATIME>0){
			
			txtLeft[7].gameObject.SetActive(true);
			txtRight[7].gameObject.SetActive(true);
			
			float lapssecs = 2.0f;
			
			float currentCount = 0;

			float scoreTotalREF=scoreTotal;

			while (lapssecs>0){
				
				lapssecs -= Time.deltaTime;
				if(lapssecs<0){lapssecs=0;}
				
				currentCount=Mathf.Lerp(0, TOTAL_EXTRATIME, 1.0f - lapssecs / 2.0f);
				scoreTotal=scoreTotalREF+(currentCount*engine.SCORE_ONE_SECOND);
				scoreTotalET1=scoreTotalREF+(currentCount*engine.SCORE_ONE_SECOND);
					int sec = ((int)currentCount) % 60;

				int min=(((int)currentCount)-sec)/60;
				
				txtLeft[7].text="<color=#00F8FF><size=60>"+strBONUSDETEMPS+"  </size></color><color=#FFFFFF><size=70>"+
				                min.ToString("D2")+":"+sec.ToString("D2")+"</size></color>";

				// Each part is truncated to int before multiplying, so this row can differ
				// slightly from the fractional total.
				txtRight[7].text="<color=#FE0072><size=60>"+((int)currentCount*(int)engine.SCORE_ONE_SECOND)+"</size></color>";
				
				ChkMedalsAndAdjustFluid();
				
				txtScoreTotal.text="<color=#FE0072><size=150>"+scoreTotal.ToString("F0")+"</size> <size=60>pts</size></color>"; 
				
				// Above 10 seconds the blip plays when the minute changes, at or below 10 when the
				// second changes.
				if((currentCount>10 && oldCount!=min)
				   || currentCount<=10 && oldCount!=sec){
					if(currentCount>10){oldCount=min;}
					else{oldCount=sec;}

					blipTime.PlayScheduled(0);
				}
				
				yield return null;
			}
		}
		

		
		// The first result for a level always counts as a high score; after that the total is
		// saved only if it beats the stored one, truncated to int.
		bNewHighScore=false;
		if(PlayerPrefs.HasKey("scoreTotal"+(currentLevel).ToString ())){
			if(scoreTotal>PlayerPrefs.GetInt("scoreTotal"+(currentLevel).ToString ())){
				PlayerPrefs.SetInt("scoreTotal" + (currentLevel).ToString (),(int)scoreTotal);
				bNewHighScore=true;
			}
		}else{
			PlayerPrefs.SetInt("scoreTotal" + (currentLevel).ToString (),(int)scoreTotal);
			bNewHighScore=true;
		}
		
		
		

		

		
		// Rechecks the final total against all three thresholds so the flags match the score used
		// below.
		if (scoreTotal>=scoreMedal1){
			bMedal1=true;
		}
		
		if (scoreTotal>=scoreMedal2){
			bMedal2=true;
		}
		
		if (scoreTotal>=scoreMedal3){
			bMedal3=true;
		}
		
		
		// The first medal unlocks the next level and records the medal under this level's 1-based
		// key; for example index 4 unlocks btLevel6 and sets btLevel5Medal1.
		if(bMedal1){
			
			PlayerPrefs.SetInt("btLevel" + Mathf.Min(30,(currentLevel+2)).ToString (),1);
			PlayerPrefs.SetInt("btLevel" + (currentLevel+1).ToString ()+"Medal1",1);
			
			if( currentLevel<=28){
				btNext.gameObject.SetActive(true);
				btNext.interactable=true;
				btNext.gameObject.GetComponent<btFlick>().enabled=true;
				btNext.gameObject.GetComponent<btFlick>().bInteractable=true;
				
			}else{
				PlayerPrefs.SetInt("btLevel" + (currentLevel+1).ToString (),1);
				btNext.gameObject.SetActive(false);
			}
			
			
			// Medal flags are nested, so the second is stored only with the first and the third
			// only with the second.
			if(bMedal2){
				
				PlayerPrefs.SetInt("btLevel" + (currentLevel+1).ToString ()+"Medal2",1);
				
				if(bMedal3){
					
					PlayerPrefs.SetInt("btLevel" + (currentLevel+1).ToString ()+"Medal3",1);
					
				}
				
			}
		}
		
		// Makes Update shine all medals on its next PLAYING frame.
		btMedalShine();

		// Waits for btSelectShip. Holding a press over UI in the left fifth of the screen raises
		// the shared buoyJauge move factor by 0.5 per second up to 1 and records the pointer
		// height; otherwise it falls by 1.5 per second to 0, so a full rise takes two seconds and
		// a full drop about 0.67.
		while(_fsm!=DEBRIEF_FSM.SELECT_SHIP){
			
			if (IsPointerOverUIObject ()) {
				if (Input.mousePosition.x / Screen.width < 0.2f) {
					buoyJauge._moderationMovePercentY+=Time.deltaTime*0.5f;
					if(buoyJauge._moderationMovePercentY>1){buoyJauge._moderationMovePercentY=1;}
					buoyJauge._moderationMoveY=Input.mousePosition.y;

				} else {
					buoyJauge._moderationMovePercentY-=Time.deltaTime*1.5f;
					if(buoyJauge._moderationMovePercentY<0){buoyJauge._moderationMovePercentY=0;}
				}
			} else {
				buoyJauge._moderationMovePercentY-=Time.deltaTime*1.5f;
				if(buoyJauge._moderationMovePercentY<0){buoyJauge._moderationMovePercentY=0;}
			}

			yield return null;
		}

		
		// Fades the debrief out over about a second and disables it before ship selection appears.
		while(percentAlpha!=0){
			
			percentAlpha-=Time.deltaTime;
			if(percentAlpha<0){percentAlpha=0;}
			
			grDebrief.alpha = percentAlpha;

			yield return null;
		}
		
		grDebrief.alpha = 0;
		grDebrief.gameObject.SetActive(false);
		
		// choose ship
		percentAlpha=1;
		
		grSelectShip.alpha = 0.0f;
		grSelectShip.gameObject.SetActive(true);

		audioMixerVolumeTarget= 5*1;

		audioLevelMusic.PlayScheduled(0);

		
		// percentAlpha runs from 1 to 0, so the ship panel's alpha of one minus it rises from 0 to
		// 1.
		while(percentAlpha!=0){
			
			percentAlpha-=Time.deltaTime;
			if(percentAlpha<0){percentAlpha=0;}
			
			grSelectShip.alpha = 1f-percentAlpha;
			
			yield return null;
		}

		yield return null;
		
	}

	/// <summary>
	/// Returns false unless the primary mouse button is held; otherwise it raycasts all
	/// event-system raycasters at the mouse position and reports whether anything was hit.
	/// </summary>
	bool IsPointerOverUIObject() {
		if (!Input.GetMouseButton (0)) {
			return false;
		}
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	/// <summary>
	/// Called every counting frame: awards each medal the first time the score reaches its
	/// threshold, then sets the fluid image top and both liquid surfaces to the same height.
	/// </summary>
	void ChkMedalsAndAdjustFluid(){

		if (!bMedal1 && scoreTotal>=scoreMedal1){
			bMedal1=true;
			
			audioMedal1.PlayScheduled(0);
			
			medalsDebrief[0].externSpin();
		}
		
		if (!bMedal2 && scoreTotal>=scoreMedal2){
			bMedal2=true;
			
			audioMedal2.PlayScheduled(0);
			
			medalsDebrief[2].externSpin();
			
			nextShine=10;
		}
		
		// The third medal also starts every cached particle system with a 512 particle cap and
		// schedules the reward sound 1.5 seconds later on the audio clock.
		if (!bMedal3 && scoreTotal>=scoreMedal3){
			bMedal3=true;
			
			audioMedal3.PlayScheduled(0);
			
			medalsDebrief[1].externSpin();
			
			nextShine=10;
			
			for(int i=0;i!=mpss.Length;i++){
				pss[i].Play();
				mpss[i].maxParticles=512;
			}
			
			audioReward.PlayScheduled(AudioSettings.dspTime+1.5);
		}
		
		// Clamps the score to between 0 and full scale minus 20, then divides by full scale; with
		// full scale 370, a score of 500 gives 350/370, about 0.946, so the gauge stops short of
		// the top.
		temoin=Mathf.Min(Mathf.Max(0,scoreTotalET1),scoreMaxFromLevel-20)/scoreMaxFromLevel;
		
		rectFl.offsetMax=new Vector2(rectFl.offsetMax.x,
			limitMinY+(limitMaxY-limitMinY)*temoin );
		
		liquidTopFront.transform.localPosition=new Vector3(liquidTopFront.transform.localPosition.x,
			limitMinY+(limitMaxY-limitMinY)*temoin,
			liquidTopFront.transform.localPosition.z);
		
		liquidTopBack.transform.localPosition=new Vector3(liquidTopBack.transform.localPosition.x,
			limitMinY+(limitMaxY-limitMinY)*temoin,
			liquidTopBack.transform.localPosition.z);
	}
	
	/// <summary>
	/// Eases audioMixerVolume toward its target each frame and applies it to both mixer parameters
	/// through the music source's mixer, capped by the sound and music settings so a switched-off
	/// channel stays at -80.
	/// </summary>
	private void Update(){
		if(audioMixerVolumeTarget!=audioMixerVolume){
			
			audioMixerVolume = Mathf.Lerp(audioMixerVolume,audioMixerVolumeTarget,Time.deltaTime);
			
			if (audioLevelMusic != null) {
				
				audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat ("volumeMusicParam", Mathf.Min (
					audioMixerVolumeFromPauseMUSIC, 
					audioMixerVolume));
				
				audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat ("volumeFXParam", Mathf.Min (
					audioMixerVolumeFromPauseFX, 
					audioMixerVolume));
			}
		}
		
		// INIT clears a pending forced shine; PLAYING shines all three medals every ten seconds or
		// as soon as btMedalShine asks; the other states do nothing here.
		switch(_fsm){
			
			case DEBRIEF_FSM.INIT:
				bForceShine=false;
				break;
				
			case DEBRIEF_FSM.PLAYING:
				
				nextShine-=Time.deltaTime;
				if(nextShine<=0 || bForceShine){
					bForceShine=false;
					nextShine=10;
					medalsDebrief[0].Shine();
					medalsDebrief[1].Shine();
					medalsDebrief[2].Shine();
				}
				
				break;
				
			case DEBRIEF_FSM.SELECT_SHIP:
				
				break;
				
			case DEBRIEF_FSM.GOTOMAINMENU:
				
				break;
				
			case DEBRIEF_FSM.GOTOPLAY:
				
				break;
		}
	}
	

	
	/// <summary>
	/// Sets the state and loads the menu scene at once, without fading.
	/// </summary>
	public void btMainMenu(){
		
		
		_fsm=DEBRIEF_FSM.GOTOMAINMENU;
		
		SceneManager.LoadScene("JMcFloyd_Menu_2.0");
		
		
	}
	
	/// <summary>
	/// Same as btMainMenu.
	/// </summary>
	public void gotoMainMenuFromInGame(){
		
		
		_fsm=DEBRIEF_FSM.GOTOMAINMENU;
		
		SceneManager.LoadScene("JMcFloyd_Menu_2.0");
		
		
	}
	
	/// <summary>
	/// Stores the unlock again when the first medal was won, then loads the menu scene.
	/// </summary>
	public void gotoMainMenuFromDebrief(){
		
		
		_fsm=DEBRIEF_FSM.GOTOMAINMENU;
		
		if(bMedal1){
			// Unlocks the next level (btLevel keys count from 1), capped at the last, 30.
			PlayerPrefs.SetInt("btLevel" + Mathf.Min(30,(currentLevel+2)).ToString (),1);
		}
		
		SceneManager.LoadScene("JMcFloyd_Menu_2.0");
		
		
	}
	
	/// <summary>
	/// Saves the next level index, capped at 29, and releases the debrief coroutine's wait so it
	/// cross-fades to ship selection.
	/// </summary>
	public void btSelectShip(){
		
		audioSelectBt.PlayScheduled(0);
		
		PlayerPrefs.SetInt("currentLevel",Mathf.Min(29,currentLevel+1));
		_fsm=DEBRIEF_FSM.SELECT_SHIP;
		
	}
	
	/// <summary>
	/// Starts the play scene with the level index btSelectShip stored; StopAllCoroutines ends the
	/// debrief coroutine before the loader starts.
	/// </summary>
	public void btNextLevel(){
		
		if(bAvoidRepeat){return;}
		
		_fsm=DEBRIEF_FSM.GOTOPLAY;
		
		StopAllCoroutines();
		
		StartCoroutine(loadInGameScene("JMcFloyd2.0"));
	}
	
	/// <summary>
	/// Writes back the level that was just played, replacing any advance made by btSelectShip, so
	/// the play scene reloads the same level.
	/// </summary>
	public void gotoRePlayFromDebrief(){
		
		if(bAvoidRepeat){return;}

		if(bMedal1){
			PlayerPrefs.SetInt("btLevel" + Mathf.Min(30,(currentLevel+2)).ToString (),1);
		}
		
		
		PlayerPrefs.SetInt("currentLevel",currentLevel);
		
		
		_fsm=DEBRIEF_FSM.GOTOPLAY;

		StopAllCoroutines();
		
		StartCoroutine(loadInGameScene("JMcFloyd2.0"));
		
		
	}
	

	
	/// <summary>
	/// Fades out both panels and fades in the loading panel with the target level's tip, ramps the
	/// music down, then loads the scene asynchronously. Fading uses unscaled time so it still runs
	/// when the time scale is zero.
	/// </summary>
	IEnumerator loadInGameScene(string scene) {
		
		if(bAvoidRepeat){yield return null; yield break;}
		bAvoidRepeat=true;

		audioSelectBt.PlayScheduled(0);
		
		float percentAlpha=1;
		
		grSelectShip.alpha = 1;
		grDebrief.alpha = 1;
		grPleaseWaitLoading.alpha=0;
		
		// Reads the level index from PlayerPrefs, so it must be called after the handler has
		// written the level to play.
		txtTipOfTherDay.text=pc.Profils[PlayerPrefs.GetInt("currentLevel")].Objective2;
		
		grPleaseWaitLoading.gameObject.SetActive(true);
		
		audioMixerVolumeTarget=-80;
		
		float savVol=audioMixerVolume;
		
		
		while(percentAlpha!=0){
			
			percentAlpha-=Time.unscaledDeltaTime;
			if(percentAlpha<0){percentAlpha=0;}
			
			grDebrief.alpha = percentAlpha;
			grSelectShip.alpha = percentAlpha;
			
			grPleaseWaitLoading.alpha = (1-percentAlpha);
			
			// Update eases toward the same -80 target and sets the FX parameter, while this loop
			// sets the music parameter from its own interpolation.
			audioMixerVolume = Mathf.Lerp(savVol,audioMixerVolumeTarget,(1-percentAlpha));
			
			audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat ("volumeMusicParam", Mathf.Min (
				audioMixerVolumeFromPauseMUSIC, 
				audioMixerVolume));
			
			yield return null;
		}
		
		audioLevelMusic.enabled=false;
		
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(scene);
		
		while (!asyncLoad.isDone) {
			yield return null;
		}
	}
	
	/// <summary>
	/// The flag is consumed by Update while the state is PLAYING.
	/// </summary>
	public void btMedalShine(){
		bForceShine=true;
	}
	
	public void btClickOnFluid(){
		
		bMoveFluid=true;
	}
	
	/// <summary>
	/// Sets missing sound and music keys to 1, then maps 1 to a 0 cap and any other value to -80
	/// for the mixer.
	/// </summary>
	public void setSoundAndMusic(){
		
		if(!PlayerPrefs.HasKey("SF_SOUND")){
			PlayerPrefs.SetInt("SF_SOUND",1);
		}
		
		if(PlayerPrefs.GetInt("SF_SOUND")==1){
			audioMixerVolumeFromPauseFX=0;
		}else{
			audioMixerVolumeFromPauseFX=-80;
		}
		
		if(!PlayerPrefs.HasKey("SF_MUSIC")){
			PlayerPrefs.SetInt("SF_MUSIC",1);
		}
		if(PlayerPrefs.GetInt("SF_MUSIC")==1){
			audioMixerVolumeFromPauseMUSIC=0;
		}else{
			audioMixerVolumeFromPauseMUSIC=-80;
		}
		
	}
}
