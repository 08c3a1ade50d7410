/*
 * Runs the main game scene as a singleton. Awake copies inspector references into static fields,
 * so other code can call the static methods to spawn popups, update the money text and queue
 * endings; those methods need Awake to have run first. Each frame, Update adds any offline time
 * recorded in the save to the frame delta, drains the served-food time, and advances balloons,
 * seats and the reward button. It also shows one queued ending, handles the back key and
 * autosaves. A one-second interval refreshes the pot images and the gauge, and the ending
 * callbacks chain a character ending into the last ending and then into the Title scene.
 */
using Ralnebex;
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;
using Ralnebex.Scene.Ending;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : SingletonMonoBehaviour<GameManager>
{

    /// <summary>
    /// だしの表示
    /// </summary>
    [SerializeField] private GameObject _moneyTextObj;
    /// <summary>
    /// Static copy of the MoneyText component on _moneyTextObj, so the static UpdateMoneyText
    /// overloads work without an instance.
    /// </summary>
    private static MoneyText _moneyText;

    /// <summary>
    /// 鍋画像
    /// </summary>
    [SerializeField]
    public GameObject[] _potObjs;

    /// <summary>
    /// お客さんとの会話のポップアップを出す先
    /// </summary>
    [SerializeField] private GameObject _popupLayerObj;
    private static GameObject _popupLayer;

    [SerializeField] private Slider _odenGaugeSlider;

    /// <summary>
    /// がち本編 お客さんとの会話
    /// </summary>
    [SerializeField] private GameObject _guchiPopupPrefab;
    /// <summary>
    /// The static prefab fields below are assigned in Awake, and the static Show...Event methods
    /// instantiate from them.
    /// </summary>
    private static GameObject _guchiPopup;

    [SerializeField] private GameObject _guestPopupPrefab;
    private static GameObject _guestPopup;

    [SerializeField] private GameObject _foodPopupPrefab;
    private static GameObject _foodPopup;

    [SerializeField] private GameObject _levelupPopupPrefab;
    private static GameObject _levelupPopup;

    [SerializeField] private GameObject _helpPrefab;

    [SerializeField] private GameObject _guestViewManagerObj;
    private static GuestViewManager _guestViewManager;

    [SerializeField] private RewardButton _rewardButtonPrefab;
    private static RewardButton _rewardButton;

    [SerializeField] private Image _oyajiDiaryNewImage;
    private static Image _oyajiDiaryNew;

    [SerializeField] private GameObject _balloonLayer;


    [SerializeField] private Transform _tabCanvasLayerTransform;


    /// <summary>
    /// Androidのバックキーでメニューを表示するやつ
    /// </summary>
    [SerializeField] private GameObject _backKeyMenuPrefab;
    private static GameObject _backKeyMenu;


    /// <summary>
    /// Queue of guest ids waiting for their ending. Update shows and removes only the first entry
    /// per frame, so endings play one at a time.
    /// </summary>
    private static List<int> _endingGuests;


    public static float GuchiDuration;//ぐち再生した時間
    public static int ExitEventGuestId = -1;


    public static bool IsNewGuchiEvent;
    public static bool IsNewGuestEvent;
    public static bool IsNewFoodEvent;
    public static bool IsLevelupEvent;
    public static bool IsExitEvent;
    public static bool IsGuestExitMessage;

    /// <summary>
    /// Incremented by the guest, food and level-up popups, but not by the guchi popup.
    /// </summary>
    public static int WaitingPopupCount; //ポップアップの表示が待機しているポップアップ数

    public static float DebugSpeed = 1f;

    public static bool IsHighSpeedMode;//開発者用モード

    public static bool IsFever;


    protected override void Awake()
    {
        // A duplicate destroys only this component, not its GameObject, and skips the static
        // setup, so the statics keep the first instance's references.
        if (this != Instance)
        {
            Destroy(this);
            return;
        }

        _popupLayer = _popupLayerObj;
        _moneyText = _moneyTextObj.GetComponent<MoneyText>();
        _guchiPopup = _guchiPopupPrefab;
        _guestPopup = _guestPopupPrefab;
        _foodPopup = _foodPopupPrefab;
        _levelupPopup = _levelupPopupPrefab;
        _oyajiDiaryNew = _oyajiDiaryNewImage;
        _rewardButton = _rewardButtonPrefab;

        // GetInt returns 0 when the key is missing, so only a stored 1 raises DebugSpeed to 10.
        if (PlayerPrefs.GetInt("isHighSpeedMode") == 1)
        {
            DebugSpeed = 10f;
        }
        else
        {
            DebugSpeed = 1f;
        }


        _guestViewManager = _guestViewManagerObj.GetComponent<GuestViewManager>();
        _endingGuests = new List<int>();

        // Must follow the assignment of _oyajiDiaryNew above, because it reads that static.
        UpdateOyajiDiaryNewImage();

        var save = SaveManager.Instance;

        //セーブデータが初期化されていなければゲームの説明を表示する。
        if (!save.IsSaveInited)
        {
            Instantiate(_helpPrefab);
        }
    }

    private void Start()
    {
        UpdateMoneyText();
        // Runs once right away, so the pots and the gauge are correct before the first interval
        // tick a second later.
        UpdateGameSystem();

        //1秒ごとに行う処理。
        Observable.Interval(TimeSpan.FromSeconds(1))
            .Subscribe((l) =>
            {
                UpdateGameSystem();
            })
            .AddTo(this);
    }

    private void Update()
    {
        bool isSaved = false;

        // Below, delta may grow by the offline time, while outerDelta stays the real frame time
        // for the guchi timer, the reward button and autosave.
        var delta = Time.deltaTime;

        //お客さんのゲージと状態は実際の時間で動く必要がある
        var outerDelta = delta;

        var save = SaveManager.Instance;
        //起動時にセーブしてある時間がある場合は時間を進める
        if (save.Time != 0)
        {
            Debug.Log("save.Time=" + save.Time);
            // Only a gap of more than 5 seconds is added. For example, a gap of 120 makes this
            // frame's delta 120 plus the frame time and sets isSaved.
            var diff = Ralnebex.Utility.GetDiffCurrentDateTime(save.Time);
            if (diff > 5) //5秒以上前だったら
            {
                Debug.Log("DiffTIme=" + diff);
                delta += diff;
                isSaved = true;
            }
            // Cleared whether or not the gap was used, so the catch-up happens on a single frame.
            save.Time = 0;
        }

        // The value before this frame's drain is passed to UpdateSeat along with the new value.
        var prevServedFoodsAvailableTime = save.ServedFoodsAvailableTime;
        // Drains by the catch-up delta and is clamped at 0. For example, 30 seconds left with a
        // 120-second gap becomes 0.
        save.ServedFoodsAvailableTime -= delta;
        if (save.ServedFoodsAvailableTime < 0) {
            save.ServedFoodsAvailableTime = 0;
        }

        // 気持ちの吹き出し制御

        Transform balloonLayerTransform = _balloonLayer.GetComponentInChildren<Transform>();
        // GetComponentInChildren<Transform> returns the layer's own Transform, so this loop walks
        // the layer's direct children, each expected to carry a Balloon.
        foreach (Transform balloonTransform in balloonLayerTransform)
        {
          Balloon balloon = balloonTransform.gameObject.GetComponent<Balloon>();
          balloon.UpdateBalloon(delta);
        }


        // Seats get the catch-up delta and isSaved, so guests advance through offline time on the
        // first frame after a saved time.
        _guestViewManager.UpdateSeat(delta, save.ServedFoodsAvailableTime, isSaved, prevServedFoodsAvailableTime, IsFever);
        GuchiDuration += outerDelta;

        _rewardButton.UpdateReward(outerDelta);

        // An ending is shown only while exactly one scene is loaded.
        if (_endingGuests.Count > 0 && SceneManager.sceneCount == 1)
        {
            ShowEndingScroll(_endingGuests[0]);
            _endingGuests.RemoveAt(0);
        }


        //Androidバックキー -> Back key
        if (_tabCanvasLayerTransform.childCount == 1 && _popupLayer.transform.childCount == 0 && Ralnebex.Utility.IsDownBackKey())
        {
          if (CYReceiver.b_UseSDK_Exit)
          {
            TalkingDataGA.DoSDKCallQuit();
            Debug.Log("+++++++++++++++++++++++++++++++++调用退出接口");
            
          }
          else
          {
            // Back toggles the menu: one press creates it under TopCanvas with the exit text and a
            // quit callback, and the next press destroys it.
            if (_backKeyMenu == null)
            {
              _backKeyMenu = Instantiate(_backKeyMenuPrefab, GameObject.Find("TopCanvas").transform);
              _backKeyMenu.GetComponent<BackKeyMenu>().SetBackKeyMenu(JsonManager.Instance.System["EXIT_TITLE_TEXT"], () =>
              {
                Destroy(_backKeyMenu);
                _backKeyMenu = null;
                Application.Quit();
                Debug.Log("退出喽.--------------");
              });
            }
            else
            {
              Destroy(_backKeyMenu);
              _backKeyMenu = null;
            }
                
          }
        }
        // Autosave advances by real frame time only.
        save.AutoSave(outerDelta);
    }

    private void UpdateGameSystem()
    {
        var save = SaveManager.Instance;
        // The fraction of GameDef.ODEN_MAX left drives both the pots and the slider. For example,
        // 150 left of 300 gives 0.5.
        float gaugeValue = save.ServedFoodsAvailableTime / GameDef.ODEN_MAX;
        UpdatePotSprite(gaugeValue);
        _odenGaugeSlider.value = gaugeValue;
    }

    private Sprite GetPotFoodSprite(int foodId, bool isSinking)
    {
        // The sprite path takes the food id and a variant, 2 when sinking and 1 otherwise.
        return Resources.Load<Sprite>(string.Format(GameDef.POTFOOD_RESOURCE, foodId, isSinking ? 2 : 1));
    }

    private void UpdatePotSprite(float odenAvailable)
    {
        var save = SaveManager.Instance;
        var count = save.ServedFoodIds.Count();
        // With no served foods or no time left, every pot is hidden.
        if (count <= 0 || save.ServedFoodsAvailableTime <= 0)
        {
            foreach (var pot in _potObjs)
            {
                pot.SetActive(false);
            }
            return;
        }

        // The fraction is scaled to twice the pot count and rounded up. With 4 pots at 0.3 this
        // gives ceil(2.4)=3, so every pot stays shown; at 0.1 it gives 1, and pots 2 and 3 are
        // hidden.
        var availableIndex = Mathf.CeilToInt(_potObjs.Length * 2 * odenAvailable);
        for (var i = 0; i < _potObjs.Length; i++)
        {
            var potImage = _potObjs[i].GetComponent<Image>();

            if (i > availableIndex)
            {
                potImage.sprite = null;
                _potObjs[i].SetActive(false);
                continue;
            }

            // Foods repeat across the pots by index modulo the count, so two foods fill the pots
            // as A, B, A, B.
            var foodId = save.ServedFoodIds[i % count];
            // Integer division: with availableIndex 3, half is 1, so pots 2 and 3 use the sinking
            // sprite.
            var isSinking = (i > availableIndex / 2);
            potImage.sprite = GetPotFoodSprite(foodId, isSinking);
            _potObjs[i].SetActive(true);
        }
    }

    public static void UpdateMoneyText()
    {
        _moneyText.UpdateMoneyText();
    }

    public static void UpdateMoneyText(int money)
    {
        _moneyText.UpdateMoneyText(money);
    }

    public static void StartCharaEnding(int guestId)
    {
        _guestViewManager.StartCharaEnding(guestId);
    }

    public static void FinishCharaEnding(int guestId)
    {
        _guestViewManager.ReleaseGlayoutGuest();

        var save = SaveManager.Instance;
        var guests = save.Guests;
        var characterMaster = JsonManager.Instance.Characters[guestId];
        // All() is true for an empty list. Otherwise every listed id must be this guest or a guest
        // in the save that is completed.
        var isAllCompleted = characterMaster.ending_flag_character_id.All((uid) =>
        {
            return uid == guestId || (guests.ContainsKey(uid) && guests[uid].isCompleted);
        });

        // Queued only when this guest is completed, every flagged character is done, and the
        // ending has not been shown yet.
        bool isEnding = (!save.Guests[guestId].isEventShown && save.Guests[guestId].isCompleted && isAllCompleted);

        if (isEnding)
        {
            StartEndingScroll(guestId);
        }
    }

    public static void StartEndingScroll(int guestId)
    {
        // Only enqueues; Update shows it later. A duplicate id is skipped when played, because
        // ShowEndingScroll checks isEventShown first.
        _endingGuests.Add(guestId);
    }

    private void ShowEndingScroll(int guestId)
    {
        var save = SaveManager.Instance;
        Ralnebex.SaveData.Entity.Guest guest = save.Guests[guestId];
        var json = JsonManager.Instance;
        var characterMaster = json.Characters[guestId];

        if (!guest.isEventShown)
        {
            // The flag is set and stored back into save.Guests before the ending starts, so a
            // requeued id cannot play it twice.
            guest.isEventShown = true;
            save.Guests[guestId] = guest;

            var intentBuilder = new IntentBuilder();
            var intent = intentBuilder.SetEnding(characterMaster.ending_id)
                .SetFadeIn(true)
                .SetCallbackComplete(OnCallbackGuestEndingComplete)
                .GetIntent();
            UIController.ShowEnding(intent);
        }
    }

    public static void RemoveGuest(int guestId)
    {
        _guestViewManager.RemoveGuest(guestId);
    }

    public void StartLastEnding()
    {
        var save = SaveManager.Instance;
        // The game is marked cleared before the last ending plays.
        save.IsGameClear = true;
        var json = JsonManager.Instance;
        var endings = json.Endings;
        // Takes the final entry in the dictionary's enumeration order as the last ending.
        var ending = endings.Last();

        var intentBuilder = new IntentBuilder();
        var intent = intentBuilder.SetEnding(ending.Key)
            .SetFadeIn(true)
            .SetCallbackComplete(OnCallbackLastEndingComplete)
            .GetIntent();
        UIController.ShowEnding(intent);
    }

    public static void ShowNewGuchiEvent(int guestId, string title, string detail, int type1, int type2)
    {

        // Unlike the other popups, this one leaves WaitingPopupCount unchanged and refreshes the
        // diary New marker afterwards.
        GameObject guchiPopup = Instantiate(_guchiPopup);
        // Passing false keeps the prefab's local layout under the popup layer.
        guchiPopup.transform.SetParent(_popupLayer.transform, false);
        guchiPopup.GetComponent<NewGuchi>().Show(guestId, title, detail, type1, type2);
        UpdateOyajiDiaryNewImage();

    }

    public static void ShowNewGuestEvent(int guestId)
    {
        var json = JsonManager.Instance;
        Character characterMaster = json.Characters[guestId];

        WaitingPopupCount++;
        GameObject guestPopup = Instantiate(_guestPopup);
        guestPopup.transform.SetParent(_popupLayer.transform, false);
        guestPopup.GetComponent<NewGuest>().Show(guestId, characterMaster.name, characterMaster.profile);

    }


    public static void ShowNewFoodEvent(int foodId, string title, string detail)
    {

        WaitingPopupCount++;
        GameObject foodPopup = Instantiate(_foodPopup);
        foodPopup.transform.SetParent(_popupLayer.transform, false);
        foodPopup.GetComponent<NewFood>().Show(foodId, title, detail);

    }

    public static void ShowLevelUpEvent(int guestId, int level)
    {
        WaitingPopupCount++;
        GameObject levelupPopup = Instantiate(_levelupPopup);
        levelupPopup.transform.SetParent(_popupLayer.transform, false);

        var popup = levelupPopup.GetComponent<LevelUp>();

        var json = JsonManager.Instance;
        string detail = json.System["GUEST_LEVEL_UP_DETAIL"];
        popup.Show(guestId, detail, level);
    }

    public void LoadTitle()
    {
        GoogleAdsMob.Instance.HideBanner();
        // Saves before leaving. Destroying this GameObject also disposes the one-second
        // subscription.
        SaveManager.Instance.Save(true);
        SceneManager.LoadScene("Title");
        Destroy(gameObject);
    }

    public void OnCallbackGuestEndingComplete()
    {
        var characterMasters = JsonManager.Instance.Characters;
        var guests = SaveManager.Instance.Guests;
        // The last ending starts only when the save holds as many guests as the character master
        // and all of them are completed. Otherwise the banner and the main BGM resume.
        if (characterMasters.Count == guests.Count)
        {
            bool isAllCompleted = true;
            foreach (var pair in guests)
            {
                if (!pair.Value.isCompleted)
                {
                    isAllCompleted = false;
                    break;
                }
            }

            if (isAllCompleted)
            {
                StartLastEnding();
                return;
            }
        }
        GoogleAdsMob.Instance.ShowBanner();
        SoundManager.Instance.PlayBGM(SoundManager.BGM.Main);
    }

    public void OnCallbackLastEndingComplete()
    {
        // ReviewCount is reset before returning to the title.
        SaveManager.Instance.ReviewCount = 0;
        LoadTitle();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        
        // Going to the background saves and schedules a notification. Returning reloads the data
        // needed after a pause and notifies the reward button if it still exists.
        if (pauseStatus)
        {
            //バックグラウンドへ移行
            Debug.Log("バックグラウンドへ移行する");
            SaveManager.Instance.Save(true);
            AddLocalNotification();

        }
        else
        {
            //バックグラウンドから復帰
            Debug.Log("バックグラウンドから復帰する");
            SaveManager.Instance.LoadReturnFromPause();

            if (_rewardButton)
            {
                _rewardButton.OnAppForeground();
            }
        }
    }

    private void AddLocalNotification()
    {
        //バックグラウンドへ
        int addSec = (int)SaveManager.Instance.ServedFoodsAvailableTime;
        if (addSec > GameDef.NOTIFICATION_ODEN_POD_MIN_SEC)
        {
            var localNotification = GameObject.Find("LocalNotification").GetComponent<LocalNotification>();

            Dictionary<int, string> notifications = JsonManager.Instance.Notifications;
            // The integer Range excludes its maximum, so rnd picks a text by its enumeration
            // position. An empty table leaves the text empty.
            var rnd = UnityEngine.Random.Range(0, notifications.Count);
            int index = 0;
            string text = string.Empty;
            foreach (var k in notifications.Keys)
            {
                if (index == rnd)
                {
                    text = notifications[k];
                    break;
                }
                index++;
            }

            localNotification.AddLocalNotification(text, addSec);
        }
    }


    //おやじ日記にNew表示するか更新する。
    public static void UpdateOyajiDiaryNewImage()
    {
        // Alpha 1 shows the New marker while any guchi is unread, and 0 hides it.
        var alpha = 0f;
        if (!IsReadOnDiary())
        {
            alpha = 1f;
        }
        _oyajiDiaryNew.GetComponent<CanvasGroup>().alpha = alpha;
    }

    private static bool IsReadOnDiary()
    {
        var guchies = SaveManager.Instance.Guchies;
        // Returns false at the first guchi not read in the diary; an empty save counts as all
        // read.
        foreach (var guestGuchies in guchies)
        {
            foreach (var guchi in guestGuchies.Value)
            {
                if (!guchi.Value.isReadOnDiary)
                {
                    Debug.Log("未読 guest=" + guestGuchies.Key + ", guchi="+guchi.Key);
                    return false;
                }
            }
        }

        return true;
    }
}
