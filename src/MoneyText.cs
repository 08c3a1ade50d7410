/*
 * Shows the money amount through the sibling DigitsContainerController. On each update it also
 * releases every food whose nonzero release_conditions is at or below the amount and has not been
 * released yet. Each newly released food triggers a new-food event and is added to
 * ReleasedFoodIds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Ralnebex;
using Ralnebex.SaveData;
using Ralnebex.Json;
using Ralnebex.Json.Entity;

/// <summary>
/// 所持金表示クラス
/// </summary>
public class MoneyText : MonoBehaviour
{

	/// <summary>
	/// 金額部分のテキストフィールド
	/// </summary>
	private DigitsContainerController _moneyText;

	/// <summary>
	/// アウェイク時処理
	/// </summary>
	void Awake()
	{
		this._moneyText = base.GetComponent<DigitsContainerController>();
	}

	/// <summary>
	/// 所持金の更新処理
	/// </summary>
	public void UpdateMoneyText()
	{
		var currentMoney = SingletonMonoBehaviour<SaveManager>.Instance.Money;
		this.UpdateText(currentMoney);
	}

	/// <summary>
	/// 所持金の更新処理
	/// </summary>
	/// <param name="currentMoney">所持金</param>
	public void UpdateMoneyText(int currentMoney)
	{
		this.UpdateText(currentMoney);
	}

	/// <summary>
	/// 実際の更新処理
	/// </summary>
	/// <param name="currentMoney">所持金</param>
	private void UpdateText(int currentMoney)
	{
		var releasedFoodIds = SingletonMonoBehaviour<SaveManager>.Instance.ReleasedFoodIds;

		this._moneyText.SetNumber(currentMoney);

		// 達成出現食材の出現チェック
		var releasedList = SingletonMonoBehaviour<JsonManager>.Instance.Foods
			.Where((KeyValuePair<int, Food> f) => f.Value.release_conditions != 0 && f.Value.release_conditions <= currentMoney && !releasedFoodIds.Contains(f.Key));

		foreach (KeyValuePair<int, Food> pair in releasedList)
		{
			Debug.Log("新的关东煮:"+pair.Value.name);

			GameManager.ShowNewFoodEvent(pair.Key, pair.Value.name, pair.Value.detail);

			SingletonMonoBehaviour<SaveManager>.Instance.ReleasedFoodIds.Add(pair.Key);
		}
	}
}
