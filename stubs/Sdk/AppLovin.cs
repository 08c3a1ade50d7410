// Stand-in for the AppLovin SDK: the call prints itself.
public static class AppLovin
{
    public static void InitializeSdk()
    {
        SdkLog.Call("AppLovin.InitializeSdk");
    }
}
