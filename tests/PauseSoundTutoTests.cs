// The pause panel, leaving or restarting, sound and music settings, the tutorial; played through
// the example's scenes, then the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test restarts the host with Play.Start, drives it by text commands and then reads scene
/// objects directly, so nothing carries over between tests except what a test sets again through
/// prefs.
/// </summary>
public class PauseSoundTutoTests
{
	// The game scene at a level (0-based) once "ready !" is over, with "KEY VALUE" prefs; returns the output.
	static string Game(int level, params string[] prefs)
	{
		Play.Start();
		// Prefs go first and the scene load last, so the level and any extra keys are stored
		// before the scene starts; Game(2, "currentPERSO 2") sends "pref currentPERSO 2", "pref
		// currentLevel 2", "scene JMcFloyd2.0", "wait 3".
		return Play.Do(prefs.Select(p => "pref " + p).Concat(new[] { "pref currentLevel " + level, "scene JMcFloyd2.0", "wait 3" }).ToArray());
	}

	/// <summary>
	/// Returns the first matching component or null when none exists, which is what the tutorial
	/// test relies on for levels without one.
	/// </summary>
	static T One<T>() => Runtime.AllObjects(true).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();

	/// <summary>
	/// Looked up again on every use, so after a scene reload it finds the new engine rather than a
	/// stale one.
	/// </summary>
	static engine Eng => One<engine>();

	// A volume of the mixer all the scenes' sources share.
	static float Db(string param)
	{
		// Reaches the mixer through whichever AudioSource is found first, so it depends on that
		// source having an output group.
		One<AudioSource>().outputAudioMixerGroup.audioMixer.GetFloat(param, out float v);
		return v;
	}

	static Image Img(string name) => GameObject.Find(name).GetComponent<Image>();

