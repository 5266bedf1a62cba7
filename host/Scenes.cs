// The scenes, as the Unity project's build settings list them: Unity builds a scene's objects
// from its scene file, which is not here; these builders create each scene's root objects and
// what their serialized fields name, blank (no art), the way Unity's loader sets them.
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;

public static partial class Scenes
{
    public static readonly List<string> Names = new List<string> { "TitleScene", "MapSence", "LevelScene" };

    // Points the Unity stand-in at these builders and registers the prefabs that the game loads
    // through Resources (after Engine.Reset, call it again).
    public static void Install()
    {
        Engine.SceneNames = Names;
        Engine.SceneBuilder = Build;
        RegisterPrefabs();
    }

    public static void Build(string name)
    {
        switch (name)
        {
            case "TitleScene": Title(); break;
            case "MapSence": Map(); break;
            case "LevelScene": Level(); break;
        }
    }

    static partial void RegisterPrefabs();
    static partial void Title();
    static partial void Map();
    static partial void Level();

    // A blank object under a parent (null: a root), carrying the given components.
    public static GameObject Object(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent, false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    // A blank object under a parent carrying one component, and n of them named name0..name(n-1).
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Object(name, parent, typeof(T)).GetComponent<T>();
    }

    public static T[] Many<T>(string name, Transform parent, int count) where T : Component
    {
        T[] list = new T[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = Add<T>(name + i, parent);
        }
        return list;
    }

    public static Sprite[] BlankSprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite();
        }
        return sprites;
    }

    // A serialized AnimationCurve from 0 to 1 (keys at both ends, flat tangents).
    public static AnimationCurve Ramp()
    {
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    // Keys a Spine event in an animation of the skeleton's data (Spine keeps events in the skeleton data, which the
    // missing art would hold): a skeleton without data gets its own, which its clones share.
    public static void KeyEvent(SkeletonAnimation skeleton, string animation, float time, string eventName)
    {
        if (skeleton.skeletonDataAsset == null)
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        Spine.StandInArt.DefineEvent(skeleton.skeletonDataAsset, animation, time, eventName);
    }

    // Sets a serialized field (public or [SerializeField] private), as Unity's loader does.
    public static void Set(object target, string field, object value)
    {
        Type t = target.GetType();
        FieldInfo f = null;
        while (f == null && t != null)
        {
            f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            t = t.BaseType;
        }
        if (f == null)
            throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, value);
    }
}
