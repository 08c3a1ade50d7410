/*
 * Shows a house-ad dialog that lives in a scene named HouseAd. Both objects start hidden, and
 * Start decides whether to show the dialog or unload the scene. The first launch only records a
 * PlayerPrefs flag and unloads. Later launches unload when offline or when IsShowHouseAd returns
 * false, which it does here.
 */
using UnityEngine;
using System;
using Ralnebex.Json;

namespace Pririmex.Ads
{
	public class HouseAdPrefDef
	{
		public const string HOUSEAD_INIT = "HOUSEAD_INIT";
		public const string HOUSEAD_SHOW_TIME = "HOUSEAD_SHOW_";
		public const string HOUSEAD_SHOW_COUNT = "HOUSEAD_SHOW_COUNT";
	}

	public class HouseAdManager : MonoBehaviour {

		[SerializeField]
		private GameObject _dialog = null;

		[SerializeField]
		private GameObject _localBanner = null;

		void Awake()
		{
			_localBanner.SetActive(false);
			_dialog.SetActive(false);
		}

		void Start()
		{
			// A missing key reads as 0, so only the very first run takes this branch. It stores 1
			// so that later runs skip it.
			int init = PlayerPrefs.GetInt(HouseAdPrefDef.HOUSEAD_INIT, 0);
			if (init == 0) {
				PlayerPrefs.SetInt (HouseAdPrefDef.HOUSEAD_INIT, 1);
				// Saving at once writes the flag to disk, so it survives even if the app quits
				// abruptly.
				PlayerPrefs.Save ();
				CloseDialog ();
				return;
			}

			if (!IsNetwork () || !IsShowHouseAd()) {
				CloseDialog ();
				return;
			}

			_dialog.SetActive (true);
			string path = string.Empty;
			var ids = JsonManager.Instance.Ids;
		}

		void Update()
		{
			if (Ralnebex.Utility.IsDownBackKey ()) {
				OnClickClosed ();
			}
		}

		void OnDisable()
		{
		}

		void CloseDialog()
		{
			// Unloads the scene by name, taking this dialog with it when it belongs to that scene.
			UnityEngine.SceneManagement.SceneManager.UnloadScene("HouseAd");
		}

		bool IsNetwork()
		{
			// Any carrier or local network counts as reachable. This is only a reachability hint,
			// not a test of a live connection.
			return (Application.internetReachability != NetworkReachability.NotReachable);
		}

		bool IsShowHouseAd()
		{
			return false;
		}

		public void OnClickClosed ()
		{
			CloseDialog ();
		}

		public void OnClickBanner()
		{
			Application.OpenURL ("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
		}

		public void HandleAdLoaded(object sender, EventArgs args)
		{
			_dialog.SetActive (true);
		}
	}
}
