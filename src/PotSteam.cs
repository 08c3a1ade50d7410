/*
 * Steam puff that appears at a random spot near the pot and rises 80 units while growing from 0.25
 * to full scale over 10 s. It fades in over 2.5 s, fades out over 7.5 s and destroys itself when
 * the fade-out ends.
 */
using UnityEngine;

/// <summary>
/// 湯気演出クラス
/// </summary>
public class PotSteam : MonoBehaviour
{
	/// <summary>
	/// 再生時間
	/// </summary>
	const float ANIME_TIME = 10f;

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start ()
	{
		// Integer Random.Range excludes the upper bound, so x falls in -135..134 and y in
		// -190..-156.
		int randAddX = Random.Range(-135, 135);
		int randAddY = Random.Range(-190, -155);
		this.transform.localPosition = new Vector3(randAddX, randAddY, 0);
        this.transform.localScale = new Vector3(0.25f, 0.25f, 1f);

		// A zero-length fade with true is followed by a 2.5 s fade with false. Popups in these
		// files use true for closing and false for opening.
		CanvasFader.Begin(this.gameObject, true, 0f, false, null);
		CanvasFader.Begin (this.gameObject, false, 2.5f, false, null);

		iTween.MoveFrom(base.gameObject, iTween.Hash(new object[]{ "y", base.gameObject.transform.localPosition.y - 80f, "time", ANIME_TIME, "delay", 0f, "isLocal", true }));
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[] { "x", 1f, "y", 1f, "time", ANIME_TIME}));

		// FadeOut starts when the 2.5 s fade-in ends, and its 7.5 s fade-out ends at ANIME_TIME.
		Invoke("FadeOut", 2.5f);
	}

	/// <summary>
	/// フェードアウト開始
	/// </summary>
	private void FadeOut()
	{
		CanvasFader.Begin (this.gameObject, true, 7.5f, false, CompleteHandler);
	}

	/// <summary>
	/// フェードアウト処理
	/// </summary>
	private void CompleteHandler()
	{
		Destroy(this.gameObject);
	}
}
