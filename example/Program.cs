// The example host: registers the scenes, starts at the splash and plays typed commands (design.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	public static void Setup(string[] args)
	{
		// Number parsing and printing use the invariant culture, so "1.5" reads the same
		// everywhere and floats print with a dot.
		CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Runtime.Reset();
		ResetStatics();
		// Arguments are read in pairs, so a trailing lone argument and any unknown flag are
		// ignored. For example, "--screen 1080x2220" sets width 1080 and height 2220.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") PlayerPrefs.FilePath = args[i + 1];
			else if (args[i] == "--lang") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1], true);
			else if (args[i] == "--screen")
			{
				string[] wh = args[i + 1].Split('x');
				Screen.width = int.Parse(wh[0]);
				Screen.height = int.Parse(wh[1]);
			}
		}
		// These names are the ones the "scene" command loads.
		SceneManager.Register("Splash", MenuScenes.Splash);
		SceneManager.Register("JMcFloyd_Menu_2.0", MenuScenes.Menu);
		SceneManager.Register("JMcFloyd2.0", GameScene.Build);
		SceneManager.Register("RenmeTia_Debriefing_2.0", DebriefScene.Build);
		Runtime.Start();
	}

	static List<(FieldInfo field, object value)> statics;

	// A fresh start of the game: its scripts' static fields back to their first values.
	static void ResetStatics()
	{
		// On the first call, each non-generic type's static initializer runs and every static
		// field that is neither const nor readonly has its value recorded. Later calls only write
		// those values back.
		if (statics == null)
		{
			statics = new List<(FieldInfo, object)>();
			foreach (Type t in typeof(engine).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
					if (!f.IsLiteral && !f.IsInitOnly)
						statics.Add((f, f.GetValue(null)));
			}
		}
		foreach (var (field, value) in statics)
			field.SetValue(null, value);
	}

	// Plays each line; when the input ends, the game runs on for 5 s before the program ends.
	public static void Run(TextReader input)
	{
		string line;
		// Reading stops at the end of input or once the application has quit.
		while (!Application.HasQuit && (line = input.ReadLine()) != null)
			Command(line);
		Runtime.RunSeconds(5f);
	}

	public static void Command(string line)
	{
		// Text after '#' is ignored and words split on any whitespace. For example, "wait 1.5 #
		// pause" gives ["wait", "1.5"], and a blank line does nothing.
		int hash = line.IndexOf('#');
		string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		try
		{
			switch (w[0])
			{
				// One frame runs after loading, so the new scene's objects start before the next
				// command.
				case "scene": SceneManager.LoadScene(w[1]); Runtime.RunFrame(); break;
				case "wait": Runtime.RunSeconds(float.Parse(w[1])); break;
				case "press": Input.SetPointer(true, new Vector2(float.Parse(w[1]), float.Parse(w[2]))); break;
				// Release lifts the pointer where it already is.
				case "release": Input.SetPointer(false, Input.mousePosition); break;
				case "fingers": Input.SetFingers(int.Parse(w[1])); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); break;
				case "tap": Tap(w[1], w.Length > 2 ? new object[] { int.Parse(w[2]) } : new object[0]); break;
				case "show": Show(); break;
				case "get": Get(w[1]); break;
				case "prefs": foreach (var e in PlayerPrefs.Entries()) Console.WriteLine(e.Key + " = " + Fmt(e.Value)); break;
				case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (TargetInvocationException ex) { Console.WriteLine(ex.InnerException.ToString()); }
		catch (Exception ex)
		{
			Console.WriteLine("error: " + line.Trim() + ": " + ex.Message);
		}
	}

	// TYPE (of the game's scripts or the stand-in) and the active such components, of the object NAME if given.
	static IEnumerable<Component> Find(string what, out Type type, out string member)
	{
		// Given "grDebrief/Image.color", slash is 9, the type is Image, the member is color, and
		// only objects named grDebrief count. With no slash, slash is -1, so the whole text is
		// parsed and every object counts.
		int slash = what.IndexOf('/');
		string[] tm = what.Substring(slash + 1).Split('.');
		Type t = type = typeof(engine).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).FirstOrDefault(x => x.Name == tm[0])
			?? throw new ArgumentException("no type " + tm[0]);
		member = tm[1];
		return Runtime.AllObjects(true).Where(go => slash < 0 || go.name == what.Substring(0, slash))
			.SelectMany(go => go.GetComponents<Component>()).Where(t.IsInstanceOfType);
	}

	// A button's click on the first such component; a coroutine method is started as one.
	static void Tap(string what, object[] args)
	{
		// Only the first match is used, and the optional integer becomes the method's single
		// argument.
		Component c = Find(what, out Type type, out string method).FirstOrDefault() ?? throw new InvalidOperationException("no active " + type.Name);
		MethodInfo m = type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance) ?? throw new ArgumentException("no method " + method);
		object r = m.Invoke(c, args);
		// A returned IEnumerator is started as a coroutine on that component, then a frame runs.
		if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
		Runtime.RunFrame();
	}

	static void Show()
	{
		foreach (GameObject go in Runtime.AllObjects(true))
			foreach (Component c in go.GetComponents<Component>())
			{
				// Disabled behaviours are skipped, and component types not in the switch print
				// nothing.
				if (c is Behaviour b && !b.enabled) continue;
				string s = c switch
				{
					Text t => " \"" + t.text + "\" " + t.color,
					TextMeshPro t => " \"" + t.text + "\" " + t.color,
					Image i => " " + i.color + " " + (i.sprite != null ? i.sprite.name : "none"),
					RawImage r => " " + r.color + " " + (r.texture != null ? r.texture.name : "none"),
					CanvasGroup g => " alpha " + Fmt(g.alpha),
					_ => null,
				};
				if (s != null) Console.WriteLine(go.name + " " + c.GetType().Name + s);
			}
		foreach (string l in Runtime.GuiLabels) Console.WriteLine("label \"" + l + "\"");
	}

	static void Get(string what)
	{
		IEnumerable<Component> found = Find(what, out Type type, out string field);
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		// A field is looked up before a property. A static member prints once with no target, even
		// when no component matches.
		MemberInfo m = (MemberInfo)type.GetField(field, all) ?? type.GetProperty(field, all) ?? throw new ArgumentException("no field " + field);
		bool isStatic = m is FieldInfo f ? f.IsStatic : ((PropertyInfo)m).GetMethod.IsStatic;
		foreach (Component c in isStatic ? new Component[] { null } : found)
			Console.WriteLine(what + " = " + Fmt(m is FieldInfo fi ? fi.GetValue(c) : ((PropertyInfo)m).GetValue(c)));
	}

	/// <summary>
	/// A destroyed Unity object prints "null", floats keep up to three decimals, and strings are
	/// matched before IEnumerable, so they print whole.
	/// </summary>
	static string Fmt(object v) => v switch
	{
		null => "null",
		UnityEngine.Object o => o ? o.name : "null",
		float x => x.ToString("0.###", CultureInfo.InvariantCulture),
		string s => s,
		IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Fmt)) + "]",
		_ => Convert.ToString(v, CultureInfo.InvariantCulture),
	};

	static void Main(string[] args)
	{
		Setup(args);
		Run(Console.In);
	}
}
