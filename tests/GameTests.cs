// The game scene's jobs (issue 8): level start, flight, landing and crash, exhaust fluid, camera; played
// through the example's scenes, then the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	// Starts the game scene at a level (0-based) with a pilot (1 Janus .. 5 Janyce) and plays the frame that
	// builds the level; returns what it printed.
	static string Game(int level, int pilot = 1)
	{
		Play.Start();
		return Play.Do("pref currentLevel " + level, "pref currentPERSO " + pilot, "scene JMcFloyd2.0", "wait 0.02");
	}

	static T[] All<T>() => Runtime.AllObjects(true).SelectMany(g => g.GetComponents<T>()).ToArray();

	static T One<T>() => All<T>().Single();

	static GameObject[] Clones(string name) => Runtime.AllObjects(true).Where(g => g.name == name + "(Clone)").ToArray();

	static newPlayer Ship => One<newPlayer>();

	static Vector3 Pos(GameObject g) => g.transform.position;

	[Fact]
	public void LevelStartAppliesBothProfilesBuildsTheMapAndPlaysAfterReady()
	{
		string printed = Game(2, 3);
		engine e = One<engine>();
		Assert.Equal(engine._GameSateFSM.waitStart, engine._GameState);
		Assert.Equal("Mission 03 - Full house", e.txtTextDynMission.text);
		Assert.Equal(new[] { 90f, 300f, 550f, 90f }, new[] { e.scoreMedal1, e.scoreMedal2, e.scoreMedal3, e.scoreTimeInSec });
		Assert.Equal(Human2.Animal2Type.Cow, e.animalType);
		Assert.Equal(new Color(0.3f, 0.2f, 0.1f), GameObject.Find("LevelDirectionalLight").GetComponent<Light>().color);
		Assert.Equal("Grab the hook to lift the animal, catch the coins and every human.", e.txtPauseMonologue.text);
		Assert.Equal("BkgNEAR", e.tBkgNEAR.GetComponent<SpriteRenderer>().sprite.name);
		// Jasper: the third ship prefab with his power, angle, shock limit and body.
		newPlayer p = Ship;
		Rigidbody2D body = p.GetComponent<Rigidbody2D>();
		Assert.Equal("PlayerJasper(Clone)", p.name);
		Assert.Equal(new[] { 1.75f, 20f, 111.75f, 1f, 0.3f, 11f }, new[] { p.power, p.attackAngle, p.valueLimitFromPercentChoc, body.mass, body.drag, body.gravityScale });
		// Everything the map holds, counted and placed.
		Assert.Equal(new[] { 1, 3, 1, 1, 1, 1, 3, 1, 1, 23 }, new[] { e.lvlNbVaisseau, e.lvlNbHomme, e.lvlNbHommeZombie, e.lvlNbAnimPas,
			e.lvlNbCoinGold, e.lvlNbCoinSilver, e.lvlNbRock1, e.lvlNbRock2, e.lvlNbRock3, e.lvlNbGround });
		Assert.Equal(new[] { 4, 1, 1, 1, 3, 1 }, new[] { "Human", "Animal", "CoinGold", "HookInLevel", "Rock1", "Rock2" }.Select(n => Clones(n).Length));
		Assert.Equal(335f, Camera.main.GetComponent<FollowCamera>().maxCamY);
		Assert.Equal("ready !", e.textTime2.text);
		Assert.Equal(4, p.human2Picked.Length);
		// "ready !" swells to 1.25 times its size and shrinks back over the 2 s.
		Play.Do("wait 0.4");
		Assert.Equal(1.25f, e.textTime2.transform.localScale.x, 2);
		Assert.Contains("Run", Play.Do("wait 1.7", "get Human2.human2St"));
		Assert.Equal(engine._GameSateFSM.Playing, engine._GameState);
		Assert.Equal(Vector3.one, e.textTime2.transform.localScale);
		Assert.DoesNotContain("Exception", printed + Play.Do("wait 10"));
	}
}
