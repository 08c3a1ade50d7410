// Stand-in for the publisher's TalkingDataGA SDK bridge (splash ad, tap, quit, reward video): each
// call prints itself. The reward video is taken as watched at once: its end is reported to the
// "CYReceiver" object by SendMessage("ShowReward"), as the device SDK does.
using UnityEngine;

public static class TalkingDataGA
{
    public static void DoCallAD(string str)
    {
        SdkLog.Call("TalkingDataGA.DoCallAD", str);
    }

    public static void DoCallTap()
    {
        SdkLog.Call("TalkingDataGA.DoCallTap");
    }

    public static void DoSDKCallQuit()
    {
        SdkLog.Call("TalkingDataGA.DoSDKCallQuit");
    }

    public static void DoCallAD_Jili()
    {
        SdkLog.Call("TalkingDataGA.DoCallAD_Jili");
        var receiver = GameObject.Find("CYReceiver");
        if (receiver != null) receiver.SendMessage("ShowReward");
    }
}
