// People, zombies, animals, coins, hooks, rocks, the clock and the end of a level; played on the
// third level (its map holds every kind) through the example's scenes, then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using S = Human2.Human2Status;

public class RulesTests
{
	// The third level 3 s in: everyone has landed and the clock runs.
	static void Game()
	{
		Play.Start();
		Play.Do("pref currentLevel 2", "scene JMcFloyd2.0", "wait 3");
	}

	static T[] All<T>() => Runtime.AllObjects(true).SelectMany(g => g.GetComponents<T>()).ToArray();

	static newPlayer Ship => All<newPlayer>().Single();

	static Human2 Who(Func<Human2, bool> f) => All<Human2>().First(f);

	// The human on the low left platform.
	static Human2 Low => Who(h => !h.bZ && !h.bAnimal && h.transform.position.y < -400);

	// Puts the object there, plays the time given and returns what the screen shows.
	static string Put(Component c, Vector3 at, string wait = "wait 0.05")
	{
		c.transform.position = at;
		return Play.Do(wait, "show");
	}

	[Fact]
	public void HumansFallOntoTheirPlatformAndRunToTheLandedShipWhichTakesThemAboard()
	{
		Game();
		Human2 h = Low;
		Assert.Equal((-96f, -48f), (h.xmin, h.xmax));
		// Up and left onto their platform: its human comes aboard.
		Play.Do("press 100 960", "wait 0.6", "fingers 2", "wait 0.4", "fingers 0", "release");
		string shown = "";
		for (int i = 0; i < 50 && h.human2St != S.CatchUp; i++)
			shown = Play.Do("wait 0.1", "show");
		Assert.Same(h.gameObject, Ship.human2Picked[0]);
		Assert.Equal((1, 2), (Human2._nbHuman2CatchUp, Human2._nbHuman2AloneInLevel));
		Assert.Contains("ValueFeedback(Clone) TextMeshPro \"+20\"", shown + Play.Do("wait 0.1", "show"));
		Assert.True(newPlayer._bScooping);
	}

	[Fact]
	public void AZombieBitesAScreamingHumanWhoRevivesOnceAndZombiesAreTakenAboardOrKilledByTheHook()
	{
		Game();
		Human2 z = Who(x => x.bZ), h = Who(x => x.transform.position.y > -300);
		Assert.Equal(S.ZWalk, z.human2St);
		// Dropped at the far end of the zombie's platform, the human runs into it and is bitten.
		h.transform.position = new Vector3(80, -398, 0);
		h.rb2d.velocity = new Vector2(0, -1);
		Play.Do("wait 2.5");
		Assert.True(h.bZ);
		Assert.Equal(S.ZDeath, h.human2St);
		Assert.Equal((1, 2), (Human2._nbHuman2Zombified, Human2._nbHuman2AloneInLevel));
		Play.Do("wait 4.1");
		Assert.Equal(S.ZWalk, h.human2St);
		// The ship takes one aboard (-20 shown); the hook kills the other, who has had its revival.
		newPlayer p = Ship;
		Assert.Contains("\"-20\"", Put(p, h.transform.position + new Vector3(-4, 0, 0)));
		Assert.Equal((S.ZCatchUp, 1), (h.human2St, Human2._nbHuman2ZC));
		p.GOWholeHook.SetActive(true);
		p.transform.position = z.transform.position + new Vector3(0, 20, 0);
		Assert.Contains("\"+5\"", Put(p.GOHooker.transform, z.transform.position, "wait 0.2"));
		Assert.Equal(S.ZDeath, z.human2St);
		Play.Do("wait 1");
		Assert.False(z);
		Assert.Equal(1, Human2._nbHuman2ZSprotch);
	}

