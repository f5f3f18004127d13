// The example host's helper for building scenes: objects, and a script's unset public fields filled
// with new child objects named after the field.
using System;
using System.Reflection;
using UnityEngine;

public static class Build
{
    static Sprite blank;
    static UnityEngine.Audio.AudioMixerGroup mixerGroup;

    // A new active object under parent, with the given components.
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    // A new object with the script T, its unset public fields filled.
    public static T Script<T>(string name, Transform parent = null) where T : Component
    {
        T script = Obj(name, parent).AddComponent<T>();
        Fill(script);
        return script;
    }

    // A blank 4x4 placeholder picture; with a name, a new one of that name (so `show` tells them apart).
    public static Sprite BlankSprite(string name = null)
    {
        if (name == null && blank != null)
            return blank;
        Sprite s = new Sprite(new Texture2D(4, 4), new Rect(0, 0, 4, 4), 100f) { name = name ?? "blank" };
        if (name == null)
            blank = s;
        return s;
    }

    // An audio source whose mixer group's mixer holds the volumes the scripts set.
    public static AudioSource Audio(GameObject go)
    {
        if (mixerGroup == null)
            mixerGroup = new UnityEngine.Audio.AudioMixerGroup { audioMixer = new UnityEngine.Audio.AudioMixer() };
        AudioSource a = go.AddComponent<AudioSource>();
        a.outputAudioMixerGroup = mixerGroup;
        return a;
    }

    // Fills each public field still unset: a GameObject or engine component with a new child named
    // after the field (an audio source with the shared mixer group), a sprite with a blank one of that
    // name, a material with a new one; arrays that have a length get their empty slots filled the same
    // way (name + index). Game scripts are left to the scene, which sets them itself.
    public static T Fill<T>(T script) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType.IsArray)
            {
                Array a = (Array)f.GetValue(script);
                if (a == null)
                    continue;
                for (int i = 0; i < a.Length; i++)
                    if (IsUnset(a.GetValue(i)))
                        a.SetValue(Make(f.FieldType.GetElementType(), f.Name + i, script.transform), i);
                continue;
            }
            if (IsUnset(f.GetValue(script)))
            {
                object v = Make(f.FieldType, f.Name, script.transform);
                if (v != null)
                    f.SetValue(script, v);
            }
        }
        return script;
    }

    static bool IsUnset(object v)
    {
        return v == null || (v is UnityEngine.Object o && o == null);
    }

    static object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(Sprite))
            return BlankSprite(name);
        if (type == typeof(AudioSource))
            return Audio(Obj(name, parent));
        if (type == typeof(Material))
            return new Material();
        if (type == typeof(GameObject))
            return Obj(name, parent);
        if (type == typeof(Transform))
            return Obj(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract)
            return Obj(name, parent).AddComponent(type);
        return null;
    }
}
