using UnityEngine;

namespace Game.Tests.Rules;

/// <summary>Rule tests share the one engine of this process, so they run one at a time.</summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>Starts the game in this process as the player does, with its own data folder.</summary>
public static class InProcess
{
    public static string NewDataPath() => Directory.CreateTempSubdirectory("oden-rule-").FullName;

    /// <summary>A new start of the app on the data folder: everything unloaded, PlayerPrefs read anew.</summary>
    public static void Start(string scene, string dataPath, bool development = false)
    {
        // GameManager's popup statics outlive the engine's reset: they start as in a new process.
        GameManager.IsNewGuchiEvent = GameManager.IsNewGuestEvent = GameManager.IsNewFoodEvent = false;
        GameManager.IsLevelupEvent = GameManager.IsExitEvent = false;
        GameManager.GuchiDuration = GameManager.WaitingPopupCount = 0;
        Environment.SetEnvironmentVariable(Application.DataPathVariable, dataPath);
        Engine.Reset();
        Engine.Development = development;
        Scenes.Register();
        Engine.Start(scene);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>What the game prints while the action runs.</summary>
    public static string Output(Action action)
    {
        var output = Debug.Output;
        var log = new StringWriter();
        Debug.Output = log;
        try { action(); } finally { Debug.Output = output; }
        return log.ToString();
    }
}
