// Stand-in for the AppsFlyer SDK: each call prints itself.
public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        SdkLog.Call("AppsFlyer.setAppsFlyerKey", key);
    }

    public static void setAppID(string appleAppId)
    {
        SdkLog.Call("AppsFlyer.setAppID", appleAppId);
    }

    public static void init(string devKey)
    {
        SdkLog.Call("AppsFlyer.init", devKey);
    }
}
