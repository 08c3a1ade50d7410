/*
 * Runs one seated guest from arrival to departure. Init builds or adopts a seat record, then calls
 * Show, which places the sprite and either plays the greeting or goes straight to ACTIVE. While
 * the guest is ACTIVE, the caller runs UpdateGuest each frame to advance the waiting and stay
 * timers, AddGuchi to spawn a complaint balloon once waiting passes balloonDuration, and
 * ResetGuchi to clear the wait. When no balloon is due, JudgeExit chooses between the exit-event
 * talk, the completion ending and checkout. Checkout moves Charge into Money, clears this guest's
 * balloons, frees the seat and nulls the record. Several steps wait for the shared GameManager
 * flags by re-invoking themselves every 0.1 s.
 */
using Ralnebex;
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guest Mono
/// </summary>
public class Guest : MonoBehaviour
{
    /// <summary>ゲストの配置場所</summary>
    public enum Position
    {
        /// <summary>
        /// The int value of each member (0, 1, 2) indexes GUEST_POSITION_X in Show and is passed to
        /// ExitSeat, so the order of the members matters.
        /// </summary>
        Left, Center, Right
    }

    /// <summary>ゲストの状態</summary>
    public enum Status
    {
        READY,
        ACTIVE,
        /// <summary>
        /// FADEOUT is pinned to 3, so the value 2 is unused and TERM, EVENT and EXIT_EVENT become
        /// 4, 5 and 6.
        /// </summary>
        FADEOUT = 3,
        TERM,
        EVENT,
        EXIT_EVENT,
    };

    /// <summary>
    /// Holds this visit's counters: Energy (balloons still to emit), Pop (balloons emitted),
    /// Collection, Charge and the two timers. Init sets it and ResetData nulls it on departure.
    /// </summary>
    [SerializeField]
    GuestSeta _guestSeat;

    /// <summary> 相談イベント中か</summary>
    public bool IsWaitingEvent = false;

    /// <summary>
    /// Indexed by role: 0 is the advice/ending window, 1 the arrival greeting, 2 the checkout
    /// message and 3 the exit-event talk. The array needs at least four entries.
    /// </summary>
    [SerializeField]
    public GameObject[] conversationObjects;

    /// <summary>ゲストの配置場所</summary>
    [SerializeField]
    public Position _position;

    /// <summary>
    /// Must carry a CoinFlyManager component; its StartAnima runs when the guest pays on leaving.
    /// </summary>
    [SerializeField]
    GameObject _coinFlayManagerObj;

    /// <summary>
    /// Duration of the guest sprite's fade-in during the greeting. The conversation constant below
    /// is used both for every window fade and as the delay before setInteractiveUI.
    /// </summary>
    public const float GUEST_APPEARANCE_TIME = 0.85f;
    public const float CONVERSATION_APPEARANCE_TIME = 0.65f;

    /// <summary>
    /// Parent shared by the balloons of every guest. Per-guest counts filter the children by
    /// Balloon.GuestId, while childCount caps compare the total across all guests.
    /// </summary>
    public GameObject BalloonLayer;

    /// <summary>
    /// Found by name in Awake, so the scene needs an object called GuestViewManager.
    /// </summary>
    GuestViewManager _guestViewManager;

    /// <summary> 初期化時の処理スキップフラグ </summary>
    bool _skipInit = false;

    /// <summary> 帰りの一言を表示したか </summary>
    bool _isShowExitEvent = false;

    /// <summary> 退席処理への遷移済みフラグ </summary>
    bool _isExitTrigger = false;

    /// <summary> 帰りの一言ページIndex </summary>
    int _exitEventPageIndex = 0;

    /// <summary> ゲストの滞在時間(s) </summary>
    float _stayTimeMax = 0f;

    /// <summary> 常連ゲストになった時の追加滞在時間加算 </summary>
    float _addStayTime = 0;

    /// <summary> リストア時のフード有効時間 </summary>
    float _restoreServedFoodsAvailableTime = 0;

    /// <summary>ゲストの状態</summary>
    public Status status;

    /// <summary>
    /// Divides the stay limit by DebugSpeed, so a speed of 2 halves the time before IsTimeUp. It
    /// also caches the view manager that ExitSeat and the exit-event calls use.
    /// </summary>
    void Awake()
    {
        _stayTimeMax = GameDef.STAY_TIME_MAX / GameManager.DebugSpeed;
        _guestViewManager = GameObject.Find("GuestViewManager").GetComponent<GuestViewManager>();
    }

    #region Init
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="guestSeat"></param>
    /// <param name="guestId"></param>
    /// <param name="isRestore"></param>
    public void Init(GuestSeta guestSeat, int guestId = -1, bool isRestore = false)
    {
        // These flags are cleared on every Init so that a component reused for the next guest does
        // not inherit the previous guest's exit state.
        IsWaitingEvent = false;
        _isExitTrigger = false;
        _isShowExitEvent = false;

        // ゲストの初期化をしていなければ、SeatDataを初期化
        if (guestSeat == null) {
            // A fresh visit starts at LV1 with no pending exit event (-1). With _skipInit false,
            // Show will roll Energy and may play the greeting.
            this._guestSeat = new GuestSeta();
            this._guestSeat.Id = guestId;
            this._guestSeat.Energy = 0;
            this._guestSeat.Pop = 0;
            this._guestSeat.Collection = 0;
            this._guestSeat.Charge = 0;
            this._guestSeat.WaitingTime = 0f;
            this._guestSeat.StayTime = 0f;
            this._guestSeat.ExitEventGuchiId = -1;
            this._guestSeat.IsFirstGuchiPop = true;
            this._guestSeat.FeelLv = PopLevel.LV1;
            this._skipInit = false;

        } else {
            // 退席処理をしていれば、SaveDataからSeatDataをセットしておく。
            this._guestSeat = guestSeat;
            // An adopted record keeps its Energy, FeelLv and exit-event id. _skipInit makes Show
            // skip the energy roll and the greeting.
            this._skipInit = true;
            Debug.Log("guestId=" + _guestSeat.Id
                + ", _guestSeat.Energy=" + _guestSeat.Energy
                + ", _guestSeat.Pop=" + _guestSeat.Pop
                + ", _guestSeat.Collection=" + _guestSeat.Collection
                + ", _guestSeat.ExitEventGuchiId=" + _guestSeat.ExitEventGuchiId);
        }

        Debug.Log("Guest::Init guestId=" + this._guestSeat.Id);
        // Show receives the seat's FeelLv as the current expression and the save's regular level
        // as the cap used by InitEnergy. The save needs an entry for this id.
        var saveManager = SaveManager.Instance;
        var sav = saveManager.Guests[_guestSeat.Id];
        Show((int)this._guestSeat.FeelLv, (int)sav.GetRegularLevel() , isRestore);
    }

