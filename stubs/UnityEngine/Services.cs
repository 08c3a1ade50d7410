// Stand-in for UnityEngine's Time, Input, Debug, Application, Screen and Random. Time runs in fixed
// steps of 1/targetFrameRate (1/60 while unset) times timeScale; the back key is queued by the host;
// Debug prints to the host's output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        internal static void BeginFrame()
        {
            deltaTime = (Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f) * _timeScale;
        }

        internal static void EndFrame() { time += deltaTime; }

        internal static void Reset() { time = 0; deltaTime = 0; _timeScale = 1f; Application.targetFrameRate = -1; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The host's key press: GetKeyDown is true in the next frame.</summary>
        public static void QueueKey(KeyCode key) { queued.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host sets it.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        public static bool isDebugBuild { get { return Engine.Development; } }

        public static void Log(object message) { Output.WriteLine(message); }

        public static void LogError(object message) { Output.WriteLine("ERROR: " + message); }

        public static void LogException(Exception exception) { Output.WriteLine("EXCEPTION: " + exception); }
    }

    public enum NetworkReachability { NotReachable }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        /// <summary>The environment variable that sets persistentDataPath's folder.</summary>
        public const string DataPathVariable = "GAME_DATA_PATH";

        public static int targetFrameRate { get; set; } = -1;

        public static string version { get { return "1.0"; } }

        public static string productName { get { return "Oden"; } }

        /// <summary>The player stands in for an Android device (it has the back key).</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(DataPathVariable);
                path = string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "data") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                var path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }

        public static int height { get { return 1280; } }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min to max - 1 (max when min == max).</summary>
        public static int Range(int min, int max) { return min >= max ? min : random.Next(min, max); }
    }
}
