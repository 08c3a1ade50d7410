/*
 * Level-up popup for a guest. Awake wires the close button and hides the object. Show stores the
 * guest, message and level, then retries every 0.2 s until GuchiDuration is above 1 and no other
 * popup event flag is set. It then claims IsLevelupEvent, fades in and fills the image, name and
 * text. Closing clears the flag, decrements WaitingPopupCount and fades out, and Remove destroys
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex;

/// <summary>
/// レベルアップ演出
/// </summary>
public class LevelUp : MonoBehaviour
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
	/// 新しいレベルの値
	/// </summary>
	private int _level;

	/// <summary>
	/// メッセージ
	/// </summary>
	private string _message;

	/// <summary>
	/// アウェイク処理
	/// </summary>
	void Awake ()
	{
		this._closeButtonObj.GetComponent<Button>().onClick.AddListener(this.OnTouchedClose);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// アップデート処理
	/// </summary>
	void Update ()
	{
		// OnTouchedClose disables the button, so this check keeps a back-key press from closing
		// the popup twice and decrementing the count twice.
		if (Utility.IsDownBackKey() && this._closeButtonObj.GetComponent<Button>().enabled)
		{
			this.OnTouchedClose();
		}
	}

	/// <summary>
	/// ポップアップ表示
	/// </summary>
	/// <param name="guestId">客ID</param>
	/// <param name="message">メッセージ</param>
	/// <param name="level">レベルの値</param>
	public void Show (int guestId, string message, int level)
	{
		this._guestId = guestId;
		this._message = message;
		this._level = level;
		this.Show ();
	}

	/// <summary>
	/// 実際の表示処理
	/// </summary>
	private void Show()
	{
		// Only one popup event may be active at a time. Setting IsLevelupEvent below makes other
		// waiting popups keep retrying.
		if(GameManager.GuchiDuration > 1f && !GameManager.IsNewGuchiEvent && !GameManager.IsNewGuestEvent && !GameManager.IsNewFoodEvent && !GameManager.IsLevelupEvent && !GameManager.IsExitEvent)
		{
			GameManager.IsLevelupEvent = true;
			base.gameObject.SetActive (true);
			CanvasFader.Begin (base.gameObject, false, 0.5f);
			this._popupTitleObj.GetComponent<Popup> ().StartAnim ();
			var texture = Utility.GetCharaTexture(this._guestId, this._level);
			var newLevelGuestImage = this._guestObj.GetComponent<Image> ();
			// The image rect is sized to the texture's pixel size before the sprite is assigned.
			newLevelGuestImage.GetComponent<RectTransform> ().sizeDelta = new Vector2 (texture.width, texture.height);
			newLevelGuestImage.sprite = Utility.GetCharaSprite(this._guestId, this._level);
			this._nameObj.GetComponent<Text> ().text = SingletonMonoBehaviour<Ralnebex.Json.JsonManager>.Instance.Characters [this._guestId].name;
			this._detailObj.GetComponent<Text> ().text = this._message;
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.GuestLevelUp);
		}
		else
		{
			// Invoke calls Show by name, which resolves to the parameterless overload and reuses
			// the stored fields.
			Invoke("Show", 0.2f);
		}
	}

	/// <summary>
	/// 閉じるボタンが押されたときの処理
	/// </summary>
	private void OnTouchedClose()
	{
		this._closeButtonObj.GetComponent<Button> ().enabled = false;
		GameManager.IsLevelupEvent = false;
		// Remove runs as the fade-out completion callback, so the object is destroyed only after
		// the 0.5 s fade.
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
