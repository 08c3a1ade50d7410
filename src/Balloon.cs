/*
 * Drives one complaint balloon on the canvas. It is set up from a guest's complaint data, drifts
 * under 2D physics, turns spoiled after enough time on screen, and pays out when caught. An owner
 * calls SetGuchi for a new balloon or RestoreGuchi with saved values, then calls UpdateBalloon
 * each frame with the elapsed time; the balloon does not update itself. Move, the Stop coroutine
 * and changeMoveStatus switch the balloon between MOVING and STOPING. A catch records the
 * complaint in save data and adds the charge through GuestViewManager. It then chains the iTween
 * callbacks MoveUp, MoveDown, Fadeout and destroy to animate the object and remove it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ralnebex.SaveData;
using Ralnebex.Json;
using Ralnebex.Json.Entity;

/// <summary>
/// 愚痴・風船オブジェクトを定義しているクラスです。
/// </summary>
public class Balloon : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    /// <summary>
    /// MOVING lets UpdateBalloon push the balloon, and STOPING waits for changeMoveStatus. TOUCHED
    /// and FADEOUTING mark a caught balloon, which SetupPosition no longer clamps and TouchBalloon
    /// will not catch again.
    /// </summary>
    public enum Status
    {
        MOVING,
        STOPING,
        TOUCHED,
        FADEOUTING
    }

    [SerializeField]
    private Text text;

    [SerializeField]
    private Image image;

    /// <summary>
    /// These ids key both the JSON complaint table and the save data's per-guest dictionary;
    /// InitGuchi sets them.
    /// </summary>
    public int GuchiId;
    public int GuestId;
    /// <summary>
    /// Seconds this balloon has been counted on screen, carried across saves by GetSaveData and
    /// RestoreGuchi; it stops growing once it reaches GameDef.SPOIL_TIME.
    /// </summary>
    public float TotalTime;

    BalloonType _balloonType;
    GameDef.GuchiType _guchiType;
    /// <summary>
    /// The amount paid to the guest when a non-spoiled balloon is caught: a new balloon takes
    /// potPrice, a restored one takes its saved price.
    /// </summary>
    int _price;
    GuestViewManager _guestViewManager;
    /// <summary>
    /// Time since the last push, and the wait before the next one; the wait is redrawn after each
    /// push.
    /// </summary>
    float _countTime;
    float _duration = 0.5f;
    const float BALLOON_SPEED = 10000f;         // 風船に加える力
    public Status _status;
    private bool _isSpoil;
    Vector2 _direction;
    Vector2 _endPosition;
    /// <summary>
    /// Both sizes are read in Start. SetupPosition uses them to clamp the balloon, and Fadeout uses
    /// the canvas size to aim its exit.
    /// </summary>
    Vector2 _canvasSize;
    Vector2 _objectSize;
    public bool IsExitEventGuchi;

    private void Awake()
    {
        // Found by object name; Catched looks the manager up again if this reference has gone.
        _guestViewManager = GameObject.Find("GuestViewManager").GetComponent<GuestViewManager>();
    }

    private void Start()
    {
        _status = Status.STOPING;

        // The parent must have a RectTransform, since its size is the area the balloon is kept
        // inside.
        _canvasSize = transform.parent.GetComponent<RectTransform>().sizeDelta;
        _objectSize = GetComponent<RectTransform>().sizeDelta;
    }

    public void UpdateBalloon(float deltaTime)
    {
        // Each call lowers alpha by 0.06, so a fully opaque balloon reaches zero after about 17
        // calls. The text is forced to black with the same alpha.
        if (_status == Status.FADEOUTING)
        {
            double a = image.color.a - 0.06;
            image.color = new Color(
                image.color.r,
                image.color.g,
                image.color.b,
                (float)a);
            text.color = new Color(
                0f,
                0f,
                0f,
                (float)a);
        }

        // 表示されたままにして（または放置して）、１２時間過ぎるとスポイル愚痴に！
        if (TotalTime >= GameDef.SPOIL_TIME)
        {
            // Once spoiled, a balloon stops counting time and moving, and its collider (its
            // physics) is off; its Zone still takes the tap that pays for it.
            if (!_isSpoil && !IsExitEventGuchi)
            {
                // スポイル愚痴の初期設定
                _isSpoil = true;

                // The text is cleared and the sprite is swapped to the spoiled background at its
                // own native size.
                text.text = string.Empty;
                image.sprite = Ralnebex.Utility.GetSpoilBallonBackground();
                image.SetNativeSize();
                GetComponent<PolygonCollider2D>().enabled = false;
            }
        }
        else
        {
            // Time advances only below SPOIL_TIME. An exit-event balloon past that time also stops
            // counting here, but it is never marked spoiled.
            _countTime += deltaTime;
            TotalTime += deltaTime;
            // A push needs both the wait to have elapsed and MOVING status. While STOPING,
            // _countTime keeps growing, so a push follows on the first frame the balloon is MOVING
            // again.
            if (_countTime >= _duration && _status == Status.MOVING)
            {
                _countTime = 0;
                // Integer Random.Range excludes its upper bound, so the next wait is 0.8 to 1.4
                // seconds.
                _duration = (Random.Range(8, 15) * 0.1f);
                Move();
            }
        }

        // 画面外に消えないようにする
        SetupPosition();
    }

    /// <summary>
    /// A price of -1 sends InitGuchi down the new-balloon branch, which uses potPrice; that branch
    /// never reads the totalTime of 0.
    /// </summary>
    public void SetGuchi(int guestId, int guchiId, int potPrice)
    {
        InitGuchi(guestId, guchiId, potPrice, -1, 0);
    }

    /// <summary>
    /// A saved price above 0 selects the restore branch. A saved price of 0 or below takes the
    /// new-balloon branch instead, with _price set to the potPrice of -1.
    /// </summary>
    public void RestoreGuchi(int guestId, int guchiId, int price, float totalTime)
    {
        InitGuchi(guestId, guchiId, -1, price, totalTime);
    }

    /// <summary>
    /// 愚痴の初期化処理。
    /// </summary>
    /// <param name="guestId"></param>
    /// <param name="guchiId"></param>
    /// <param name="potPrice"></param>
    /// <param name="price"></param>
    /// <param name="totalTime"></param>
    private void InitGuchi(int guestId, int guchiId, int potPrice, int price, float totalTime)
    {
        // Looks up the complaint's static data by guest id, then by complaint id.
        Guchi data = SingletonMonoBehaviour<JsonManager>.Instance.Guchies[guestId][guchiId];

        GuestId = guestId;
        GuchiId = guchiId;

        _balloonType = data.balloon_type;
        _guchiType = data.guchi_type;

        text.text = data.balloon_text;
        image.sprite = Ralnebex.Utility.GetBallonBackground(data.balloon_type);

        // A price of 0 or less marks a new balloon; SetGuchi always passes -1.
        bool isPositionSetting = (price <= 0);
        IsExitEventGuchi = false;

        // An exit event is considered only for a complaint the player has not collected yet. The
        // save data must hold a dictionary for GuestId.
        bool isNotCollected = !SingletonMonoBehaviour<SaveManager>.Instance.Guchies[GuestId].ContainsKey(GuchiId);
        if (isNotCollected)
        {
            Dictionary<int, Dictionary<int, ExitEvent>> exitEvents = SingletonMonoBehaviour<JsonManager>.Instance.ExitEvents;
            // GameDef.GetExitEvent maps the guest and complaint pair to an id, which counts only
            // if the JSON exit-event table contains it.
            int exitEventId = GameDef.GetExitEvent(guestId, guchiId);
            if (exitEvents.ContainsKey(exitEventId))
            {
                // Exit イベント愚痴が発生した！
                Debug.Log("特殊愚痴が発生しました=" + exitEventId);
                IsExitEventGuchi = true;
            }
        }

        if (isPositionSetting)
        {
            // 愚痴を減らし続けて、この風船が出てきたときの金額
            _price = potPrice;
            Debug.Log("発生した愚痴の金額=" + potPrice);

            // Range(-3, 3) gives -3 to 2 and Range(5, 20) gives 5 to 19. After normalizing, the
            // start direction is mostly upward, tilted at most about 31 degrees to the side.
            _direction = new Vector2((Random.Range(-3, 3) * 0.001f), (Random.Range(5, 20) * 0.001f)).normalized;
            if (!IsExitEventGuchi)
            {
                // An exit-event balloon gets no initial push and, below, plays no sound.
                GetComponent<Rigidbody2D>().AddForce(new Vector2(_direction.x * BALLOON_SPEED, _direction.y * BALLOON_SPEED));
            }
            _status = Status.STOPING;
            // After 1.0 to 1.9 seconds, changeMoveStatus lets the balloon start wandering.
            Invoke("changeMoveStatus", Random.Range(10, 20) / 10f);

            if (!IsExitEventGuchi)
            {
                if (_balloonType == BalloonType.IMPORTANT) SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Balloon2);
                else SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Balloon1);
            }
        }
        else
        {
            // すでに表示されている愚痴
            _price = price;
            // A restored balloon keeps its saved age and starts MOVING with an immediate push; its
            // position is not set here.
            TotalTime = totalTime;
            _status = Status.MOVING;
            Move();
        }

        // Exit イベント愚痴は非表示
        if (IsExitEventGuchi)
        {
            // The id is handed to GuestViewManager. The balloon is then made invisible and
            // untouchable but stays in the scene.
            _guestViewManager.AddExitEventId(guestId, guchiId);

            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<PolygonCollider2D>().enabled = false;
        }
    }

    /// <summary>
    /// ランダムな位置へ移動
    /// </summary>
    public void MoveToRandom()
    {
        // Exitイベント愚痴なら、動かさない
        if (IsExitEventGuchi)
        {
            return;
        }

        // Each axis shifts by -50 to 49 in world space, because the integer range excludes 50.
        int moveX = Random.Range(-50, 50);
        int moveY = Random.Range(-50, 50);
        gameObject.transform.position += new Vector3(moveX, moveY, 0);
    }

    /// <summary>
    /// ランダムに移動します
    /// </summary>
    private void Move()
    {
        // Exitイベント愚痴なら、動かさない
        if (IsExitEventGuchi)
        {
            return;
        }

        // Each axis is drawn from -20 to 19. If both come out 0, normalized gives a zero vector
        // and the push adds no force.
        int dx = Random.Range(-20, 20);
        int dy = Random.Range(-20, 20);
        _direction = new Vector2(dx, dy).normalized;

        // 移動が止まっている時は力を加える
        if (GetComponent<Rigidbody2D>().velocity.magnitude < 500)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(_direction.x * BALLOON_SPEED, _direction.y * BALLOON_SPEED));
        }

        // Unity cannot start a coroutine on an inactive object, so the stop timer starts only
        // while this component is active and enabled.
        if (isActiveAndEnabled)
        {
            StartCoroutine("Stop");
        }
    }

    private IEnumerator Stop()
    {
        // Waits 1.5 to 2.9 seconds before stopping, then schedules a return to MOVING 1.0 to 1.9
        // seconds later.
        yield return new WaitForSeconds(Random.Range(15, 30) / 10f);
        // A balloon caught meanwhile keeps its status.
        if (_status == Status.MOVING) _status = Status.STOPING;
        // This is scheduled even for a caught balloon. changeMoveStatus acts only on STOPING, so a
        // TOUCHED balloon is left as it is.
        Invoke("changeMoveStatus", Random.Range(10, 20) / 10f);
    }

    private void changeMoveStatus()
    {
        if (_status == Status.STOPING)
        {
            _status = Status.MOVING;
        }
    }

    /// <summary>
    /// Sends the balloon away from the point it hit, along the direction from pos to its own local
    /// position, with a force of 7000.
    /// </summary>
    private void Bound(Vector2 pos)
    {
        float dx = transform.localPosition.x - pos.x;
        float dy = transform.localPosition.y - pos.y;
        _direction = new Vector2(dx, dy).normalized;

        float speed = 7000f;
        // Velocity was just cleared, so the check below always passes and every bounce applies the
        // force.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // 移動が止まっている時は力を加える
        if (GetComponent<Rigidbody2D>().velocity.magnitude < 500)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(_direction.x * speed, _direction.y * speed));
        }
    }

    /// <summary>
    /// 画面外に消えない
    /// </summary>
    void SetupPosition()
    {
        // Exitイベント愚痴は、移動しない
        if (IsExitEventGuchi)
        {
            return;
        }

        // タッチして移動中はスルー
        if (_status == Status.TOUCHED || _status == Status.FADEOUTING)
        {
            return;
        }

        Vector3 pos = gameObject.transform.localPosition;

        // Half of the spare room in each axis. For example, a 1080-wide canvas and a 200-wide
        // balloon give (1080 - 200) / 2 = 440, so x is clamped to -440..440.
        var widthLimit = (_canvasSize.x - _objectSize.x) / 2f;
        var heightLimit = (_canvasSize.y - _objectSize.y) / 2f;
        pos.x = Mathf.Clamp(pos.x, -widthLimit, widthLimit);
        pos.y = Mathf.Clamp(pos.y, -heightLimit, heightLimit);

        gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Any 2D collision bounces the balloon away from the other object and restarts the wait before
    /// the next random push.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        Bound(col.transform.localPosition);
        _countTime = 0f;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Exitイベント愚痴なら、1回だけタッチできるからタッチを無効にする
        if (IsExitEventGuchi)
        {
            return;
        }
        TouchBalloon();
    }

    /// <summary>
    /// Catching on pointer enter lets a drag across the balloon catch it without a separate press.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Exitイベント愚痴なら、1回だけタッチできるからタッチを無効にする
        if (IsExitEventGuchi)
        {
            return;
        }
        TouchBalloon();
    }

    public void TouchBalloon()
    {
        // A balloon already caught is not caught again, e.g. by the enter and down of one touch.
        if (_status == Status.TOUCHED || _status == Status.FADEOUTING) return;
        GameManager.GuchiDuration = 0f;
        // Regist must run before Catched. For a first catch of a non-spoiled balloon, Regist
        // creates the save entry that Catched then reads and updates.
        Regist();
        Catched();
    }

    /// <summary>
    /// 愚痴タッチ時に呼ばれ、保存データにまだない愚痴を保存します。
    /// </summary>
    private void Regist()
    {
        // スポイル愚痴
        if (_isSpoil) return;

        var save = SingletonMonoBehaviour<SaveManager>.Instance;
        if (!save.Guchies[GuestId].ContainsKey(GuchiId))
        {
            // 愚痴データをJsonファイルから取得
            Ralnebex.Json.Entity.Guchi guchiData = SingletonMonoBehaviour<JsonManager>.Instance.Guchies[GuestId][GuchiId];
            // isReadOnDiary starts true for complaints without the diary flag, so only flagged
            // complaints wait to be read.
            save.Guchies[GuestId][GuchiId] = new Ralnebex.SaveData.Entity.Guchi
            {
                isReadOnDiary = !guchiData.diary_flag
            };

            // MAX値のポップレベルを出現させます
            var maxPopLv = (int)guchiData.GetMaxPopLevel();
            GameManager.WaitingPopupCount++;    // ポップ出現ポップアップ待ち量加算。
            // The popup gets the balloon type as an int and the highest pop level from the JSON
            // data.
            GameManager.ShowNewGuchiEvent(GuestId, guchiData.guchi_title, guchiData.guchi_detail, (int)_balloonType, maxPopLv);
        }
    }

    private void Catched()
    {
        _status = Status.TOUCHED;
        if (_isSpoil)
        {
            // A spoiled balloon pays the fixed GameDef.SPOIL_PAY instead of its own price and
            // leaves the complaint's save entry untouched.
            _guestViewManager.AddGuestCharge(GuestId, GameDef.SPOIL_PAY);

            _guestViewManager.AddSpoilGuchiCollectionCount(GuestId);
        }
        else
        {
            // 通常愚痴
            var save = SingletonMonoBehaviour<SaveManager>.Instance;
            var guchiSave = save.Guchies[GuestId][GuchiId];
            guchiSave.catchedCount++;
            save.Guchies[GuestId][GuchiId] = guchiSave;

            // Unity's overloaded bool test is false for a missing or destroyed component, which
            // triggers a fresh lookup by name.
            if (!_guestViewManager)
            {
                _guestViewManager = GameObject.Find("GuestViewManager").GetComponent<GuestViewManager>();
            }
            Debug.Log("加算する金額=" + _price);
            _guestViewManager.AddGuestCharge(GuestId, _price);
            _guestViewManager.AddGuchiCollectCount(GuestId, (int)_guchiType + 1);
        }
        // The collider and the Zone child are disabled so the caught balloon takes no more hits. A
        // child named Zone must exist, or Find returns null and this line throws.
        GetComponent<PolygonCollider2D>().enabled = false;
        transform.Find("Zone").gameObject.SetActive(false);
        MoveUp();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Talk);
    }

    private void MoveUp()
    {
        // Stops any running iTween on this object and its children first. The balloon then hops up
        // 60 units over 0.3 seconds and grows to 1.1 scale after 0.25 seconds.
        iTween.Stop(gameObject, true);
        // iTween calls the oncomplete method by name on this object, so renaming MoveDown, Fadeout
        // or destroy breaks the chain.
        iTween.MoveTo(gameObject, iTween.Hash(
            "y", transform.localPosition.y + 60,
            "time", 0.3f,
            "oncomplete", "MoveDown",
            "oncompletetarget", gameObject,
            "EaseType", iTween.EaseType.easeInOutQuart,
            "isLocal", true));
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 1.1f,
            "y", 1.1f,
            "time", 0.2f,
            "delay", 0.25));
    }

    private void MoveDown()
    {
        // The target y is taken from the current position when MoveUp ends. The balloon drops 60
        // units after a 0.1 second delay and scale returns to 1.
        iTween.MoveTo(gameObject, iTween.Hash(
            "y", transform.localPosition.y - 60,
            "time", 0.3f,
            "oncomplete", "Fadeout",
            "oncompletetarget", gameObject,
            "EaseType", iTween.EaseType.easeInCubic,
            "delay", 0.1,
            "isLocal", true));
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", 0.2f,
            "delay", 0.1f));
    }

    private void Fadeout()
    {
        // FADEOUTING makes UpdateBalloon dim the balloon every call and keeps SetupPosition from
        // clamping it. Meanwhile it flies in local space toward (canvas width, minus canvas
        // height) over one second.
        _status = Status.FADEOUTING;
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", _canvasSize.x,
            "y", -_canvasSize.y,
            "time", 1f,
            "oncomplete", "destroy",
            "oncompletetarget", gameObject,
            "EaseType", iTween.EaseType.easeOutCubic,
            "isLocal", true));
        // The tilt depends on the starting x: at x 0 it turns 30 degrees, and at half the canvas
        // width it turns (1 - 0.5) * 30 = 15 degrees.
        transform.Rotate(0, 0, (1 - (gameObject.transform.localPosition.x / _canvasSize.x)) * 30);
    }

    /// <summary>
    /// The oncomplete target of Fadeout, which removes the balloon when its exit ends.
    /// </summary>
    private void destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Holds what RestoreGuchi takes plus the local position. InitGuchi does not read posX or posY,
    /// so whoever restores the balloon must place it.
    /// </summary>
    public Ralnebex.SaveData.Entity.Balloon GetSaveData()
    {
        return new Ralnebex.SaveData.Entity.Balloon
        {
            guchiId = GuchiId,
            guestId = GuestId,
            price = _price,
            totalTime = TotalTime,
            posX = transform.localPosition.x,
            posY = transform.localPosition.y
        };
    }
}
