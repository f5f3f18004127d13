// The debrief scene: the level's totals counted into the gauge, the medals, the way on (design.md).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static class DebriefScene
{
	public static void Build()
	{
		B.Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		B.Obj("EventSystem", null, typeof(EventSystem));
		Transform canvas = B.Obj("Canvas", null, typeof(RectTransform)).transform;
		canvas.localPosition = new Vector3(540, 960, 0);
		engineDebrief d = canvas.gameObject.AddComponent<engineDebrief>();
		d.grDebrief = B.Obj("grDebrief", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		d.grSelectShip = B.Obj("grSelectShip", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		d.grSelectShip.gameObject.SetActive(false);
		MenuScenes.ShipSelection(d.grSelectShip.transform).gameObject.SetActive(true);
		d.grPleaseWaitLoading = B.Obj("grPleaseWaitLoading", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		d.txtTipOfTherDay = B.Obj("txtTipOfTherDay", d.grPleaseWaitLoading.transform, typeof(Text)).GetComponent<Text>();
		d.txtLeft = new Text[8];
		d.txtRight = new Text[8];

		// The gauge on the left fifth of the screen, 1000 high: marks and liquid tops move inside it,
		// the swimmers join it from tObjectFloating on the liquid top.
		Transform gauge = At("gauge", d.grDebrief.transform, -440, -460);
		d.imgFluidBKG = At("imgFluidBKG", gauge, 0, 0).gameObject.AddComponent<Image>();
		((RectTransform)d.imgFluidBKG.transform).pivot = new Vector2(0.5f, 0);
		((RectTransform)d.imgFluidBKG.transform).sizeDelta = new Vector2(200, 1000);
		d.tLimit1 = At("tLimit1", gauge, 100, 0);
		d.tLimit2 = At("tLimit2", gauge, 100, 500);
		d.tLimit3 = At("tLimit3", gauge, 100, 1000);
		d.liquidTopBack = At("liquidTopBack", gauge, 0, 1000);
		d.liquidTopFront = At("liquidTopFront", gauge, 0, 1000);
		d.tObjectFloating = At("tObjectFloating", d.liquidTopFront, 0, 0);
		d.prefabHumanSwim = Swim("humanSwim", true);
		BuoyAnimation anim = d.prefabHumanSwim.AddComponent<BuoyAnimation>();
		anim.sprs = new Sprite[4];
		anim.speedSprites = 8;
		anim.animBuoy = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.05f), new Keyframe(1, 0));
		B.Fill(anim);
		d.prefabHumanHelp = Swim("humanHelp", true);
		d.prefabZombieSwim = Swim("zombieSwim", true);
		d.prefabScrewSwim = Swim("screwSwim", true);
		// An animal's float starts off: engineDebrief turns it on for all but the first one.
		d.prefabAnimalsSwim = new GameObject[6];
		for (int i = 0; i < 6; i++)
			d.prefabAnimalsSwim[i] = Swim(((Human2.Animal2Type)i).ToString(), false);

		// tMedals[1] spins at the third medal's score and tMedals[2] at the second's.
		string[] medals = { "medal1", "medal3", "medal2" };
		d.tMedals = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			medalDebrief m = B.Obj(medals[i], d.grDebrief.transform, typeof(Image)).AddComponent<medalDebrief>();
			m.engdebrief = d;
			m.sprIdle = new Sprite[8];
			m.sprShine = new Sprite[6];
			m.sprTouched = new Sprite[8];
			m.animCSpeed = new AnimationCurve(new Keyframe(0, 8), new Keyframe(3, 24));
			m.waitB4ShineREF = 0.5f;
			d.tMedals[i] = B.Fill(m).transform;
		}

		GameObject next = B.Obj("btNext", d.grDebrief.transform, typeof(Image), typeof(Button));
		B.Fill(next.AddComponent<btFlick>());
		d.btNext = next.GetComponent<Button>();
		d.ps = B.Obj("ps", canvas).transform;
		for (int i = 0; i < 2; i++)
			B.Obj("ps" + i, d.ps, typeof(ParticleSystem));
		B.Fill(d);
		foreach (Transform t in canvas)
			if (t.GetComponent<Text>() != null)
				t.SetParent(d.grDebrief.transform, false);
		foreach (AudioSource a in canvas.GetComponentsInChildren<AudioSource>(true))
			a.clip = AudioClip.Create(a.name, 44100, 1, 44100, false);
	}

	// A UI object at a local position.
	static Transform At(string name, Transform parent, float x, float y)
	{
		Transform t = B.Obj(name, parent, typeof(RectTransform)).transform;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	// A swimmer prefab: a picture that floats in the gauge.
	static GameObject Swim(string name, bool floats)
	{
		GameObject go = B.Obj(name, null, typeof(RectTransform), typeof(Image));
		buoyJauge b = go.AddComponent<buoyJauge>();
		b.moderation = 0.1f;
		b.enabled = floats;
		return Runtime.Prefab(go);
	}
}
