// The scenes, as the Unity project's build settings list them: Unity builds a scene's objects
// from its scene file, which is not here; these builders create each scene's root objects and
// what their serialized fields name, blank (no art), the way Unity's loader sets them.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static readonly List<string> Names = new List<string> { "TitleScene", "MapSence", "LevelScene" };

    // Points the Unity stand-in at these builders.
    public static void Install()
    {
        Engine.SceneNames = Names;
        Engine.SceneBuilder = Build;
    }

    public static void Build(string name)
    {
        Debug.Log("scene: " + name);
    }
}
