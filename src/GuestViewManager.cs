/*
 * Runs the three customer seats. Start collects the Guest components, restores the saved seated
 * guests and balloons, and then works out whether a seat is free. Each UpdateSeat call adds to an
 * arrival timer while a seat is free and served food has time left. It seats a guest who passes
 * GetAppearGuestNumber's filters, updates every guest, and lets each seat add guchi until it
 * stops. Occupancy lives in SaveManager.SeatGuestIds, where GameDef.SEAT_EXIT marks a free seat,
 * and _guests uses the same indexes. The other public methods dim, restore or end guests for
 * events and forward charges and counts to one guest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ralnebex;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;
using Ralnebex.Json;
using Ralnebex.Json.Entity;

/// <summary>
/// 客のマネージャー
/// </summary>
public class GuestViewManager : MonoBehaviour
{

	/// <summary>
	/// 客オブジェクト（左）
	/// </summary>
	[SerializeField]
	private GameObject _guestSeatLeft;

	/// <summary>
	/// 客オブジェクト（中央）
	/// </summary>
	[SerializeField]
	private GameObject _guestSeatCenter;

	/// <summary>
	/// 客オブジェクト（右）
	/// </summary>
	[SerializeField]
	private GameObject _guestSeatRight;

	/// <summary>
	/// 吹き出しレイヤーオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _balloonLayerObj;

	/// <summary>
	/// Three slots indexed by Guest.Position (left, center, right); filled in Start and never
	/// resized, so every loop below assumes exactly three non-null entries.
	/// </summary>
	private GameModel _model;
	/// <summary>
	/// True when at least one seat holds SEAT_EXIT and its Guest is not waiting on an event. It is
	/// recomputed by UpdateEmptySeat after every seat change and gates the arrival timer in
	/// UpdateSeat.
	/// </summary>
	private bool _isEmpty = false;
	private List<Guest> _guests = new List<Guest>(){ null, null, null };

	/// <summary>
	/// スタート処理
	/// </summary>
	void Start()
	{
		this._model = SingletonMonoBehaviour<GameModel>.Instance;
		this._guests[0] = this._guestSeatLeft.GetComponent<Guest>();
		this._guests[1] = this._guestSeatCenter.GetComponent<Guest>();
		this._guests[2] = this._guestSeatRight.GetComponent<Guest>();
		// The slots must be filled first because the restore writes saved guests into them by
		// index. The empty-seat check runs last so that it sees the restored occupancy.
		this.RestoreGuestSetas();
		this.UpdateEmptySeat();
	}

	/// <summary>
	/// 経過時間からゲームオブジェクトのアップデートを行います
	/// </summary>
	/// <param name="deltaTime">デルタタイム</param>
	/// <param name="servedFoodsAvailableTime">ご提供時間</param>
	/// <param name="isRestore">復元フラグ</param>
	/// <param name="restoreServedFoodsAvailableTime">復元状態の経過時間</param>
	/// <param name="isFever">フィーバーフラグ</param>
	public void UpdateSeat(float deltaTime, float servedFoodsAvailableTime, bool isRestore, float restoreServedFoodsAvailableTime, bool isFever)
	{
		// New arrivals are considered only while served food still has time, or during a restore
		// whose restored time is still positive. Guest updates and guchi below run either way.
		if (servedFoodsAvailableTime > 0f || (isRestore && restoreServedFoodsAvailableTime > 0f))
		{
			if (this._isEmpty)
			{
				var save = SingletonMonoBehaviour<SaveManager>.Instance;
				// The timer is kept in save data, so it carries over between sessions, and
				// ExitSeat resets it to zero.
				save.GuestApperCountup += deltaTime;
				// One arrival per 10 seconds of accumulated time, and at most one per seat in a
				// single call, so a large restored deltaTime can fill every free seat at once. Both
				// the threshold and the subtraction are divided by DebugSpeed.
				for (var i = 0; save.GuestApperCountup >= GameDef.GUEST_APPEAR_INTERVAL/GameManager.DebugSpeed && i < this._guests.Count(); i++)
				{
					// UpdateGuestSeat returns true whenever food is served and time remains, even
					// if no seat was free or no guest qualified, so each iteration still consumes
					// one interval. With an interval of 10, DebugSpeed 1 and a countup of 25, two
					// iterations run and leave 5.
					var result = this.UpdateGuestSeat(isRestore, restoreServedFoodsAvailableTime);
					if (result)
					{
						save.GuestApperCountup -= GameDef.GUEST_APPEAR_INTERVAL/GameManager.DebugSpeed;
					}
					else
					{
						// False means no food is served or its time is over. The remaining countup
						// is kept for a later call.
						break;
					}
				}
			}
		}

		foreach(var guest in this._guests)
		{
			guest.UpdateGuest(deltaTime, isRestore, restoreServedFoodsAvailableTime, isFever);
		}

		// Seat indexes still allowed to add guchi this call. Each pass calls AddGuchi on every
		// remaining seat, and a seat drops out the first time it returns false. A seat can
		// therefore add several guchi in one call, for example when catching up on a large
		// restored deltaTime, and the while loop ends only once every seat has returned false.
		List<int> remainingSeats = new List<int> { (int)Guest.Position.Left, (int)Guest.Position.Center, (int)Guest.Position.Right };
		List<int> guchiAddedSeats = new List<int>();

		while (remainingSeats.Count != 0)
		{
			// The loop walks backwards so that RemoveAt(i) shifts only indexes that have already
			// been visited.
			for (var i = remainingSeats.Count - 1; i >= 0; i--)
			{
				var guest = this._guests[remainingSeats[i]];
				var isGuchiAdded = guest.AddGuchi(deltaTime, isRestore, isFever);
				if (isGuchiAdded)
				{
					// A seat can return true on many passes, so the Contains check keeps it listed
					// once.
					if (!guchiAddedSeats.Contains(remainingSeats[i]))
					{
						guchiAddedSeats.Add(remainingSeats[i]);
					}
					continue;
				}
				else
				{
					remainingSeats.RemoveAt(i);
				}
			}
		}
		// ResetGuchi runs exactly once for each seat that added at least one guchi, and only after
		// all adding has finished.
		for (var i = 0; i < guchiAddedSeats.Count; i++)
		{

			var guest = this._guests[guchiAddedSeats[i]];
			guest.ResetGuchi(deltaTime, isRestore);
		}
	}

	/// <summary>
	/// 復帰した時にいた客を設定します
	/// </summary>
	private void RestoreGuestSetas()
	{
		var save = SingletonMonoBehaviour<SaveManager>.Instance;
		var restored_seta_guests = save.GetSaveSeatGuests();
		// Saved entries map to seats by position: 0 is left, 1 is center, 2 is right. A null entry
		// or one with Id -1 leaves that seat untouched.
		for (var i = 0; i < restored_seta_guests.Count; i++)
		{
			var guest = this._guests[i];
			var seta_guest = restored_seta_guests[i];
			if (seta_guest!= null && seta_guest.Id != -1)
			{
				guest.Init(seta_guest, -1, false);
			}
		}

		var balloons = save.GetSaveBalloons();
		foreach(var balloon in balloons)
		{
			// Each saved balloon is re-created under the balloon layer. SetParent with false keeps
			// local values, and the saved posX/posY then replace the spawn position.
			GameObject balloonPrefab = (GameObject)Resources.Load("Prefabs/Balloon");
			GameObject obj = Instantiate(balloonPrefab, new Vector2(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y+185f), Quaternion.identity);
			obj.transform.SetParent(this._balloonLayerObj.transform, false);
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = new Vector3(balloon.posX, balloon.posY, 0f);
			var newBalloon = obj.GetComponent<Balloon>();
			newBalloon.RestoreGuchi(balloon.guestId, balloon.guchiId, balloon.price, balloon.totalTime);
		}
	}

	/// <summary>
	/// 空き席ステートを更新します
	/// </summary>
	private void UpdateEmptySeat()
	{
		// A free seat whose Guest is IsWaitingEvent does not count, so the flag can stay false
		// while an event is running.
		this._isEmpty = false;
		var seatGuestIds = SingletonMonoBehaviour<SaveManager>.Instance.SeatGuestIds;
		for (var i = 0; i < seatGuestIds.Count; i++)
		{
			if (seatGuestIds[i] == GameDef.SEAT_EXIT && !this._guests[i].IsWaitingEvent)
			{
				this._isEmpty = true;
				break;
			}
		}
	}

	/// <summary>
	/// 条件を満たした出現しているゲストを取得します
	/// </summary>
	/// <returns>条件を満たしたゲスト</returns>
	private int? GetAppearGuestNumber()
	{
		var guests = this._model.GuestIds;
		List<int> seatGuestIds = SingletonMonoBehaviour<SaveManager>.Instance.SeatGuestIds;

		// ガヤ個性かぶり防止
		foreach (int guestId in seatGuestIds)
		{
			// Seats holding -1 are skipped. Every guest listed as NG for an already seated guest
			// is removed, so two clashing personalities are not seated together.
			if (guestId != -1 && this._model.NgGuestIdGroupByGuestId.ContainsKey(guestId))
			{
				List<int> ngGuestIds = this._model.NgGuestIdGroupByGuestId[guestId];
				foreach (int ngGuestId in ngGuestIds)
				{
					guests.RemoveAll((int v) => {
						return ( v == ngGuestId);
					});
				}
			}
		}

		var save = SingletonMonoBehaviour<SaveManager>.Instance;

		// ゲーム未クリアの場合、2周目以降のガヤ出現を抑制する
		if(!save.IsGameClear)
		{
			var noRevisitGuestIds = _model.NoRevisitGuestIds; 
			guests.RemoveAll((int v) => {
				return noRevisitGuestIds.Contains(v) ;
			});
		}

		// 好きな食材を提供したか評価
		guests.RemoveAll((int gid) => {
			// A candidate is removed when none of the served foods' favorite groups contain it, so
			// only guests who like at least one served food remain. With no served foods, All is
			// true and every candidate is removed, but UpdateGuestSeat stops before that case.
			return save.ServedFoodIds.All((int fid) => this._model.GuestIdGroupByFavoriteFoodId[fid].Contains(gid) == false);
		});

		// 表示中キャラ除外
		guests.RemoveAll((int v) => {
			return seatGuestIds.Contains(v);
		});

		if (guests.Count > 0)
		{
			// The integer Random.Range excludes its upper bound, so the pick is uniform over
			// indexes 0 to Count-1. Null means no guest qualified and the seat stays free.
			return guests[Random.Range(0, guests.Count)];
		}

		return null;
	}

	/// <summary>
	/// ゲストの描画
	/// </summary>
	/// <param name="pos">座席</param>
	/// <param name="guest">ゲスト</param>
	/// <param name="isRestore">復元フラグ</param>
	private void DrawGuest(int pos, Guest guest, bool isRestore)
	{
		// No guest arrives during an exit event. The caller still treats the call as a success and
		// consumes the interval.
		if(GameManager.IsExitEvent){ return; }
		
		var appearGuestNumber = this.GetAppearGuestNumber();
		if(appearGuestNumber == null){ return; }

		var guestNumber = appearGuestNumber.Value;

		
		var save = SingletonMonoBehaviour<SaveManager>.Instance;
		// 新規客演出チェック
		if (!save.Guests.ContainsKey(guestNumber))
		{
			Debug.Log("新規客:No."+guestNumber);
			GameManager.ShowNewGuestEvent(guestNumber);
			save.Guests[guestNumber] = default(Ralnebex.SaveData.Entity.Guest);
			save.Guchies[guestNumber] = new Dictionary<int, Ralnebex.SaveData.Entity.Guchi>();
			isRestore = false;
		}


		//  客セット
		SingletonMonoBehaviour<SaveManager>.Instance.SeatGuestIds[pos] = guestNumber;
		// The seat id is written to save data before Init, so ContainsSeat and the filters already
		// see this guest.
		guest.Init(null, guestNumber, isRestore);
	}

	/// <summary>
	/// 客の更新
	/// </summary>
	/// <param name="isRestore">復元フラグ</param>
	/// <param name="restoreServedFoodsAvailableTime">復元状態の経過時間</param>
	/// <returns>成否</returns>
	public bool UpdateGuestSeat(bool isRestore, float restoreServedFoodsAvailableTime)
	{
		var save = SingletonMonoBehaviour<SaveManager>.Instance;
		var foodCount = save.ServedFoodIds.Count();
		// This is the same gate as in UpdateSeat, with the added requirement that at least one
		// food is served.
		if (foodCount <= 0 || (save.ServedFoodsAvailableTime <= 0f && !(isRestore && restoreServedFoodsAvailableTime > 0f)))
		{
			return false;
		}

		// 座席が空いている場合

		// 空いた席があればそのうち１つに新しい客をセットする
		var seatGuestIds = SingletonMonoBehaviour<SaveManager>.Instance.SeatGuestIds;
		var emptySeatIndexes = new List<int>();
		for (var i = 0; i < seatGuestIds.Count; i++)
		{
			if (seatGuestIds[i] == GameDef.SEAT_EXIT)
			{
				emptySeatIndexes.Add(i);
			}
		}
		if (emptySeatIndexes.Count > 0)
		{

			// The pick is among free seats only. If seats 0 and 2 are free, Range(0, 2) gives 0 or
			// 1, which seats the guest at 0 or 2.
			var index = Random.Range(0, emptySeatIndexes.Count);
			// display.
			this.DrawGuest(emptySeatIndexes[index], this._guests[emptySeatIndexes[index]], isRestore);
			// Recomputing the flag lets the next UpdateSeat stop adding to the timer once every
			// seat is filled.
			this.UpdateEmptySeat();
		}

		return true;
	}

	/// <summary>
	/// 座席のゲームオブジェクトを退席させます
	/// </summary>
	/// <param name="seatIndex">座席番号</param>
	public void ExitSeat(int seatIndex)
	{
		var save = SingletonMonoBehaviour<SaveManager>.Instance;
		save.SeatGuestIds[seatIndex] = GameDef.SEAT_EXIT;
		// Zeroing the timer means the next guest arrives a full interval after a seat frees up.
		save.GuestApperCountup = 0;
		this.UpdateEmptySeat();
	}

	/// <summary>
	/// 座席にゲストがいるかチェックします
	/// </summary>
	/// <param name="guestId">ゲストID</param>
	/// <returns>存在する場合はtrue</returns>
	public bool ContainsSeat(int guestId)
	{
		return SingletonMonoBehaviour<SaveManager>.Instance.SeatGuestIds.Contains(guestId);
	}

	/// <summary>
	/// ゲストからゲームオブジェクトを取得します
	/// </summary>
	/// <param name="guestId">ゲストID</param>
	/// <returns>成功したらゲストオブジェクト</returns>
	public Guest GetGuestGameObject(int guestId)
	{
		Debug.Log("guestId="+guestId);
		foreach (var guest in this._guests)
		{
			// The first seated guest with a matching id is returned. AddGuestCharge and the other
			// forwarding methods below use the result without a null check, so they expect that
			// guest to be seated.
			if(guest != null && guest.GetGuestId() == guestId)
			{
				return guest;
			}
		}
		return null;
	}

	/// <summary>
	/// ゲスト退場
	/// </summary>
	/// <param name="guestId">ゲストID</param>
	public void RemoveGuest(int guestId)
	{
		foreach (var guest in this._guests)
		{
			if (guest.GetGuestId() == guestId)
			{
				// Only this guest's balloons under its BalloonLayer are destroyed, matched by
				// Balloon.GuestId, before the fade. The seat id is not cleared here; ExitSeat does
				// that.
				foreach (Transform b in guest.GetComponent<Guest>().BalloonLayer.transform)
				{
					if (b.GetComponent<Balloon>().GuestId == guest.GetComponent<Guest>().GetGuestId())
					{
						Destroy(b.gameObject);
					}
				}
				guest.GetComponent<Guest>().Fadeout();
			}
		}
	}

	/// <summary>
	/// 会話終了した客は前面に戻します
	/// </summary>
	public void ReleaseGlayoutGuest()
	{
		foreach(var guest in this._guests)
		{
			// Undoes StartCharaEnding and StartGuestExitEvent for every seat. It shows balloons
			// again, resets the tint to white and clears IsWaitingEvent, which UpdateEmptySeat
			// reads.
			guest.BalloonLayer.GetComponent<CanvasGroup>().alpha = 1;
			guest.gameObject.GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 1f);
			guest.IsWaitingEvent = false;
		}
	}

	/// <summary>
	/// 客のエンディング開始
	/// </summary>
	/// <param name="guestId">客ID</param>
	public void StartCharaEnding(int guestId)
	{
		foreach(var guest in this._guests)
		{
			// Every balloon layer is hidden. The chosen guest starts its ending, and the others
			// are tinted dark grey (0.2) and marked as waiting until ReleaseGlayoutGuest.
			guest.BalloonLayer.GetComponent<CanvasGroup>().alpha = 0;
			if (guestId == guest.GetComponent<Guest>().GetGuestId())
			{
				guest.StartEnding();
			}
			else
			{
				guest.gameObject.GetComponent<Image>().color = new Vector4(0.2f, 0.2f, 0.2f, 1f);
				guest.IsWaitingEvent = true;
			}
		}
		return;
	}

	/// <summary>
	/// 客事前演出開始
	/// </summary>
	/// <param name="guestId">客ID</param>
	public void StartGuestExitEvent(int guestId)
	{
		foreach (var guest in this._guests)
		{
			guest.BalloonLayer.GetComponent<CanvasGroup>().alpha = 0;
			// Dims the other guests as StartCharaEnding does, but the chosen guest keeps its tint
			// and no ending is started.
			if (guestId != guest.GetComponent<Guest>().GetGuestId())
			{
				guest.gameObject.GetComponent<Image>().color = new Vector4(0.2f, 0.2f, 0.2f, 1f);
				guest.IsWaitingEvent = true;
			}
		}
		return;
	}

	/// <summary>
	/// 客毎の合計代金加算
	/// </summary>
	/// <param name="guestId">客ID</param>
	/// <param name="price">代金</param>
	public void AddGuestCharge(int guestId, int price)
	{
		var guestObj = GetGuestGameObject(guestId);
		guestObj.AddCharge(price);
		Debug.Log("添加到客户付款：guestId="+guestId+", price="+price+", 目前的总付款金额="+guestObj.GetCharge());
	}

	/// <summary>
	/// グチ見た回数を加算
	/// </summary>
	/// <param name="guestId">客ID</param>
	/// <param name="guchiType">グチタイプ</param>
	public void AddGuchiCollectCount(int guestId, int guchiType)
	{
		var guestObj = GetGuestGameObject(guestId);
		guestObj.AddGuchiCollectCount(guchiType);
	}

	/// <summary>
	/// 腐ったグチ見た回数を加算
	/// </summary>
	/// <param name="guestId">客ID</param>
	public void AddSpoilGuchiCollectionCount(int guestId)
	{
		var guestObj = GetGuestGameObject(guestId);
		guestObj.AddSpoilGuchiCollectionCount();
	}


	/// <summary>
	/// 退場演出IDを加算
	/// </summary>
	/// <param name="guestId">客ID</param>
	/// <param name="exitEventId">退場ID</param>
	public void AddExitEventId(int guestId, int exitEventId)
	{
		var guestObj = GetGuestGameObject(guestId);
		guestObj.AddExitEventId(exitEventId);
	}
}
