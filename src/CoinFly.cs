/*
 * Moves one coin between two local positions over half a second, then plays the coin sound, passes
 * its stored amount to GameManager.UpdateMoneyText and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex;
using Ralnebex.SaveData;

public class CoinFly : MonoBehaviour
{
	int _money;

	public void StartAnima(Vector3 startPos, Vector3 endPos, int money)
	{
		gameObject.transform.localPosition = startPos;
		_money = money;
		// With no oncompletetarget, iTween calls OnAnimationEnd by name on this same object.
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", endPos.x,
			"y", endPos.y,
			"time", 0.5f,
			"isLocal", true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", "OnAnimationEnd"
			));
	}

	void OnAnimationEnd()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Coin);

		// 金額を画面に反映させる。
		GameManager.UpdateMoneyText(_money);
		Destroy(gameObject);
	}
}
