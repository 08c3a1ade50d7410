/*
 * On start, gives the AppsFlyer SDK its key and the Android app ID from the JSON id table, then
 * initializes it.
 */
using UnityEngine;
using Ralnebex.Json;

public class AppsFlayerInit : MonoBehaviour
{
	void Start ()
	{
		string afDevKey = "YOUR_APPSFLYER_DEV_KEY";
		var ids = JsonManager.Instance.Ids;
		AppsFlyer.setAppsFlyerKey (afDevKey);
		AppsFlyer.setAppID (ids["APPS_FLYER_APP_ID_ANDROID"]);
		AppsFlyer.init (afDevKey);
	}
}
