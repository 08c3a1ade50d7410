// Stand-in for iTween (the tweening library): a component added to the tweened GameObject per
// tween, as the real one is. Hash, MoveTo, MoveFrom, ScaleTo, ValueTo (floats) and Stop, with the
// keys in any case, numbers as int, float or double, eased over Time.deltaTime after the delay;
// onupdate and oncomplete are sent by SendMessage to their targets (default: the tweened object).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// iTween has many more ease types, such as easeInQuad; a name like that given as a string
    /// makes Enum.Parse in Launch throw here instead of tweening.
    /// </summary>
    public enum EaseType
    {
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInOutQuart,
        easeInSine,
        easeInOutSine,
        easeOutExpo,
        linear
    }

    [NonSerialized] Hashtable args;
    [NonSerialized] string type;
    [NonSerialized] float time, delay, waited, runningTime, percentage;
    [NonSerialized] bool isLocal, isRunning, disposed;
    [NonSerialized] EaseType easeType;
    [NonSerialized] Vector3 fromVector, toVector;
    [NonSerialized] float fromValue, toValue;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, CleanArgs(args), "move");
    }

    /// <summary>Jumps to the given coordinates at once and tweens back to where it was.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        bool local = args.Contains("islocal") && (bool)args["islocal"];
        Vector3 original = local ? target.transform.localPosition : target.transform.position;
        Vector3 from = Override(original, args);
        if (local) target.transform.localPosition = from;
        else target.transform.position = from;
        // iTween's MoveFrom also takes its start from a "position" argument; this stub overwrites
        // that key with the original place, so only x, y and z choose where the object jumps to.
        args["position"] = original;
        Launch(target, args, "move");
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, CleanArgs(args), "scale");
    }

    /// <summary>Tweens a float from "from" to "to", sending each value with "onupdate".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args, "value");
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (!includechildren) return;
        foreach (Transform child in target.transform) Stop(child.gameObject, true);
    }

    // Keys in lower case, int and double values as float (as iTween's CleanArgs).
    static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            var value = item.Value;
            if (value is int || value is double) value = Convert.ToSingle(value);
            clean[item.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    static Vector3 Override(Vector3 v, Hashtable args)
    {
        if (args.Contains("x")) v.x = (float)args["x"];
        if (args.Contains("y")) v.y = (float)args["y"];
        if (args.Contains("z")) v.z = (float)args["z"];
        return v;
    }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.type = type;
        // iTween can size a tween by "speed" and repeat it by "looptype"; neither key is read
        // here, so a tween without "time" always lasts one second and runs once.
        tween.time = args.Contains("time") ? (float)args["time"] : 1f;
        tween.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
        var ease = args["easetype"];
        tween.easeType = ease is string name ? (EaseType)Enum.Parse(typeof(EaseType), name, true)
            : ease is EaseType e ? e : EaseType.easeOutExpo;
    }

    void Update()
    {
        if (disposed) return;
        if (!isRunning)
        {
            if (waited < delay)
            {
                waited += Time.deltaTime;
                return;
            }
            TweenStart();
        }
        if (percentage < 1f)
        {
            Apply();
            CallBack("onupdate");
            runningTime += Time.deltaTime;
            percentage = runningTime / time;
        }
        else TweenComplete();
    }

    void TweenStart()
    {
        // A new move or scale replaces one of the same kind still running on the object.
        if (type != "value")
            foreach (var other in GetComponents<iTween>())
                if (other != this && other.isRunning && !other.disposed && other.type == type) other.Dispose();
        switch (type)
        {
            case "move":
                fromVector = isLocal ? transform.localPosition : transform.position;
                // iTween also accepts a Transform as "position"; here the Vector3 cast throws for
                // one.
                toVector = args.Contains("position") ? (Vector3)args["position"] : Override(fromVector, args);
                break;
            case "scale":
                fromVector = transform.localScale;
                toVector = Override(fromVector, args);
                break;
            case "value":
                fromValue = (float)args["from"];
                toValue = (float)args["to"];
                break;
        }
        isRunning = true;
        percentage = time > 0 ? 0f : 1f;
    }

    void TweenComplete()
    {
        isRunning = false;
        percentage = 1f;
        Apply();
        if (type == "value") CallBack("onupdate");
        Dispose();
        CallBack("oncomplete");
    }

    void Apply()
    {
        bool end = percentage >= 1f;
        var v = end ? toVector : new Vector3(Ease(fromVector.x, toVector.x), Ease(fromVector.y, toVector.y), Ease(fromVector.z, toVector.z));
        switch (type)
        {
            case "move":
                if (isLocal) transform.localPosition = v;
                else transform.position = v;
                break;
            case "scale":
                transform.localScale = v;
                break;
            case "value":
                args["onupdateparams"] = end ? toValue : Ease(fromValue, toValue);
                break;
        }
    }

    void CallBack(string callbackType)
    {
        if (!args.Contains(callbackType)) return;
        var target = args[callbackType + "target"] as GameObject ?? gameObject;
        target.SendMessage((string)args[callbackType], args[callbackType + "params"]);
    }

    void Dispose()
    {
        disposed = true;
        isRunning = false;
        Destroy(this);
    }

    // iTween's easing equations, at the current percentage.
    float Ease(float start, float end)
    {
        float value = percentage;
        end -= start;
        switch (easeType)
        {
            case EaseType.easeInCubic:
                return end * value * value * value + start;
            case EaseType.easeOutCubic:
                value--;
                return end * (value * value * value + 1) + start;
            case EaseType.easeInOutCubic:
                value /= .5f;
                if (value < 1) return end / 2 * value * value * value + start;
                value -= 2;
                return end / 2 * (value * value * value + 2) + start;
            case EaseType.easeInOutQuart:
                value /= .5f;
                if (value < 1) return end / 2 * value * value * value * value + start;
                value -= 2;
                return -end / 2 * (value * value * value * value - 2) + start;
            case EaseType.easeInSine:
                return -end * (float)Math.Cos(value * (Math.PI / 2)) + end + start;
            case EaseType.easeInOutSine:
                return -end / 2 * ((float)Math.Cos(Math.PI * value) - 1) + start;
            case EaseType.easeOutExpo:
                return end * (-(float)Math.Pow(2, -10 * value) + 1) + start;
            default:
                return end * value + start;
        }
    }
}