    /// <summary>
    /// ゲストの初期化データをリセットする
    /// </summary>
    private void ResetData() {
        // Afterwards GetGuestId returns -1.
        _guestSeat = null;
    }
    #endregion

    #region GuestManagerからのメソッド

    /// <summary>
    //ゲストの更新処理 ※GuestManagerUpdate内の処理
    /// 待機時間の経過と、ゲストの制限時間の経過を更新処理。
    /// </summary>
    /// <param name="deltaTime"></param>
    public void UpdateGuest(float deltaTime, bool isRestore, float restoreServedFoodsAvailableTime, bool isFever) {
        // Only ACTIVE advances timers. TERM hides windows, and READY, FADEOUT, EVENT and
        // EXIT_EVENT leave the timers frozen.
        switch (status) {
            case Status.ACTIVE:
                // Fever multiplies only the waiting clock by FEVER_HISPEED. StayTime below uses
                // the raw delta, so fever brings balloons sooner without shortening the stay.
                float wait = deltaTime;
                if (isFever)
                {
                    wait *= GameDef.FEVER_HISPEED;
                }
                this._guestSeat.WaitingTime += wait;
                // During a restore StayTime is not advanced here. AddGuchi and ResetGuchi add it
                // in balloon-sized steps instead.
                if (!isRestore) {
                    this._guestSeat.StayTime += deltaTime;
                }

                // 愚痴を出す時間を過ぎると、愚痴を排出する。
                float balloonDuration = this.balloonDuration();
                // When a balloon is due, or during a restore, the restore stay accumulator is
                // zeroed and the caller's food time becomes the budget that AddGuchi then reduces.
                if (IsAddGuchi(balloonDuration, isRestore, isFever) || isRestore) {
                    _addStayTime = 0;
                    _restoreServedFoodsAvailableTime = restoreServedFoodsAvailableTime;
                } else {
                    // 吹き出しは出ない間は、残り時間＋次愚痴出現経過時間分減算を防ぐため balloonDuration 以上の秒数はカットする
                    if (this._guestSeat.WaitingTime > balloonDuration) {
                        // Example: with a duration of 27 and waiting at 30.5, waiting is clamped
                        // to 27. Once a balloon is allowed and AddGuchi subtracts 27, the next
                        // wait starts at 0 instead of 3.5.
                        this._guestSeat.WaitingTime = balloonDuration;
                    }
                    // 愚痴が出ない時間には、退席するかを評価する
                    this.JudgeExit();
                }
                break;
            case Status.TERM:
                // A departed guest keeps its checkout and advice windows hidden on every tick.
                conversationObjects[2].SetActive(false);
                conversationObjects[0].SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>ゲストの愚痴追加判定</summary>
    /// <param name="deltaTime"></param>
    /// <return>愚痴を出現したか</return>
    public bool AddGuchi(float deltaTime, bool isRestore, bool isFever) {
        // A guest that is not ACTIVE never spawns a balloon, and the method returns false.
        if (status == Status.ACTIVE) {
            float balloonDuration = this.balloonDuration();

            // 愚痴を出す時間を過ぎると、愚痴を排出する。
            if (IsAddGuchi(balloonDuration, isRestore, isFever)) {
                // Subtracting instead of zeroing keeps the overshoot: waiting at 28 with a
                // duration of 27 leaves 1. The restore food budget falls by the same amount, so
                // repeated restore balloons eventually make CanCreateGuchi fail.
                this._guestSeat.WaitingTime -= balloonDuration;
                _restoreServedFoodsAvailableTime -= balloonDuration;
                // ゲームリストア判定なら、滞在時間に加算する
                if (isRestore) {
                    // Example: a restore delta of 60 s that yields two 27 s balloons records 54 in
                    // _addStayTime, so ResetGuchi adds only the remaining 6 and StayTime grows by
                    // 60 in total.
                    this._guestSeat.StayTime += balloonDuration;
                    _addStayTime += balloonDuration;
                }
                // 対象のゲストに対して愚痴の生成
                this.CreateBalloon(isFever, isRestore, this._guestSeat.WaitingTime);
                return true;
            }
        }
        return false;
    }

    /// <summary>ゲストの愚痴追加リセット</summary>
    /// <param name="deltaTime"></param>
    public void ResetGuchi(float deltaTime, bool isRestore) {
        if (isRestore) {
            this._guestSeat.StayTime += deltaTime - _addStayTime;
        }
        this._guestSeat.WaitingTime = 0f;
    }

    /// <summary>常連度による愚痴出現時間</summary>
    /// <return>指定の愚痴が出る時間(s)</return>
    private bool IsAddGuchi(float duration, bool isRestore, bool isFever) {
        // The && terms bind before the ||, which gives two routes. The normal route needs the wait
        // to pass the duration and CanCreateGuchi to succeed. The fever route ignores the wait,
        // Energy and food time, and only requires the layer to be below GUCHI_FEVER_COUNT_MAX, no
        // advice event and no time-up.
        return (this._guestSeat.WaitingTime > duration  // 愚痴が出る時間が過ぎた
            && this.CanCreateGuchi(GetServedFoodsAvailableTime(isRestore, _restoreServedFoodsAvailableTime)))
            || isFever && // フィーバー時は出現数増加させる
                (BalloonLayer.transform.childCount < GameDef.GUCHI_FEVER_COUNT_MAX &&
                !IsWaitingEvent && // 特定ゲストが帰りの一言を表示しているとき
                !IsTimeUp());   // 帰る時間
    }

    /// <summary>ゲストの最大時間</summary>
    /// <return>ゲストの最大時間</return>
    private float GetServedFoodsAvailableTime(bool isRestore, float restoreServedFoodsAvailableTime) {
        // On restore, the food time comes from the caller; IsAddGuchi passes the field that
        // AddGuchi decrements.
        if (isRestore) {
            // ゲーム情報を取得
            return restoreServedFoodsAvailableTime;
        }

        // Outside restore, the live value from the save is read on each call.
        return SaveManager.Instance.ServedFoodsAvailableTime;
    }

    #endregion

    #region 愚痴

    /// <summary>
    /// 愚痴を生成
    /// </summary>
    private void CreateBalloon(bool isFever, bool isRestore, float restoreTime)
    {
        // Each balloon spends one Energy and adds one Pop. UpdateFeelLv may then raise the
        // expression once every 10 pops.
        Debug.Log("愚痴を生成します。guestId=" + this._guestSeat.Id);
        this._guestSeat.Energy--;
        this._guestSeat.Pop++;
        UpdateFeelLv();

        // Prefabを取得して愚痴生成
        GameObject balloonPrefab = (GameObject)Resources.Load("Prefabs/Balloon");
        // The spawn point is 185 units above the guest. SetParent with worldPositionStays false
        // makes this vector a local position inside BalloonLayer, and the scale is then reset to
        // 1.
        var instance = UnityEngine.Object.Instantiate(balloonPrefab
            , new Vector2(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 185)
            , Quaternion.identity);
        instance.transform.SetParent(BalloonLayer.transform, false);
        instance.transform.localScale = new Vector3(1f, 1f, 1f);

        // A restored balloon starts already aged by the leftover waiting time and is moved to a
        // random spot.
        if (isRestore)
        {
            Balloon balloon = instance.GetComponent<Balloon>();
            balloon.TotalTime = restoreTime;
            balloon.MoveToRandom();
        }

        // 愚痴を引いて描画
        DrawGuchiNum(instance);
    }
    #endregion

    #region 演出関連

    /// <summary>
    /// ゲストキャラを表示し、ご挨拶イベントを開始する
    /// </summary>
    /// <param name="guestLv"></param>
    private void Show(int currentlevel, int maxLevel, bool isRestore)
    {
        // The guest stays READY, which freezes UpdateGuest, until either the greeting finishes or
        // one of the instant branches below sets ACTIVE.
        status = Status.READY;
        // currentlevel is the PopLevel value; it selects the tilt sprite used for the first
        // appearance.
        PopLevel feelLv = (PopLevel)Enum.ToObject(typeof(PopLevel), currentlevel);

        // 画像の差し替え
        Image img = this.gameObject.GetComponent<Image>();

        // 画像の差し替え
        img.sprite = Utility.GetGuestTilt(this._guestSeat.Id, feelLv);
        // サイズを合わせる
        img.SetNativeSize();

        // ポジション決定
        this.gameObject.transform.localPosition = new Vector2(
            GuestDef.GuestDef.GUEST_POSITION_X[(int)this._position],
            (GuestDef.GuestDef.GUEST_POSITION_Y + this.gameObject.GetComponent<RectTransform>().sizeDelta.y) / 2);

        // 初期化処理スキップでなければ処理を行う
        if (!this._skipInit)
        {
            // A new guest gets a fresh balloon budget from the regular level, so regulars carry
            // more complaints.
            this._guestSeat.IsFirstGuchiPop = true;
            this._guestSeat.ExitEventGuchiId = -1;
            this.InitEnergy(maxLevel);

            // 最初にフェードイン
            if (isRestore)
            {
                // During a restore the fade is instant and there is no greeting, so ticks start at
                // once.
                CanvasFader.Begin(gameObject, false, 0f);
                status = Status.ACTIVE;
            }
            else
            {
                // The greeting window is filled from the character's appear_text and the system
                // WELCOM_TEXT entry. The sprite fades in over 0.85 s, and then
                // ShowAppearConversation runs.
                conversationObjects[1].SetActive(true);
                conversationObjects[1].transform.Find("GuestWindow/Text").gameObject.GetComponent<Text>().text
                    = JsonManager.Instance.Characters[this._guestSeat.Id].appear_text;
                var serifs = JsonManager.Instance.System;
                conversationObjects[1].transform.Find("OyajiWindow/Text").gameObject.GetComponent<Text>().text
                    = serifs["WELCOM_TEXT"];
                CanvasFader.Begin(gameObject, false, GUEST_APPEARANCE_TIME, false, ShowAppearConversation);                
            }
        }
        else
        {
            // An adopted seat skips the greeting and the energy roll and becomes ACTIVE
            // immediately.
            status = Status.ACTIVE;
            CanvasFader.Begin(gameObject, false, 0f);
        }
    }

    /// <summary>
    /// 登場時のセリフを表示する。
    /// </summary>
    private void ShowAppearConversation()
    {
        // The window fades in over 0.65 s and is removed 2.5 s later. Because the Invoke is by
        // name, RemoveIncomingConversation can cancel it and remove the window early.
        CanvasFader.Begin(conversationObjects[1], false, CONVERSATION_APPEARANCE_TIME, canvasEnableSwitch: true, onFinishedFadein: null);
        Invoke("RemoveConversation", 2.5f);
    }

    /// <summary>
    /// セリフを片付ける
    /// </summary>
    private void RemoveConversation()
    {
        // The fade-out callback is what finally sets the guest ACTIVE after a greeting.
        CanvasFader.Begin(conversationObjects[1], true, CONVERSATION_APPEARANCE_TIME, canvasEnableSwitch: true, onFinishedFadein: onFinishedConversation);
    }

    /// <summary>
    /// 退場の演出
    /// </summary>
    private void ShowExitMessage()
    { 
        // FADEOUT stops the UpdateGuest ticks. The message waits, retrying every 0.1 s, until
        // there are no popups or events. IsGuestExitMessage then also blocks other guests' exit
        // events in JudgeExit.
        this.status = Status.FADEOUT;
        if (GameManager.WaitingPopupCount == 0 &&
            !GameManager.IsNewGuchiEvent &&
            !GameManager.IsNewGuestEvent &&
            !GameManager.IsNewFoodEvent &&
            !GameManager.IsLevelupEvent &&
            !GameManager.IsExitEvent)
        {
            GameManager.IsGuestExitMessage = true;
            // The guest line comes from check_text, and the host line is a fixed thank-you text
            // ending with the current Charge.
            conversationObjects[2].transform.Find("GuestWindow/Text").gameObject.GetComponent<Text>().text
                = JsonManager.Instance.Characters[this._guestSeat.Id].check_text;
            conversationObjects[2].transform.Find("OyajiWindow/Text").gameObject.GetComponent<Text>().text
                = "谢谢光临\n一共是" + _guestSeat.Charge + "元";
            // setInteractiveUI runs after the fade; status is FADEOUT, so its default branch
            // enables window 2.
            CanvasFader.Begin(conversationObjects[2], false, CONVERSATION_APPEARANCE_TIME);
            Invoke("setInteractiveUI", CONVERSATION_APPEARANCE_TIME);
            return;
        }
        // The check is retried every 0.1 s until the shared flags clear.
        Invoke("ShowExitMessage", 0.1f);
    }

    /// <summary>
    /// セリフを片付ける
    /// </summary>
    private void onFinishedConversation()
    {
        // Runs at the end of the greeting fade-out and starts the guest's timers.
        Debug.Log("Guest::onFinishedConversation");
        this.status = Status.ACTIVE;
        conversationObjects[1].SetActive(false);
    }

    /// <summary>
    /// UIの表示設定
    /// </summary>
    private void setInteractiveUI() {
        // The window is chosen by status: EVENT shows 0, EXIT_EVENT shows 3, and anything else
        // shows 2. While IsWaitingEvent is set, the choice is retried every 0.1 s.
        if (!IsWaitingEvent) {
            switch (status)
            {
                case Status.EVENT:
                    conversationObjects[0].SetActive(true);
                    break;
                case Status.EXIT_EVENT:
                    conversationObjects[3].SetActive(true);
                    break;
                default:
                    conversationObjects[2].SetActive(true);
                    break;
            }
        } else {
            Invoke("setInteractiveUI", 0.1f);
        }
    }

    /// <summary>
    /// 退席時にオブジェクトを削除。
    /// </summary>
    public void RemoveObject()
    {
        // _isExitTrigger makes repeat calls only log. The first call clears the shared exit flags
        // so the next guest can leave, pays the Charge, and fades both the guest and the active
        // window. That window's fade callback runs OnFinishedExitConversation.
        Debug.Log("Guest::RemoveObject guestId=" + this._guestSeat.Id + ", _isExitTrigger=" + _isExitTrigger);
        if (!_isExitTrigger)
        {
            _isExitTrigger = true;
            GameManager.IsGuestExitMessage = false;
            GameManager.ExitEventGuestId = -1;
            SoundManager.Instance.PlaySE(SoundManager.SE.Register);

            // 退場時に今月の売上を増加させる。
            this.UpdateMoney();

            this._coinFlayManagerObj.GetComponent<CoinFlyManager>().StartAnima();

            CanvasFader.Begin(gameObject, true, CONVERSATION_APPEARANCE_TIME);
            if (status == Status.EVENT)
            {
                CanvasFader.Begin(conversationObjects[0], true, CONVERSATION_APPEARANCE_TIME, false, OnFinishedExitConversation);
            }
            else
            {
                CanvasFader.Begin(conversationObjects[2], true, CONVERSATION_APPEARANCE_TIME, false, OnFinishedExitConversation);
            }
        }
    }

    /// <summary>
    /// 相談イベントをスキップして退席する。
    /// </summary>
    public void SkipAdviceEventAfter()
    {
        // This is the same payment and guest fade as RemoveObject but with no window to fade, so
        // the finishing step is scheduled with Invoke after the same duration. IsExitEvent, set by
        // StartEnding, is cleared in OnFinishedExitConversation when status is EVENT.
        if (!_isExitTrigger)
        {
            _isExitTrigger = true;
            GameManager.ExitEventGuestId = -1;
            SoundManager.Instance.PlaySE(SoundManager.SE.Register);

            // 退場時に今月の売上を増加させる。
            this.UpdateMoney();

            this._coinFlayManagerObj.GetComponent<CoinFlyManager>().StartAnima();

            CanvasFader.Begin(gameObject, true, CONVERSATION_APPEARANCE_TIME);
            Invoke("OnFinishedExitConversation", CONVERSATION_APPEARANCE_TIME);
        }
    }

    /// <summary>
    /// 退場演出が終わった時
    /// </summary>
    public void OnFinishedExitConversation()
    {
        // Both departure paths end here. The steps use _guestSeat.Id up to the final ResetData, so
        // that call has to come last.
        Debug.Log("Guest::OnFinishedExitConversation");
        if (status == Status.EVENT)
        {
            GameManager.IsExitEvent = false;
            this.conversationObjects[0].SetActive(false);
        }
        else
        {
            this.conversationObjects[2].SetActive(false);
        }

        GameManager.FinishCharaEnding(_guestSeat.Id);

        // 現在ステージに存在する愚痴の消去
        foreach (Transform balloonOne in BalloonLayer.transform)
        {
            // Each remaining balloon of this guest gets its pointer-enter handler called with a
            // null event. Balloons of other guests on the shared layer are skipped.
            var balloon = balloonOne.GetComponent<Balloon>();
            if (balloon.GuestId == this._guestSeat.Id) {
                balloon.OnPointerEnter(null);
            }
        }


        // TERM stops timers and keeps the windows hidden. ExitSeat receives the Position as an
        // int.
        status = Status.TERM;
        _guestViewManager.ExitSeat((int)_position);

        // ゲストデータ破棄
        ResetData();
    }
    #endregion

    /// <summary>
    /// 愚痴を生成するかを評価する
    /// </summary>
    /// <returns></returns>
    private bool CanCreateGuchi(float servedFoodsAvailableTime)
    {
        // Returns false when the stay has run out, the shared layer already holds GUCHI_COUNT_MAX
        // balloons from any guest, Energy is spent, or food time is zero or less.
        bool isMinusTime = servedFoodsAvailableTime <= 0;

        if (IsTimeUp())
        {
            // 制限時間を過ぎたら愚痴を作らない
            return false;
        }

        // ステージ上に30個以上あると愚痴の生成を止める
        if ((BalloonLayer.transform.childCount >= GameDef.GUCHI_COUNT_MAX)     // 最大表示数の超過判定
            || (_guestSeat.Energy <= 0)    // 残数0以下
            || isMinusTime)  // フードによるステータスがマイナス
               {
            // ここでreturnして愚痴生成をキャンセルする。
            return false;
        }

        return true;
    }

    /// <summary>
    /// 愚痴を抽選
    /// </summary>
    /// <returns></returns>
    private void DrawGuchiNum(GameObject instance)
    {
        // Clearing this flag switches balloonDuration from the 7 s first wait to 27 s for later
        // waits.
        this._guestSeat.IsFirstGuchiPop = false;
        int guestId = this._guestSeat.Id;

        Debug.Log("愚痴を抽選して描画： guestId=" + guestId);

        var save = SaveManager.Instance.Guchies;

        // Creating an empty entry lets the prerequisite lookup below read this guest's collected
        // complaints without a missing key.
        if (!save.ContainsKey(guestId))
        {
            save[guestId] = new Dictionary<int, Ralnebex.SaveData.Entity.Guchi>();
        }

        var guchiSaves = save[guestId];

        var guchies = JsonManager.Instance.Guchies[guestId];
        // Candidates must be enabled for the current FeelLv. Example: need_guchi_id 5 with
        // pop_character_id -1 needs complaint 5 in this guest's save. With pop_character_id 3 it
        // needs complaint 5 in guest 3's save. need_guchi_id 0 always passes.
        var guchiRules = guchies.Where(g => g.Value.pop_flag[_guestSeat.FeelLv])
            .Where(g =>
            // need_guchi_id > 0 かつ pop_character_id == -1 なら、自身のセーブに need_guchi_id があること
            // need_guchi_id > 0 かつ pop_character_id ≠ -1 なら、pop_character_id のセーブに need_guchi_id があること
            (g.Value.need_guchi_id > 0
             ? (g.Value.pop_character_id == -1
                ? guchiSaves.ContainsKey(g.Value.need_guchi_id)
                : (g.Value.pop_character_id != -1
                    && save.ContainsKey(g.Value.pop_character_id)
                    && save[g.Value.pop_character_id].ContainsKey(g.Value.need_guchi_id)))
             : true
            ));


        // While an exit event is pending, every complaint whose GetExitEvent key exists in
        // ExitEvents is dropped from the draw.
        if (_guestSeat.ExitEventGuchiId != -1)
        {
            var exitEvents = JsonManager.Instance.ExitEvents;
            guchiRules = guchiRules.Where(g => !exitEvents.ContainsKey(GameDef.GetExitEvent(guestId, g.Key)));

            // 除外後の愚痴の取得
            if (guchiRules.Count() == 0)
            {
                // No complaint to show: the balloon and its energy and pop are taken back.
                Destroy(instance);
                this._guestSeat.Energy++;
                this._guestSeat.Pop--;
                return;
            }
        }

        // 愚痴を抽選
        int guchiId = guchiRules.ElementAt(UnityEngine.Random.Range(0, guchiRules.Count())).Key;
        // Random.Range with int bounds excludes the upper one, so each remaining candidate is
        // equally likely. The balloon gets its id and the current ServedFoodsPrice.
        var balloon = instance.GetComponent<Balloon>();
        balloon.SetGuchi(guestId, guchiId, SaveManager.Instance.ServedFoodsPrice);
    }


    /// <summary>
    /// 離店フェーズへの遷移
    /// </summary>
    public void Fadeout()
    {
        // This is an instant removal with no payment or checkout talk. The id is read first
        // because ResetData nulls the record, and this guest's balloons are destroyed outright.
        int guestId = GetGuestId();
        status = Status.TERM;
        _guestViewManager.ExitSeat((int)_position);
        ResetData();
        CanvasFader.Begin(gameObject, true, 0f);
        foreach (Transform balloonOne in BalloonLayer.transform)
        {
            var balloon = balloonOne.GetComponent<Balloon>();
            if (balloon.GuestId == guestId) {
                Destroy(balloonOne.gameObject);
            }
        }
        conversationObjects[2].SetActive(false);
        conversationObjects[0].SetActive(false);
    }

    /// <summary>売上金の反映</summary>
    private void UpdateMoney() {
        // Moving the Charge and zeroing it makes a second call add nothing.
        SaveManager.Instance.Money += this._guestSeat.Charge;
        this._guestSeat.Charge = 0;
    }

    /// <summary>常連ランクの更新判定</summary>
    private void UpdateFeelLv() {
        // The level is Pop/10+1, capped at FEEL_MAX_LV: Pop 25 gives level 3. The level is only
        // ever raised, and not past the save's regular level. With regular level 2, Pop 25 leaves
        // FeelLv at its current value if that is already 2.
        var lv = (PopLevel)Math.Min((int)Enum.ToObject(typeof(PopLevel), this._guestSeat.Pop / 10 + 1), GameDef.FEEL_MAX_LV);
        if ((int)lv <= (int)this._guestSeat.FeelLv) {
            // ゲストランクが上がらなければreturn;
            return;
        }

        var gData = SaveManager.Instance.Guests[this._guestSeat.Id];
        // 常連ランクを超える場合は更新しない。
        if ((int)lv > (int)gData.GetRegularLevel()) {
            return;
        }
        this._guestSeat.FeelLv = lv;
        Debug.Log("_guestSeat.Id=" + _guestSeat.Id + ", (int)_guestSeat.FeelLv=" + (int)this._guestSeat.FeelLv);
        UpdateFeelLvImage((int)this._guestSeat.FeelLv);
    }

    /// <summary>
    /// The rect is resized to the texture's size before the sprite is swapped. Unlike Show, the
    /// position is not recalculated for the new height.
    /// </summary>
    private void UpdateFeelLvImage(int feelLv) {
        // 画像の差し替え
        Texture2D texture2D = Utility.GetCharaTexture(this._guestSeat.Id, feelLv);

        Image img = this.gameObject.GetComponent<Image>();
        var rect = img.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(texture2D.width, texture2D.height);

        // 画像の差し替え
        img.sprite = Utility.GetCharaSprite(this._guestSeat.Id, feelLv);
    }

    /// <summary>制限時間を超えたか</summary>
    private bool IsTimeUp() {
        // Compares the accumulated StayTime against the speed-scaled limit taken in Awake.
        return _stayTimeMax <= this._guestSeat.StayTime;
    }

    /// <summary>現状の愚痴数を取得</summary>
    /// <returns></returns>
    private int CurrentGuchiCount() {
        // Returns -1 without a layer, whereas the exit-event count below returns 0 in that case.
        if (BalloonLayer == null) {
            return -1;
        }

        int result = 0;
        foreach (Transform balloonOne in BalloonLayer.transform)
        {
            var balloon = balloonOne.GetComponent<Balloon>();
            if (balloon.GuestId == this._guestSeat.Id) {
                result++;
            }
        }
        return result;
    }


    /// <summary>現状の愚痴数を取得</summary>
    /// <returns></returns>
    private int CurrentExitEventGuchiCount() {
        if (BalloonLayer == null)
        {
            return 0;
        }

        int result = 0;
        foreach (Transform balloonOne in BalloonLayer.transform)
        {
            var balloon = balloonOne.GetComponent<Balloon>();
            if (balloon.GuestId == this._guestSeat.Id && balloon.IsExitEventGuchi) {
                result++;
                // Besides counting, this repairs state. An exit-event balloon found while no id is
                // pending and the talk has not been shown makes its GuchiId the pending one, so
                // JudgeExit then takes the exit-event branch.
                if (_guestSeat.ExitEventGuchiId == -1
                    && !_isShowExitEvent)
                {
                    UnityEngine.Debug.Log("■■■■■■■ 帰りの一言イベントの不整合データを修復 ■■■■■■■");
                    _guestSeat.ExitEventGuchiId = balloon.GuchiId;
                }
            }
        }
        return result;
    }

    /// <summary>退席判定を行う</summary>
    public void JudgeExit()
    {
        // The guest leaves in one of two cases. In the first, the stay or food time has run out
        // and every balloon of this guest on screen is an exit-event one. In the second, all
        // Energy is spent, at least one balloon was emitted, and every emission is either
        // collected or an exit-event balloon. Example: Pop 12, Energy 0, Collection 11, one
        // exit-event balloon, one on screen gives 12 ≤ 12 and 1 ≤ 1, so the guest leaves.
        if (status == Status.ACTIVE)
        {
            int exitEventCount = CurrentExitEventGuchiCount();
            if ((IsTimeUp() || SaveManager.Instance.ServedFoodsAvailableTime <= 0) && CurrentGuchiCount() == exitEventCount
                || _guestSeat.Pop > 0
                    && _guestSeat.Energy <= 0  // 排出数上限に到着
                    && _guestSeat.Pop <= _guestSeat.Collection + exitEventCount    // 画面上に出ている排出数＋収集数 >= 排出数
                    && CurrentGuchiCount() <= exitEventCount)  // 愚痴がゲーム画面上に存在しない
            {
                // A pending exit event comes first. It also waits on IsGuestExitMessage; if any
                // flag is set, nothing happens and the next ACTIVE tick tries again. When it
                // starts, the talk begins 3 s later.
                if (_guestSeat.ExitEventGuchiId != -1)
                {
                    if (GameManager.WaitingPopupCount == 0 &&
                        !GameManager.IsNewGuchiEvent &&
                        !GameManager.IsNewGuestEvent &&
                        !GameManager.IsNewFoodEvent &&
                        !GameManager.IsLevelupEvent &&
                        !GameManager.IsExitEvent &&
                        !GameManager.IsGuestExitMessage)
                    {
                        Debug.Log("☆☆☆帰りの一言イベント:" + _guestSeat.ExitEventGuchiId);
                        GameManager.IsExitEvent = true;
                        status = Status.EXIT_EVENT;
                        _exitEventPageIndex = 0;
                        Invoke("StartExitEvent", 3f);
                    }
                }
                else if (this.IsFirstComplete())
                {
                    ///　完成演出実施
                    Debug.Log("相談イベントが開始");
                }
                else
                {
                    // 退席イベント
                    // 退席準備へ入ったゲストがいなければ、このゲストを登録する。
                    if (GameManager.ExitEventGuestId == -1) {
                        // ExitEventGuestId works as a single slot. Only the registered guest goes
                        // to checkout, and the others stay ACTIVE until RemoveObject or
                        // SkipAdviceEventAfter resets the slot to -1.
                        GameManager.ExitEventGuestId = _guestSeat.Id;
                    }
                    // 現在のゲストが条件を満たしていれば、退席させる。
                    if (GameManager.ExitEventGuestId == _guestSeat.Id) {
                        status = Status.FADEOUT;
                        Debug.Log("退席");
                        ShowExitMessage();
                    }
                }
            }
        }
    }

    /// <summary>イベント進行するかを確認</summary>
    /// <returns>TRUE : 完成イベントを開始した / FALSE : 未完成かすでに完成済み</returns>
    private bool IsFirstComplete()
    {
        // Completion is reached when the count of collected complaints in the save equals the
        // number defined in the JSON. Marking isCompleted makes every later call return false.
        var saveManager = SaveManager.Instance;
        var gSave = saveManager.Guests[_guestSeat.Id];
        if (!gSave.isCompleted)
        {
            bool isFirstComplete = false;
            bool isTalkShown = false;
            // 現在の愚痴数の取得
            var guchies = saveManager.Guchies[_guestSeat.Id];
            // 愚痴の総数
            var guchiCount = JsonManager.Instance.Guchies[_guestSeat.Id].Count;

            if (guchies.Count == guchiCount)
            {
                // If the event has not been shown yet, the character ending plays; otherwise the
                // staff roll starts. Both set EVENT, which freezes UpdateGuest.
                isFirstComplete = !gSave.isEventShown;
                isTalkShown = gSave.isEventShown;

                // 完成演出フラグを強制True
                gSave.isCompleted = true;
                SaveManager.Instance.Guests[_guestSeat.Id] = gSave;

                status = Status.EVENT;

                if (isFirstComplete)
                {
                    /// 初完成トリガ（ストーリー＋演出＋マジギレ＋媚びフルポップ促し＋演出）
                    StartCharaEndingTrigger();
                }
                else if(isTalkShown)
                {
                    /// スタッフロールを開始
                    StartEndingScrollTrigger();
                }
                return true;
            }
        }
        return false;
    }


    #region キャラEDトリガ通知

    /// <summary>キャラEDトリガを通知</summary>
    private void StartCharaEndingTrigger()
    {
        // Keeps retrying every 0.1 s until no popup or event flag is set, then starts the
        // character ending once.
        if (GameManager.WaitingPopupCount == 0 &&
            !GameManager.IsNewGuchiEvent &&
            !GameManager.IsNewGuestEvent &&
            !GameManager.IsNewFoodEvent &&
            !GameManager.IsLevelupEvent &&
            !GameManager.IsExitEvent)
        {
            GameManager.StartCharaEnding(_guestSeat.Id);
            return;
        }
        Invoke("StartCharaEndingTrigger", 0.1f);
    }

    /// <summary>スタッフロールを開始</summary>
    private void StartEndingScrollTrigger()
    {
        // Uses the same 0.1 s wait as above before starting the staff roll for this guest.
        if (GameManager.WaitingPopupCount == 0 &&
           !GameManager.IsNewGuchiEvent &&
           !GameManager.IsNewGuestEvent &&
           !GameManager.IsNewFoodEvent &&
           !GameManager.IsLevelupEvent &&
           !GameManager.IsExitEvent)
        {
            GameManager.StartEndingScroll(_guestSeat.Id);
            return;
        }
        Invoke("StartEndingScrollTrigger", 0.1f);
    }
    #endregion

    /// <summary>
    /// Runs 3 s after JudgeExit chooses the exit event. The first NextPageExitEvent call shows page
    /// 0, and window 3 is enabled after the fade.
    /// </summary>
    private void StartExitEvent() {
        this._guestViewManager.StartGuestExitEvent(_guestSeat.Id);
        NextPageExitEvent();
        Invoke("setInteractiveUI", CONVERSATION_APPEARANCE_TIME);
    }


    /// <summary>
    /// 完成！しちゃう
    /// </summary>
    public void StartEnding()
    {
        // Waits for a quiet moment, then marks IsExitEvent. advise_text and advise_oyaji_text are
        // strings, so Count() counts characters; when both are empty the advice is skipped and the
        // guest pays and leaves directly.
        if (GameManager.WaitingPopupCount == 0 &&
               !GameManager.IsNewGuchiEvent &&
               !GameManager.IsNewGuestEvent &&
               !GameManager.IsNewFoodEvent &&
               !GameManager.IsLevelupEvent &&
               !GameManager.IsExitEvent) {
            
            var charData = JsonManager.Instance.Characters[_guestSeat.Id];
            
            GameManager.IsExitEvent = true;

            if (charData.advise_text.Count() == 0 && charData.advise_oyaji_text.Count() == 0)
            {
                SkipAdviceEventAfter();
                return;
            }

            // 指南した後にお別れのセリフを表示する。
            conversationObjects[0].transform.Find("GuestWindow/Text").gameObject.GetComponent<Text>().text
                = charData.advise_text;
            conversationObjects[0].transform.Find("OyajiWindow/Text").gameObject.GetComponent<Text>().text
                = charData.advise_oyaji_text;
            // The window fades in 0.15 s faster than the delay, so it has finished before
            // setInteractiveUI enables the window matching status.
            CanvasFader.Begin(conversationObjects[0], false, CONVERSATION_APPEARANCE_TIME - 0.15f);
            Invoke("setInteractiveUI", CONVERSATION_APPEARANCE_TIME);
            return;
        }
        Invoke("StartEnding", 0.1f);
    }



    /// <summary>
    /// 愚痴を出すまでの時間
    /// </summary>
    /// <returns></returns>
    private float balloonDuration()
    {
        // The first balloon comes after 7 s and later ones every 27 s, both divided by DebugSpeed;
        // a speed of 3 gives about 2.33 s and 9 s.
        if(this._guestSeat.IsFirstGuchiPop)
        {
            return 7f / GameManager.DebugSpeed;
        }
        return 27f / GameManager.DebugSpeed;
    }

    /// <summary>会話の生存時間をremoveする</summary>
    public void RemoveIncomingConversation() {
        // Only acts while the greeting is visible. Cancelling the timer and fading now still ends
        // in onFinishedConversation, so the guest becomes ACTIVE.
        if (this.conversationObjects[1].activeInHierarchy) {
            CancelInvoke("RemoveConversation");
            this.RemoveConversation();
        }
    }

    /// <summary>愚痴の収集数加算</summary>
    /// <param name="guchiType">加算する捕獲数</param>
    public void AddGuchiCollectCount(int guchiType) {
        // A missing save entry is created with its default value. The seat's Collection rises by
        // one per call, while catchedCount rises by guchiType. If the regular level differs before
        // and after the update, the level-up event is shown.
        var saveManager = SaveManager.Instance;
        int id = _guestSeat.Id;
        if (saveManager.Guests.ContainsKey(id) == false) {
            saveManager.Guests[id] = default(Ralnebex.SaveData.Entity.Guest);
        }
        var guestSave = saveManager.Guests[id];
        this._guestSeat.Collection++;
        var prevRegularLv = guestSave.GetRegularLevel();
        guestSave.catchedCount += guchiType;

        // 捕獲数更新
        saveManager.Guests[id] = guestSave;
        var resultRegularLv = guestSave.GetRegularLevel();
        if (prevRegularLv != resultRegularLv)
        {
            Debug.Log("常連度up:" + this._guestSeat.Id);
            GameManager.ShowLevelUpEvent(this._guestSeat.Id,
                (int)resultRegularLv);
        }
    }

    /// <summary>愚痴の収集数加算</summary>
    public void AddSpoilGuchiCollectionCount() {
        // Counts toward JudgeExit's collection check without touching catchedCount, so it cannot
        // raise the regular level.
        this._guestSeat.Collection++;
    }

    /// <summary>GuestIdを取得</summary>
    public int GetGuestId() {
        // Returns -1 after ResetData or before Init.
        if (_guestSeat == null) {
            return -1;
        }
        return _guestSeat.Id;
    }

    /// <summary>残排出数を初期化</summary>
    public void InitEnergy(int level) {
        // 最初のレベルは1→ levelを0スタートに変換し1上げるため、levelを直接使用している。
        this._guestSeat.Energy = (level - 1) * 10 + UnityEngine.Random.Range(0, 10);

        // 0だったらする場合は1にしておく。
        if (this._guestSeat.Energy == 0) {
            // Range's upper bound is exclusive, so level 1 rolls 0 to 9 and a 0 is bumped to 1,
            // giving 1 to 9; level 3 gives 20 to 29.
            this._guestSeat.Energy = 1;
        }

        Debug.Log("愚痴排出予定数:" + this._guestSeat.Energy);
    }

    /// <summary>売上を加算する</summary>
    /// <returns></returns>
    public void AddCharge(int price) {
        // Accumulates until UpdateMoney moves it to Money on departure.
        this._guestSeat.Charge += price;
    }

    /// <summary>売上を取得する</summary>
    /// <returns></returns>
    public int GetCharge() {
        return this._guestSeat.Charge;
    }

    /// <summary>ゲストの席データを取得する</summary>
    /// <returns></returns>
    public GuestSeta GetGuestSeta() {
        // Returns the live record object (it is a class, assigned null elsewhere), so changes made
        // by callers apply to this guest.
        return _guestSeat;
    }

    /// <summary>相談中の愚痴IDをセットする</summary>
    /// <param name="exitEventId">愚痴ID</param>
    public void AddExitEventId(int exitEventId) {
        // Once set, JudgeExit takes the exit-event branch and DrawGuchiNum drops complaints that
        // have exit events.
        _guestSeat.ExitEventGuchiId = exitEventId;
    }

    /// <summary>帰りの一言を次のページへ進める</summary>
    public void NextPageExitEvent() {
        // Each call shows one page and advances the index; the call after the last page finishes
        // the event. Example: with 3 pages, calls 1 to 3 show pages 0 to 2 and call 4 finishes.
        // The expression is set from page 0's feel_lv on the first call.
        SoundManager.Instance.PlaySE(SoundManager.SE.Select);
        var exitEventId = GameDef.GetExitEvent(_guestSeat.Id, _guestSeat.ExitEventGuchiId);
        var exitEvent = JsonManager.Instance.ExitEvents[exitEventId];

        // ページ１のときに表情を変更する。
        if (_exitEventPageIndex == 0)
        {
            UpdateFeelLvImage(exitEvent[0].feel_lv);
        }

        var guestWindow = conversationObjects[3].transform.Find("GuestWindow").gameObject;
        var oyajiWindow = conversationObjects[3].transform.Find("OyajiWindow").gameObject;

        // 最後まで読み切ったら、対象の愚痴を消化してゲストを元に戻す
        if (exitEvent.Count <= _exitEventPageIndex)
        {
            // Finishing marks the talk as shown, clears the shared flag, makes this guest's
            // balloons fully visible and touches them, hides window 3 and resumes the guest's
            // timers.
            _isShowExitEvent = true;
            _guestSeat.ExitEventGuchiId = -1;
            GameManager.IsExitEvent = false;

            foreach (Transform balloonOne in BalloonLayer.transform)
            {
                if (balloonOne.GetComponent<Balloon>().GuestId == this._guestSeat.Id)
                {
                    balloonOne.gameObject.GetComponent<CanvasGroup>().alpha = 1;
                    balloonOne.gameObject.GetComponent<Balloon>().TouchBalloon();
                }
            }
            conversationObjects[3].SetActive(false);
            this._guestViewManager.ReleaseGlayoutGuest();
            status = Status.ACTIVE;
        }
        else
        {
            // 次のページを表示
            var paragraph = exitEvent[_exitEventPageIndex];
            // Guest and host lines use separate windows; the other window is faded out only if it
            // is visible. Any other talk type shows nothing but still advances the index.
            switch (paragraph.talk_type)
            {
                case TalkType.Guest:
                    // ゲストが出たら
                    guestWindow.transform.Find("Text").GetComponent<Text>().text = paragraph.talk;
                    CanvasFader.Begin(guestWindow, false, CONVERSATION_APPEARANCE_TIME, false, null);
                    if(oyajiWindow.GetComponent<CanvasGroup>().alpha != 0)
                    {
                        CanvasFader.Begin(oyajiWindow, true, CONVERSATION_APPEARANCE_TIME);
                    }
                    break;
                case TalkType.Oyaji:
                    if(guestWindow.GetComponent<CanvasGroup>().alpha != 0)
                    {
                        CanvasFader.Begin(guestWindow, true, CONVERSATION_APPEARANCE_TIME);
                    }
                    oyajiWindow.transform.Find("Text").GetComponent<Text>().text = paragraph.talk;
                    CanvasFader.Begin(oyajiWindow, false, CONVERSATION_APPEARANCE_TIME, false, null);
                    break;
            }
            _exitEventPageIndex++;
        }
    }
}
