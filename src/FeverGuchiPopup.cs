/*
 * Shows the reward fever text and keeps GameManager.IsFever true while it lives. At 1.5 s the
 * canvas group turns invisible, and 0.75 s later the flag is cleared and the object destroys
 * itself.
 */
using Ralnebex.Json;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フィーバー表示クラス
/// </summary>
public class FeverGuchiPopup : MonoBehaviour
{
	const float INCENTIVE_GUCHI_END_TIME = 1.5f;

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start ()
	{
		Text feverText = this.gameObject.transform.Find("Text").GetComponent<Text>();
		feverText.text = SingletonMonoBehaviour<JsonManager>.Instance.System["REWARD_FEVER_TEXT"];
		GameManager.IsFever = true;

		// AddTo(this) ties both timers to this component, so they are disposed if the object is
		// destroyed before they fire.
		Observable.Timer(System.TimeSpan.FromSeconds(INCENTIVE_GUCHI_END_TIME)).Subscribe(
			_ => {
				this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
			}
		).AddTo(this);

		Observable.Timer(System.TimeSpan.FromSeconds(INCENTIVE_GUCHI_END_TIME + 0.75)).Subscribe(
			_ => {
				GameManager.IsFever = false;
				Destroy(this.gameObject);
			}
		).AddTo(this);
	}
}
