// The game scene: the level's limits, camera, backgrounds, exhaust fluid, HUD and the prefabs engine builds
// each level from its map (design.md). A map cell is 12 x 12.75 units placed by its top-left corner, so a
// cell's colliders are offset to span (x, y - 12.75) .. (x + 12, y); the camera (size 240, y -232 at the
// lowest) shows a whole map. The level box (LimitDownLeft..LimitTopRight, the fluid grid's span) is three
// views high, as the fluid draws a third of its rows, from the row of the view's top down.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static class GameScene
{
	// Layers: 8 ship, 9 ground, 10 coins, 11 the level's hook, 12 moving rocks, 14 people, 16 platforms,
	// 20 the ship's hook, 22 loose rocks, 24 the ship once the level is over.
	public static void Build()
	{
		for (int i = 0; i < 32; i++)
		{
			// Coins meet only the ship and its hook; after the level the ship leaves through the scenery,
			// meeting people only. The ship's hook hangs from the ship and passes the level's hook.
			Physics2D.IgnoreLayerCollision(10, i, i != 8 && i != 20);
			Physics2D.IgnoreLayerCollision(24, i, i != 14);
		}
		Physics2D.IgnoreLayerCollision(8, 20);
		Physics2D.IgnoreLayerCollision(11, 20);

		B.Obj("LevelDirectionalLight", null, typeof(Light));
		Transform downLeft = At("LimitDownLeft", -108, -472), topRight = At("LimitTopRight", 108, 968);
		At("LimitDownLeftShip", -100, -480);
		At("LimitUpRightShip", 100, 545);
		B.Obj("EventSystem", null, typeof(EventSystem));

		GameObject cam = B.Obj("Main Camera", null, typeof(Camera), typeof(CameraShake), typeof(aspectCamera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, -232, -10);
		cam.GetComponent<Camera>().orthographicSize = 240;
		B.Fill(cam.AddComponent<Pixeliser>());
		FollowCamera follow = cam.AddComponent<FollowCamera>();
		follow.offset = new Vector3(0, 0, -10);
		follow.minCamY = -232;
		follow.maxCamY = 335;

		useFluid fluid = B.Obj("fluid").AddComponent<useFluid>();
		fluid.enabled = false;
		fluid.GridWidth = 64;
		fluid.GridHeight = 192;
		fluid.diff = fluid.visc = 0.0001f;
		fluid.NbEnergySourceMax = 2;
		fluid.tEnergySources = new Transform[] { null, At("energySource", -60, -465) };
		fluid.tEnergySources[1].gameObject.AddComponent<energySource>();
		fluid.tcamera = B.Obj("viewTop", cam.transform).transform;
		fluid.tcamera.localPosition = new Vector3(0, 240, 0);
		fluid.tPosMin = downLeft;
		fluid.tPosMax = topRight;
		B.Fill(fluid);

		engine eng = B.Obj("engine").AddComponent<engine>();
		eng.fluid = fluid.gameObject;
		eng.tBkgFAR = Background("BkgFAR", FullscreenSprite.eParamDistr.FAR);
		eng.tBkgNEAR = Background("BkgNEAR", FullscreenSprite.eParamDistr.NEAR);
		eng.tBkgCLOSE = Background("BkgCLOSE", FullscreenSprite.eParamDistr.CLOSE);

		// The canvas: the in-game HUD, the pause panel, the fade and the tutorial.
		Transform canvas = B.Obj("UIs", null, typeof(RectTransform)).transform;
		eng.UIs = canvas.gameObject;
		B.Obj("sky", canvas, typeof(Image)).AddComponent<defilSky>();
		B.Obj("frame", canvas, typeof(RectTransform)).AddComponent<expandWidth>().bIngame = true;
		HUD hud = B.Obj("HUD", canvas).AddComponent<HUD>();
		hud.speed = 2;
		hud.sprsFragIdle = new Sprite[2];
		hud.sprsFragHit = new Sprite[3];
		B.Fill(hud).imgFrag.gameObject.AddComponent<CanvasGroup>();
		imgPausePersoAnim portrait = B.Obj("imgPausePerso", hud.transform, typeof(Image)).AddComponent<imgPausePersoAnim>();
		portrait.sprs1 = portrait.sprs2 = portrait.sprs3 = portrait.sprs4 = portrait.sprs5 = new Sprite[4];
		B.Fill(portrait);
		eng.hudPause = hud;
		eng.GOFadeIn = B.Obj("FadeInGame", B.Obj("FadeIn", canvas).transform, typeof(Image));
		eng.GOFadeIn.AddComponent<FadeInGame>();
		tuto tutorial = B.Obj("tuto", canvas).AddComponent<tuto>();
		eng.tTuto = B.Fill(tutorial).transform;
		eng.tTuto.gameObject.SetActive(false);

		// Prefabs, by the map's colours.
		Transform popup = Prefab(B.Obj("ValueFeedback", null, typeof(TextMeshPro), typeof(visualFeedBackPoints)));
		eng.prefabPlayer = new Transform[5];
		for (int i = 0; i < 5; i++)
			eng.prefabPlayer[i] = Player((engine._JanusPERSO)(i + 1));
		foreach (FieldInfo f in typeof(engine).GetFields())
			if (f.Name.StartsWith("prefabGround"))
				f.SetValue(eng, Ground(f.Name.Substring(12), !f.Name.Contains("Full") && !f.Name.Contains("D")));
		eng.prefabHuman2 = Person("Human", false, popup);
		eng.prefabAnimal2 = Person("Animal", true, popup);
		eng.prefabCoinGold = Coin("CoinGold", coin.cType.GOLD, popup);
		eng.prefabCoinSilver = Coin("CoinSilver", coin.cType.SILVER, popup);
		eng.prefabRock1 = Prefab(Rock(Box(Pic("Rock1"), 16, Cell, CellCentre)).gameObject);
		eng.prefabRock2 = Prefab(Loose("Rock2"));
		eng.prefabRock3 = Prefab(Loose("Rock3"));
		GameObject hook = Box(Pic("HookInLevel", null, typeof(Rigidbody2D)), 11, new Vector2(4, 4), new Vector2(0, 2));
		hook.tag = "TagHookerInLevel";
		hook.GetComponent<Rigidbody2D>().mass = 100;
		hook.AddComponent<CircleCollider2D>().isTrigger = true;
		hook.GetComponent<CircleCollider2D>().radius = 4;
		hook.GetComponent<CircleCollider2D>().offset = new Vector2(0, 2);
		hook.AddComponent<grapinInLevel>().Grapin = new GameObject[7];
		B.Fill(hook.GetComponent<grapinInLevel>());
		eng.prefabHookInLevel = Prefab(hook);

		eng.audioSelectPerso = new AudioSource[5];
		B.Fill(eng);
		// The pause panel's, the tutorial's and the engine's sounds last 1 s.
		foreach (AudioSource a in eng.GetComponentsInChildren<AudioSource>(true).Append(tutorial.audioBlip))
			a.clip = AudioClip.Create(a.name, 44100, 1, 44100, false);
		B.Obj("Loader").AddComponent<Loader>().e = eng;
	}

	static Transform At(string name, float x, float y)
	{
		Transform t = B.Obj(name).transform;
		t.position = new Vector3(x, y, 0);
		return t;
	}

	static Transform Prefab(GameObject go) => Runtime.Prefab(go).transform;

	// An object showing the blank picture.
	static GameObject Pic(string name, Transform parent = null, params Type[] more)
	{
		GameObject go = B.Obj(name, parent, more);
		go.AddComponent<SpriteRenderer>().sprite = B.BlankSprite();
		return go;
	}

	static Transform Background(string name, FullscreenSprite.eParamDistr dist)
	{
		GameObject go = Pic(name);
		go.AddComponent<FullscreenSprite>().dist = dist;
		return go.transform;
	}

	static readonly Vector2 Cell = new Vector2(12, 12.75f), CellCentre = new Vector2(6, -6.375f);

	// A box collider on the layer: size and offset in world units.
	static GameObject Box(GameObject go, int layer, Vector2 size, Vector2 offset = default, bool trigger = false)
	{
		go.layer = layer;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.offset = offset;
		box.isTrigger = trigger;
		return go;
	}

	// A ground piece the ship lands on; the walkable ones carry the strip people land and run on (its span
	// the whole ground row until engine sets a platform's).
	static Transform Ground(string name, bool walkable)
	{
		GameObject go = Box(Pic("Ground" + name), 9, Cell, CellCentre);
		if (walkable)
		{
			Rock strip = Rock(Box(B.Obj("collWallHuman", go.transform), 16, new Vector2(12, 2), new Vector2(6, -1), true));
			strip.bPlatform = true;
			strip.platformXMin = -108;
			strip.platformXMax = 96;
		}
		return Prefab(go);
	}

	static Rock Rock(GameObject go)
	{
		Rock r = go.AddComponent<Rock>();
		r.bloodyRock = B.Obj("bloodyRock", go.transform);
		r.normalRock = B.Obj("normalRock", go.transform);
		return r;
	}

	// A rock the ship can knock into people.
	static GameObject Loose(string name)
	{
		GameObject go = Box(Pic(name, null, typeof(Rigidbody2D)), 22, new Vector2(10, 10), new Vector2(6, -5));
		go.GetComponent<Rigidbody2D>().gravityScale = 5;
		return go;
	}

	static Transform Player(engine._JanusPERSO pilot)
	{
		// Placed by its bottom, as are people and the level's hook: each stands on the cell below its own.
		GameObject go = Box(B.Obj("Player" + pilot, null, typeof(Rigidbody2D)), 8, new Vector2(10, 10), new Vector2(0, 5));
		newPlayer p = go.AddComponent<newPlayer>();
		p.personnality = pilot;
		p.stepAnimMultip = 3;
		p.Ship = new GameObject[7];
		for (int i = 0; i < 7; i++)
			p.Ship[i] = Pic("Ship" + i, go.transform);
		p.ShipRelax = Pic("ShipRelax", go.transform, typeof(ShipColorTint));
		p.ShipGrounded = Pic("ShipGrounded", go.transform, typeof(ShipColorTint));
		// The whole hook: player / AnchorHandle / Hook, with the chain links beside the hook.
		p.GOWholeHook = B.Obj("AnchorHandle", go.transform);
		for (int i = 0; i < 3; i++)
			B.Obj("Chain" + i, p.GOWholeHook.transform, typeof(Rigidbody2D)).tag = "TagChain";
		p.GOHooker = B.Obj("Hook", p.GOWholeHook.transform, typeof(Rigidbody2D), typeof(CircleCollider2D));
		p.GOHooker.layer = 20;
		p.GOHooker.tag = "TagHooker";
		p.GOHooker.GetComponent<CircleCollider2D>().radius = 2;
		B.Audio(p.GOHooker);
		hooker h = p.GOHooker.AddComponent<hooker>();
		h.Grapin = new GameObject[7];
		B.Fill(h);
		p.GOWholeHook.SetActive(false);
		p.audioShipHit = B.Audio(go);
		p.audioShipHit.clip = AudioClip.Create("hit", 44100, 1, 44100, false);
		return Prefab(go);
	}

	// A person or an animal, placed by its feet: Human2 waits on its animator, falls as a trigger body and
	// lands on platforms.
	static Transform Person(string name, bool animal, Transform popup)
	{
		GameObject go = Box(Pic(name, null, typeof(Animator), typeof(Rigidbody2D)), 14, new Vector2(4, 6), new Vector2(0, 3), true);
		go.GetComponent<Rigidbody2D>().mass = 5;
		go.GetComponent<Rigidbody2D>().gravityScale = 5;
		Human2 h = go.AddComponent<Human2>();
		h.bAnimal = animal;
		h.prefabValueFeedback = popup;
		h.audioBlip = h.audioSprotchHuman = h.audioSprotchZombie = h.audioRaoulZombie = h.audioBiteZombie
			= h.audioYeah = h.audioYeahZombified = B.Audio(go);
		return Prefab(go);
	}

	static Transform Coin(string name, coin.cType type, Transform popup)
	{
		GameObject go = Pic(name, null, typeof(CapsuleCollider2D));
		go.layer = 10;
		go.GetComponent<CapsuleCollider2D>().isTrigger = true;
		go.GetComponent<CapsuleCollider2D>().size = new Vector2(6, 6);
		coin c = go.AddComponent<coin>();
		c.type = type;
		c.prefabValueFeedback = popup;
		c.audioBlip = B.Audio(go);
		return Prefab(go);
	}
}
