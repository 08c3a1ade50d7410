/*
 * Spawns a CoinFly under this object and sends it from the left edge of one UI element toward the
 * upper left of another, carrying the current money total.
 */
using UnityEngine;
using Ralnebex;
using Ralnebex.SaveData;

public class CoinFlyManager : MonoBehaviour
{
	[SerializeField]
	GameObject _coinPrefab;

	[SerializeField]
	GameObject _moveFromObj;

	[SerializeField]
	GameObject _moveToObj;

	public void StartAnima()
	{
		var fromPos = _moveFromObj.transform.localPosition;
		var fromRect = _moveFromObj.GetComponent<RectTransform>();
		// The start point is shifted left by half the source element's width.
		var startPos = new Vector3(fromPos.x - fromRect.sizeDelta.x / 2, fromPos.y);

		var toPos = _moveToObj.transform.localPosition;
		var toRect = _moveToObj.GetComponent<RectTransform>();
		// For example, a 200 by 80 target at (300, 500) gives an end point of (300 - 80, 500 + 20)
		// = (220, 520).
		var endPos = new Vector3(toPos.x - toRect.sizeDelta.x * 0.4f, toPos.y + toRect.sizeDelta.y / 4);

		// The total is read when the coin spawns, and is shown only when the coin lands.
		var money = SingletonMonoBehaviour<SaveManager>.Instance.Money;
		var coin = Instantiate(_coinPrefab, gameObject.transform);
		var flyScript = coin.GetComponent<CoinFly>();
		flyScript.StartAnima(startPos, endPos, money);
	}
}
