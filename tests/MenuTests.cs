/*
 * Drives the menu scene through Play's text commands and checks what they print: "show" dumps of
 * UI elements with their colours and sprites, "get" lines of fields, "prefs" listings, and scene,
 * movie and quit lines. Each test begins with Play.Start, so it starts a new run. Play.Do returns
 * only what was printed since the previous call, so each assertion sees only the lines of its own
 * commands. Play keeps its state in static fields and test parallelism is turned off, so the tests
 * run one at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;
using Xunit;

// Splash screen and main menu, played through the example's commands.
public class MenuTests
{
	/// <summary>
	/// Counts how often part occurs by splitting on it: "x movie y movie" split on "movie" gives 3
	/// pieces, so the count is 2.
	/// </summary>
	static int Count(string text, string part) => text.Split(part).Length - 1;

	// A fresh run up to the menu (splash and intro movie done), then the commands; returns their output.
	static string Menu(params string[] commands)
	{
		Play.Start();
		// With no commands this just waits 5 s. Start's own lines are left out of the result.
		return Play.Do(commands.Prepend("wait 5").ToArray());
	}

	[Fact]
	public void SplashFadesInThenOutToTheMenu()
	{
		Play.Start();
		// One second in, the splash overlay is half faded and the loading text is still invisible.
		string half = Play.Do("wait 1", "show");
		Assert.Contains("Fade Image RGBA(1.000, 1.000, 1.000, 0.500)", half);
		Assert.Contains("txtLoading Text \"\" RGBA(1.000, 1.000, 1.000, 0.000)", half);
		// At 3.5 s the overlay's alpha (0.267) and the text's alpha (0.733) add up to 1.
		string late = Play.Do("wait 2.5", "show");
		Assert.Contains("Fade Image RGBA(1.000, 1.000, 1.000, 0.267)", late);
		Assert.Contains("txtLoading Text \"\" RGBA(1.000, 1.000, 1.000, 0.733)", late);
		Assert.Contains("scene JMcFloyd_Menu_2.0", Play.Do("wait 1"));
	}

	[Fact]
	public void SoundAndMusicFlagsComeFromTheSettingsKeys()
	{
		// The same prefs file is passed to both runs, so the second run reads the keys the first
		// one wrote.
		string prefs = Path.GetTempFileName();
		Play.Start("--prefs", prefs);
		Play.Do("pref SF_SOUND 1", "pref SF_MUSIC 0");
		Play.Start("--prefs", prefs);
		string flags = Play.Do("get simpleTestFirstTime._bSoundOn", "get simpleTestFirstTime._bMusicOn");
		// The file is deleted before the assertion, so a failure does not leave it behind.
		File.Delete(prefs);
		Assert.Equal("simpleTestFirstTime._bSoundOn = True\nsimpleTestFirstTime._bMusicOn = False\n", flags);
	}

	[Fact]
	public void IntroMoviePlaysOnceARunThenOnlyTheMusic()
	{
		Assert.Contains("movie FINAL04output.mp4", Menu());
		// Reloading the menu scene in the same run prints no movie line.
		Assert.DoesNotContain("movie", Play.Do("scene JMcFloyd_Menu_2.0", "wait 1"));
		Assert.Equal(1, Count(Play.Do("get PlayIntroVideoAtFirst.e"), "PlayIntroVideoAtFirst.e"));
	}

	[Fact]
	public void UpAndDownScrollBetweenTheScreensAndEscapeQuits()
	{
		// The second Up, tapped at position 1, leaves it at 1. The Downs then step it to 0 and
		// then -1, so the positions seen run from -1 to 1, and the button toward the reached end
		// stops flickering.
		Menu("tap engineMenu.btUp", "wait 2", "tap engineMenu.btUp");
		Assert.Equal("engineMenu.startScreenPosition = 1\nengineMenu.percentUVFrom_BCKG = 1\nGObtUp/btFlick.percentAlpha = 0\n",
			Play.Do("get engineMenu.startScreenPosition", "get engineMenu.percentUVFrom_BCKG", "get GObtUp/btFlick.percentAlpha"));
		Play.Do("tap engineMenu.btDown", "tap engineMenu.btDown", "wait 2");
		Assert.Equal("engineMenu.startScreenPosition = -1\nengineMenu.percentUVFrom_BCKG = 0\nGObtDown/btFlick.percentAlpha = 0\n",
			Play.Do("get engineMenu.startScreenPosition", "get engineMenu.percentUVFrom_BCKG", "get GObtDown/btFlick.percentAlpha"));
		Assert.Contains("quit", Play.Do("key Escape", "wait 0.1"));
	}

	[Fact]
	public void LevelListShowsLockedUnlockedAndCurrentAndOpensTheShipSelection()
	{
		// The prefs are set directly, so the buttons must be refreshed before they show them.
		Menu("pref btLevel2 1", "pref btLevel2Medal1 1", "pref currentLevel 2", "tap engineMenu.refreshLevelButtons");
		string screen = Play.Do("show", "get btLevel4/Button.interactable");
		Assert.Contains("btLevel2 Image RGBA(1.000, 1.000, 1.000, 1.000) sprLevelUnlock\nImageMedal1 Image RGBA(1.000, 1.000, 1.000, 1.000) medal1\nText Text \"2\" RGBA(0.478, 0.416, 0.416, 1.000)", screen);
		// With currentLevel 2, it is the button of level 3 that is marked last selected.
		Assert.Contains("btLevel3 Image RGBA(1.000, 1.000, 1.000, 1.000) sprLevelLastSelected\nText Text \"3\" RGBA(1.000, 1.000, 1.000, 1.000)", screen);
		Assert.Contains("btLevel4 Image RGBA(1.000, 1.000, 1.000, 1.000) sprLevelLocked\nText Text \"4\" RGBA(0.000, 0.000, 0.000, 1.000)", screen);
		Assert.Contains("Button.interactable = False", screen);
		Assert.Contains("Text Text \"2\" RGBA(1.000, 1.000, 1.000, 1.000)", Play.Do("tap engineMenu.btPreSelectLevel 2", "show"));
		Assert.Contains("Text Text \"2\" RGBA(0.612, 0.470, 0.470, 1.000)", Play.Do("tap engineMenu.btPreUnSelectLevel 2", "show"));
		// Selecting level 5 stores currentLevel 4, which matches the level 3 / currentLevel 2 pair
		// above.
		string ship = Play.Do("tap engineMenu.btSelectLevel 5", "prefs", "show");
		Assert.Contains("currentLevel = 4", ship);
		Assert.Contains("canvasGroupSelectShip CanvasGroup", ship);
		Assert.DoesNotContain("canvasGroupStartScreen", ship);
		string back = Play.Do("tap engineMenu.btBackFromShipSelect", "show", "get engineMenu.fsm");
		Assert.Contains("canvasGroupStartScreen", back);
		Assert.DoesNotContain("canvasGroupSelectShip", back);
		Assert.Contains("engineMenu.fsm = SCREEN_START", back);
	}

	[Fact]
	public void UnlocksResetBonusesAndArchPanels()
	{
		string bonus = Menu("tap engineMenu.btUnlockLevels2", "get tBtVideoEnd1/Button.interactable", "get tBtVideoEnd2/Button.interactable",
			"get tBtVideoEnd3/Button.interactable", "tap engineMenu.btVideoEnd2");
		Assert.Contains("tBtVideoEnd1/Button.interactable = True\ntBtVideoEnd2/Button.interactable = True\ntBtVideoEnd3/Button.interactable = False\n", bonus);
		Assert.Contains("movie Video1.mp4", bonus);
		// A bonus needs its medal on all 30 levels: the last one missing keeps it closed.
		Assert.Equal("tBtVideoEnd3/Button.interactable = False\n", Play.Do("tap engineMenu.btUnlockLevels3", "pref btLevel30Medal3 0",
			"tap engineMenu.refreshLevelButtons", "get tBtVideoEnd3/Button.interactable"));
		string reset = Play.Do("tap engineMenu.btResetLevels", "prefs", "get tBtVideoEnd1/Button.interactable");
		// The match needs btLevel10 to be listed right after btLevel1, so it depends on the
		// listing's order.
		Assert.Contains("btLevel1 = 1\nbtLevel10 = 0", reset);
		Assert.Contains("btLevel2Medal1 = 0", reset);
		Assert.Contains("currentLevel = 0", reset);
		Assert.Contains("tBtVideoEnd1/Button.interactable = False", reset);
		Play.Do("wait 1.5");
		// Only the shown bonus panel stands at x 0, before and after each slide.
		string[] arches = { "get arch0/RectTransform.position", "get arch1/RectTransform.position", "get arch2/RectTransform.position" };
		// Matching "(0.00," finds each arch whose x is 0, and there must be exactly one.
		Assert.Single(Regex.Matches(Play.Do(arches), @"\(0\.00,"));
		Assert.Equal("engineMenu.archMiddle0Position = 2\n", Play.Do("tap engineMenu.btRightArch", "get engineMenu.archMiddle0Position"));
		Assert.Matches(@"arch0\S* = \(-5\.62,.*\n.* = \(5\.62,.*\n.* = \(0\.00,", Play.Do(arches.Prepend("wait 1.1").ToArray()));
		// A Right followed by a Left brings the index back to 0.
		Assert.Equal("engineMenu.archMiddle0Position = 0\n", Play.Do("tap engineMenu.btLeftArch", "get engineMenu.archMiddle0Position"));
		Assert.Single(Regex.Matches(Play.Do(arches.Prepend("wait 1.1").ToArray()), @"\(0\.00,"));
	}

	// While a video plays the start screen is faded out; a click ends it and fades the start screen back in.
	[Fact]
	public void AVideoHidesTheStartScreenUntilAClick()
	{
		Menu();
		// Sets the request flag on the component directly, since there is no command for it.
		GameObject.Find("engineMenu").GetComponent<engineMenu>().bPlayVideoRequested = true;
		Assert.Contains("canvasGroupStartScreen CanvasGroup alpha 0", Play.Do("wait 2.5", "show", "get engineMenu.fsm"));
		string back = Play.Do("press 540 960", "wait 0.1", "release", "wait 2.5", "show", "get engineMenu.fsm");
		Assert.Contains("canvasGroupStartScreen CanvasGroup alpha 1", back);
		Assert.Contains("engineMenu.fsm = SCREEN_START", back);
	}

	[Fact]
	public void InputChoiceIsStoredAndShownAtStart()
	{
		Assert.Contains("textInput Text \"Input 1\"", Menu("show"));
		// Reloading the scene makes it read the stored input type.
		Play.Do("pref inputType 2", "scene JMcFloyd_Menu_2.0", "wait 0.1");
		Assert.Contains("textInput Text \"Input 2\"", Play.Do("show"));
		string chosen = Play.Do("tap engineMenu.BtInput3", "show", "prefs");
		Assert.Contains("textInput Text \"Input 3\"", chosen);
		Assert.Contains("inputType = 3", chosen);
	}

	[Fact]
	public void QuickPlayWritesDefaultsShowsTheTipAndStartsTheGameOnce()
	{
		Assert.Contains("currentLevel = 0\ncurrentPERSO = 1", Menu("tap engineMenu.btQuickPlay", "prefs"));
		string loading = Play.Do("wait 1.5", "show");
		Assert.Contains("canvasGroupStartScreen CanvasGroup alpha 0", loading);
		Assert.Contains("txtTipOfTherDay Text \"Hold the right side to fly right", loading);
		// Quick Play is tapped a second time, yet the game scene is loaded only once in this
		// output.
		Assert.Equal(1, Count(Play.Do("tap engineMenu.btQuickPlay", "wait 2"), "scene JMcFloyd2.0"));
	}
}
