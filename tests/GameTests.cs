// The game scene's jobs: level start, flight, landing and crash, exhaust fluid, camera; played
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
		// The best score the level can give: 3 humans, the cow, the zombie, 2 coins, 90 s and both bonuses.
		Assert.Contains("MAX2 = 247\n", Play.Do("prefs"));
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

	[Fact]
	public void FlightTiltsTowardTheHeldHalfStraightensWithTwoFingersAndStaysUnderTheTop()
	{
		Game(1);
		newPlayer p = Ship;
		Play.Do("wait 2.2");
		Assert.True(p.bGrounded);
		Assert.True(p.ShipGrounded.activeSelf && !p.Ship[3].activeSelf);
		Play.Do("press 900 900", "wait 0.5");
		Rigidbody2D body = p.GetComponent<Rigidbody2D>();
		Assert.Equal(-24.9f, p.transform.eulerAngles.z - 360, 1);
		Assert.True(body.velocity.x > 30 && body.velocity.y > 40);
		Assert.Contains(p.Ship.Take(3), s => s.activeSelf);
		Assert.False(p.ShipGrounded.activeSelf);
		Play.Do("press 100 900", "wait 1");
		Assert.InRange(p.transform.eulerAngles.z, 10, 25);
		Assert.True(body.velocity.x < -20);
		float vx = body.velocity.x;
		Play.Do("fingers 2", "wait 0.5");
		Assert.Equal(0, p.targetRotation);
		Assert.True(System.Math.Abs(body.velocity.x) < System.Math.Abs(vx) * 0.7f);
		// Level 1 lowers the ship's top from 545 to 45.
		Play.Do("wait 3");
		Assert.Equal(45, p.transform.position.y, 0);
		Assert.Equal(45, GameObject.Find("LimitUpRightShip").transform.position.y);
	}

	[Fact]
	public void SoftLandingCountsAndAHardOneShakesBlinksAndEjectsThePassengers()
	{
		Game(1);
		engine e = One<engine>();
		newPlayer p = Ship;
		// Up, then left onto the platform where a human waits; it boards.
		Play.Do("wait 2.5", "press 540 900", "fingers 2", "wait 0.5", "fingers 1", "press 100 900", "wait 0.5", "release");
		int landings = e._CptNbLandings;
		Play.Do("wait 4");
		Assert.Equal(-408, p.transform.position.y, 1);
		Assert.True(e._CptNbLandings > landings);
		Assert.Equal(0, e._CptNbHits);
		Assert.Equal(1, Human2._nbHuman2CatchUp);
		// Straight up and dropped: it lands far faster than its shock limit.
		Play.Do("press 540 900", "fingers 2", "wait 1", "release", "fingers 1");
		for (int i = 0; i < 200 && e._CptNbHits == 0; i++)
			Play.Do("wait 0.02");
		Assert.True(p.witnessChoc > p.valueLimitFromPercentChoc);
		Assert.Equal(1, e._CptNbHits);
		Assert.True(newPlayer._bCrashing);
		Assert.Equal(Color.red, p.mats[3].colors[Shader.PropertyToID("_Color")]);
		Assert.True(p.audioShipHit.isPlaying);
		Play.Do("wait 0.1");
		Assert.NotEqual(0, Camera.main.transform.position.x);
		Human2 h = All<Human2>().Single(x => x.human2St == Human2.Human2Status.Eject);
		Assert.Equal(RigidbodyType2D.Dynamic, h.rb2d.bodyType);
		Assert.All(p.human2Picked, x => Assert.Null(x));
		Assert.Equal(0, Human2._nbHuman2CatchUp);
		Assert.Equal(2, Human2._nbHuman2AloneInLevel);
	}

	[Fact]
	public void ThrustBlowsExhaustIntoTheFluidWhichFadesWhileOtherSourcesEmitOnTheirOwn()
	{
		Game(1);
		useFluid f = One<useFluid>();
		// The right part of the grid is the ship's; the energy source rises on the left.
		float Right() => f._dens.Where((d, i) => i % (f.GridWidth + 2) >= 25).Sum();
		Play.Do("wait 2.2");
		Assert.True(f.enabled);
		Assert.True(Right() < 1 && f._dens.Sum() > 50);
		Assert.True(GameObject.Find("energySource").transform.position.y > -440);
		Play.Do("press 900 900", "wait 0.5");
		Assert.True(Right() > 50);
		Assert.Equal(1, engine._targetEngineCurve);
		int drawn = f._colors.Count(c => c.a > 0);
		Play.Do("release", "wait 2.5");
		Assert.True(Right() < 2);
		Assert.True(f._colors.Count(c => c.a > 0) < drawn);
		Assert.Equal(0, engine._targetEngineCurve);
	}

	[Fact]
	public void CameraFollowsTheShipWithinItsRangeAndTheBackgroundsFitAndSlide()
	{
		Game(1);
		Transform cam = Camera.main.transform, far = GameObject.Find("BkgFAR").transform;
		Play.Do("wait 2.2");
		Assert.Equal(-232, cam.position.y);
		Assert.Equal(0.865f, Camera.main.rect.width, 3);
		Assert.Equal(0.068f, Camera.main.rect.x, 3);
		// Each background is as wide as the view (240 x 2 x 9/16).
		Assert.Equal(270, far.GetComponent<SpriteRenderer>().bounds.size.x, 1);
		float farY = far.position.y;
		Play.Do("press 540 900", "fingers 2", "wait 2.5");
		Assert.InRange(cam.position.y, -231, -196);
		Play.Do("wait 1.5");
		// Level 1's top for the camera is -195.
		Assert.Equal(-195, cam.position.y);
		Assert.True(far.position.y > farY);
		Play.Do("release", "fingers 1", "wait 4");
		Assert.Equal(-232, cam.position.y, 0);
		Assert.Equal(farY, far.position.y, 0);
	}

	[Fact]
	public void PlatformRunsGetEndPiecesAndShareTheirSpan()
	{
		Game(2);
		// Map 2's runs: row 5 (two), 10, 12 and 21, by their first and last column.
		var runs = new[] { (5, 1, 5), (5, 12, 16), (10, 6, 11), (12, 2, 4), (21, 12, 15) };
		foreach (var (row, first, last) in runs)
		{
			float y = row * 12.75f - 471.75f, x0 = first * 12 - 108, x1 = last * 12 - 108;
			GameObject[] pieces = Runtime.AllObjects(true).Where(g => g.name.StartsWith("Ground") && Pos(g).y == y && Pos(g).x >= x0 && Pos(g).x <= x1).ToArray();
			Assert.Equal(last - first + 1, pieces.Length);
			Assert.Equal("GroundLeft(Clone)", pieces.Single(g => Pos(g).x == x0).name);
			Assert.Equal("GroundRight(Clone)", pieces.Single(g => Pos(g).x == x1).name);
			Assert.All(pieces.Where(g => Pos(g).x > x0 && Pos(g).x < x1), g => Assert.StartsWith("GroundMiddle", g.name));
			Assert.All(pieces.Select(g => g.transform.Find("collWallHuman").GetComponent<Rock>()), r => Assert.Equal((x0, x1), (r.platformXMin, r.platformXMax)));
		}
		// A human lands on its run and walks only along it.
		Play.Do("wait 3");
		Human2 h = All<Human2>().First(x => x.transform.position.y < -400 && x.transform.position.x < 0);
		Assert.Equal((-96f, -48f), (h.xmin, h.xmax));
		Assert.Equal(-408, h.transform.position.y, 0);
	}

	[Fact]
	public void GroundTilesTakeTheirPieceFromTheSameColouredNeighbourAbove()
	{
		Game(0);
		GameObject[] ground = Runtime.AllObjects(true).Where(g => g.name.StartsWith("Ground") && Pos(g).y < -450).ToArray();
		Assert.Equal(36, ground.Length);
		// The top row has nothing above: a surface piece; the row under it is full.
		Assert.All(ground.Where(g => Pos(g).y == -459), g => Assert.Matches("GroundEnding[123]Up", g.name));
		Assert.All(ground.Where(g => Pos(g).y == -471.75f), g => Assert.Matches("GroundFull[123]", g.name));
		Assert.Equal(3, ground.Select(g => g.name).Distinct().Count(n => n.Contains("Up")));
	}

	[Fact]
	public void MapPixelsPlaceTheirThingsAtTheirCellsWithEachOffset()
	{
		// A pixel (i, row) is the cell at (12 i - 108, 12.75 row - 471.75); each thing has its offset.
		Game(2, 5);
		Assert.Equal(new Vector3(-2.5f, -434.25f), Pos(Ship.gameObject));
		Assert.Equal(new Vector3(-6, -376.75f), Pos(Clones("CoinGold")[0]));
		Assert.Equal(new Vector3(-53.75f, -318), Pos(Clones("HookInLevel")[0]));
		Assert.Equal(new Vector3(-5.5f, -343.5f), Pos(Clones("Animal")[0]));
		Assert.Contains(new Vector3(-63, -407.25f), Clones("Human").Select(Pos));
		Assert.Contains(new Vector3(0, -229.5f), Clones("Rock1").Select(Pos));
		// Janus stands 24 lower than Janyce.
		Game(2, 1);
		Assert.Equal(new Vector3(-2.5f, -458.25f), Pos(Ship.gameObject));
	}

	[Fact]
	public void AMovingRockPinningTheShipAgainstALimitEndsTheTime()
	{
		Game(2);
		engine e = One<engine>();
		Play.Do("wait 2.2");
		Ship.transform.position = new Vector3(-99, -459);
		Rock rock = All<Rock>().Single(r => r.typeRock == Rock.rockMove.LEFT);
		rock.transform.position = new Vector3(-93, -446.25f);
		Play.Do("wait 0.3");
		Assert.Equal(engine._GameSateFSM.waitDebriefStart, engine._GameState);
		Assert.Equal("\nTime's\nup!", e.textTime2.text);
	}
}