	[Fact]
	public void ACoinTheShipTouchesCountsShowsItsPopupAndGoesAndAnAICoinDriftsWithTheGas()
	{
		Game();
		coin silver = All<coin>().Single(c => c.type == coin.cType.SILVER), gold = All<coin>().Single(c => c.type == coin.cType.GOLD);
		Assert.Contains("ValueFeedback(Clone) TextMeshPro \"+1\"", Put(Ship, silver.transform.position, "wait 0.1"));
		Assert.Equal((0, 1), (coin._nbGoldCatch, coin._nbSilverCatch));
		// A popup put away before its end gives back its place in the queue.
		GameObject.Find("ValueFeedback(Clone)").SetActive(false);
		Assert.Equal(0f, visualFeedBackPoints._waitNext);
		Assert.False(silver);
		gold.bAI = true;
		Vector3 at = gold.transform.position;
		Play.Do("press 540 960", "fingers 2");
		for (int i = 0; i < 5; i++)
			Put(Ship, at + new Vector3(0, -20, 0), "wait 0.1");
		Assert.True(gold.transform.position.y > at.y + 10);
		Assert.Equal(0, coin._nbGoldCatch);
	}

	[Fact]
	public void TheShipTakesTheLevelsHookWhichSwingsSnapsBackWithARecoilAndGrabsTheAnimal()
	{
		Game();
		GameObject inLevel = GameObject.Find("HookInLevel(Clone)");
		Vector3 lies = inLevel.transform.position;
		Assert.Equal(-318.75f, lies.y, 2);
		newPlayer p = Ship;
		Put(p, lies + new Vector3(0, 6, 0));
		Assert.False(inLevel.activeSelf);
		Assert.True(p.GOWholeHook.activeSelf);
		Assert.Equal(lies.x, p.GOHooker.transform.position.x);
		// Straight up: the hook trails behind until out of reach, then snaps back and jerks the ship up.
		Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
		Play.Do("press 540 960", "fingers 2");
		float far = 0, before = 0;
		while ((p.GOHooker.transform.position - p.transform.position).sqrMagnitude > 1 || far < 1000)
		{
			far = (p.GOHooker.transform.position - p.transform.position).sqrMagnitude;
			before = rb.velocity.y;
			Play.Do("wait 0.02");
		}
		Assert.True(rb.velocity.y - before > 20);
		// Its picture follows its angle, on either side: 8 degrees to the right (352) shows the second.
		hooker hook = p.GOHooker.GetComponent<hooker>();
		p.GOHooker.transform.eulerAngles = new Vector3(0, 0, -8);
		Play.Do("release", "fingers 0", "wait 0.02");
		Assert.Equal(new[] { 1 }, Enumerable.Range(0, 7).Where(i => hook.Grapin[i].activeSelf));
		// Held over the animal, it grabs it: the animal hangs under it.
		Human2 cow = Who(x => x.bAnimal);
		p.transform.position = cow.transform.position + new Vector3(0, 9, 0);
		Assert.Contains("\"+50\"", Put(p.GOHooker.transform, cow.transform.position + new Vector3(0, 2, 0)));
		Assert.Equal((S.ACatchUp, 1, 0), (cow.human2St, Human2._nbAnimal2CatchUp, Human2._nbAnimal2AloneInLevel));
		Assert.Same(p.GOHooker.transform, cow.transform.parent);
		Assert.Equal(-7f, cow.transform.localPosition.y, 3);
		Assert.True(hook.bGrabbing);
	}

	// An animal that falls fast onto its platform lives: it lands there and walks along it.
	[Fact]
	public void AnAnimalFallingFastLandsOnItsPlatform()
	{
		Play.Start();
		Play.Do("pref currentLevel 2", "scene JMcFloyd2.0", "wait 0.05");
		Human2 cow = Who(x => x.bAnimal);
		cow.transform.position += new Vector3(0, 200, 0);
		Play.Do("wait 3");
		Assert.Equal(S.LandFromFallFree, cow.human2St);
		Assert.Equal((-31f, 19f), (cow.xmin, cow.xmax));
		Assert.Equal(-345.5f, cow.transform.position.y, 1);
		Play.Do("wait 1");
		Assert.Equal(S.Run, cow.human2St);
	}

