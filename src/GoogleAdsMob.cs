using UnityEngine;

public class GoogleAdsMob : SingletonMonoBehaviour<GoogleAdsMob>
{
	private int _interstitialCounter;
	public bool IsRewarded = false;
	public bool IsRewardFinished = false;

	public void Start ()
	{
		#if UNITY_ANDROID
		string appId = "YOUR_ADMOB_APP_ID_ANDROID";
		#elif UNITY_IPHONE
		string appId = "YOUR_ADMOB_APP_ID_IOS";
		#else
		string appId = "unexpected_platform";
		#endif
		AppLovin.InitializeSdk ();
		RequestBanner ();
		RequestInterstitial ();
		RequestRewardedVideo ();
	}

	private void RequestBanner ()
	{
		#if UNITY_EDITOR
		string adUnitId = "unused";
		#elif UNITY_ANDROID
		string adUnitId = Ralnebex.Json.JsonManager.Instance.Ids["AD_ADMOB_BANNER_ID_ANDROID"];
		#elif UNITY_IPHONE
		string adUnitId = Ralnebex.Json.JsonManager.Instance.Ids["AD_ADMOB_BANNER_ID_I_OS"];
		#else
		string adUnitId = "unexpected_platform";
		#endif

	}

	public void ShowBanner ()
	{
		Debug.Log ("Show Banner");
	}

	public void HideBanner ()
	{
		Debug.Log ("Hide Banner");
	}

	private void RequestInterstitial ()
	{
		Debug.Log ("Request interstitial");
		#if UNITY_EDITOR
		string adUnitId = "unused";
		#elif UNITY_ANDROID
		string adUnitId = Ralnebex.Json.JsonManager.Instance.Ids["AD_ADMOB_INTERSTITIAL_ID_ANDROID"];
		#elif UNITY_IPHONE
		string adUnitId = Ralnebex.Json.JsonManager.Instance.Ids["AD_ADMOB_INTERSTITIAL_ID_I_OS"];
		#else
		string adUnitId = "unexpected_platform";
		#endif
		ResetInterstitialCounter ();
	}

	public void ShowInterstitial ()
	{
		Debug.Log ("Show interstitial : " + _interstitialCounter);
	}

	private void ResetInterstitialCounter ()
	{
	}

	public void RequestRewardedVideo ()
	{
		#if UNITY_EDITOR
		string adUnitId = "unused";
		#elif UNITY_ANDROID
		string adUnitId = Ralnebex.Json.JsonManager.Instance.Ids["AD_ADMOB_VIDEO_ID_ANDROID"];
		#elif UNITY_IPHONE
		string adUnitId = Ralnebex.Json.JsonManager.Instance.Ids["AD_ADMOB_VIDEO_ID_I_OS"];
		#else
		string adUnitId = "unexpected_platform";
		#endif

	}

	public void ShowRewardedVideo ()
	{
		Debug.Log ("Show rewarded video");
	}

	public void HandleRewardBasedVideoClosed (object sender, System.EventArgs args)
	{
		Debug.Log ("HandleRewardBasedVideoClosed");
		RequestRewardedVideo ();
		IsRewardFinished = true;
	}

	public bool IsRewardVideoLoaded ()
	{
		return true;
	}
}
