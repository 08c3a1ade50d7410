/*
 * Every 4 seconds, while served food still has time left in save data, spawns steam prefabs as
 * children of this object. The AddTo call stops the interval when the component is destroyed.
 */
using UniRx;
using UnityEngine;
using Ralnebex.SaveData;

/// <summary>
/// 湯気演出マネージャークラス
/// </summary>
public class PotSteamManager : MonoBehaviour
{
	/// <summary>
	/// 湯気の表示間隔
	/// </summary>
	const int STEAM_INTERVAL = 4;

	/// <summary>
	/// 湯気プレハブ
	/// </summary>
	[SerializeField]
	private GameObject _steamPrefab;

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start()
	{
		Observable.Interval(System.TimeSpan.FromSeconds(STEAM_INTERVAL)).Subscribe(
			_ => {
				if (SingletonMonoBehaviour<SaveManager>.Instance.ServedFoodsAvailableTime > 0f) {
					// Integer Random.Range excludes its upper bound, so this yields 2 puffs every
					// tick.
					var steamNum = Random.Range(2, 3);
					for (var i = 0; i < steamNum; i++) {
						Instantiate(this._steamPrefab, this.gameObject.transform);
					}
				}
			}
		).AddTo(this);
	}
}
