/*
 * New guest popup, shown the same way as NewFood. Show stores the id, name and description, then
 * retries every 0.2 s until no popup event flag is set. It then claims IsNewGuestEvent and shows
 * the guest at PopLevel.LV1 with its name and text. Closing clears the flag, decrements
 * WaitingPopupCount, fades out and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex;
using Ralnebex.Json.Entity;

/// <summary>
/// 新規客読み込みクラス
/// </summary>
public class NewGuest : MonoBehaviour
{
	/// <summary>
	/// ポップアップ背景オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _popupTitleObj;

	/// <summary>
	/// 客アイコンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _guestObj;

	/// <summary>
	/// 名前オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _nameObj;

	/// <summary>
	/// 説明部分オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _detailObj;

	/// <summary>
	/// 閉じるボタンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _closeButtonObj;

	/// <summary>
	/// 客ID
	/// </summary>
	private int _guestId;

	/// <summary>
	/// 客の名前
	/// </summary>
	private string _title;

	/// <summary>
	/// 客の説明
	/// </summary>
	private string _detail;

	/// <summary>
	/// アウェイク処理
	/// </summary>
	void Awake ()
	{
		this._closeButtonObj.GetComponent< Button > ().onClick.AddListener (this.OnTouchedClose);
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// アップデート処理
	/// </summary>
	void Update ()
	{
		// The check that the button is enabled stops a second close during the fade-out, which
		// would decrement WaitingPopupCount again.
		if (Utility.IsDownBackKey() && this._closeButtonObj.GetComponent<Button>().enabled)
		{
			this.OnTouchedClose();
		}
	}

	/// <summary>
	/// ポップアップを表示する
	/// </summary>
	/// <param name="guestId">客ID</param>
	/// <param name="title">客の名前</param>
	/// <param name="detail">客の説明</param>
	public void Show (int guestId, string title, string detail)
	{
		this._guestId = guestId;
		this._title = title;
		this._detail = detail;
		this.Show ();
	}

	/// <summary>
	/// ポップアップ表示処理
	/// </summary>
	private void Show()
	{
		// Unlike LevelUp and NewGuchi, there is no GuchiDuration condition here; only the other
		// popup event flags block it.
		if(!GameManager.IsNewGuchiEvent && !GameManager.IsNewGuestEvent && !GameManager.IsNewFoodEvent && !GameManager.IsLevelupEvent && !GameManager.IsExitEvent)
		{
			GameManager.IsNewGuestEvent = true;
			base.gameObject.SetActive (true);
			CanvasFader.Begin (base.gameObject, false, 0.5f);
			this._popupTitleObj.GetComponent<Popup> ().StartAnim ();
			// 表情変化アニメーション
			Image guestImage = this._guestObj.GetComponent<Image> ();
			guestImage.sprite = Utility.GetGuestTilt(this._guestId, PopLevel.LV1);
			// SetNativeSize resizes the image to the chosen sprite, so differently sized guest art
			// displays at its own size.
			guestImage.SetNativeSize ();
			this._nameObj.GetComponent<Text> ().text = this._title;
			this._detailObj.GetComponent<Text> ().text = this._detail;
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.NewGuest);
		}
		else
		{
			// Invoke calls the parameterless Show by name, reusing the fields stored by the public
			// overload.
			Invoke("Show", 0.2f);
		}
	}

	/// <summary>
	/// 閉じるボタンが押された時の処理
	/// </summary>
	private void OnTouchedClose()
	{
		this._closeButtonObj.GetComponent<Button> ().enabled = false;
		GameManager.IsNewGuestEvent = false;
		// Remove runs when the 0.5 s fade ends, so the object is destroyed only after it is fully
		// faded.
		CanvasFader.Begin (base.gameObject, true, 0.5f, false, Remove);
		GameManager.WaitingPopupCount--;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);
	}
	/// <summary>
	/// ポップアップオブジェクトを削除する
	/// </summary>
	private void Remove()
	{
		this.gameObject.SetActive (false);
		Destroy (base.gameObject);
	}
}
