using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch9
{
	readonly ITestOutputHelper o;
	public Scratch9(ITestOutputHelper o) { this.o = o; }
	static T[] All<T>() => Runtime.AllObjects(true).SelectMany(g => g.GetComponents<T>()).ToArray();
	static string Game() { Play.Start(); return Play.Do("pref currentLevel 2", "scene JMcFloyd2.0", "wait 3"); }
	static string Clean(string s) => string.Join("\n", s.Split('\n').Where(l => !l.Contains("Text \"") && !l.Contains("CanvasGroup") && !l.Contains("Profil")));

	[Fact]
	public void Bite()
	{
		string s = Game();
		Human2 z = All<Human2>().First(x => x.bZ);
		Human2 h = All<Human2>().First(x => !x.bZ && !x.bAnimal && x.transform.position.y > -300);
		o.WriteLine(z.human2St + " " + z.transform.position + " " + z.xmin + ".." + z.xmax + " h " + h.human2St + " " + h.transform.position);
		h.transform.position = new Vector3(80, z.transform.position.y + 10, 0); h.rb2d.velocity = new Vector2(0, -1);
		for (int i = 0; i < 30; i++)
		{
			Play.Do("wait 0.1");
			o.WriteLine(z.human2St + " " + z.transform.position + " h " + h.human2St + " " + h.bZ + " " + h.transform.position + " " + Human2._nbHuman2Zombified + " " + Human2._nbHuman2AloneInLevel);
		}
		o.WriteLine(Clean(s + Play.Do("show")));
	}

	[Fact]
	public void Hard()
	{
		string s = Game();
		Human2 h = All<Human2>().First(x => !x.bZ && !x.bAnimal && x.human2St == Human2.Human2Status.Run);
		h.transform.position += new Vector3(0, 40, 0); h.rb2d.velocity = new Vector2(0, -1);
		for (int i = 0; i < 30; i++)
		{
			string t = Play.Do("wait 0.05");
			o.WriteLine(h.human2St + " " + h.transform.position + " " + h.oldR2D2Vely + " " + Human2._malusTimeInSec + " " + Human2._nbHuman2Sprotch + " " + (h.tOnPlatform ? h.tOnPlatform.GetComponent<Rock>().bloodyRock.activeSelf.ToString() : "-") + t);
		}
		o.WriteLine(Clean(s + Play.Do("show")));
	}

	[Fact]
	public void Animal()
	{
		string s = Game();
		newPlayer p = All<newPlayer>().Single();
		Human2 a = All<Human2>().First(x => x.bAnimal);
		GameObject hook = GameObject.Find("HookInLevel(Clone)");
		o.WriteLine(a.human2St + " " + a.transform.position + " hook " + hook.transform.position);
		p.transform.position = hook.transform.position + new Vector3(0, 6, 0);
		for (int i = 0; i < 10; i++)
		{
			Play.Do("wait 0.05");
			o.WriteLine(p.GOWholeHook.activeSelf + " " + p.GOHooker.transform.position + " ship " + p.transform.position + " inlevel " + hook.activeSelf);
		}
		p.transform.position = a.transform.position + new Vector3(0, 9, 0);
		p.GOHooker.transform.position = a.transform.position + new Vector3(0, 2, 0);
		for (int i = 0; i < 10; i++)
		{
			Play.Do("wait 0.05");
			o.WriteLine(a.human2St + " " + a.transform.position + " parent " + a.transform.parent + " hook " + p.GOHooker.transform.position + " ship " + p.transform.position);
		}
		o.WriteLine(Clean(s + Play.Do("show")));
	}

	[Fact]
	public void Eject()
	{
		string s = Game();
		newPlayer p = All<newPlayer>().Single();
		Human2 h = All<Human2>().First(x => !x.bZ && !x.bAnimal && x.transform.position.y < -400);
		p.transform.position = h.transform.position + new Vector3(4, 0, 0);
		Play.Do("wait 0.1");
		o.WriteLine(h.human2St + " " + Human2._nbHuman2CatchUp);
		h.percentPara = 1;
		p.transform.position += new Vector3(0, 150, 0);
		Play.Do("wait 0.02");
		p.EjectAll();
		for (int i = 0; i < 40; i++)
		{
			string t = Play.Do("wait 0.05");
			o.WriteLine(h.human2St + " " + h.transform.position + " v " + h.rb2d.velocity + " ship " + p.transform.position + " " + h.bEjecting + " " + Human2._nbHuman2CatchUp + t);
		}
	}

	[Fact]
	public void Coin()
	{
		string s = Game();
		newPlayer p = All<newPlayer>().Single();
		coin c = All<coin>().First(x => x.type == coin.cType.SILVER);
		p.transform.position = c.transform.position;
		for (int i = 0; i < 5; i++)
		{
			string t = Play.Do("wait 0.05");
			o.WriteLine(coin._nbGoldCatch + " " + coin._nbSilverCatch + " " + (c ? c.GetComponent<SpriteRenderer>().enabled.ToString() : "gone") + " " + c.audioBlip.isPlaying + t);
		}
		o.WriteLine(Clean(Play.Do("show")));
		coin g = All<coin>().First(x => x.type == coin.cType.GOLD);
		g.bAI = true;
		Vector3 g0 = g.transform.position;
		for (int i = 0; i < 10; i++)
		{
			p.transform.position = g0 + new Vector3(0, -20, 0);
			Play.Do("press 540 900", "fingers 2", "wait 0.1");
			o.WriteLine(g.transform.position + " ship " + p.transform.position);
		}
	}

	[Fact]
	public void Hook()
	{
		string s = Game();
		newPlayer p = All<newPlayer>().Single();
		GameObject hook = GameObject.Find("HookInLevel(Clone)");
		p.transform.position = hook.transform.position + new Vector3(0, 6, 0);
		Play.Do("wait 0.1");
		hooker hk = p.GOHooker.GetComponent<hooker>();
		Rigidbody2D ship = p.GetComponent<Rigidbody2D>();
		Play.Do("press 540 900", "fingers 2");
		for (int i = 0; i < 40; i++)
		{
			string t = Play.Do("wait 0.05");
			o.WriteLine(p.GOHooker.transform.position + " ship " + p.transform.position + " vship " + ship.velocity + " " + (p.GOHooker.transform.position - p.transform.position).sqrMagnitude + " " + string.Join("", hk.Grapin.Select(g => g.activeSelf ? "1" : "0")) + t);
		}
		p.GOHooker.transform.eulerAngles = new Vector3(0, 0, 8);
		p.GOHooker.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 3);
		Play.Do("wait 0.02");
		o.WriteLine(string.Join("", hk.Grapin.Select(g => g.activeSelf ? "1" : "0")));
	}

	[Fact]
	public void Zomb()
	{
		string s = Game();
		newPlayer p = All<newPlayer>().Single();
		Human2 z = All<Human2>().First(x => x.bZ);
		Human2 h = All<Human2>().First(x => !x.bZ && !x.bAnimal && x.transform.position.y < -400);
		p.transform.position = z.transform.position + new Vector3(0, 0, 0);
		o.WriteLine(Clean(Play.Do("wait 0.1", "show")));
		o.WriteLine(z.human2St + " " + Human2._nbHuman2ZC + " " + p.human2Picked[0]);
		p.EjectAll();
		for (int i = 0; i < 50; i++) { Play.Do("wait 0.1"); o.WriteLine(z.human2St + " " + z.transform.position + " " + Human2._nbHuman2ZC); }
		p.GOWholeHook.SetActive(true);
		p.transform.position = z.transform.position + new Vector3(0, 20, 0);
		p.GOHooker.transform.position = z.transform.position;
		o.WriteLine(Clean(Play.Do("wait 0.05", "show")));
		p.GOHooker.transform.position = h.transform.position;
		o.WriteLine(Clean(Play.Do("wait 0.05", "show")));
		for (int i = 0; i < 10; i++) { Play.Do("wait 0.1"); o.WriteLine(z.human2St + " " + Human2._nbHuman2ZSprotch + " " + h.human2St); }
	}

	[Fact]
	public void Clear()
	{
		string s = Game();
		engine e = All<engine>().Single();
		Human2._nbHuman2AloneInLevel = Human2._nbAnimal2AloneInLevel = 0;
		coin._nbGoldCatch = coin._nbSilverCatch = 1; Human2._nbHuman2ZC = 1; Human2._nbHuman2CatchUp = 3;
		o.WriteLine(Clean(Play.Do("wait 0.02", "show")) + engine._GameState + e.scoreTotal);
		for (int i = 0; i < 70; i++)
		{
			string t = Play.Do("wait 0.1", "get FadeInGame/Image.color", "get Pixeliser.start", "get Pixeliser.enabled", "get grCanvasGeneral/CanvasGroup.alpha");
			o.WriteLine(i + " " + engine._GameState + " " + e.waitGameState + " " + e.audioMixerVolume + " " + (Camera.main ? "" : "nocam") + t.Replace("\n", " ") + " " + PlayerPrefs.GetInt("TOTAL_HUMAN2"));
		}
		o.WriteLine(Play.Do("get engineDebrief.TOTAL_HUMAN", "get engineDebrief.TOTAL_EXTRATIME", "prefs"));
	}

	[Fact]
	public void Gas()
	{
		string s = Game();
		newPlayer p = All<newPlayer>().Single();
		Human2 h = All<Human2>().First(x => !x.bZ && !x.bAnimal && x.transform.position.y < -400);
		Human2 z = All<Human2>().First(x => x.bZ);
		for (int i = 0; i < 60; i++)
		{
			if (i < 20) { p.transform.position = new Vector3(-60, -390, 0); Play.Do("press 540 900", "fingers 2"); }
			if (i == 20) Play.Do("release", "fingers 0");
			if (i > 20 && i < 30) p.transform.position = new Vector3(60, -390, 0);
			if (i > 20 && i < 30) Play.Do("press 540 900", "fingers 2");
			if (i == 30) Play.Do("release", "fingers 0");
			if (i > 30) p.transform.position = new Vector3(0, -250, 0);
			Play.Do("wait 0.1");
			o.WriteLine(i + " " + h.human2St + " " + h.witnessClra + " " + h.transform.position + " z " + z.human2St + " " + z.witnessClra + " " + z.transform.position);
		}
	}

	static System.Collections.Generic.List<string> cmds = new System.Collections.Generic.List<string>();
	static void C(params string[] c) { cmds.AddRange(c); Play.Do(c); }

	[Fact]
	public void Auto()
	{
		Play.Start(); C("pref currentLevel 2", "scene JMcFloyd2.0", "wait 2.2");
		newPlayer p = All<newPlayer>().Single();
		Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
		var wps = new[] { new Vector2(0, -385), new Vector2(55, -385), new Vector2(55, -300), new Vector2(-53, -300), new Vector2(-53, -318) };
		int w = 0; string last = "";
		for (int k = 0; k < 400 && w < wps.Length; k++)
		{
			Vector2 pos = p.transform.position, v = rb.velocity, t = wps[w];
			if ((t - pos).magnitude < 4) { w++; continue; }
			float dvx = Mathf.Clamp((t.x - pos.x) * 1.5f, -30, 30), dvy = Mathf.Clamp((t.y - pos.y) * 1.5f, -30, 30);
			string c;
			if (v.y < dvy) c = v.x < dvx - 4 ? "R" : v.x > dvx + 4 ? "L" : "U";
			else c = "N";
			if (c != last)
			{
				if (c == "N") C("release", "fingers 0");
				else if (c == "U") C("press 540 960", "fingers 2");
				else C("press " + (c == "R" ? 900 : 100) + " 960", "fingers 0");
				last = c;
			}
			C("wait 0.3");
		}
		C("release", "fingers 0", "wait 1");
		o.WriteLine(w + " " + p.transform.position + " " + p.GOWholeHook.activeSelf);
		var sb = new System.Text.StringBuilder();
		string prev = null; float acc = 0;
		foreach (string c in cmds) { if (c == "wait 0.3") { acc += 0.3f; continue; } if (acc > 0) sb.AppendLine("wait " + acc.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)); acc = 0; sb.AppendLine(c); }
		if (acc > 0) sb.AppendLine("wait " + acc.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		System.IO.File.WriteAllText("/tmp/auto.txt", sb.ToString());
	}
}
