// Stand-in for the game engine's player loop and services: a plain replacement written for these scripts, not the engine.
//
// Host API. The host registers one builder per scene with SceneManager.Register(name, build) (the first one
// registered is the start scene), optionally sets PlayerPrefs.FilePath (loads that file; every set writes it),
// Application.systemLanguage and Screen.width/height, then calls Runtime.Start(), which builds the start scene
// (printing "scene NAME"; the objects the builder creates get Awake/OnEnable after it returns, Start before
// their first Update).
// Runtime.RunFrame() plays one frame of 1/60 s and Runtime.RunSeconds(s) as many frames as fit in s; both do
// nothing once Application.HasQuit is set (Application.Quit prints "quit"). Input comes from Input.SetPointer(down,
// position) (mouse button 0 and one finger), Input.SetFingers(n) and Input.PressKey(key) (pressed and released in
// the next frame). Runtime.Prefab(go) makes a root object a prefab: it and its children never run and are not
// found, but Instantiate clones them into live objects; like every object not kept by DontDestroyOnLoad it goes
// away when another scene is loaded. Runtime.AllObjects(activeOnly) lists the live objects in creation order,
// Runtime.GuiLabels holds the texts GUI.Label drew in the last frame, PlayerPrefs.Entries() the stored prefs,
// and Runtime.Reset() forgets every object, scene builder, coroutine, pref in memory, Time, Input and label so
// that the game can be started afresh in the same process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using StbImageSharp;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// One frame advances the frame count and times, then runs Start for behaviours that have not
    /// started. It then runs as many 0.02 s fixed steps as the scaled time allows, each made of
    /// FixedUpdate and then physics. After another Start pass it runs Update, the coroutines
    /// waiting on time or frames, the frame work of non-script components, LateUpdate, OnGUI and
    /// the end-of-frame coroutines. Queued destructions and a pending scene switch come last. Scene
    /// objects are built with activation held back and are woken once the builder returns, so Awake
    /// and OnEnable see the whole scene.
    /// </summary>
    public static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        static readonly List<Object> destroyQueue = new List<Object>();
        static string pendingScene;
        static readonly List<AsyncOperation> pendingAsync = new List<AsyncOperation>();
        internal static readonly List<string> guiLabels = new List<string>();

        public static IReadOnlyList<string> GuiLabels => guiLabels;

        public static void Start()
        {
            if (SceneManager.order.Count == 0) throw new InvalidOperationException("no scene registered");
            LoadNow(SceneManager.order[0]);
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames && !Application.HasQuit; i++) RunFrame();
        }

        public static void RunFrame()
        {
            if (Application.HasQuit) return;
            Time.frameCount++;
            Time.unscaledDeltaTime = Time.FrameTime;
            Time.dt = Time.FrameTime * Time.timeScale;
            Time.timeD += Time.dt;
            Time.unscaledTimeD += Time.FrameTime;
            Input.NewFrame();

            RunStarts();
            float step = Time.fixedDeltaTime;
            while (Time.fixedTimeD + step <= Time.timeD + 1e-7)
            {
                Time.fixedTimeD += step;
                Time.inFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Guard(() => Physics2D.Simulate(step));
                }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            Broadcast("Update");
            Coroutine.Tick(false);
            EngineUpdates();
            Broadcast("LateUpdate");
            guiLabels.Clear();
            Broadcast("OnGUI");
            Coroutine.Tick(true);
            ProcessDestroys();
            SwitchScenes();
        }

        public static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && !go.IsAsset && (!activeOnly || go.activeInHierarchy)) list.Add(go);
            return list;
        }

        public static GameObject Prefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.asset = true;
            if (was) Deactivate(go);
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            pendingAsync.Clear();
            guiLabels.Clear();
            building = false;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.sleepTimeout = 0;
            PlayerPrefs.Reset();
            Resources.cache.Clear();
            Random.Reset();
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        // The components of the active objects. Objects and components are only added during a frame (destruction
        // waits for its end), so an index loop over the counts at the start visits exactly what existed then.
        static IEnumerable<Component> FrameComponents()
        {
            int n = objects.Count;
            for (int i = 0; i < n; i++)
            {
                GameObject go = objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                List<Component> cs = go.components;
                int m = cs.Count;
                for (int j = 0; j < m && j < cs.Count; j++) yield return cs[j];
            }
        }

        static void Broadcast(string message)
        {
            Dictionary<Type, Handler> table = Messages.Table(message);
            foreach (Component c in FrameComponents())
                if (c is MonoBehaviour mb && mb.live && mb.started && !mb.destroyed)
                {
                    Handler h = Messages.Find(table, mb.GetType(), message);
                    if (h is not null) Messages.Invoke(mb, h, null);
                }
        }

        static void RunStarts()
        {
            foreach (Component c in FrameComponents())
                if (c is MonoBehaviour mb && mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
        }

        static void EngineUpdates()
        {
            foreach (Component c in FrameComponents())
                if (c.awoken && !c.destroyed && c is not MonoBehaviour && (c is not Behaviour b || b.live)) Guard(c.EngineUpdate);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (c is MonoBehaviour mb) Messages.Call(mb, "Awake");
            if (c is Behaviour b && b.enabledField && !b.live && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b.live = true;
            if (b is MonoBehaviour mb) Messages.Call(mb, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            b.live = false;
            if (b is MonoBehaviour mb) Messages.Call(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabledField && !b.live) Enable(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeField && !child.gameObject.destroyed && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.live) Disable(b);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void QueueDestroy(Object obj) => destroyQueue.Add(obj);

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    Deactivate(go);
                    DestroyTree(go);
                    go.transform.parentT?.children.Remove(go.transform);
                    go.transform.parentT = null;
                    break;
                case Transform:
                    Console.WriteLine("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour b && b.live) Disable(b);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    EndComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) EndComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        static void EndComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken && c is MonoBehaviour mb) Messages.Call(mb, "OnDestroy");
            c.destroyed = true;
        }

        internal static void RequestScene(string name) => pendingScene = name;
        internal static void RequestSceneAsync(AsyncOperation op) => pendingAsync.Add(op);

        static void SwitchScenes()
        {
            if (pendingScene is not null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
                return;
            }
            if (pendingAsync.Count == 0) return;
            AsyncOperation op = pendingAsync[0];
            op.frames++;
            if (op.frames < AsyncOperation.Frames) return;
            pendingAsync.RemoveAt(0);
            LoadNow(op.scene);
            op.isDone = true;
        }

        static void LoadNow(string name)
        {
            if (!SceneManager.builders.TryGetValue(name, out Action build))
            {
                Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT is null && !go.dontDestroy) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            destroyQueue.RemoveAll(o => o.destroyed);
            SceneManager.active = new Scene(name);
            Console.WriteLine("scene " + name);
            building = true;
            try { build(); }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT is null && go.activeInHierarchy) Activate(go);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        /// <summary>
        /// A load started by LoadSceneAsync finishes after this fixed count of frames once it is
        /// first in the queue, whereas in Unity it takes as long as the load itself takes.
        /// </summary>
        internal const int Frames = 3;
        internal string scene;
        internal int frames;
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        int readyFrame;
        double until;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null)
            {
                Console.WriteLine("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            Runtime.coroutines.Add(c);
            c.Step();
            return c;
        }

        void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    done = true;
                    foreach (Coroutine c in Runtime.coroutines.ToArray())
                        if (!c.done && c.waitFor == this) c.Step();
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                readyFrame = Time.frameCount + (y is WaitForEndOfFrame ? 0 : 1);
                if (y is WaitForSeconds w) until = Time.timeD + w.seconds;
                if (y is WaitForSecondsRealtime r) until = Time.unscaledTimeD + r.seconds;
                return;
            }
        }

        bool Ready(bool endOfFrame)
        {
            if (Time.frameCount < readyFrame) return false;
            if (waitFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.timeD + 1e-6 >= until;
                case WaitForSecondsRealtime _: return Time.unscaledTimeD + 1e-6 >= until;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine c in Runtime.coroutines.ToArray())
                if (!c.done && c.Ready(endOfFrame)) c.Step();
            Runtime.coroutines.RemoveAll(c => c.done);
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in Runtime.coroutines)
                if (!c.done && match(c)) c.done = true;
        }
    }

    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static float dt;
        internal static bool inFixed;

        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)(inFixed ? fixedTimeD : timeD);
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 s with no setter, while in Unity it defaults to 0.02 s but can be changed.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            dt = 0f;
            inFixed = false;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static string filePath;

        // Setting it loads that file (if it exists); every change is written back to it.
        public static string FilePath
        {
            set
            {
                filePath = value;
                values.Clear();
                if (value is null || !File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    if (p[1] == "int" && int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[p[0]] = i;
                    else if (p[1] == "float" && float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[p[0]] = f;
                }
            }
        }

        public static IEnumerable<KeyValuePair<string, object>> Entries() => new List<KeyValuePair<string, object>>(values);

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) { values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { values[key] = value; Write(); }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) Write(); }

        static void Write()
        {
            if (filePath is null) return;
            var lines = new List<string>();
            foreach (var kv in values)
                lines.Add(kv.Value is int i
                    ? kv.Key + "\tint\t" + i.ToString(CultureInfo.InvariantCulture)
                    : kv.Key + "\tfloat\t" + ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture));
            File.WriteAllLines(filePath, lines);
        }

        internal static void Reset()
        {
            values.Clear();
            filePath = null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        // Files under AppContext.BaseDirectory/Resources: .xml/.txt as TextAsset, .png as Texture2D or Sprite.
        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue((path, typeof(T)), out Object hit)) return hit as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object result = null;
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".xml", ".txt" })
                    if (File.Exists(file + ext))
                    {
                        result = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
                        break;
                    }
            }
            else if ((typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Sprite)) && File.Exists(file + ".png"))
            {
                Texture2D tex = LoadPng(file + ".png", Path.GetFileName(path));
                result = typeof(T) == typeof(Sprite) ? new Sprite(tex, new Rect(0f, 0f, tex.width, tex.height), 100f) { name = tex.name } : tex;
            }
            if (result is not null) cache[(path, typeof(T))] = result;
            return result as T;
        }

        static Texture2D LoadPng(string file, string name)
        {
            ImageResult img = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            var tex = new Texture2D(img.Width, img.Height) { name = name };
            for (int y = 0; y < img.Height; y++)
            {
                int row = (img.Height - 1 - y) * img.Width * 4;
                for (int x = 0; x < img.Width; x++)
                {
                    int p = row + x * 4;
                    tex.pixels[y * img.Width + x] = new Color(img.Data[p] / 255f, img.Data[p + 1] / 255f, img.Data[p + 2] / 255f, img.Data[p + 3] / 255f);
                }
            }
            return tex;
        }
    }

    public enum KeyCode { Escape = 27, RightShift = 303, LeftShift = 304 }

    public static class Input
    {
        static bool hostDown, latched, down, prevDown;
        static Vector2 pointer;
        static int fingers;
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => pointer;
        public static int touchCount => fingers;
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !prevDown;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Returns true in the frame the key is pressed, just as GetKey does here, whereas Unity's
        /// GetKeyUp is true only in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);

        // Host side. A press is seen for at least one frame even if it is lifted before that frame runs.
        public static void SetPointer(bool down, Vector2 position)
        {
            hostDown = down;
            if (down) latched = true;
            pointer = position;
            fingers = down ? 1 : 0;
        }

        public static void SetFingers(int n) => fingers = n;

        public static void PressKey(KeyCode key) => queued.Add(key);

        internal static void NewFrame()
        {
            prevDown = down;
            down = hostDown || latched;
            latched = false;
            keys = queued;
            queued = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            hostDown = latched = down = prevDown = false;
            pointer = Vector2.zero;
            fingers = 0;
            queued.Clear();
            keys.Clear();
        }
    }

    /// <summary>
    /// Only five languages, numbered 0 to 4 here; Unity's enum has many more and gives these ones
    /// other numbers, so casts to int differ.
    /// </summary>
    public enum SystemLanguage { English, French, German, Portuguese, Spanish }

    public static class Application
    {
        /// <summary>
        /// Settable here so the host can choose it; in Unity it is read-only and reports the
        /// device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isEditor => false;
        public static bool HasQuit { get; private set; }

        public static void Quit()
        {
            if (HasQuit) return;
            Console.WriteLine("quit");
            HasQuit = true;
        }

        internal static void Reset()
        {
            systemLanguage = SystemLanguage.English;
            HasQuit = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here so the host can choose a size; in Unity width and height are read-only and
        /// report the real screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput }

    public static class Handheld
    {
        /// <summary>
        /// Only prints the path and returns true at once, so no movie is played, unlike Unity,
        /// which plays it full screen.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Console.WriteLine("movie " + path);
            return true;
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Records the text only: the position and style are ignored and nothing is drawn, unlike
        /// Unity, which draws the label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Runtime.guiLabels.Add(text);
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty body, so dest is left unchanged, whereas Unity copies source into dest through the
        /// material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> order = new List<string>();
        internal static Scene active;

        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) order.Add(name);
            builders[name] = build;
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Runtime.RequestScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Runtime.RequestSceneAsync(op);
            return op;
        }

        internal static void Reset()
        {
            builders.Clear();
            order.Clear();
            active = default;
        }
    }
}
