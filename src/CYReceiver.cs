/*
 * Keeps game-wide state in static fields and offers small public methods that set those flags,
 * show a random reward popup or quit the application. This class only ever sets the static flags
 * to true and never clears them. The readonly strings give each payment channel its code, and
 * PayStruct carries the fields of one purchase record.
 */
using System.Collections.Generic;
using UnityEngine;

public class CYReceiver : MonoBehaviour
{
	public static long G_StartTime;
	public static long G_MechineStartTime;
	public static long G_NowTime;
	public static long G_NowStartTime;
	public static bool RealTimeDetla;
	public static bool RealTimeError;
	public static bool IsKickOutByServer;
	private bool isStartGetGameOptions;
	public static bool b_GiveReward_ClickButton;
	public GameObject _feverMoneyPopupPrefab;
	public GameObject _feverGuchiPopupPrefab;
	public Transform m_rewardPos;
	public static bool b_UseSDK_Exit;
	public static bool b_UseTAPTAP_URL;
	public readonly string AliPay = "10";
	public readonly string vChatPay = "11";
	public readonly string GooglePay = "12";
	public readonly string ApplePay = "13";
	private string uploadAccesskeyId = string.Empty;
	private Dictionary<string, PayStruct> M_PayDataDIC = new Dictionary<string, PayStruct>();

	public static string RealTimeErrorMsg = string.Empty;
	public static string ADchannelStr = string.Empty;

	void Start ()
	{
	}

	public void SetBool_directGiveReward ()
	{
		// Static, so the flag is shared by every instance and stays true until other code resets
		// it.
		b_GiveReward_ClickButton = true;
	}

	void CY_IfUseSDKLogin (string use)
	{
	}

	void SetGameShowVersion (string verint)
	{
	}

	public void CY_UserMovieAD (string str)
	{
	}

	public void SetBool_Exit ()
	{
		b_UseSDK_Exit = true;
	}

	public void SetBool_TAPTAP_URL ()
	{
		b_UseTAPTAP_URL = true;
	}

	public void ShowReward ()
	{
		// Random.Range with int arguments excludes the upper bound, so this yields 0 or 1 with
		// equal chance.
		switch (Random.Range (0, 2)) {
		case 0:
			// Instantiate with a parent places the popup under m_rewardPos. Both prefabs and the
			// transform need to be assigned in the inspector for either branch to work.
			Instantiate (_feverMoneyPopupPrefab, m_rewardPos);
			break;
		case 1:
			Instantiate (_feverGuchiPopupPrefab, m_rewardPos);
			break;
		}
	}

	public void CY_Quit ()
	{
		Application.Quit ();
	}

	public void openSound ()
	{
	}

	public void stopSound ()
	{
	}

	public class PayStruct
	{
		public int status;
		public int appflag;
		public string orderID = string.Empty;
		public string roleID = string.Empty;
		public string productID = string.Empty;
		public string serverID = string.Empty;
		public string channelId = string.Empty;
		public string gPackageName = string.Empty;
		public string gPurchaseToken = string.Empty;
		public string gSignature = string.Empty;
		public string appReceipt = string.Empty;
	}
}
