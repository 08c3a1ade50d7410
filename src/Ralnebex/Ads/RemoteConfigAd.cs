/*
 * Names the remote-config keys for interstitial and rewarded-ad timing, and SetDefaultValues pairs
 * each key with a default. FetchComplete logs how a fetch Task ended.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Ralnebex.Ads
{
	public class RemoteConfigDef
	{
		public const string AD_INTERSTITIAL_INTERVAL_COUNT_MIN = "AD_INTERSTITIAL_INTERVAL_COUNT_MIN";
		public const string AD_INTERSTITIAL_INTERVAL_COUNT_MAX = "AD_INTERSTITIAL_INTERVAL_COUNT_MAX";
		public const string AD_REWARD_FIRST_TIME_MIN = "AD_REWARD_FIRST_TIME_MIN";
		public const string AD_REWARD_FIRST_TIME_MAX = "AD_REWARD_FIRST_TIME_MAX";
		public const string AD_REWARD_SECOND_TIME_MIN = "AD_REWARD_SECOND_TIME_MIN";
		public const string AD_REWARD_SECOND_TIME_MAX = "AD_REWARD_SECOND_TIME_MAX";
		public const string AD_REWARD_DISMISS_TIME = "AD_REWARD_DISMISS_TIME";
	}

	public class RemoteConfigAd : MonoBehaviour
	{
		void Awake()
		{
		}

		void SetDefaultValues()
		{
			Dictionary<string, System.Object> defaults = new Dictionary<string, System.Object>();
			// The MIN and MAX keys form ranges. The interstitial pair spans 5 to 7 and the first
			// reward pair spans 30 to 90. The second reward pair is 300 to 300, so it is in effect
			// a single value.
			defaults.Add(RemoteConfigDef.AD_INTERSTITIAL_INTERVAL_COUNT_MIN, 5);
			defaults.Add(RemoteConfigDef.AD_INTERSTITIAL_INTERVAL_COUNT_MAX, 7);
			defaults.Add(RemoteConfigDef.AD_REWARD_FIRST_TIME_MIN, 30);
			defaults.Add(RemoteConfigDef.AD_REWARD_FIRST_TIME_MAX, 90);
			defaults.Add(RemoteConfigDef.AD_REWARD_SECOND_TIME_MIN, 300);
			defaults.Add(RemoteConfigDef.AD_REWARD_SECOND_TIME_MAX, 300);
			defaults.Add(RemoteConfigDef.AD_REWARD_DISMISS_TIME, 180);

			Debug.Log("RemoteConfig configured and ready!");
		}


		void FetchComplete(Task fetchTask)
		{
			// The order matters: a canceled or faulted Task also reports IsCompleted as true.
			// Checking IsCompleted first would log success for every outcome.
			if (fetchTask.IsCanceled) {
				Debug.Log ("Fetch canceled.");
			} else if (fetchTask.IsFaulted) {
				Debug.Log ("Fetch encountered an error.");
			} else if (fetchTask.IsCompleted) {
				Debug.Log ("Fetch completed successfully!");
			}
		}
	}
}
