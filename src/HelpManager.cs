/*
 * Runs the save manager's first-launch setup when this help object is destroyed, unless save data
 * is already initialized.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex.SaveData;

/// <summary>
/// ヘルプ画面の破棄時に初回起動処理を行うクラスです。
/// </summary>
public class HelpManager : MonoBehaviour
{
	void OnDestroy()
	{
		SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;
		if (!saveManager.IsSaveInited)
		{
			saveManager.FirstLaunch();
		}
	}
}
