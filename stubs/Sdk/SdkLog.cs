// Part of the SDK stand-ins (TalkingDataGA, AppsFlyer, AppLovin, AndroidJavaObject): the printing
// they share, one Debug.Log line per call in call syntax, e.g. `AppsFlyer.setAppID("123")`.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class SdkLog
{
    public static void Call(string call, params object[] args)
    {
        Debug.Log(call + "(" + string.Join(", ", args.Select(Format)) + ")");
    }

    static string Format(object arg)
    {
        if (arg == null) return "null";
        if (arg is string s) return "\"" + s + "\"";
        return Convert.ToString(arg, CultureInfo.InvariantCulture);
    }
}
