// The debrief's jobs, played through the example's scenes, then the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the scenes with Play.Do commands and checks the printed text, the saved prefs
/// and live fields.
/// </summary>
public class DebriefTests
{
	// Starts the debrief of a level (0-based) with the given "KEY VALUE" prefs, as the game leaves them.
	static void Debrief(int level, params string[] prefs)
	{
		Play.Start();
		// Prefs go in before the scene loads, and currentLevel comes after the given ones so it
		// wins; Debrief(2, "TOTAL_HUMAN2 3") sends pref TOTAL_HUMAN2 3, pref currentLevel 2, scene
		// RenmeTia_Debriefing_2.0.
		Play.Do(prefs.Select(p => "pref " + p).Append("pref currentLevel " + level).Append("scene RenmeTia_Debriefing_2.0").ToArray());
	}

	/// <summary>
	/// With no such object, Find gives null and GetComponent then throws.
	/// </summary>
	static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

	/// <summary>
	/// The tests read this array in order, taking s[i - 1] as the swimmer that s[i] follows.
	/// </summary>
	static buoyJauge[] Swimmers() => Runtime.AllObjects(true).Select(g => g.GetComponent<buoyJauge>()).Where(b => b != null).ToArray();

	[Fact]
	public void CountingAddsUpEachTotalWithItsLineSwimmersAndMedals()
	{
		// Keys end in the 0-based level, 2, while the title reads Mission 03; 75 s of extra time
		// shows as 01:15.
		Debrief(2, "TOTAL_HUMAN2 3", "TOTAL_ANIMAL2 1", "TOTAL_EXTRATIME2 75", "TOTAL_NO_LANDING2 1");
		string shown = Play.Do("wait 10", "show", "get engineDebrief.temoin");
		Assert.DoesNotContain("Exception", shown);
		Assert.Contains("\"Mission 03 - Full house\"", shown);
		Assert.Contains("<size=60>3</size></color><color=#FFFFFF><size=60> HUMANs</size>", shown);
		Assert.Contains("<size=60>1</size></color><color=#FFFFFF><size=60> COW</size>", shown);
		Assert.Contains("EXTRA TIME  </size></color><color=#FFFFFF><size=70>01:15</size>", shown);
		Assert.Contains("NO HIT", shown);
		Assert.DoesNotContain("NO LANDING", shown);
		Assert.Contains("<size=150>880</size>", shown);
		// 880 points fill the gauge to its cap, (550 + 70 - 20) / (550 + 70); the marks sit at 90 and 550 of 620.
		Assert.Contains("engineDebrief.temoin = 0.968", shown);
		// The gauge spans 1000 units for 620 points: 1000 x 90 / 620 ≈ 145.16 and 1000 x 550 / 620
		// ≈ 887.10.
		Assert.Equal(1000f * 90 / 620, GameObject.Find("tLimit1").transform.localPosition.y, 2);
		Assert.Equal(1000f * 550 / 620, GameObject.Find("tLimit3").transform.localPosition.y, 2);
		// One swimmer per human and animal, each linked to the one before.
		buoyJauge[] s = Swimmers();
		Assert.Equal(4, s.Length);
		// The first swimmer follows the scene's tPreviousBuoy object, not another swimmer.
		Assert.Equal("tPreviousBuoy", s[0].tPreviousBuoy.name);
		for (int i = 1; i < 4; i++)
			Assert.Same(s[i - 1].transform, s[i].tPreviousBuoy);
		Assert.Equal("Cow(Clone)", s[3].name);
		// 880 passes 550, the third mark, so all three medals have left WAIT_SPIN.
		Assert.All(new[] { "medal1", "medal2", "medal3" }, m => Assert.NotEqual(medalDebrief.FSM_MEDAL.WAIT_SPIN, Get<medalDebrief>(m).fsm));
	}