	[Fact]
	public void PausingStopsTimeSlidesThePanelInAndResumesWithTheVolumes()
	{
		Game(2, "currentPERSO 2");
		// After 0.3 s the state is still Pause while the panel slides; only after a further 0.5 s
		// does it settle in Pausing.
		Play.Do("tap engine.btPause", "wait 0.3");
		HUD hud = Eng.hudPause;
		Assert.Equal(engine._GameSateFSM.Pause, engine._GameState);
		Assert.True(hud.transform.localPosition.y > 0 && hud.bShow && Eng.audioSelectPerso[1].isPlaying);
		float timer = Eng.scoreTimeInSec;
		Play.Do("wait 0.5");
		Assert.Equal(engine._GameSateFSM.Pausing, engine._GameState);
		// Five values are checked at once: the time scale is 0, the panel sits at y 0, the clock
		// is frozen, the music is at -20 dB and the effects at -80 dB.
		Assert.Equal(new[] { 0f, 0f, timer, -20f, -80f }, new[] { Time.timeScale, hud.transform.localPosition.y, Eng.scoreTimeInSec, Db("volumeMusicParam"), Db("volumeFXParam") });
		// The pilot's portrait runs on while time stands still.
		Sprite face = Img("imgPausePerso").sprite;
		Play.Do("wait 0.3");
		Assert.NotEqual(face, Img("imgPausePerso").sprite);
		Play.Do("key Escape", "wait 0.6");
		Assert.Equal(engine._GameSateFSM.Playing, engine._GameState);
		Assert.False(hud.gameObject.activeSelf);
		// The clock has dropped below its paused value, which shows it runs again; both volumes
		// come back together above the pause level.
		Assert.True(Eng.scoreTimeInSec < timer && Db("volumeMusicParam") > -20f && Db("volumeFXParam") == Db("volumeMusicParam"));
		// The panel's play button resumes too.
		Play.Do("tap engine.btPause", "wait 0.6", "tap HUD.BtPlay", "wait 0.6");
		Assert.Equal(engine._GameSateFSM.Playing, engine._GameState);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LeavingAsksFirstThenFragHitsFadesToLoadingAndOpensTheMenu()
	{
		Game(2);
		Play.Do("tap engine.btPause", "wait 0.6", "tap engine.btMainMenu");
		Assert.Contains("grBtConfirmMainMenu CanvasGroup", Play.Do("show"));
		// Escape closes the question, not the pause.
		string back = Play.Do("key Escape", "wait 0.1", "show");
		Assert.Equal(engine._GameSateFSM.Pausing, engine._GameState);
		Assert.Contains("grBtPause CanvasGroup", back);
		Assert.DoesNotContain("grBtConfirmMainMenu", back);
		Play.Do("tap engine.btMainMenu", "tap engine.btMainMenuConfirmed", "wait 0.5");
		Assert.StartsWith("sprsFragHit", Eng.hudPause.imgFrag.sprite.name);
		Play.Do("wait 0.5");
		Assert.True(Eng.audioHit.isPlaying);
		Play.Do("wait 1.5");
		Assert.True(Eng.grPleaseWaitLoading.alpha > 0.5f);
		// Waits 0.5, 0.5, 1.5 and 0.8 s add up the frag-hit picture, its sound, the loading fade
		// and finally the menu scene load.
		Assert.Contains("scene JMcFloyd_Menu_2.0", Play.Do("wait 0.8"));
	}

	// Restarting loads the same level once, however often it is confirmed.
	[Fact]
	public void ASecondConfirmDoesNothing()
	{
		Game(2);
		// The second confirm arrives 0.5 s after the first, while the reload is under way.
		string run = Play.Do("tap engine.btPause", "wait 0.6", "tap engine.btReplay", "tap engine.btReplayConfirmed", "wait 0.5", "tap engine.btReplayConfirmed", "wait 6");
		// Counts exact lines across the whole run, so any second scene load makes it fail.
		Assert.Single(run.Split('\n'), l => l == "scene JMcFloyd2.0");
		// Level 2 is zero-based, so this is the third mission's title.
		Assert.Equal("Mission 03 - Full house", Eng.txtTextDynMission.text);
		Assert.Equal(engine._GameSateFSM.Playing, engine._GameState);
	}

	[Fact]
	public void SoundAndMusicButtonsToggleTheirKeysIconsAndCapsAndResetStoresTheFloor()
	{
		Game(2);
		// All the output is gathered into one string, so both the prefs listing and the screen
		// dump can be searched in it.
		string off = Play.Do("tap engine.btPause", "wait 0.6", "tap engine.btSounClicked", "tap engine.btMusicClicked", "prefs", "show", "key Escape", "wait 1");
		Assert.Contains("SF_SOUND = 0", off);
		Assert.Contains("SF_MUSIC = 0", off);
		Assert.Contains("imgBtSound Image RGBA(1.000, 1.000, 1.000, 1.000) spBtSoundOff", off);
		Assert.Contains("imgBtMusic Image RGBA(1.000, 1.000, 1.000, 1.000) spBtMusicOff", off);
		Assert.Equal(new[] { -80f, -80f }, new[] { Db("volumeMusicParam"), Db("volumeFXParam") });
		string on = Play.Do("tap engine.btSounClicked", "tap engine.btMusicClicked", "wait 0.5", "tap engine.BtReset", "prefs", "show");
		Assert.Contains("SF_SOUND = 1", on);
		Assert.Contains("spBtMusicOn", on);
		Assert.True(Db("volumeMusicParam") > -80f && Db("volumeFXParam") > -80f);
		// The reset writes this floor under the level's best-score key rather than removing the
		// key.
		Assert.Contains("BESTSCORE2 = -10000000", on);
	}

	// Unset keys mean on; off holds the music (and effects) at -80 dB in the menu, the selection and the debrief.
	[Fact]
	public void SettingsAreOnWhenUnsetAndOffCapsEveryScene()
	{
		Game(2);
		string on = Play.Do("prefs", "show");
		Assert.Contains("SF_MUSIC = 1\nSF_SOUND = 1", on);
		Assert.Contains("spBtSoundOn", on);
		Assert.True(Db("volumeMusicParam") > -80f);
		Play.Start();
		Play.Do("pref SF_SOUND 0", "pref SF_MUSIC 0", "wait 5", "tap engineMenu.btSelectLevel 1", "wait 1");
		Assert.Equal(new[] { -80f, -80f }, new[] { Db("volumeMusicParam"), Db("volumeFXParam") });
		Play.Start();
		Play.Do("pref SF_SOUND 0", "pref SF_MUSIC 0", "scene RenmeTia_Debriefing_2.0", "wait 1");
		Assert.Equal(new[] { -80f, -80f }, new[] { Db("volumeMusicParam"), Db("volumeFXParam") });
	}

	[Fact]
	public void TutorialTakesRightLeftThenTwoFingersAndFadesOut()
	{
		Play.Start();
		Play.Do("pref currentLevel 0", "scene JMcFloyd2.0", "wait 0.6");
		tuto t = One<tuto>();
		string blink = Play.Do("show", "wait 0.05", "show", "wait 0.05", "show");
		Assert.Contains("imgRightArrow Image RGBA(1.000, 1.000, 1.000, 1.000) sprRightArrow0", blink);
		Assert.Contains("imgRightArrow Image RGBA(1.000, 1.000, 1.000, 1.000) sprRightArrow1", blink);
		// The right half of the screen starts the first step; its arrow's red channel drops while
		// the hold lasts.
		Play.Do("press 900 900", "wait 0.25");
		Assert.Equal(0.5f, Img("imgRightArrow").color.r, 1);
		Play.Do("wait 0.3");
		Assert.True(t.audioBlip.isPlaying);
		Play.Do("release", "press 100 900", "wait 0.8");
		Assert.Equal(0f, Img("imgLeftArrow").color.r);
		Assert.True(t.audioBlip.isPlaying);
		// The two-finger step follows, after the left one.
		Play.Do("release", "wait 0.2", "fingers 2", "wait 0.6", "fingers 0");
		Assert.True(t.audioBlip.isPlaying);
		Play.Do("wait 1");
		Assert.All(t.GetComponentsInChildren<Image>(), i => Assert.Equal(0f, i.color.a));
	}

	// Progress is lost when the hold stops; the other half does not count; other levels have no tutorial.
	[Fact]
	public void TutorialLosesProgressOnReleaseAndOnlyRunsOnTheFirstLevel()
	{
		Play.Start();
		Play.Do("pref currentLevel 0", "scene JMcFloyd2.0", "press 900 900", "wait 0.4", "release", "wait 0.1");
		// After a 0.4 s hold and 0.1 s released, red has climbed back to about 0.4.
		Assert.Equal(0.4f, Img("imgRightArrow").color.r, 1);
		Play.Do("press 100 900", "wait 0.3");
		Assert.Equal(1f, Img("imgRightArrow").color.r);
		// A press on the left half during the right step does not register as pressing.
		Assert.False(One<tuto>().bPressing);
		// This restarts the host at level 1, so no tutorial object should exist.
		Game(1);
		Assert.Null(One<tuto>());
	}
}