	[Fact]
	public void ADeathBloodiesItsPlatformAndMovingRocksWrapAroundTheLevel()
	{
		Game();
		// A human falling too fast onto a platform dies there: 5 s off the clock, which blinks red.
		Human2 h = Who(x => x.human2St == S.Run && !x.bAnimal);
		engine e = All<engine>().Single();
		float clock = e.scoreTimeInSec;
		h.transform.position += new Vector3(0, 40, 0);
		h.rb2d.velocity = new Vector2(0, -1);
		Play.Do("wait 1.5");
		Assert.Equal((S.Death, 1), (h.human2St, Human2._nbHuman2Sprotch));
		Rock platform = h.tOnPlatform.GetComponent<Rock>();
		Assert.True(platform.bloodyRock.activeSelf && !platform.normalRock.activeSelf);
		Assert.Equal(clock - 6.5f, e.scoreTimeInSec, 1);
		Assert.Contains("RGBA(1.000, 0.000, 0.000", Play.Do("get textTime2/TextMeshPro.color", "wait 0.1", "get textTime2/TextMeshPro.color"));
		// Moving rocks go 10 a second and jump from one side past the level to the other.
		Rock[] moving = All<Rock>().Where(r => r.typeRock != Rock.rockMove.IMMOBILE).ToArray();
		int[] wraps = new int[2];
		for (int i = 0; i < 52; i++)
		{
			float[] x0 = moving.Select(r => r.transform.position.x).ToArray();
			Play.Do("wait 0.5");
			for (int k = 0; k < 2; k++)
			{
				float x = moving[k].transform.position.x, d = (x - x0[k]) * (moving[k].typeRock == Rock.rockMove.LEFT ? -1 : 1);
				Assert.InRange(x, -126, 126);
				if (d < 0)
					wraps[k]++;
				else
					Assert.Equal(5f, d, 2);
			}
		}
		Assert.All(wraps, w => Assert.True(w > 0));
	}

	[Fact]
	public void TheClockCountsDownAndOnTimeUpTheLevelEndsIntoTheDebriefWithItsTotals()
	{
		Game();
		engine e = All<engine>().Single();
		// The black overlay has faded in and gone.
		Assert.Null(GameObject.Find("FadeIn"));
		Assert.Equal("01:29", Play.Do("wait 0.5") + e.textTime2.text);
		Put(Ship, Low.transform.position + new Vector3(4, 0, 0));
		e.scoreTimeInSec = 10.05f;
		Play.Do("wait 0.1");
		Assert.Equal("10", e.textTime2.text);
		Assert.True(e.textTime2.transform.localScale.x > 1.8f);
		Play.Do("wait 10.1");
		Assert.Equal("\nTime's\nup!", e.textTime2.text);
		Assert.Equal(engine._GameSateFSM.Playing, engine._GameState);
		Play.Do("wait 1");
		Assert.Equal(engine._GameSateFSM.waitDebriefStart, engine._GameState);
		// The picture pixelates and fades to black, the ship grows and rises toward the middle, the music fades.
		Vector3 at = Ship.transform.position;
		Play.Do("wait 5.3");
		Assert.True(Camera.main.GetComponent<Pixeliser>().start < 10);
		Assert.Equal(1f, GameObject.Find("FadeInGame").GetComponent<UnityEngine.UI.Image>().color.a);
		Assert.True(Ship.transform.localScale.x > 1.4f && Ship.transform.position.y > at.y + 100);
		Assert.True(System.Math.Abs(Ship.transform.position.x) < System.Math.Abs(at.x) / 10);
		Assert.True(e.audioMixerVolume < -60);
		string end = Play.Do("wait 1", "prefs", "get engineDebrief.TOTAL_HUMAN");
		Assert.Contains("scene RenmeTia_Debriefing_2.0", end);
		// The human taken before; the ship rose in the middle, past no one.
		Assert.Contains("TOTAL_HUMAN2 = 1", end);
		Assert.Contains("TOTAL_EXTRATIME2 = 0", end);
		Assert.Contains("engineDebrief.TOTAL_HUMAN = 1", end);
	}

