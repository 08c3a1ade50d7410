/*
 * Names three remote-config keys for house-ad display. SetDefaultValues pairs each key with a
 * default value in a local dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Pririmex.Ads
{
	public class RemoteConfigDef
	{
		public const string AD_HOUSE_SHOW_RATE = "AD_HOUSE_SHOW_RATE";
		public const string AD_HOUSE_SHOW_TIME_MINUTE = "AD_HOUSE_SHOW_TIME_MINUTE";
		public const string AD_HOUSE_SHOW_TIME_COUNT = "AD_HOUSE_SHOW_TIME_COUNT";
	}

	public class RemoteConfigManager : MonoBehaviour
	{

		void SetDefaultValues()
		{
			Dictionary<string, System.Object> defaults = new Dictionary<string, System.Object>();
			// Defaults are show rate 50, time-minute 100 and time-count 200. They are boxed ints
			// because the dictionary holds System.Object.
			defaults.Add(RemoteConfigDef.AD_HOUSE_SHOW_RATE, 50);
			defaults.Add(RemoteConfigDef.AD_HOUSE_SHOW_TIME_MINUTE, 100);
			defaults.Add(RemoteConfigDef.AD_HOUSE_SHOW_TIME_COUNT, 200);

			Debug.Log("RemoteConfig configured and ready!");
		}


		void FetchComplete(Task fetchTask)
		{
		}
	}
}
