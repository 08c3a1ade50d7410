/*
 * Opening animation for popup frames. It squeezes the width to 0.4, cancels running tweens, and
 * widens to 1.1 over 0.7 s. After a 1.3 s delay it rises 210 units into place.
 */
using UnityEngine;

/// <summary>
/// ポップアップ
/// </summary>
public class Popup : MonoBehaviour
{

	/// <summary>
	/// ポップアップのアニメーションを開始する
	/// </summary>
	public void StartAnim()
	{
		base.gameObject.transform.localScale = new Vector2(0.4f, 1f);
		iTween.Stop(base.gameObject, true);
		iTween.MoveFrom(base.gameObject, iTween.Hash(new object[]{ "y", base.gameObject.transform.localPosition.y - 210f, "time", 0.7f, "delay", 1.3f, "isLocal", true}));
		iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]{ "x", 1.1f, "y", 1f, "time", 0.7f, "oncomplete", "Scale", "oncompletetarget", base.gameObject}));
	}
}