	// Human2's other state changes: gas over 0.25 makes a runner flee screaming until it clears; the hook
	// kills a running human (5 s off, shown "-5 sec"), a fast rock too; one thrown out high up falls and opens
	// its parachute.
	[Fact]
	public void GasScaresRunnersTheHookKillsThemAndThoseThrownOutHighUpOpenAParachute()
	{
		Game();
		newPlayer p = Ship;
		Human2 h = Who(x => !x.bZ && !x.bAnimal && x.transform.position.y > -350 && x.transform.position.y < -300), low = Low;
		Vector3 at = h.transform.position;
		Play.Do("press 540 960", "fingers 2");
		for (int i = 0; i < 5; i++)
			Put(p, at + new Vector3(-12, 18, 0), "wait 0.1");
		Assert.Equal(S.RunScream, h.human2St);
		Put(p, new Vector3(-2.5f, -459, 0), "release");
		Play.Do("fingers 0", "wait 1");
		Assert.Equal(S.Run, h.human2St);
		p.GOWholeHook.SetActive(true);
		p.transform.position = h.transform.position + new Vector3(0, 20, 0);
		Assert.Contains("\"-5 sec\"", Put(p.GOHooker.transform, h.transform.position, "wait 0.2"));
		Assert.Equal((S.Death, 1, 2), (h.human2St, Human2._nbHuman2Sprotch, Human2._nbHuman2AloneInLevel));
		// So does a rock falling fast on one.
		Human2 top = Who(x => x.transform.position.y > -300);
		GameObject.Find("Rock2(Clone)").transform.position = top.transform.position + new Vector3(-6, 30, 0);
		Assert.Contains("\"-20\"", Play.Do("wait 1", "show"));
		Assert.Equal((S.Death, 2), (top.human2St, Human2._nbHuman2Sprotch));
		Put(p, low.transform.position + new Vector3(4, 0, 0));
		low.percentPara = 1;
		Put(p, p.transform.position + new Vector3(0, 150, 0), "wait 0.02");
		p.EjectAll();
		Assert.Equal((S.Eject, 0, 1), (low.human2St, Human2._nbHuman2CatchUp, Human2._nbHuman2AloneInLevel));
		Play.Do("wait 1.5");
		Assert.Equal(S.Parachute, low.human2St);
	}

	// Stage Clear needs every objective: no human or animal left, every coin, and as many zombies as the map's
	// counted as taken aboard plus crushed, less the humans bitten.
	[Fact]
	public void TheStageIsClearOnlyOnceEveryObjectiveHolds()
	{
		Game();
		Human2._nbHuman2AloneInLevel = Human2._nbAnimal2AloneInLevel = 0;
		coin._nbGoldCatch = coin._nbSilverCatch = 1;
		Human2._nbHuman2ZC = Human2._nbHuman2Zombified = 1;
		Play.Do("wait 0.1");
		Assert.Equal(engine._GameSateFSM.Playing, engine._GameState);
		Human2._nbHuman2ZSprotch = 1;
		Assert.Contains("textTime2 TextMeshPro \"\nStage\nClear!\"", Play.Do("wait 0.02", "show"));
		Assert.Equal(engine._GameSateFSM.waitDebriefStart, engine._GameState);
		Assert.Contains("TOTAL_EXTRATIME2 = 89", Play.Do("wait 6.1", "prefs"));
	}

	// The running score: 20 a human aboard, 50 an animal, 5 a crushed zombie, 1 a gold coin; silver coins and
	// zombies aboard add nothing to it.
	[Fact]
	public void TheScoreCountsHumansAnimalsCrushedZombiesAndGoldCoins()
	{
		Game();
		Human2._nbHuman2CatchUp = 2;
		Human2._nbAnimal2CatchUp = 1;
		Human2._nbHuman2ZSprotch = 3;
		coin._nbGoldCatch = 4;
		coin._nbSilverCatch = Human2._nbHuman2ZC = 5;
		Assert.Contains("engine.scoreTotal = 109", Play.Do("wait 0.02", "get engine.scoreTotal"));
	}
}
