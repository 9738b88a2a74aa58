using System;
using UnityEngine;

/// <summary>
/// Helpers that put a scene together in code, as the scene files would: objects by path, their
/// components and the fields set in the inspector.
/// </summary>
public static class Build
{
    public static GameObject Go(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// The object at path below root, made with every missing step on the way.
    public static GameObject At(this Transform root, string path)
    {
        Transform t = root;
        foreach (string part in path.Split('/'))
        {
            Transform next = t.Find(part);
            t = next != null ? next : Go(part, t).transform;
        }
        return t.gameObject;
    }

    public static GameObject At(this GameObject root, string path)
    {
        return root.transform.At(path);
    }

    public static T With<T>(this GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    /// Sets a field that the inspector shows but the script keeps private, as deserializing does.
    public static T Set<T>(this T c, string field, object value) where T : Component
    {
        System.Reflection.FieldInfo f = null;
        for (Type t = c.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
        f.SetValue(c, value);
        return c;
    }

    public static GameObject Tagged(this GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    public static GameObject Place(this GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    public static SpriteText Label(this GameObject root, string path, string text = "")
    {
        return root.At(path).With<SpriteText>(t => t.Text = text);
    }

    /// A control with a collider the size of a button, so a tap on its screen point reaches it.
    public static T Control<T>(this GameObject root, string path, MonoBehaviour script = null, string method = null) where T : Component
    {
        GameObject go = root.At(path);
        go.With<BoxCollider>(b => b.size = new Vector3(40, 40, 1));
        return go.With<T>(c =>
        {
            if (c is AutoSpriteControlBase a) { a.scriptWithMethodToInvoke = script; a.methodToInvoke = method ?? ""; }
            if (c is ControlBase b) { b.scriptWithMethodToInvoke = script; b.methodToInvoke = method ?? ""; }
        });
    }

    public static AnimationClip Clip(string name, float length)
    {
        return new AnimationClip { name = name, length = length };
    }

    /// An Animation holding clips of the given names, each a second long.
    public static Animation Anim(this GameObject go, params string[] clips)
    {
        return go.With<Animation>(a =>
        {
            a.playAutomatically = false;
            a.clips = Array.ConvertAll(clips, c => Clip(c, 1f));
            if (a.clips.Length > 0) a.clip = a.clips[0];
        });
    }
}
