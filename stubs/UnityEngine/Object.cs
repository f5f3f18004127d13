// Stand-in for the game engine's object model: a plain replacement written for these scripts, not the engine.
//
// For the other parts of the stand-in:
// - gameObject.Message(name, arg) sends a message (e.g. "OnTriggerEnter2D" with the Collider2D) to every
//   behaviour of an active GameObject, enabled or not, like the engine's collision messages; it returns
//   whether some behaviour had the method. A message returning IEnumerator is started as a coroutine.
// - Component has an internal virtual hook a part may override: EngineUpdate (each frame after Update and
//   the coroutines, on the enabled components of active objects, scripts excepted).
// - Instantiate copies every instance field of each component (arrays and List<T> are copied, references to
//   objects of the cloned tree point at the clones); a field marked [System.NonSerialized] is not copied and
//   keeps its initial value, which suits per-instance state such as contact lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : objectName;
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value; }
        }

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y) => (IsNull(x) && IsNull(y)) || ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, (position, rotation));

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Runtime.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.dontDestroy = true;
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool asset;
        internal bool dontDestroy;

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity only accepts layers from 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type t = Array.Exists(components, c => c == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            SetTransform((Transform)Activator.CreateInstance(t, true));
            Runtime.objects.Add(this);
            foreach (Type c in components)
                if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }

        void SetTransform(Transform t)
        {
            t.gameObject = this;
            if (components.Count > 0) components[0] = t; else components.Add(t);
            transform = t;
        }

        public bool activeSelf => activeField;

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                while (true)
                {
                    GameObject g = t.gameObject;
                    if (!g.activeField || g.destroyed) return false;
                    if (t.parentT is null) return !g.asset;
                    t = t.parentT;
                }
            }
        }

        internal bool IsAsset => transform.root.gameObject.asset;

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            bool was = activeInHierarchy;
            activeField = value;
            bool now = activeInHierarchy;
            if (was && !now) Runtime.Deactivate(this);
            else if (!was && now) Runtime.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                transform.MoveTo(rt);
                SetTransform(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (!Runtime.building && activeInHierarchy) Runtime.Wake(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            if (!Message(methodName, null)) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        internal bool Message(string methodName, object arg)
        {
            if (!activeInHierarchy) return false;
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Messages.Call(mb, methodName, arg)) found = true;
            return found;
        }

        /// <summary>
        /// The whole name is compared, so a name with '/' only matches an object named exactly
        /// that, unlike Unity, which walks the hierarchy like a path for such a name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.objects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that no object carries gives an empty array here, unlike Unity, which throws when
        /// the tag is not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Runtime.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children) Collect(child, includeInactive, list);
        }

        internal bool awoken;

        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool live;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject is null || !awoken || destroyed || !gameObject.activeInHierarchy) return;
                if (value) Runtime.Enable(this); else Runtime.Disable(this);
            }
        }

        public bool isActiveAndEnabled => live;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            Handler h = Messages.Find(GetType(), methodName);
            if (h is null || !typeof(IEnumerator).IsAssignableFrom(h.method.ReturnType))
            {
                Console.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try { routine = (IEnumerator)h.call(this, null); }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); return null; }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutine.StopWhere(c => c.owner == this && c.root == routine);
        public void StopAllCoroutines() => Coroutine.StopWhere(c => c.owner == this);

        /// <summary>
        /// Writes to the console rather than to Unity's log; null still prints as "Null".
        /// </summary>
        public static void print(object message) => Console.WriteLine(message?.ToString() ?? "Null");
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Scales are multiplied axis by axis and rotation is ignored, so under a rotated parent
        /// with unequal axis scales this differs from Unity's lossyScale, which is taken from the
        /// full world matrix.
        /// </summary>
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return parentT is null ? q : parentT.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT is null ? p : parentT.InverseTransformPoint(p);
            q = Quaternion.Inverse(lr) * (q - lp);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>
        /// Read-only here, so the parent can only be changed through SetParent, while Unity also
        /// lets parent be assigned directly.
        /// </summary>
        public Transform parent => parentT;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is not null)
                for (Transform t = parent; t is not null; t = t.parentT)
                    if (t == this) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Runtime.Deactivate(gameObject);
            else if (!was && now) Runtime.Activate(gameObject);
        }

        public Transform root
        {
            get { Transform t = this; while (t.parentT is not null) t = t.parentT; return t; }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void MoveTo(Transform other)
        {
            other.lp = lp; other.lr = lr; other.ls = ls;
            other.parentT = parentT;
            other.children = children;
            if (parentT is not null) parentT.children[parentT.children.IndexOf(this)] = other;
            foreach (Transform c in children) c.parentT = other;
            children = new List<Transform>();
            parentT = null;
            destroyed = true;
        }

        internal void CopyLocal(Transform from)
        {
            lp = from.lp; lr = from.lr; ls = from.ls;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 offsetMin => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);

        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y));
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }

        Vector2 ParentSize => parentT is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x);
                float h = sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        /// <summary>
        /// The axis argument is not read and Axis has only Horizontal, so this always sets the
        /// width, while Unity's enum also has Vertical and sets the axis it is given.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = new Vector2(size - ParentSize.x * (anchorMax.x - anchorMin.x), sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    // A script's message method (public or private, instance, no or one parameter), found by name and cached per
    // type, called through a compiled delegate.
    internal sealed class Handler
    {
        internal MethodInfo method;
        internal Type parameter;
        internal Func<MonoBehaviour, object, object> call;
    }

    internal static class Messages
    {
        static readonly Dictionary<string, Dictionary<Type, Handler>> tables = new Dictionary<string, Dictionary<Type, Handler>>();

        internal static Dictionary<Type, Handler> Table(string name)
        {
            if (!tables.TryGetValue(name, out var table)) tables[name] = table = new Dictionary<Type, Handler>();
            return table;
        }

        internal static Handler Find(Type type, string name) => Find(Table(name), type, name);

        internal static Handler Find(Dictionary<Type, Handler> table, Type type, string name)
        {
            if (table.TryGetValue(type, out Handler found)) return found;
            for (Type t = type; t is not null && t != typeof(MonoBehaviour) && found is null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != name || ps.Length > 1 || m.IsGenericMethodDefinition) continue;
                    found = new Handler { method = m, parameter = ps.Length == 1 ? ps[0].ParameterType : null, call = Compile(m, ps) };
                    break;
                }
            table[type] = found;
            return found;
        }

        static Func<MonoBehaviour, object, object> Compile(MethodInfo m, ParameterInfo[] ps)
        {
            var self = Expression.Parameter(typeof(MonoBehaviour));
            var arg = Expression.Parameter(typeof(object));
            Expression call = Expression.Call(Expression.Convert(self, m.DeclaringType), m,
                ps.Length == 1 ? new Expression[] { Expression.Convert(arg, ps[0].ParameterType) } : new Expression[0]);
            Expression body = m.ReturnType == typeof(void)
                ? Expression.Block(call, Expression.Constant(null))
                : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<MonoBehaviour, object, object>>(body, self, arg).Compile();
        }

        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            Handler h = Find(b.GetType(), name);
            if (h is null) return false;
            Invoke(b, h, arg);
            return true;
        }

        internal static void Invoke(MonoBehaviour b, Handler h, object arg)
        {
            if (h.parameter is not null && arg is not null && !h.parameter.IsInstanceOfType(arg)) arg = null;
            if (h.parameter is not null && arg is null && h.parameter.IsValueType) arg = Activator.CreateInstance(h.parameter);
            try
            {
                if (h.call(b, arg) is IEnumerator e) b.StartCoroutine(e);
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }
    }

    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (parent is not null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            if (place.HasValue)
            {
                root.transform.position = place.Value.pos;
                root.transform.rotation = place.Value.rot;
            }
            if (!Runtime.building && root.activeInHierarchy) Runtime.Activate(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeField = src.activeField;
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            if (src.transform is RectTransform) pairs.Add((src.transform, go.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(MonoBehaviour)) continue;
                if (t == typeof(Behaviour)) { ((Behaviour)to).enabledField = ((Behaviour)from).enabledField; continue; }
                // Private and public fields are copied alike unless they are marked
                // [NonSerialized], while Unity's Instantiate copies only serialized fields and
                // leaves a private field without [SerializeField] at its default value.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map));
                    return copy;
                default:
                    return v;
            }
        }
    }
}