	[Fact]
	public void ResultKeepsTheScoreAndMedalOneUnlocksTheFollowingLevel()
	{
		// Level 3, unlocked as it was picked from the menu, failed: the following level stays locked, no next.
		Debrief(2, "btLevel3 1", "TOTAL_HUMAN2 1");
		// A passing run shows btNext within six seconds, so after fifteen its absence is final.
		Assert.DoesNotContain("btNext", Play.Do("wait 15", "show"));
		Assert.False(Get<engineDebrief>("Canvas").btNext.interactable);
		Debrief(2, "TOTAL_HUMAN2 3");
		Assert.DoesNotContain("btNext", Play.Do("show"));
		string end = Play.Do("wait 6", "prefs", "show");
		// The score key uses the 0-based index 2; the unlock and medal keys use the 1-based levels
		// 4 and 3.
		Assert.Contains("scoreTotal2 = 100", end);
		Assert.Contains("btLevel4 = 1", end);
		Assert.Contains("btLevel3Medal1 = 1", end);
		Assert.DoesNotContain("btLevel3Medal2", end);
		Assert.Contains("btNext Image", end);
	}

	[Fact]
	public void MedalsSpinShineEveryTenSecondsAndShineAllWhenTouched()
	{
		Debrief(0, "TOTAL_EXTRATIME0 40");
		medalDebrief m1 = Get<medalDebrief>("medal1"), m2 = Get<medalDebrief>("medal2");
		Play.Do("wait 2.2");
		Assert.Equal(medalDebrief.FSM_MEDAL.SPIN, m1.fsm);
		Assert.True(Get<engineDebrief>("Canvas").audioMedal1.isPlaying);
		Play.Do("wait 5");
		Assert.Equal(medalDebrief.FSM_MEDAL.IDLE, m2.fsm);
		// Touching a medal plays its own sound and, 0.6 s later, makes the others shine.
		Play.Do("tap medal1/medalDebrief.Touched");
		Assert.Equal(medalDebrief.FSM_MEDAL.TOUCHED, m1.fsm);
		Assert.True(m1.audioMedal.isPlaying);
		Play.Do("wait 0.6");
		Assert.Equal(medalDebrief.FSM_MEDAL.SHINE, m2.fsm);
		Play.Do("wait 1");
		Assert.Equal(medalDebrief.FSM_MEDAL.IDLE, m2.fsm);
		// At 18 s (2.2 + 5 + 0.6 + 1 + 9.2) medal 2 shines again untouched.
		Play.Do("wait 9.2");
		Assert.Equal(medalDebrief.FSM_MEDAL.SHINE, m2.fsm);
	}

	[Fact]
	public void SwimmersSettleBelowTheTopAndFollowAPointerHeldOnTheGaugeSide()
	{
		// Three humans and two animals make five swimmers; four stay enabled.
		Debrief(0, "TOTAL_HUMAN0 3", "TOTAL_ANIMAL0 2");
		Play.Do("wait 6");
		// The first animal rides the liquid top; the others float.
		buoyJauge[] s = Swimmers().Where(b => b.enabled).ToArray();
		Assert.Equal(4, s.Length);
		float top = GameObject.Find("tObjectFloating").transform.position.y;
		Assert.All(s.Take(3), b => Assert.InRange(b.transform.position.y, b.tPreviousBuoy.position.y, top));
		float pivot = ((RectTransform)s[0].transform).pivot.x;
		// A press at x 900, off the gauge side, shifts the first swimmer's pivot but pulls none up
		// or down.
		Play.Do("press 900 700", "wait 1");
		Assert.NotEqual(pivot, ((RectTransform)s[0].transform).pivot.x);
		Assert.Equal(0f, buoyJauge._moderationMovePercentY);
		Play.Do("press 100 700", "wait 3");
		// Held at x 100 on the gauge side, the pointer draws every swimmer to its height, 700
		// within 5.
		Assert.All(s, b => Assert.InRange(b.transform.position.y, 695f, 705f));
		Play.Do("release", "wait 1");
		Assert.Equal(0f, buoyJauge._moderationMovePercentY);
	}

