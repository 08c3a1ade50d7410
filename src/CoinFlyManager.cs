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
		var fr = _moveFromObj.transform.localPosition;
		var pfr = _moveFromObj.GetComponent<RectTransform>();
		// Starts from the left edge of the source object, assuming a centred pivot.
		var iPosFrom = new Vector3(fr.x - pfr.sizeDelta.x / 2, fr.y);

		var to = _moveToObj.transform.localPosition;
		var pto = _moveToObj.GetComponent<RectTransform>();
		// Aims at 40% of the width left of the target's centre and a quarter of its height up.
		var iPosTo = new Vector3(to.x - pto.sizeDelta.x * 0.4f, to.y + pto.sizeDelta.y / 4);

		// Shows the saved total, not a delta, so the coin that lands last sets the text.
		var money = SingletonMonoBehaviour<SaveManager>.Instance.Money;
		var coin = Instantiate(_coinPrefab, gameObject.transform);
		var flyScript = coin.GetComponent<CoinFly>();
		flyScript.StartAnima(iPosFrom, iPosTo, money);
	}
}
