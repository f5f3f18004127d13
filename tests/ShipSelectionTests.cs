/*
 * Drives the running game through the Play helper, which starts it with optional command-line
 * arguments and runs script commands (wait, tap, pref, prefs, show, get), returning their text
 * output. Open reaches the pilot and ship selection by waiting for the menu and tapping a level
 * button. Dialog cuts a screen dump down to the dialog text and what follows it. The tests check
 * that dump text, and in one case the audio mixer, for language, pilot availability, selection,
 * bubble messages, skill info, mute settings and starting play.
 */
using UnityEngine;
using Xunit;

// The pilot and ship selection (EngineDialogShipChoice2), opened from the menu's level list.
public class ShipSelectionTests
{
	static string Open(string level, params string[] args)
	{
		// The arguments go straight to Play.Start, so a test can choose the device language here.
		Play.Start(args);
		// The five-second wait gives the menu time to appear before the level button is tapped.
		return Play.Do("wait 5", "tap engineMenu.btSelectLevel " + level);
	}

	/// <summary>
	/// If the dump holds no "textDialog Text", IndexOf returns -1 and Substring throws
	/// ArgumentOutOfRangeException, failing the test.
	/// </summary>
	static string Dialog(string screen) => screen.Substring(screen.IndexOf("textDialog Text"));

	[Fact]
	public void OpensInTheDeviceLanguageWithTheStoredPilotTalking()
	{
		Open("4", "--lang", "French");
		string early = Play.Do("wait 0.3", "show");
		// Two dumps 0.3 s apart let the test see the dialog line grow, so it is typed out over
		// time rather than shown at once.
		string later = Play.Do("wait 0.3", "show");
		Assert.Contains("txtPowerSkill Text \"Puissance\"", early);
		Assert.Contains("textLevel Text \"Mission 04 - Chute de rochers\"", early);
		Assert.Contains("textPerso Text \"JANUS MCFLOYD\"", early);
		Assert.Contains("tPersosTalk0 Image", early);
		Assert.True(Dialog(later).Length > Dialog(early).Length);
		Assert.Contains("textDialog Text \"Pret a voler. Qui veut monter ?\"", Play.Do("wait 1", "show"));
	}

	[Fact]
	public void PilotsOpenFromLevelsFiveTenFifteenTwenty()
	{
		Play.Start();
		// The prefs are written after the wait and before the level is tapped, so they are in
		// place when the selection opens.
		Play.Do("wait 5", "pref btLevel5 0", "pref btLevel10 1", "pref btLevel15 2", "tap engineMenu.btSelectLevel 1");
		string screen = Play.Do("show");
		Assert.Contains("txtShip0 Text \"\" RGBA(1.000, 1.000, 1.000, 1.000)", screen);
		Assert.Contains("txtShip1 Text \"\" RGBA(0.000, 0.000, 0.000, 1.000)", screen);
		Assert.Contains("txtShip2 Text \"\" RGBA(1.000, 1.000, 1.000, 1.000)\ntMiroite2", screen);
		Assert.Contains("txtShip3 Text \"\" RGBA(1.000, 1.000, 1.000, 1.000)\ntMiroite3", screen);
		Assert.Contains("txtShip4 Text \"\" RGBA(0.000, 0.000, 0.000, 1.000)", screen);
		Assert.DoesNotContain("tMiroite0", screen);
		Assert.DoesNotContain("tMiroite1", screen);
		Assert.DoesNotContain("tMiroite4", screen);
	}

	[Fact]
	public void ChoosingAPilotStoresItAndShowsItsSkillsAndDialog()
	{
		Open("1");
		// Tapping button 3 stores currentPERSO 3, while the highlighted button, idle image and
		// shine all use index 2, one below.
		string screen = Play.Do("tap EngineDialogShipChoice2.btSelectShip 3", "wait 2", "prefs", "show");
		Assert.Contains("currentPERSO = 3", screen);
		Assert.Contains("tBtSelectShip2 Image RGBA(1.000, 1.000, 1.000, 1.000) sprSelected2", screen);
		Assert.Contains("tPersosIdle2 Image", screen);
		Assert.Contains("textPerso Text \"JARED MCFLOYD\"", screen);
		Assert.Contains("textDialog Text \"Full power, nothing can stop me!\"", screen);
		Assert.Contains("tMiroite0", screen);
		Assert.DoesNotContain("tMiroite2", screen);
		// A skill value v lights the first v of five bars: Jared has power 5, weight 2, parachute 0 (Janus 3 and 1).
		Assert.Contains("skillsPower4", screen);
		Assert.Contains("skillsWeight1", screen);
		Assert.DoesNotContain("skillsWeight2", screen);
		Assert.DoesNotContain("skillsParachute0", screen);
	}

