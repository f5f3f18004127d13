/*
 * Runs a ship-selection screen. On enable it sets the skill labels for the system language, loads
 * level and ship profile data, unlocks ship buttons from saved progress flags, and reselects the
 * saved ship. The chosen ship is kept only in PlayerPrefs under "currentPERSO" as a 1-based id,
 * which refreshScreen, the talk coroutines and btBubble each read back. TypeText types dialogue
 * and clears bBlabla when it finishes, which lets the waiting talk coroutines restore idle poses.
 * The handlers call StopAllCoroutines before starting new coroutines, so a new talk replaces a
 * running one. Update eases the mixer volume toward a target that loadInGameScene drops to -80
 * while it fades the UI and loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class EngineDialogShipChoice2 : MonoBehaviour {
	/// <summary>
	/// These three arrays are indexed by ship id minus one, and OnEnable touches entries 0 to 4, so
	/// each needs at least five elements.
	/// </summary>
	public Text[] txtShip;
	public Transform[] tBtSelectShip;
	public Transform[] tMiroite;
	/// <summary>
	/// Read from "currentLevel" and used directly as an index into pc.Profils. GetInt returns 0 for
	/// a missing key, so that profile list needs an entry at 0 as well.
	/// </summary>
	private int numlevel;
	public Text textLevel;
	private Container pc;
	private ContainerShip pcs;
	/// <summary>
	/// refreshScreen loops over sprOn.Length, so OnOffSelected, sprSelected, tPersosIdle and
	/// tPersosTalk must each be at least that long.
	/// </summary>
	public Sprite[] sprOn;
	public Sprite[] sprOff;
	public Sprite[] sprSelected;
	public GameObject[] OnOffSelected;
	public Transform[] tPersosIdle;
	public Transform[] tPersosTalk;
	public Text textPerso;
	public Transform tFragIdle;
	public Transform tFragTalk;
	/// <summary>
	/// Each of these six arrays needs five pip objects. Pip k is shown when the skill value is at
	/// least k+1, so a value of 3 shows pips 0, 1 and 2 and hides 3 and 4.
	/// </summary>
	public Transform[] skillsPower;
	public Transform[] skillsWeight;
	public Transform[] skillsGravity;
	public Transform[] skillsResistance;
	public Transform[] skillsParachute;
	public Transform[] skillsManiability;
	/// <summary>
	/// Row i holds ship id i+1. It is static and rebuilt on every OnEnable. For example, row 1 is
	/// {1,1,2,0,2,5}, so ship 2 gets one power pip, no resistance pips and all five maniability
	/// pips.
	/// </summary>
	public static int[,] SKILLS; // power, weight, gravity, resistance, parachute, maniability. 0 a 5 chaque
	/// <summary>
	/// These are parallel arrays indexed by skill. Both skill-info handlers loop over
	/// tBtSkillsNoInfo.Length, so the other two must be at least as long. Entries of
	/// tCanvasGrSkillsUnder may be null and are then skipped.
	/// </summary>
	public Transform[] tBtSkillsNoInfo;
	public Transform[] tBtSkillsInfo;
	public CanvasGroup[] tCanvasGrSkillsUnder;
	/// <summary>
	/// Holds ten entries filled from the level profile. Entries 0 to 4 are the per-ship lines that
	/// btBubble plays at the end of a sequence, using dialogs[idShip-1]. Entries 5 to 9 are read
	/// one after another by doTheTalkFrag through 5 + idMsgFrag.
	/// </summary>
	public string[] dialogs;
	/// <summary>
	/// Set by refreshScreen from the ship profile of the selected id. It is the line spoken
	/// whenever a ship is selected.
	/// </summary>
	public string dialogGeneric;

	public AudioSource audioSelectBt;
	public AudioSource audioCancelBt;
	public AudioSource audioSkillInfo;
	public AudioSource[] audioSelectPerso;

	public Text txtPowerSkill;
	public Text txtPowerSkillInfo;
	public Text txtWeightSkill;
	public Text txtWeightSkillInfo;
	public Text txtGravitySkill;
	public Text txtGravitySkillInfo;
	public Text txtResistanceSkill;
	public Text txtResistanceSkillInfo;
	public Text txtParachuteSkill;
	public Text txtParachuteSkillInfo;
	public Text txtManiabilitySkill;
	public Text txtManiabilitySkillInfo;
	/// <summary>
	/// Holds the seconds doTheTalkFrag waits after finishing a line before it calls btBubble.
	/// btBubble resets it to 2 before each line.
	/// </summary>
	float lapsFragIdleBeforeext;
	public Text textDialog;
	int cpt;
	/// <summary>
	/// TypeText sets this false when it has written the whole message. doTheTalk and doTheTalkFrag
	/// set it true and poll it every frame.
	/// </summary>
	public bool bBlabla;
	/// <summary>
	/// Holds -1 before a sequence starts. Each btBubble call adds one, and values 0 to 4 pick
	/// dialogs[5] to dialogs[9].
	/// </summary>
	public int idMsgFrag;
	/// <summary>
	/// These use the units of the exposed mixer parameters. In this code 0 means full level and -80
	/// means silenced.
	/// </summary>
	public float audioMixerVolume;
	public float audioMixerVolumeTarget;
	public float audioMixerVolumeTargetSpeed;
	public AudioSource audioLevelMusic;
	public CanvasGroup grSelectShip;
	public CanvasGroup grPleaseWaitLoading;
	public Transform tBtPleaseWaitLoading;
	/// <summary>
	/// Set by the first scene load and never cleared here, so later load buttons do nothing.
	/// </summary>
	bool bAvoidRepeat;
	public Text txtTipOfTherDay;
	/// <summary>
	/// Each holds a per-channel ceiling from the saved settings, 0 or -80. The mixer always gets
	/// the smaller of this ceiling and the fade volume, so a channel that is off stays at -80
	/// throughout.
	/// </summary>
	float audioMixerVolumeFromPauseMUSIC;
	float audioMixerVolumeFromPauseFX;

	// LANGUETTES

	public void OnEnable () {
		// LOCALISATION LANGUE
		switch(Application.systemLanguage) {
		// Each case sets the same thirteen labels, and any unlisted language falls through to the
		// English default. The object behind tBtPleaseWaitLoading must carry a Text component, or
		// GetComponent returns null and the assignment throws.
		case SystemLanguage.French :
			tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Chargement...";
			txtPowerSkill.text = "Puissance";
			txtPowerSkillInfo.text = "Plus de <color=#00ffffff>puissance</color> pour mieux atteindre tous tes <color=#00ff00ff>buts</color>";
			txtWeightSkill.text = "Poids";
			txtWeightSkillInfo.text = "Le vaisseau le plus <color=#00ffffff>Lourd</color> peut etre le plus  <color=#00ff00ff>rapide</color> a aterrir mais aussi le plus  <color=#ffa500ff>difficile</color> a manoeuvrer";
			txtGravitySkill.text = "Gravite";
			txtGravitySkillInfo.text = "<color=#00ffffff>Ajustements Quantiques</color> du vaisseau pour <color=#00ff00ff>lutter</color> contre la <color=#ffa500ff>gravite</color> terrestre";
			txtResistanceSkill.text = "Resistance";
			txtResistanceSkillInfo.text = "<color=#00ffffff>Capacite</color> a <color=#00ff00ff>endurer</color> un <color=#ffa500ff>choc</color> quand le vaisseau rencontre <color=#ffa500ff>des obstacles</color>";
			txtParachuteSkill.text = "Parachute";
			txtParachuteSkillInfo.text = "<color=#00ffffff>Chances</color> d'avoir un <color=#00ff00ff>parachute</color> quand un humain est <color=#ffa500ff>ejecte</color>";
			txtManiabilitySkill.text = "Maniabilite";
			txtManiabilitySkillInfo.text = "Facilite a <color=#00ffffff>orienter</color> le vaisseau pour parvenir a atteindre <color=#00ff00ff> tes cibles</color>";
			break;
		case SystemLanguage.German :
			tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Bitte warte auf das Laden";
			txtPowerSkill.text = "Kraft";
			txtPowerSkillInfo.text = "Je <color=#00ffffff>kraftiger</color>, desto besser kannst du all deine Ziele <color=#00ff00ff>erreichen</color>";
			txtWeightSkill.text = "Gewicht";
			txtWeightSkillInfo.text = "Das schwerste Schiff kann zwar am schnellsten landen, aber auch am schwierigsten zu steuern sein";
			txtGravitySkill.text = "Schwerkraft";
			txtGravitySkillInfo.text = "<color=#00ffffff>Quantenanpassung</color> deines Schiffs im Kampf gegen die Schwerkraft der Erde";
			txtResistanceSkill.text = "Widerstand";
			txtResistanceSkillInfo.text = "<color=#00ffffff>Chancen</color>, einen Aufprall zu uberstehen, wenn dein Schiff auf Hindernisse trifft";
			txtParachuteSkill.text = "Fallschirm";
			txtParachuteSkillInfo.text = "Chancen, einen Fallschirm zu bekommen, wenn ein Mensch abgeworfen wird";
			txtManiabilitySkill.text = "Handhabbarkeit";
			txtManiabilitySkillInfo.text = "Steuerfahigkeit zum Erreichen deiner Ziele";
			break;
		case SystemLanguage.Spanish :
			tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Por favor, espere mientras carga";
			txtPowerSkill.text = "Poder";
			txtPowerSkillInfo.text = "Cuanto mas <color=#00ffffff>poderoso</color>, mejor para alcanzar todas tus <color=#00ff00ff>metas</color>";
			txtWeightSkill.text = "Peso";
			txtWeightSkillInfo.text = "El barco mas <color=#00ffffff>pesado</color> puede ser el <color=#00ff00ff>más rapido</color> en aterrizar, pero tambien el <color=#ffa500ff>mas dificilg</color> de maniobrar";
			txtGravitySkill.text = "Gravedad";
			txtGravitySkillInfo.text = "<color=#00ffffff>Ajuste cuantico</color> de tu nave para <color=#00ff00ff>combatir la gravedad</color> de la tierra";
			txtResistanceSkill.text = "Resistencia";
			txtResistanceSkillInfo.text = "<color=#00ffffff>Posibilidades</color> de <color=#00ffffff>soportar</color> un golpe cuando tu nave encuentra <color=#00ffffff>obstáculos</color>";
			txtParachuteSkill.text = "Paracaidas";
			txtParachuteSkillInfo.text = "<color=#00ffffff>Posibilidades</color> de obtener un <color=#00ffffff>paracaidas</color> cuando un humano es <color=#ffa500ff>expulsado</color>";
			txtManiabilitySkill.text = "Manejabilidad";
			txtManiabilitySkillInfo.text = "Capacidad de <color=#00ffffff>direccion</color> para alcanzar <color=#00ff00ff>tus objetivos</color>";
			break;
		case SystemLanguage.Portuguese :
			tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Aguarde carregamento";
			txtPowerSkill.text = "Ligar";
			txtPowerSkillInfo.text = "Quanto mais <color=#00ffffff>poderoso</color>, melhor para alcançar todas as suas <color=#00ff00ff>metas</color>";
			txtWeightSkill.text = "Peso";
			txtWeightSkillInfo.text = "A nave <color=#00ffffff>mais pesada</color> pode ate pousar <color=#00ff00ff>mais rapido</color>, mas e muito <color=#00ff00ff>mais dificil</color> de manobrar";
			txtGravitySkill.text = "Gravidade";
			txtGravitySkillInfo.text = "<color=#00ffffff>Ajuste quantico</color> de sua nave para <color=#00ff00ff>vencer a gravidade</color> da Terra";
			txtResistanceSkill.text = "Resistencia";
			txtResistanceSkillInfo.text = "<color=#00ffffff>Chances</color> de <color=#00ff00ff>resistir</color> a impactos quando sua nave se chocar com <color=#ffa500ff>obstaculos</color>";
			txtParachuteSkill.text = "Paraquedas";
			txtParachuteSkillInfo.text = "<color=#00ffffff>Chances</color> de pegar um <color=#00ff00ff>paraquedas</color> quando um humano e <color=#ffa500ff>ejetado</color>";
			txtManiabilitySkill.text = "Controlabilidade";
			txtManiabilitySkillInfo.text = "Capacidade de <color=#00ffffff>direcionar</color> para atingir <color=#00ff00ff>seus alvos</color>";
			break;
		default :
			tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Please wait loading...";
			txtPowerSkill.text = "Power";
			txtPowerSkillInfo.text = "The more <color=#00ffffff>powerful</color> the better to reach all your <color=#00ff00ff>goals</color>";
			txtWeightSkill.text = "Weight";
			txtWeightSkillInfo.text = "The <color=#00ffffff>Heaviest</color> ship can be the   <color=#00ff00ff>fastest</color> to land but also the most  <color=#ffa500ff>challenging</color> to manoeuver";
			txtGravitySkill.text = "Gravity";
			txtGravitySkillInfo.text = "<color=#00ffffff>Quantic adjustment</color> of your ship to <color=#00ff00ff>fight</color> earth's <color=#ffa500ff>gravity</color>";
			txtResistanceSkill.text = "Resistance";
			txtResistanceSkillInfo.text = "<color=#00ffffff>Chances</color> to  <color=#00ff00ff>endure</color> a <color=#ffa500ff>hit</color> when your ship encounter <color=#ffa500ff>obstacles</color>";
			txtParachuteSkill.text = "Parachute";
			txtParachuteSkillInfo.text = "<color=#00ffffff>Chances</color> to get a <color=#00ff00ff>parachute</color> when a human is <color=#ffa500ff>ejected</color>";
			txtManiabilitySkill.text = "Maniability";
			txtManiabilitySkillInfo.text = "<color=#00ffffff>Steering</color> capability to reach <color=#00ff00ff> your targets</color>";
			break;
		}
		// The loading overlay stays hidden until loadInGameScene reactivates it.
		grPleaseWaitLoading.gameObject.SetActive(false);

		// fin LANGUETTES

		SKILLS = new int[,]{ {3, 3, 3, 4, 1, 2} , {1, 1, 2, 0, 2, 5} , {5, 2, 1, 5, 0, 1} , {2, 0, 0, 2, 5, 3} , {4, 4, 4, 1, 3, 2} };

		// Both WaitForSeconds and Time.deltaTime follow timeScale. At 0, the typing, the pauses
		// and the fades would all stall, so time is reset to normal speed here.
		Time.timeScale = 1f;
		numlevel = PlayerPrefs.GetInt("currentLevel");

		// The profile file is chosen by the same language rule as the labels above.
		switch(Application.systemLanguage) {
		case SystemLanguage.French :
			pc = Container.Load("Profil_newFR"); 
			break;
		case SystemLanguage.German :
			pc = Container.Load("Profil_newDE"); 
			break;
		case SystemLanguage.Spanish :
			pc = Container.Load("Profil_newES"); 
			break;
		case SystemLanguage.Portuguese :
			pc = Container.Load("Profil_newPT"); 
			break;
		default :
			pc = Container.Load("Profil"); 
			break;
		}

		// This throws if numlevel is outside pc.Profils.
		textLevel.text = pc.Profils[numlevel].name;

		// The dialogs are copied out once per enable, so a later change to the level does not
		// update them until the screen is enabled again.
		dialogs = new string[10];
		dialogs[0] = pc.Profils[numlevel].DialogTEXTPerso01;
		dialogs[1] = pc.Profils[numlevel].DialogTEXTPerso02;
		dialogs[2] = pc.Profils[numlevel].DialogTEXTPerso03;
		dialogs[3] = pc.Profils[numlevel].DialogTEXTPerso04;
		dialogs[4] = pc.Profils[numlevel].DialogTEXTPerso05;
		dialogs[5] = pc.Profils[numlevel].DialogTEXTPerso06;
		dialogs[6] = pc.Profils[numlevel].DialogTEXTPerso07;
		dialogs[7] = pc.Profils[numlevel].DialogTEXTPerso08;
		dialogs[8] = pc.Profils[numlevel].DialogTEXTPerso09;
		dialogs[9] = pc.Profils[numlevel].DialogTEXTPerso10;

		// Unlike the UI arrays, ProfilShips is later indexed with the 1-based ship id directly.
		switch(Application.systemLanguage) {
		case SystemLanguage.French :
			pcs = ContainerShip.Load("ProfilShip_newFR");
			break;
		case SystemLanguage.German :
			pcs = ContainerShip.Load("ProfilShip_newDE");
			break;
		case SystemLanguage.Spanish :
			pcs = ContainerShip.Load("ProfilShip_newES");
			break;
		case SystemLanguage.Portuguese :
			pcs = ContainerShip.Load("ProfilShip_newPT");
			break;
		default :
			pcs = ContainerShip.Load("ProfilShip");
			break;
		}

		// A missing or zero selection becomes ship 1, because every lookup subtracts one from the
		// id. Other stored values are used as they are.
		if(!PlayerPrefs.HasKey ("currentPERSO") || (PlayerPrefs.HasKey ("currentPERSO") && PlayerPrefs.GetInt("currentPERSO") == 0)) {
			PlayerPrefs.SetInt ("currentPERSO" , 1);
		}
		bBlabla = false;
		idMsgFrag = -1;
		PlayerPrefs.GetInt("currentPERSO");
		// Ship 1 is selectable in every case. Ships 2 to 5 unlock when the saved values
		// "btLevel5", "btLevel10", "btLevel15" or "btLevel20" are at least 1. A locked ship gets a
		// disabled button, a black label and a hidden tMiroite.
		tBtSelectShip[0].gameObject.GetComponent<Button>().interactable = true;
		txtShip[0].color = Color.white;
		tMiroite[0].gameObject.SetActive(true);

		string btName = "btLevel5";
		if(PlayerPrefs.HasKey (btName) && PlayerPrefs.GetInt(btName) >= 1) {
			tBtSelectShip[1].gameObject.GetComponent<Button>().interactable = true;
			txtShip[1].color = Color.white;
			tMiroite[1].gameObject.SetActive(true);
		} else {
			tBtSelectShip[1].gameObject.GetComponent<Button>().interactable = false;
			txtShip[1].color = Color.black;
			tMiroite[1].gameObject.SetActive(false);
		}
		btName = "btLevel10";
		if(PlayerPrefs.HasKey (btName) && PlayerPrefs.GetInt(btName) >= 1) {
			tBtSelectShip[2].gameObject.GetComponent<Button>().interactable = true;
			txtShip[2].color = Color.white;
			tMiroite[2].gameObject.SetActive(true);
		} else {
			tBtSelectShip[2].gameObject.GetComponent<Button>().interactable = false;
			txtShip[2].color = Color.black;
			tMiroite[2].gameObject.SetActive(false);
		}
		btName = "btLevel15";
		if(PlayerPrefs.HasKey (btName) && PlayerPrefs.GetInt(btName) >= 1) {
			tBtSelectShip[3].gameObject.GetComponent<Button>().interactable = true;
			txtShip[3].color = Color.white;
			tMiroite[3].gameObject.SetActive(true);
		} else {
			tBtSelectShip[3].gameObject.GetComponent<Button>().interactable = false;
			txtShip[3].color = Color.black;
			tMiroite[3].gameObject.SetActive(false);
		}
		btName = "btLevel20";
		if(PlayerPrefs.HasKey (btName) && PlayerPrefs.GetInt(btName) >= 1) {
			tBtSelectShip[4].gameObject.GetComponent<Button>().interactable = true;
			txtShip[4].color = Color.white;
			tMiroite[4].gameObject.SetActive(true);
		} else {
			tBtSelectShip[4].gameObject.GetComponent<Button>().interactable = false;
			txtShip[4].color = Color.black;
			tMiroite[4].gameObject.SetActive(false);
		}

		// This replays the full selection for the saved id: its sound, the screen refresh and the
		// opening talk. It must run after pcs is loaded, because refreshScreen reads pcs.
		btSelectShip(PlayerPrefs.GetInt("currentPERSO"));

		// set sound Fx and Music
		setSoundAndMusic();
		// Current and target start equal, so Update leaves the mixer alone until the target
		// changes. The mixer gets min(ceiling, 5), which is 0 for a channel that is on and -80 for
		// one that is off.
		audioMixerVolume = 5f;
		audioMixerVolumeTarget = 5f;
		// Update moves deltaTime*2.05 of the remaining gap each frame. At 60 fps, the first frame
		// of a fade to -80 takes 5 to about 2.1, and the sound only drops once the volume falls
		// below the 0 ceiling.
		audioMixerVolumeTargetSpeed = 2.05f;
		// Without a music source the mixer is never written, but the volume fields still change.
		if (audioLevelMusic != null) {
			audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
			audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
		}

	}

	void Update () {
		// This uses exact float equality. Lerp closes a fraction of the gap each frame, so the
		// fade slows as it nears the target.
		if(audioMixerVolumeTarget != audioMixerVolume) {
			audioMixerVolume = Mathf.Lerp(audioMixerVolume, audioMixerVolumeTarget, Time.deltaTime * audioMixerVolumeTargetSpeed);
			if (audioLevelMusic != null) {
				audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
				audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
			}
		} 
	}

	public void refreshScreen() {

		// This is the 1-based ship id, so UI arrays are indexed with idShip - 1.
		int idShip = PlayerPrefs.GetInt("currentPERSO");

		dialogGeneric = pcs.ProfilShips[idShip].dialog;

		// Only the slot matching the selected ship gets its name, skill pips, selected sprite and
		// idle figure. Every other slot goes back to sprOn with its idle figure hidden.
		for(int i = 0; i != sprOn.Length; i++) {
			if(i == idShip - 1) {
				switch(i) {
				case 0 :
					textPerso.text = "JANUS MCFLOYD";
					break;
				case 1 :
					textPerso.text = "JASPER MCFLOYD";
					break;
				case 2 :
					textPerso.text = "JARED MCFLOYD";
					break;
				case 3 :
					textPerso.text = "JAMES MCFLOYD";
					break;
				case 4 :
					textPerso.text = "JANYCE MCFLOYD";
					break;
				}
				// This is the same threshold test repeated for each column: pip k of a skill is on
				// when SKILLS[i, column] >= k+1.
				if(SKILLS[i, 0] >= 1) {
					skillsPower[0].gameObject.SetActive(true);
				} else {
					skillsPower[0].gameObject.SetActive(false);
				}
				if(SKILLS[i, 0] >= 2) {
					skillsPower[1].gameObject.SetActive(true);
				} else {
					skillsPower[1].gameObject.SetActive(false);
				}
				if(SKILLS[i, 0] >= 3) {
					skillsPower[2].gameObject.SetActive(true);
				} else {
					skillsPower[2].gameObject.SetActive(false);
				}
				if(SKILLS[i, 0] >= 4) {
					skillsPower[3].gameObject.SetActive(true);
				} else {
					skillsPower[3].gameObject.SetActive(false);
				}
				if(SKILLS[i, 0] >= 5) {
					skillsPower[4].gameObject.SetActive(true);
				} else {
					skillsPower[4].gameObject.SetActive(false);
				}
				if(SKILLS[i, 1] >= 1) {
					skillsWeight[0].gameObject.SetActive(true);
				} else {
					skillsWeight[0].gameObject.SetActive(false);
				}
				if(SKILLS[i, 1] >= 2) {
					skillsWeight[1].gameObject.SetActive(true);
				} else {
					skillsWeight[1].gameObject.SetActive(false);
				}
				if(SKILLS[i, 1] >= 3) {
					skillsWeight[2].gameObject.SetActive(true);
				} else {
					skillsWeight[2].gameObject.SetActive(false);
				}
				if(SKILLS[i, 1] >= 4) {
					skillsWeight[3].gameObject.SetActive(true);
				} else {
					skillsWeight[3].gameObject.SetActive(false);
				}
				if(SKILLS[i, 1] >= 5) {
					skillsWeight[4].gameObject.SetActive(true);
				} else {
					skillsWeight[4].gameObject.SetActive(false);
				}
				if(SKILLS[i, 2] >= 1) {
					skillsGravity[0].gameObject.SetActive(true);
				} else {
					skillsGravity[0].gameObject.SetActive(false);
				}
				if(SKILLS[i, 2] >= 2) {
					skillsGravity[1].gameObject.SetActive(true);
				} else {
					skillsGravity[1].gameObject.SetActive(false);
				}
				if(SKILLS[i, 2] >= 3) {
					skillsGravity[2].gameObject.SetActive(true);
				} else {
					skillsGravity[2].gameObject.SetActive(false);
				}
				if(SKILLS[i, 2] >= 4) {
					skillsGravity[3].gameObject.SetActive(true);
				} else {
					skillsGravity[3].gameObject.SetActive(false);
				}
				if(SKILLS[i, 2] >= 5) {
					skillsGravity[4].gameObject.SetActive(true);
				} else {
					skillsGravity[4].gameObject.SetActive(false);
				}
				if(SKILLS[i, 3] >= 1) {
					skillsResistance[0].gameObject.SetActive(true);
				} else {
					skillsResistance[0].gameObject.SetActive(false);
				}
				if(SKILLS[i, 3] >= 2) {
					skillsResistance[1].gameObject.SetActive(true);
				} else {
					skillsResistance[1].gameObject.SetActive(false);
				}
				if(SKILLS[i, 3] >= 3) {
					skillsResistance[2].gameObject.SetActive(true);
				} else {
					skillsResistance[2].gameObject.SetActive(false);
				}
				if(SKILLS[i, 3] >= 4) {
					skillsResistance[3].gameObject.SetActive(true);
				} else {
					skillsResistance[3].gameObject.SetActive(false);
				}
				if(SKILLS[i, 3] >= 5) {
					skillsResistance[4].gameObject.SetActive(true);
				} else {
					skillsResistance[4].gameObject.SetActive(false);
				}
				if(SKILLS[i, 4] >= 1) {
					skillsParachute[0].gameObject.SetActive(true);
				} else {
					skillsParachute[0].gameObject.SetActive(false);
				}
				if(SKILLS[i, 4] >= 2) {
					skillsParachute[1].gameObject.SetActive(true);
				} else {
					skillsParachute[1].gameObject.SetActive(false);
				}
				if(SKILLS[i, 4] >= 3) {
					skillsParachute[2].gameObject.SetActive(true);
				} else {
					skillsParachute[2].gameObject.SetActive(false);
				}
				if(SKILLS[i, 4] >= 4) {
					skillsParachute[3].gameObject.SetActive(true);
				} else {
					skillsParachute[3].gameObject.SetActive(false);
				}
				if(SKILLS[i, 4] >= 5) {
					skillsParachute[4].gameObject.SetActive(true);
				} else {
					skillsParachute[4].gameObject.SetActive(false);
				}
				if(SKILLS[i, 5] >= 1) {
					skillsManiability[0].gameObject.SetActive(true);
				} else {
					skillsManiability[0].gameObject.SetActive(false);
				}
				if(SKILLS[i, 5] >= 2) {
					skillsManiability[1].gameObject.SetActive(true);
				} else {
					skillsManiability[1].gameObject.SetActive(false);
				}
				if(SKILLS[i, 5] >= 3) {
					skillsManiability[2].gameObject.SetActive(true);
				} else {
					skillsManiability[2].gameObject.SetActive(false);
				}
				if(SKILLS[i, 5] >= 4) {
					skillsManiability[3].gameObject.SetActive(true);
				} else {
					skillsManiability[3].gameObject.SetActive(false);
				}
				if(SKILLS[i, 5] >= 5) {
					skillsManiability[4].gameObject.SetActive(true);
				} else {
					skillsManiability[4].gameObject.SetActive(false);
				}
				OnOffSelected[i].GetComponent<Image>().sprite = sprSelected[i];
				tPersosIdle[i].gameObject.SetActive(true);
			} 
			else {
				OnOffSelected[i].GetComponent<Image>().sprite = sprOn[i];
				tPersosIdle[i].gameObject.SetActive(false);
			}
			// Every talk figure, the selected one included, is hidden here. doTheTalk then
			// switches the selected one on.
			tPersosTalk[i].gameObject.SetActive(false);
		}
		// This stops any typing or sequence in progress so that two messages never write into
		// textDialog at once.
		StopAllCoroutines();
		StartCoroutine(doTheTalk(dialogGeneric));
	}

    /// <summary>
    /// Puts the selected ship in its talk pose, hides both frag figures and starts TypeText as a
    /// separate coroutine. It then waits frame by frame for bBlabla to clear before going back to
    /// the idle pose. If StopAllCoroutines cuts it short, the pose is not restored here.
    /// </summary>
    IEnumerator doTheTalk(string msg)
	{

		// The stored id must be 1 to 5, or the figure arrays below throw.
		int idShip = PlayerPrefs.GetInt("currentPERSO");
		switch(idShip-1) {
		case 0 :
			textPerso.text = "JANUS MCFLOYD";
			break;
		case 1 :
			textPerso.text = "JASPER MCFLOYD";
			break;
		case 2 :
			textPerso.text = "JARED MCFLOYD";
			break;
		case 3 :
			textPerso.text = "JAMES MCFLOYD";
			break;
		case 4 :
			textPerso.text = "JANYCE MCFLOYD";
			break;
		}
		tPersosIdle[idShip-1].gameObject.SetActive(false);
		tPersosTalk[idShip-1].gameObject.SetActive(true);
		tFragIdle.gameObject.SetActive(false);
		tFragTalk.gameObject.SetActive(false);
		bBlabla = true;

		StartCoroutine(TypeText(msg));
		while (bBlabla) {
			yield return null;
		}
		tPersosTalk[idShip-1].gameObject.SetActive(false);
		tPersosIdle[idShip-1].gameObject.SetActive(true);
		yield return null;
	}

	/// <summary>
	/// Shows the frag talk figure and types dialogs[5 + idMsgFrag], then switches to the frag idle
	/// figure. After lapsFragIdleBeforeext seconds it calls btBubble, which advances the sequence.
	/// Starting at -1, five btBubble calls play dialogs[5] to [9], and the sixth plays the ship's
	/// own line and resets to -1.
	/// </summary>
	IEnumerator doTheTalkFrag()
	{
		textPerso.text = "FRAG";
		int idShip = PlayerPrefs.GetInt("currentPERSO");
		tPersosIdle[idShip-1].gameObject.SetActive(false);
		tPersosTalk[idShip-1].gameObject.SetActive(false);
		tFragIdle.gameObject.SetActive(false);
		tFragTalk.gameObject.SetActive(true);
		bBlabla = true;

		// idMsgFrag must be 0 to 4 here, which btBubble keeps before starting this coroutine.
		StartCoroutine(TypeText(dialogs[5 + idMsgFrag]));
		while (bBlabla) {
			yield return null;
		}
		tFragIdle.gameObject.SetActive(true);
		tFragTalk.gameObject.SetActive(false);

		// This countdown reads the shared field, and btBubble resets it to 2 for each line.
		while(lapsFragIdleBeforeext > 0) {
			lapsFragIdleBeforeext -= Time.deltaTime;
			yield return null;
		}

		// btBubble calls StopAllCoroutines, which also ends this coroutine. That is harmless
		// because this is its final step.
		btBubble();

	}

	/// <summary>
	/// Clears the text, waits 0.13 s, then appends one character per wait. WaitForSeconds resumes
	/// on a later frame, so each letter takes at least one frame. An empty message just clears
	/// bBlabla after the first wait, and a null message throws on ToCharArray.
	/// </summary>
	public IEnumerator TypeText (string message)
	{
		textDialog.text = "";
		yield return new WaitForSeconds (0.13f);
		foreach (char letter in message.ToCharArray())
		{
			textDialog.text += letter;
			yield return new WaitForSeconds (0.005f);
		}
		bBlabla = false;
	}
	public float letterPause = 0.015f;

	/// <summary>
	/// Plays the info sound and, for every index including idSkill, shows the no-info button at
	/// full alpha and hides the info panel. All skills end in the same state.
	/// </summary>
	public void btSelectSkillInfo(int idSkill) {
		audioSkillInfo.PlayScheduled(0d);
		for(int i = 0; i != tBtSkillsNoInfo.Length; i++) {
			if(i == idSkill) {
				tBtSkillsNoInfo[i].gameObject.SetActive(true);
				if(tCanvasGrSkillsUnder[i] != null) {
					tCanvasGrSkillsUnder[i].alpha = 1f;
				}
				tBtSkillsInfo[i].gameObject.SetActive(false);
			} else {
				tBtSkillsNoInfo[i].gameObject.SetActive(true);
				if(tCanvasGrSkillsUnder[i] != null) {
					tCanvasGrSkillsUnder[i].alpha = 1f;
				}
				tBtSkillsInfo[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Opens the panel for idSkill: its no-info button hides, its under group goes transparent and
	/// its info panel shows. Every other skill is reset, so at most one info panel is open at a
	/// time.
	/// </summary>
	public void btSelectSkillNoInfo(int idSkill) {
		audioCancelBt.PlayScheduled(0d);
		for(int i = 0; i != tBtSkillsNoInfo.Length; i++) {
			if(i == idSkill) {
				tBtSkillsNoInfo[i].gameObject.SetActive(false);
				if(tCanvasGrSkillsUnder[i] != null) {
					tCanvasGrSkillsUnder[i].alpha = 0f;
				}
				tBtSkillsInfo[i].gameObject.SetActive(true);
			} else {
				tBtSkillsNoInfo[i].gameObject.SetActive(true);
				if(tCanvasGrSkillsUnder[i] != null) {
					tCanvasGrSkillsUnder[i].alpha = 1f;
				}
				tBtSkillsInfo[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The previous id is read before the new one is stored, so the old ship's tMiroite comes back.
	/// The new one is hidden last, so reselecting the same ship leaves it hidden. idShip must be 1
	/// to 5.
	/// </summary>
	public void btSelectShip(int idShip) {
		tMiroite[PlayerPrefs.GetInt("currentPERSO") - 1].gameObject.SetActive(true);
		PlayerPrefs.SetInt("currentPERSO" , idShip);
		audioSelectPerso[idShip - 1].PlayScheduled(0d);
		refreshScreen();
		// refreshScreen has already started a talk, and this restart stops it after its first
		// frame so only one survives.
		StopAllCoroutines();
		StartCoroutine(doTheTalk(dialogGeneric));
		tMiroite[idShip - 1].gameObject.SetActive(false);
	}

	/// <summary>
	/// Acts both as a button handler and as the step that doTheTalkFrag calls on itself. A press
	/// while a line is typing cuts that line off and moves to the next one.
	/// </summary>
	public void btBubble() {
		StopAllCoroutines();
		idMsgFrag++;
		if(idMsgFrag >= 5) {
			int idShip = PlayerPrefs.GetInt("currentPERSO");
			StartCoroutine(doTheTalk(dialogs[idShip-1]));
			idMsgFrag = -1;
		} else {
			lapsFragIdleBeforeext = 2f;
			StartCoroutine(doTheTalkFrag());
		}
		audioSelectBt.PlayScheduled(0d);
	}

	/// <summary>
	/// The guard is checked here and again inside loadInGameScene, so a second press after loading
	/// has begun does not restart the fade.
	/// </summary>
	public void btMainMenuFromInGame() {
		if(bAvoidRepeat) {
			return;
		}
		StopAllCoroutines();
		StartCoroutine (loadInGameScene ("JMcFloyd_Menu_2.0"));
	}

	public void btPlayFromInGame() {
		if(bAvoidRepeat) {
			return;
		}
		StopAllCoroutines();
		StartCoroutine (loadInGameScene ("JMcFloyd2.0"));
	}

	public void btPlay() {
		if(bAvoidRepeat) {
			return;
		}
		StopAllCoroutines();
		StartCoroutine (loadInGameScene ("JMcFloyd2.0"));
	}

	/// <summary>
	/// Sets the flag first, drops the volume target to -80 for Update to fade out, and fills the
	/// tip from the current level's Objective2. It then cross-fades the selection group out and the
	/// loading group in over about one second, and waits on the asynchronous scene load.
	/// </summary>
	IEnumerator loadInGameScene (string scene) {
		if(bAvoidRepeat) {
			yield return null;
			yield break;
		}
		bAvoidRepeat = true;
		audioMixerVolumeTarget = -80f;
		audioSelectBt.PlayScheduled(0d);
		float percentAlpha = 1f;
		grSelectShip.alpha = 1f;
		grPleaseWaitLoading.alpha = 0f;
		txtTipOfTherDay.text = pc.Profils[PlayerPrefs.GetInt("currentLevel")].Objective2;
		grPleaseWaitLoading.gameObject.SetActive(true);
		while(percentAlpha != 0f) {
			percentAlpha -= Time.deltaTime;
			// The clamp lets the loop end. Without it, percentAlpha would step past 0 and never
			// equal 0 exactly.
			if(percentAlpha < 0f) {
				percentAlpha = 0f;
			}
			grSelectShip.alpha = percentAlpha;
			grPleaseWaitLoading.alpha = 1f - percentAlpha;
			yield return null;
		}

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(scene);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

	/// <summary>
	/// Missing keys default to 1, which means on. Any stored value other than 1 counts as off and
	/// sets that channel's ceiling to -80.
	/// </summary>
	public void setSoundAndMusic () {
		// set volume FX // 
		if(!PlayerPrefs.HasKey("SF_SOUND")) {
			PlayerPrefs.SetInt("SF_SOUND" , 1);
		}
		audioMixerVolumeFromPauseFX = (PlayerPrefs.GetInt ("SF_SOUND") == 1) ? 0f : -80f;

		// set volume MUSIC //
		if(!PlayerPrefs.HasKey("SF_MUSIC")) {
			PlayerPrefs.SetInt("SF_MUSIC" , 1);
		}
		audioMixerVolumeFromPauseMUSIC = (PlayerPrefs.GetInt ("SF_MUSIC") == 1) ? 0f : -80f;
	}
		
}
