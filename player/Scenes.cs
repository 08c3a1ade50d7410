// The scenes the built game holds, each made by its builder (the stand-in for the scene assets), and
// the prefabs their objects and Resources.Load refer to, built once per registration.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>Registers every scene and Resources prefab with the engine.</summary>
    public static void Register()
    {
        prefabs.Clear();
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("HouseAd", HouseAd);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Ending", Ending);
        Engine.RegisterScene("Debug", DebugScene);
        Engine.RegisterScene("Help", Help);
        Engine.RegisterResource("Prefabs/Balloon", () => BalloonPrefab);
    }

    /// <summary>A prefab, built on first use.</summary>
    static GameObject Prefab(string key, Func<GameObject> build)
    {
        if (!prefabs.TryGetValue(key, out var prefab)) prefabs[key] = prefab = Engine.Prefab(build);
        return prefab;
    }

    /// <summary>The StaticPrefab that comes first in every scene but HouseAd and Ending.</summary>
    static void StaticPrefabFirst()
    {
        Build.Go("StaticPrefab").AddComponent<StaticPrefab>().Set("_prefab", StaticSystemPrefab);
    }
}