	[Fact]
	public void FragsBubbleTypesHisLinesThenThePilots()
	{
		Open("1");
		string frag = Play.Do("tap EngineDialogShipChoice2.btBubble", "wait 1", "show");
		Assert.Contains("textPerso Text \"FRAG\"", frag);
		Assert.Contains("textDialog Text \"Frag here. Humans first, coins if you have time.\"", frag);
		// With no further tap, 2.5 s later idMsgFrag has moved from 0 to 1.
		Assert.Equal("EngineDialogShipChoice2.idMsgFrag = 1\n", Play.Do("wait 2.5", "get EngineDialogShipChoice2.idMsgFrag"));
		for (int i = 0; i < 3; i++)
			Play.Do("tap EngineDialogShipChoice2.btBubble");
		// After four more taps, idMsgFrag is -1 and the selected pilot speaks in his place.
		string own = Play.Do("tap EngineDialogShipChoice2.btBubble", "wait 1", "show", "get EngineDialogShipChoice2.idMsgFrag");
		Assert.Contains("textPerso Text \"JANUS MCFLOYD\"", own);
		Assert.Contains("textDialog Text \"Easy does it: land soft, load them up, fly home.\"", own);
		Assert.Contains("idMsgFrag = -1", own);
	}

	[Fact]
	public void SkillInfoReplacesThatSkillsBarsAndBack()
	{
		Open("1");
		// Only skill 0's info text appears, and its bars stay under a group faded to alpha 0.
		string info = Play.Do("tap EngineDialogShipChoice2.btSelectSkillNoInfo 0", "show", "get skillsPower0/Transform.parent");
		Assert.Contains("txtPowerSkillInfo Text \"The more", info);
		Assert.DoesNotContain("txtWeightSkillInfo", info);
		Assert.DoesNotContain("tBtSkillsNoInfo0", info);
		Assert.Contains("tCanvasGrSkillsUnder0 CanvasGroup alpha 0", info);
		Assert.Contains("skillsPower0/Transform.parent = tCanvasGrSkillsUnder0", info);
		string back = Play.Do("tap EngineDialogShipChoice2.btSelectSkillInfo 0", "show");
		Assert.DoesNotContain("txtPowerSkillInfo", back);
		Assert.Contains("tCanvasGrSkillsUnder0 CanvasGroup alpha 1", back);
	}

	[Fact]
	public void MusicAndSoundSwitchedOffStayOffInTheSelection()
	{
		Play.Start();
		Play.Do("pref SF_MUSIC 0", "pref SF_SOUND 0", "wait 5", "tap engineMenu.btSelectLevel 1", "wait 0.5");
		UnityEngine.Audio.AudioMixer mixer = GameObject.Find("canvasGroupSelectShip").GetComponent<EngineDialogShipChoice2>().audioLevelMusic.outputAudioMixerGroup.audioMixer;
		mixer.GetFloat("volumeMusicParam", out float music);
		mixer.GetFloat("volumeFXParam", out float fx);
		// -80 dB is the lowest volume a Unity AudioMixer takes, so both groups are muted.
		Assert.Equal((-80f, -80f), (music, fx));
	}

	[Fact]
	public void PlayFadesToTheLoadingTipAndStartsTheGameOnce()
	{
		Open("4");
		string loading = Play.Do("tap EngineDialogShipChoice2.btPlay", "wait 0.5", "show");
		Assert.Contains("canvasGroupSelectShip CanvasGroup alpha 0.4", loading);
		Assert.Contains("txtTipOfTherDay Text \"Mind the moving rocks", loading);
		// A second tap while loading must not start a second game.
		string started = Play.Do("tap EngineDialogShipChoice2.btPlay", "wait 1");
		// Splitting on the scene name gives one more piece than there are matches, so 2 pieces
		// minus 1 is one load.
		Assert.Equal(1, started.Split("scene JMcFloyd2.0").Length - 1);
	}
}
