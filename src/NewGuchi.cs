using UnityEngine;
using UnityEngine.UI;
using Ralnebex;
using Ralnebex.Json.Entity;

/// <summary>
/// 新グチ読み込みクラス
/// </summary>
public class NewGuchi : MonoBehaviour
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
	/// タイトルの背景オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _titleFrameObj;

	/// <summary>
	/// タイトルオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _titleObj;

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
	/// 新しいグチの見出し
	/// </summary>
	private string _title;

	/// <summary>
	/// 新しいグチの本文
	/// </summary>
	private string _detail;

	/// <summary>
	/// グチタイプ1
	/// </summary>
	private int _type1;

	/// <summary>
	/// グチタイプ2
	/// </summary>
	private int _type2;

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
		if (Utility.IsDownBackKey() && this._closeButtonObj.GetComponent<Button>().enabled)
		{
			this.OnTouchedClose();
		}
	}

	/// <summary>
	/// ポップアップを表示する
	/// </summary>
	/// <param name="guestId">客ID</param>
	/// <param name="title">新しいグチの見出し</param>
	/// <param name="detail">新しいグチの本文</param>
	/// <param name="type1">グチタイプ1</param>
	/// <param name="type2">グチタイプ2</param>
	public void Show (int guestId, string title, string detail, int type1, int type2 = 0)
	{
		this._guestId = guestId;
		this._title = title;
		this._detail = detail;
		this._type1 = type1;
		this._type2 = type2;
		this.Show ();
	}

	/// <summary>
	/// ポップアップ表示処理
	/// </summary>
	private void Show()
	{
		// Also waits for GuchiDuration above 1, like LevelUp, besides every other popup and exit
		// event.
		if(GameManager.GuchiDuration > 1f && !GameManager.IsNewGuchiEvent && !GameManager.IsNewGuestEvent && !GameManager.IsNewFoodEvent && !GameManager.IsLevelupEvent && !GameManager.IsExitEvent)
		{
			GameManager.IsNewGuchiEvent = true;
			base.gameObject.SetActive (true);
			CanvasFader.Begin (base.gameObject, false, 0.5f);
			this._popupTitleObj.GetComponent<Popup> ().StartAnim ();
			// The title frame follows type1; the guest face follows type2, cast to PopLevel, which
			// defaults to 0 when the caller passes no second type.
			this._titleFrameObj.GetComponent<Image> ().sprite = Utility.GetTitleFrame (this._type1);
			// 表情変化アニメーション
			Image guestImage = this._guestObj.GetComponent<Image> ();
			guestImage.sprite = Utility.GetGuestTilt(this._guestId, (PopLevel)this._type2);
			// SetNativeSize resizes the image to the chosen sprite, since sprites can differ in
			// size.
			guestImage.SetNativeSize ();
			this._titleObj.GetComponent<Text> ().text = this._title;
			this._detailObj.GetComponent<Text> ().text = this._detail;
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.NewGuchi);
		}
		else
		{
			// Retries every 0.2 seconds until the guard passes; the stored values are shown
			// unchanged.
			Invoke("Show", 0.2f);
		}
	}

	/// <summary>
	/// 閉じるボタンが押された時の処理
	/// </summary>
	private void OnTouchedClose()
	{
		// Button disabled first so neither the button nor the back key can close twice.
		this._closeButtonObj.GetComponent<Button> ().enabled = false;
		GameManager.IsNewGuchiEvent = false;
		CanvasFader.Begin (base.gameObject, true, 0.5f, false, Remove);
		// Each close lowers the shared pending count once.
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
