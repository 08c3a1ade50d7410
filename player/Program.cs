// The player: the engine's host part. It registers the scene builders, starts the first scene, runs
// frames and reads typed commands, one a line, from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Engine.Development = args.Contains("--development");
        var scene = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Splash";
        Scenes.Register();
        Engine.Start(scene);
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Run(line);
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Runs one command; the ones that act run a frame after, so that what they cause shows.</summary>
    public static void Run(string line)
    {
        var parts = line.Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait":
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return;
            case "tap":
                var target = Find(arg);
                if (target == null) { Console.WriteLine("no active object at " + arg); return; }
                PointerInput.Tap(target);
                break;
            case "choose":
                var space = arg.LastIndexOf(' ');
                var dropdown = Find(arg.Substring(0, space));
                if (dropdown == null) { Console.WriteLine("no active object at " + arg); return; }
                PointerInput.Choose(dropdown, int.Parse(arg.Substring(space + 1)));
                break;
            case "back":
                Input.QueueKey(KeyCode.Escape);
                break;
            case "show":
                Show(arg);
                return;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "quit":
                Engine.Quit();
                return;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                return;
        }
        Engine.Frame();
    }

    /// <summary>Runs frames for that many seconds of game time.</summary>
    public static void Wait(float seconds)
    {
        var end = Time.time + seconds;
        for (int frames = 0; Time.time < end - 1e-4f && !Engine.HasQuit && frames < 1000000; frames++) Engine.Frame();
    }

    /// <summary>The active object at PATH: names from a root of any loaded scene, split by '/'; a
    /// segment may be a child's index.</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        foreach (var root in Engine.Roots().Where(r => r.name == names[0]))
        {
            var t = root.transform;
            foreach (var name in names.Skip(1))
            {
                if (t == null) break;
                t = int.TryParse(name, out var index)
                    ? (index < t.childCount ? t.GetChild(index) : null)
                    : t.Cast<Transform>().FirstOrDefault(c => c.gameObject.name == name && c.gameObject.activeSelf);
            }
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    static void Show(string path)
    {
        if (path.Length > 0)
        {
            var go = Find(path);
            if (go == null) Console.WriteLine("no active object at " + path);
            else Print(go.transform, 0);
            return;
        }
        foreach (var root in Engine.Roots().Where(r => r.activeSelf)) Print(root.transform, 0);
    }

    static void Print(Transform t, int depth)
    {
        var go = t.gameObject;
        var line = new string(' ', depth * 2) + go.name;
        var text = go.GetComponent<Text>();
        if (text != null) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) line += " [" + image.sprite.name + "]";
        var group = go.GetComponent<CanvasGroup>();
        if (group != null && group.alpha < 1) line += " alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture);
        var button = go.GetComponent<Button>();
        if (button != null && !button.interactable) line += " (not interactable)";
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) line += toggle.isOn ? " (on)" : " (off)";
        var slider = go.GetComponent<Slider>();
        if (slider != null) line += " value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
        Console.WriteLine(line);
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Print(child, depth + 1);
    }
}
