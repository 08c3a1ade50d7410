/*
 * New food popup. It follows the same pattern as the other popups: Awake hides it and wires the
 * close button, and Show stores the food id, name and detail, then retries every 0.2 s while any
 * popup event flag is set. Unlike LevelUp and NewGuchi, it does not wait for GuchiDuration. Once
 * shown, it holds IsNewFoodEvent until closed, and closing fades out, decrements WaitingPopupCount
 * and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex;

/// <summary>
/// 新具材読み込みクラス
/// </summary>
public class NewFood : MonoBehaviour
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
	/// 具材ID
	/// </summary>
	private int _foodId;

	/// <summary>
	/// 名前文字列
	/// </summary>
	private string _title;

	/// <summary>
	/// 食べ物説明
	/// </summary>
	private string _detail;

	// アウェイク処理
	void Awake ()
	{
		this._closeButtonObj.GetComponent< Button > ().onClick.AddListener (this.OnTouchedClose);
		base.gameObject.SetActive (false);
	}

	// アップデート処理
	void Update ()
	{
		// The button is disabled on the first close, so a back-key press cannot close the popup
		// again during the fade.
		if (Utility.IsDownBackKey() && this._closeButtonObj.GetComponent<Button>().enabled)
		{
			this.OnTouchedClose();
		}
	}

	/// <summary>
	/// ポップアップを表示する
	/// </summary>
	/// <param name="foodId">具材ID</param>
	/// <param name="title">食べ物名称</param>
	/// <param name="detail">食べ物についての説明文</param>
	public void Show (int foodId, string title, string detail)
	{
		this._foodId = foodId;
		this._title = title;
		this._detail = detail;
		this.Show ();
	}

	/// <summary>
	/// ポップアップ表示処理
	/// </summary>
	private void Show()
	{
		// The popup waits while any other popup event is active. Setting IsNewFoodEvent here makes
		// the others wait in turn.
		if(!GameManager.IsNewGuchiEvent && !GameManager.IsNewGuestEvent && !GameManager.IsNewFoodEvent && !GameManager.IsLevelupEvent && !GameManager.IsExitEvent)
		{
			GameManager.IsNewFoodEvent = true;
			base.gameObject.SetActive (true);
			CanvasFader.Begin (base.gameObject, false, 0.5f);
			this._popupTitleObj.GetComponent<Popup> ().StartAnim ();
			Sprite foodSprite = Utility.GetOdenSprite(this._foodId);
			// The image is sized to the sprite's textureRect, not to the full texture, so only the
			// food's region of the texture sets the displayed size.
			float width = foodSprite.textureRect.width;
			float height = foodSprite.textureRect.height;

			this._guestObj.GetComponent<Image> ().GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
			this._guestObj.GetComponent<Image> ().sprite = foodSprite;
			this._nameObj.GetComponent<Text> ().text = this._title;
			this._detailObj.GetComponent<Text> ().text = this._detail;
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.NewFood);
		}
		else
		{
			// Invoke calls the parameterless Show by name every 0.2 s until the flags clear.
			Invoke("Show", 0.2f);
		}
	}

	/// <summary>
	/// 閉じるボタンが押された時の処理
	/// </summary>
	private void OnTouchedClose()
	{
		this._closeButtonObj.GetComponent<Button> ().enabled = false;
		GameManager.IsNewFoodEvent = false;
		// Remove is passed as the fade completion callback, so destruction waits for the 0.5 s
		// fade.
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
		Destroy (gameObject);
	}
}
