// The splash and menu scenes, and the ship-selection panel the menu and debrief share.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MenuScenes
{
	/// <summary>
	/// Build.Script fills the Fade's unset fields before the Image is added, so the Image and its
	/// sprite named "splash" come from this line, and that name is what show prints for it.
	/// </summary>
	public static void Splash()
	{
		Build.Script<Fade>("Fade").gameObject.AddComponent<Image>().sprite = Build.BlankSprite("splash");
		Build.Obj("simpleTestFirstTime", null, typeof(simpleTestFirstTime));
	}

	public static void Menu()
	{
		GameObject cam = Build.Obj("Main Camera", null, typeof(Camera), typeof(aspectCamera), typeof(FPSDisplay));
		cam.tag = "MainCamera";
		Build.Obj("EventSystem", null, typeof(EventSystem));
		Transform canvas = Build.Obj("Canvas").transform;
		// engineMenu's panels are wired into its fields one by one below, and Build.Fill runs only
		// at the end, so Fill creates just the fields still left unset.
		engineMenu m = Build.Obj("engineMenu", canvas).AddComponent<engineMenu>();

		m.grBKG = Build.Obj("grBKG", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		m.GO_BCKG = Build.Obj("GO_BCKG", m.grBKG.transform, typeof(RectTransform), typeof(Image), typeof(expandWidth));
		m.canvasGroupAllForFade = Build.Obj("canvasGroupAllForFade", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		// The start, level-select, arch and ship-selection panels all hang under this group, so
		// fading it fades them together.
		Transform all = m.canvasGroupAllForFade.transform;

		m.canvasGroupStartScreen = Build.Obj("canvasGroupStartScreen", all, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		Transform start = m.canvasGroupStartScreen.transform;
		// tBtTouchToPlay holds the text's own transform, a child of the quick-play button, not the
		// button.
		m.tBtTouchToPlay = Build.Obj("tBtTouchToPlay", Button("btQuickPlay", start), typeof(Text), typeof(pulseText)).transform;
		m.tBtVideoIntro = Button("tBtVideoIntro", start);
		Build.Obj("Text", m.tBtVideoIntro, typeof(Text));
		m.textInput = Build.Obj("textInput", start, typeof(Text)).GetComponent<Text>();

		m.canvasGroupSelectLevel = Build.Obj("canvasGroupSelectLevel", all, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		m.tBtSelectALevel = Build.Obj("tBtSelectALevel", m.canvasGroupSelectLevel.transform, typeof(Text)).transform;
		m.gridLayerGroupSelectLevel = Build.Obj("grid", m.canvasGroupSelectLevel.transform, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
		// LevelButton makes exactly one child named "Text", so Find reaches it and numbers the
		// buttons 1 to 30.
		for (int i = 1; i <= 30; i++)
			LevelButton("btLevel" + i, m.gridLayerGroupSelectLevel.transform).Find("Text").GetComponent<Text>().text = "" + i;

		m.canvasGroupArch = Build.Obj("canvasGroupArch", all, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		m.rectCanvasGroupArchMiddles = new RectTransform[3];
		// Panels past the first wait one screen width to the right, where the slide parks them: the
		// camera's height (its rect as aspectCamera will set it) times 9/16.
		float width = 2f * cam.GetComponent<Camera>().orthographicSize * Mathf.Min(1f, Screen.width / (float)Screen.height * 2220f / 1080f) * engineMenu.RATIOSCREENS7;
		// Only arch0 starts at x 0; arch1 and arch2 both start one width to the right. Example: on
		// a 1080x2400 screen, 1080/2400*2220/1080 is 0.925, so width is 2 * size * 0.925 *
		// RATIOSCREENS7; on a 1080x1920 screen the factor would be 1.156 and is clamped to 1.
		for (int i = 0; i < 3; i++)
		{
			m.rectCanvasGroupArchMiddles[i] = (RectTransform)Build.Obj("arch" + i, m.canvasGroupArch.transform, typeof(RectTransform)).transform;
			m.rectCanvasGroupArchMiddles[i].position = new Vector3(i == 0 ? 0f : width, 0f, 0f);
		}
		// Bonus returns the panel's TextTheEnd text and hands back its tBtVideoEnd button through
		// the out field.
		m.txtBtVideoEnd1 = Bonus(1, m.rectCanvasGroupArchMiddles[0], out m.tBtVideoEnd1);
		m.txtBtVideoEnd2 = Bonus(2, m.rectCanvasGroupArchMiddles[1], out m.tBtVideoEnd2);
		m.txtBtVideoEnd3 = Bonus(3, m.rectCanvasGroupArchMiddles[2], out m.tBtVideoEnd3);

		// The shared panel comes back inactive, under the fade group with the other panels.
		m.canvasGroupSelectShip = ShipSelection(all).grSelectShip;

		// The up and down buttons sit directly under the canvas, outside canvasGroupAllForFade, so
		// that group's fade leaves them as they are.
		m.grBtUpDown = Build.Obj("grBtUpDown", canvas, typeof(CanvasGroup), typeof(rePositionUI)).GetComponent<CanvasGroup>();
		m.GObtDown = UpDown("GObtDown", m.grBtUpDown.transform);
		m.GObtUp = UpDown("GObtUp", m.grBtUpDown.transform);

		m.grPleaseWaitLoading = Build.Obj("grPleaseWaitLoading", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		m.tBtPleaseWaitLoading = Build.Obj("tBtPleaseWaitLoading", m.grPleaseWaitLoading.transform, typeof(Text), typeof(textTyper)).transform;
		// textTyper gets the Text on its own object.
		m.tBtPleaseWaitLoading.GetComponent<textTyper>().textComp = m.tBtPleaseWaitLoading.GetComponent<Text>();
		m.txtTipOfTherDay = Build.Obj("txtTipOfTherDay", m.grPleaseWaitLoading.transform, typeof(Text)).GetComponent<Text>();
		Build.Fill(m);

		GameObject intro = Build.Obj("PlayIntroVideoAtFirst");
		intro.tag = "videointro";
		intro.AddComponent<PlayIntroVideoAtFirst>().e = m;
	}

	// The pilot and ship selection: the pilots' buttons (5), skill bars (5 each) and skills (6).
	public static EngineDialogShipChoice2 ShipSelection(Transform parent)
	{
		GameObject panel = Build.Obj("canvasGroupSelectShip", parent, typeof(CanvasGroup));
		EngineDialogShipChoice2 d = panel.AddComponent<EngineDialogShipChoice2>();
		d.grSelectShip = panel.GetComponent<CanvasGroup>();
		d.txtShip = new Text[5];
		d.tBtSelectShip = new Transform[5];
		d.OnOffSelected = new GameObject[5];
		d.tMiroite = new Transform[5];
		d.tPersosIdle = new Transform[5];
		d.tPersosTalk = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			d.tBtSelectShip[i] = Button("tBtSelectShip" + i, panel.transform);
			d.OnOffSelected[i] = d.tBtSelectShip[i].gameObject;
			d.txtShip[i] = Build.Obj("txtShip" + i, d.tBtSelectShip[i], typeof(Text)).GetComponent<Text>();
			// A sparkle jumps between two corners beside it on the button (children of its own would move with it).
			miroite s = Build.Obj("tMiroite" + i, d.tBtSelectShip[i], typeof(Image)).AddComponent<miroite>();
			// tLowLeft stays at the button's origin and tUpRight goes 100 up and right, so the
			// sparkle's corners span that square.
			s.tLowLeft = Build.Obj("tLowLeft", d.tBtSelectShip[i]).transform;
			s.tUpRight = Build.Obj("tUpRight", d.tBtSelectShip[i]).transform;
			s.tUpRight.localPosition = new Vector3(100, 100, 0);
			d.tMiroite[i] = s.transform;
			// The idle and talking portraits are siblings on the panel, not children of the
			// buttons.
			d.tPersosIdle[i] = Anim<myAnimImage>("tPersosIdle" + i, panel.transform);
			d.tPersosTalk[i] = Anim<ImgAnim>("tPersosTalk" + i, panel.transform);
		}
		d.tFragIdle = Anim<myAnimImage>("tFragIdle", panel.transform);
		d.tFragTalk = Anim<ImgAnim>("tFragTalk", panel.transform);
		d.sprOn = new Sprite[5];
		d.sprOff = new Sprite[5];
		d.sprSelected = new Sprite[5];
		// The sprite and sound arrays have empty slots; Build.Fill at the end gives each one a
		// blank sprite or a child with an audio source, named after the field plus its index.
		d.audioSelectPerso = new AudioSource[5];
		// Each skill's bars sit in its group that the info hides, its explanation in its info button.
		string[] skills = { "Power", "Weight", "Gravity", "Resistance", "Parachute", "Maniability" };
		d.tCanvasGrSkillsUnder = new CanvasGroup[6];
		for (int i = 0; i < 6; i++)
			d.tCanvasGrSkillsUnder[i] = Build.Obj("tCanvasGrSkillsUnder" + i, panel.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		// Every public Transform[] field still null here gets a row of Images; fields set above
		// are skipped. A field named skillsPower, for example, loses "skills" to give "Power",
		// index 0, so its five bars go under tCanvasGrSkillsUnder0. tBtSkillsInfo has a capital S,
		// so Replace leaves it whole, IndexOf gives -1, and its six buttons sit on the panel.
		foreach (FieldInfo f in typeof(EngineDialogShipChoice2).GetFields())
			if (f.FieldType == typeof(Transform[]) && f.GetValue(d) == null)
			{
				int skill = System.Array.IndexOf(skills, f.Name.Replace("skills", ""));
				Transform under = skill >= 0 ? d.tCanvasGrSkillsUnder[skill].transform : panel.transform;
				Transform[] a = new Transform[f.Name.StartsWith("tBtSkills") ? 6 : 5];
				for (int i = 0; i < a.Length; i++)
					a[i] = Build.Obj(f.Name + i, under, typeof(Image)).transform;
				f.SetValue(d, a);
				// The info buttons start hidden.
				if (f.Name == "tBtSkillsInfo")
					foreach (Transform t in a)
						t.gameObject.SetActive(false);
			}
		// Each skill's text field is found by its built name, for example txtPowerSkillInfo, and
		// placed in the info button with the same index, so tBtSkillsInfo must already hold six
		// entries.
		for (int i = 0; i < 6; i++)
			typeof(EngineDialogShipChoice2).GetField("txt" + skills[i] + "SkillInfo").SetValue(d,
				Build.Obj("txt" + skills[i] + "SkillInfo", d.tBtSkillsInfo[i], typeof(Text)).GetComponent<Text>());
		d.grPleaseWaitLoading = Build.Obj("grPleaseWaitLoading", panel.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		d.tBtPleaseWaitLoading = Build.Obj("tBtPleaseWaitLoading", d.grPleaseWaitLoading.transform, typeof(Text)).transform;
		d.txtTipOfTherDay = Build.Obj("txtTipOfTherDay", d.grPleaseWaitLoading.transform, typeof(Text)).GetComponent<Text>();
		Build.Fill(d);
		// The panel stays inactive until the scene that owns it turns it on.
		panel.SetActive(false);
		return d;
	}

	static Transform Button(string name, Transform parent)
	{
		GameObject b = Build.Obj(name, parent, typeof(Image), typeof(Button));
		b.GetComponent<Image>().sprite = Build.BlankSprite();
		return b.transform;
	}

	/// <summary>
	/// The three medal pictures get their own names, medal1 to medal3, so show tells them apart.
	/// </summary>
	static Transform LevelButton(string name, Transform grid)
	{
		Transform b = Button(name, grid);
		for (int i = 1; i <= 3; i++)
			Build.Obj("ImageMedal" + i, b, typeof(Image)).GetComponent<Image>().sprite = Build.BlankSprite("medal" + i);
		Build.Obj("Text", b, typeof(Text));
		return b;
	}

	static Text Bonus(int n, Transform parent, out Transform b)
	{
		b = Button("tBtVideoEnd" + n, parent);
		return Build.Obj("TextTheEnd" + n, b, typeof(Text)).GetComponent<Text>();
	}

	static GameObject UpDown(string name, Transform parent)
	{
		Transform b = Button(name, parent);
		btFlick f = b.gameObject.AddComponent<btFlick>();
		// The button starts interactable, with its text fully opaque and that opacity as its
		// target; Fill runs after these are set.
		f.bInteractable = f.bTextStart = true;
		f.percentAlphaText = f.percentAlphaTextTarget = 1f;
		Build.Fill(f);
		return b.gameObject;
	}

	static Transform Anim<T>(string name, Transform parent) where T : Component
	{
		GameObject go = Build.Obj(name, parent, typeof(Image));
		T a = go.AddComponent<T>();
		// T must have a public field named "sprs": otherwise GetField returns null and this line
		// throws.
		a.GetType().GetField("sprs").SetValue(a, new Sprite[2]);
		// Only myAnimImage is pointed at the Image on its object; anything else is left for Fill.
		if (a is myAnimImage my)
			my.img = go.GetComponent<Image>();
		Build.Fill(a);
		return go.transform;
	}
}
