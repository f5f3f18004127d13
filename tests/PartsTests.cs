// The remaining parts: frame rate, screen fitting, picture loops, loader and typed dialog,
// pixelation, profile saving; played through the example's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
	static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

	static string Sprite(string name) => Get<Image>(name).sprite.name;

	static float Value(Material m, string property) => m.floats[Shader.PropertyToID(property)];

	static engine Game(int level)
	{
		Play.Start();
		Play.Do("pref currentLevel " + level, "scene JMcFloyd2.0", "wait 0.02");
		return Get<engine>("engine");
	}

	// The label moves a tenth of the way to each frame's rate: 600 after the first 1/60 s frame, 60 at last.
	[Fact]
	public void FrameRateLabelIsSmoothedAndTwoPercentOfTheScreenHigh()
	{
		Play.Start("--screen", "1080x2400");
		Assert.EndsWith("label \"600.0\"\n", Play.Do("scene JMcFloyd_Menu_2.0", "wait 0.017", "show"));
		Assert.EndsWith("label \"315.8\"\n", Play.Do("wait 0.017", "show"));
		Assert.EndsWith("label \"60.0\"\nFPSDisplay.calc = 48\n", Play.Do("wait 5", "show", "get FPSDisplay.calc"));
	}

	// A tall screen gets bars above and below, a wide one at the sides; the menu panel's anchors and the
	// game's frame stretch by the ratio to 9:16, the up/down buttons fit the camera's view.
	[Fact]
	public void CameraPanelsAndButtonsFitTwoScreenSizes()
	{
		string[] expect = {
			"(x:0.18, y:0.00, width:0.65, height:1.00)|(1.33, 1.00)|(0.65, 0.75, 1.00)|(252.97, 0.00, 0.00)",
			"(x:0.00, y:0.04, width:1.00, height:0.92)|(0.80, 1.00)|(0.75, 0.87, 1.00)|(0.00, 90.00, 0.00)" };
		string[] screens = { "1440x1920", "1080x2400" };
		for (int i = 0; i < 2; i++)
		{
			Play.Start("--screen", screens[i]);
			string got = Play.Do("scene JMcFloyd_Menu_2.0", "wait 0.1", "get Camera.rect", "get GO_BCKG/RectTransform.anchorMax",
				"get grBtUpDown/Transform.localScale", "get grBtUpDown/Transform.position");
			Assert.Equal(expect[i], string.Join("|", got.Split('\n').Where(l => l.Contains(" = ")).Select(l => l.Split(" = ")[1])));
			Play.Do("scene JMcFloyd2.0", "wait 0.05");
			RectTransform frame = Get<RectTransform>("frame");
			Assert.Equal(expect[i].Split('|')[1], frame.anchorMax.ToString());
			Assert.Equal(1440f, frame.rect.width);
		}
	}

	// The up/down buttons flicker every 0.1 s and fade in to clickable; "Touch to Play" pulses once a second;
	// the loading text is typed a letter each 0.2 s.
	[Fact]
	public void MenuButtonsFlickerTheStartTextPulsesAndTheLoadingTextIsTyped()
	{
		Play.Start();
		Play.Do("wait 5");
		string a = Sprite("GObtDown");
		Play.Do("wait 0.1");
		Assert.NotEqual(a, Sprite("GObtDown"));
		Play.Do("wait 0.1");
		Assert.Equal(a, Sprite("GObtDown"));
		Assert.True(Get<Button>("GObtDown").interactable && Get<Image>("GObtDown").color.a == 1f);
		Transform touch = GameObject.Find("tBtTouchToPlay").transform;
		float[] scale = new float[6], alpha = new float[6];
		for (int i = 0; i < 6; i++)
		{
			Play.Do("wait 0.2");
			scale[i] = touch.localScale.x;
			alpha[i] = touch.GetComponent<Text>().color.a;
		}
		Assert.InRange(scale.Min(), 0.975f, 0.99f);
		Assert.InRange(scale.Max(), 1.01f, 1.025f);
		Assert.InRange(alpha.Min(), 0.2f, 0.5f);
		Assert.InRange(alpha.Max(), 0.8f, 1f);
		Play.Do("tap engineMenu.btQuickPlay", "wait 2.5");
		Assert.Equal("Please w", Get<Text>("tBtPleaseWaitLoading").text);
		Play.Do("wait 0.4");
		Assert.Equal("Please wai", Get<Text>("tBtPleaseWaitLoading").text);
	}

	// The talking pilot cycles 4 pictures a second, the idle one (speed 0, floored to 0.1) one each 10 s;
	// a sparkle jumps between its corners.
	[Fact]
	public void ShipSelectionPilotsTalkIdleAndSparkle()
	{
		Play.Start();
		Play.Do("wait 5", "pref btLevel5 1", "tap engineMenu.btSelectLevel 1");
		ImgAnim talk = Get<ImgAnim>("tPersosTalk0");
		Assert.Equal("sprs0", Sprite("tPersosTalk0"));
		Play.Do("wait 0.25");
		Assert.Equal((1, "sprs1"), (talk.idSpr, Sprite("tPersosTalk0")));
		Play.Do("wait 0.25");
		Assert.Equal((0, "sprs0"), (talk.idSpr, Sprite("tPersosTalk0")));
		Transform spark = GameObject.Find("tMiroite1").transform;
		Vector3 first = spark.position;
		Play.Do("wait 1");
		Assert.NotEqual(first, spark.position);
		Assert.InRange(spark.position.x, 0f, 100f);
		Assert.InRange(spark.position.y, 0f, 100f);
		Play.Do("wait 4");
		myAnimImage idle = Get<myAnimImage>("tPersosIdle0");
		Assert.Equal("sprs0", Sprite("tPersosIdle0"));
		Play.Do("wait 10");
		Assert.Equal((1, "sprs1"), (idle.idSpr, Sprite("tPersosIdle0")));
	}

	// A swimmer cycles its 4 pictures 8 times a second and bobs along its curve every 2 s.
	[Fact]
	public void DebriefSwimmersCycleAndBob()
	{
		Play.Start();
		Play.Do("pref currentLevel 0", "pref TOTAL_HUMAN0 3", "scene RenmeTia_Debriefing_2.0", "wait 4");
		BuoyAnimation b = Runtime.AllObjects(true).Select(g => g.GetComponent<BuoyAnimation>()).First(x => x != null);
		int id = b.idSpr;
		Play.Do("wait 0.125");
		Assert.Equal((id + 1) % 4, b.idSpr);
		Assert.Equal("sprs" + b.idSpr, b.GetComponent<Image>().sprite.name);
		// The curve's value it last added: 0 at the cycle's ends, 0.05 in its middle.
		float[] bob = Enumerable.Range(0, 20).Select(i => float.Parse(Play.Do("wait 0.1", "get BuoyAnimation.oldEval").Split('\n')[0].Split(" = ")[1])).ToArray();
		Assert.InRange(bob.Min(), 0f, 0.005f);
		Assert.InRange(bob.Max(), 0.045f, 0.05f);
		// Turned off mid-bob and on again, it gives its lift back and starts from there.
		float Lift() => (float)typeof(BuoyAnimation).GetField("oldEval", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b);
		while (Lift() < 0.02f)
			Play.Do("wait 0.1");
		RectTransform rect = (RectTransform)b.transform;
		float rest = rect.pivot.y - Lift();
		b.gameObject.SetActive(false);
		b.gameObject.SetActive(true);
		Play.Do("wait 0.02");
		Assert.InRange(rect.pivot.y, rest - 0.01f, rest + 0.01f);
	}

	// Loader prints the profile count and level 2's lines and hands its dialog to the engine, which types it
	// a letter a frame after 0.65 s; the sky's scroll speed goes to its material.
	[Fact]
	public void LoaderHandsTheDialogThatTheEngineTypesAndTheSkyScrolls()
	{
		Play.Start();
		string printed = Play.Do("pref currentLevel 4", "scene JMcFloyd2.0", "wait 0.02");
		Assert.Contains("Profil Container open! Nb Profils:30\nscene to play:1\nProfil Name: Mission 02 - Rescue\n", printed);
		Assert.Contains("Profil Objective2:Land softly near the humans: they run to your ship.\n", printed);
		engine e = Get<engine>("engine");
		Assert.Equal("Easy does it: land soft, load them up, fly home.", e.message);
		Assert.Equal(1f, Value(Get<Image>("sky").material, "_Speed"));
		string before = e.textDialog.text;
		Play.Do("tap engine.TypeText", "wait 0.7");
		Assert.Equal(before + "Easy ", e.textDialog.text);
		Play.Do("wait 1");
		Assert.Equal(before + e.message, e.textDialog.text);
	}

	// At the level's start the pixel count grows from 1 to 511 a step each 0.1 s; when the time is up it
	// shrinks from 512.
	[Fact]
	public void PixelCountStepsUpAtTheStartAndDownAtTheEnd()
	{
		engine e = Game(0);
		Pixeliser p = Camera.main.GetComponent<Pixeliser>();
		// The counts the material takes frame by frame, each with the number of frames it lasts.
		string Runs(int frames)
		{
			var runs = new List<(float v, int n)>();
			for (int i = 0; i < frames; i++)
			{
				Play.Do("wait 0.017");
				float v = p.shaderMat.floats.GetValueOrDefault(Shader.PropertyToID("_Colonne"));
				if (runs.Count > 0 && runs[^1].v == v) runs[^1] = (v, runs[^1].n + 1);
				else runs.Add((v, 1));
			}
			return string.Join(" ", runs.Select(r => r.v + "x" + r.n));
		}
		Assert.Equal("0x6 1x6 11x6 31x6 59x1", Runs(25));
		Play.Do("wait 5");
		Assert.Equal(511f, Value(p.shaderMat, "_Ligne"));
		Assert.False(p.enabled);
		e.scoreTimeInSec = 0f;
		Play.Do("wait 3");
		Assert.Contains(" 512x6 501x6 481x6 452x6 ", Runs(90));
		Assert.True(p.enabled);
		Play.Do("wait 1.5");
		Assert.Equal(1f, Value(p.shaderMat, "_Ligne"));
	}

	// Saved to a file, the game's level and ship profiles load back the same by resource name.
	[Fact]
	public void SavedProfilesLoadBackTheSame()
	{
		Game(0);
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "XMLs");
		Container levels = Get<Loader>("Loader").getContainer();
		levels.Save(Path.Combine(dir, "savedLevels.xml"));
		ContainerShip.Load("ProfilShip").Save(Path.Combine(dir, "savedShips.xml"));
		Container back = Container.Load("savedLevels");
		ContainerShip ships = ContainerShip.Load("savedShips");
		File.Delete(Path.Combine(dir, "savedLevels.xml"));
		File.Delete(Path.Combine(dir, "savedShips.xml"));
		Assert.Equal(levels.Profils.Select(p => p.name + p.Obj1_Value + p.DialogTEXTPerso01 + p.AnimalType + p.TimeInSec),
			back.Profils.Select(p => p.name + p.Obj1_Value + p.DialogTEXTPerso01 + p.AnimalType + p.TimeInSec));
		Assert.Equal(ContainerShip.Load("ProfilShip").ProfilShips.Select(s => s.name + s.power + s.RgB2D_Mass + s.dialog),
			ships.ProfilShips.Select(s => s.name + s.power + s.RgB2D_Mass + s.dialog));
	}
}
