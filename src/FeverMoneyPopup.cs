using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FeverMoneyPopup : MonoBehaviour
{

     int _money = 0;
    private const float INCENTIVE_MONEY_END_TIME = 1.5f;

    // Use this for initialization
    void Start()
    {
        // The shown amount is ten times the served foods price, e.g. a price of 40 shows 400.
        _money = Ralnebex.SaveData.SaveManager.Instance.ServedFoodsPrice * 10;
        var rewardMoneyText = Ralnebex.Json.JsonManager.Instance.System["REWARD_MONEY_TEXT"];
        var moneyText = gameObject.transform.Find("Text")
            .GetComponent<Text>();
        moneyText.text = "    " + string.Format(rewardMoneyText, _money);
        // The shown coins are granted 1.5 seconds after the popup opens, and then the popup removes
        // itself; AddTo cancels the timer if the popup is destroyed first.
        Observable
            .Timer(TimeSpan.FromSeconds(INCENTIVE_MONEY_END_TIME))
            .Subscribe(_ =>
            {
				Ralnebex.SaveData.SaveManager.Instance.Money += _money;
                Debug.Log("------------------------++++++++++++++++"+_money);
                GameObject.Find("CoinFlyManager").GetComponent<CoinFlyManager>().StartAnima();

				Destroy(gameObject);
            })
            .AddTo(this);
    }
}
