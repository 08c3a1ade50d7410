/*
 * A confirmation popup. SetBackKeyMenu sets the prompt and attaches the caller's action to Yes. No
 * plays the back sound and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackKeyMenu : MonoBehaviour
{
	[SerializeField]
	private Text _text = null;

	[SerializeField]
	private Button _yes = null;

	[SerializeField]
	private Button _no= null;

	void Start()
	{
		Debug.Log ("Destroy");
		_yes.onClick.AddListener (OnClickYes);
		_no.onClick.AddListener (OnClickNo);
	}

	void OnClickYes()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE.Select);
	}

	void OnClickNo()
	{
		SoundManager.Instance.PlaySE (SoundManager.SE.Back);
		Destroy (gameObject);
	}

	/// <summary>
	/// Each call adds one more listener, so calling it twice runs the action twice. The action runs
	/// alongside the select sound from OnClickYes.
	/// </summary>
	public void SetBackKeyMenu(string text, UnityAction action)
	{
		_text.text = text;
		_yes.onClick.AddListener (action);
	}
}