	[Fact]
	public void LeavingGoesToTheShipSelectionTheLevelOrTheMenu()
	{
		Debrief(2, "TOTAL_HUMAN2 3");
		Play.Do("wait 5", "tap engineDebrief.btSelectShip", "wait 2.5");
		// Choosing a ship moves currentLevel from 2 to 3 and swaps the debrief group for the ship
		// selection.
		Assert.Contains("currentLevel = 3", Play.Do("prefs"));
		Assert.True(Get<CanvasGroup>("grSelectShip").alpha == 1f && GameObject.Find("grDebrief") == null);
		// The tip for the next level shows before the game scene loads 1.2 s later.
		Assert.Contains("txtTipOfTherDay Text \"Mind the moving rocks", Play.Do("tap engineDebrief.btNextLevel", "show"));
		Assert.Contains("scene JMcFloyd2.0", Play.Do("wait 1.2"));
		// Medal 1 on level 3 leaves level 4 unlocked (keys count from 1), whatever the way out.
		foreach (string leave in new[] { "gotoMainMenuFromDebrief", "gotoMainMenuFromInGame", "btMainMenu" })
		{
			Debrief(2, "TOTAL_HUMAN2 3");
			// Six seconds lets the unlock be saved before each way out is tapped.
			string menu = Play.Do("wait 6", "tap engineDebrief." + leave, "wait 5", "get btLevel4/Button.interactable");
			Assert.Contains("scene JMcFloyd_Menu_2.0", menu);
			Assert.Contains("btLevel4/Button.interactable = True", menu);
		}
		Debrief(2, "TOTAL_HUMAN2 3");
		Play.Do("wait 5", "tap engineDebrief.gotoRePlayFromDebrief");
		Assert.Contains("scene JMcFloyd2.0", Play.Do("wait 1.2"));
		Assert.Contains("currentLevel = 2", Play.Do("prefs"));
	}

	// Each medal's score is reached at >=; below the first nothing is earned or unlocked.
	[Fact]
	public void MedalOneIsEarnedAtItsScoreAndNotBelow()
	{
		// Level 0 with 19 coins and the two bonus prefs falls short of medal 1.
		Debrief(0, "TOTAL_GOLDCOIN0 19", "TOTAL_NO_LANDING0 1", "TOTAL_NO_DAMAGE0 1");
		string end = Play.Do("wait 4", "prefs", "show");
		Assert.DoesNotContain("btLevel1", end);
		Assert.DoesNotContain("btNext", end);
		Assert.Equal(medalDebrief.FSM_MEDAL.WAIT_SPIN, Get<medalDebrief>("medal1").fsm);
		// One more coin, the only change, is enough for medal 1 but not medal 2.
		Debrief(0, "TOTAL_GOLDCOIN0 20", "TOTAL_NO_LANDING0 1", "TOTAL_NO_DAMAGE0 1");
		end = Play.Do("wait 4", "prefs");
		Assert.Contains("btLevel1Medal1 = 1", end);
		Assert.DoesNotContain("btLevel1Medal2", end);
		Assert.NotEqual(medalDebrief.FSM_MEDAL.WAIT_SPIN, Get<medalDebrief>("medal1").fsm);
		Assert.Equal(medalDebrief.FSM_MEDAL.WAIT_SPIN, Get<medalDebrief>("medal2").fsm);
	}

	// The third medal starts the reward; on the last level the next button stays hidden.
	[Fact]
	public void AllMedalsOnTheLastLevelRecordThemWithoutANextButton()
	{
		// Index 29 is the last of the 30 levels, hence btLevel30; 80 s of extra time earns medal
		// 3.
		Debrief(29, "TOTAL_EXTRATIME29 80");
		string end = Play.Do("wait 6.5", "prefs", "show");
		Assert.Contains("btLevel30Medal3 = 1", end);
		Assert.DoesNotContain("btNext", end);
		Assert.True(Get<engineDebrief>("Canvas").audioReward.isPlaying);
	}

	[Fact]
	public void TheBestScoreIsKept()
	{
		// The kept score is the higher one: a stored 500 stays, and a stored 50 gives way to the
		// run's 100.
		Debrief(2, "TOTAL_HUMAN2 3", "scoreTotal2 500");
		Assert.Contains("scoreTotal2 = 500", Play.Do("wait 6", "prefs"));
		Debrief(2, "TOTAL_HUMAN2 3", "scoreTotal2 50");
		Assert.Contains("scoreTotal2 = 100", Play.Do("wait 6", "prefs"));
	}
}
