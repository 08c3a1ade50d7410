// The Main scene (the stall) and the prefabs it uses: the balloon, the popups, the back-key menu,
// the review window, the reward dialog and fever popups, the coin, the steam and the digit.
using Ralnebex;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static Sprite[] numberSprites;

    public static GameObject BalloonPrefab => Prefab("Balloon", BuildBalloon);

    public static GameObject DigitPrefab => Prefab("Digit", () => Build.Img("Digit", null).gameObject);

    /// <summary>The ten number sprites, 0 to 9.</summary>
    public static Sprite[] NumberSprites
    {
        get
        {
            if (numberSprites == null)
            {
                numberSprites = new Sprite[10];
                for (int i = 0; i < 10; i++) numberSprites[i] = Build.Sprite("number_" + i);
            }
            return numberSprites;
        }
    }

    /// <summary>A number shown in digits: a DigitsContainerController with the digit prefab and the sprites.</summary>
    public static DigitsContainerController Digits(string name, GameObject parent)
    {
        return Build.Go(name, parent).AddComponent<DigitsContainerController>()
            .Set("digitPrefab", DigitPrefab)
            .Set("numberSprites", NumberSprites);
    }

    static GameObject NewGuchiPrefab => Prefab("NewGuchi", () => BuildPopup<NewGuchi>("NewGuchi", "_titleObj"));
    static GameObject NewGuestPrefab => Prefab("NewGuest", () => BuildPopup<NewGuest>("NewGuest", "_nameObj"));
    static GameObject NewFoodPrefab => Prefab("NewFood", () => BuildPopup<NewFood>("NewFood", "_nameObj"));
    static GameObject LevelUpPrefab => Prefab("LevelUp", () => BuildPopup<LevelUp>("LevelUp", "_nameObj"));
    static GameObject BackKeyMenuPrefab => Prefab("BackKeyMenu", BuildBackKeyMenu);
    static GameObject ReviewPrefab => Prefab("Review", BuildReview);
    static GameObject RewardPopupPrefab => Prefab("RewardPopup", BuildRewardPopup);
    static GameObject FeverMoneyPopupPrefab => Prefab("FeverMoneyPopup", () => BuildFever<FeverMoneyPopup>("FeverMoneyPopup"));
    static GameObject FeverGuchiPopupPrefab => Prefab("FeverGuchiPopup", () => BuildFever<FeverGuchiPopup>("FeverGuchiPopup"));
    static GameObject CoinFlyPrefab => Prefab("CoinFly", () => Build.Img("CoinFly", null, "coin").gameObject.AddComponent<CoinFly>().gameObject);
    static GameObject PotSteamPrefab => Prefab("PotSteam", BuildPotSteam);

    static void BuildMain()
    {
        StaticPrefabFirst();
        // The GameManager wakes first (the guests read its speed); its fields are set at the end.
        var gameManager = Build.Go("GameManager").AddComponent<GameManager>();

        // The stall: pots with their steam, the gauge, the money, the buttons and the tab bar.
        var canvas = Build.Go("Canvas").Size(720, 1280);
        var pot = Build.Go("Pot", canvas).At(0, -300);
        var pots = new GameObject[GameDef.POT_NUM];
        for (int i = 0; i < pots.Length; i++) pots[i] = Build.Img("Pot" + i, pot).gameObject;
        Build.Go("Steam", pot).AddComponent<PotSteamManager>().Set("_steamPrefab", PotSteamPrefab);
        var gauge = Build.Go("Gauge", canvas).At(0, -480).AddComponent<Slider>();
        var money = Digits("Money", canvas).gameObject.At(-200, 560).Size(300, 60);
        money.AddComponent<MoneyText>();

        var popupLayer = Build.Go("PopupLayer");

        var reward = Build.Btn("RewardButton", canvas);
        reward.gameObject.At(280, 400);
        reward.gameObject.AddComponent<Animator>();
        reward.gameObject.AddComponent<CanvasGroup>();
        var rewardButton = reward.gameObject.AddComponent<RewardButton>()
            .Set("_popupLayer", popupLayer.transform)
            .Set("_rewardDialogPrefab", RewardPopupPrefab)
            .Set("_detailText", Build.Label("Text", reward.gameObject));
        reward.onClick.AddPersistentListener(rewardButton.OnClickShowRewardDialog);

        var share = Build.Btn("ShareButton", canvas);
        var shareTrigger = share.gameObject.AddComponent<ShareTrigger>().Set("_snsCanvasPrefab", SnsCanvasPrefab);
        share.onClick.AddPersistentListener(shareTrigger.OnClickShare);

        var debug = Build.Btn("DebugButton", canvas);
        var debugButton = debug.gameObject.AddComponent<DebugButton>()
            .Set("_onImage", Build.Sprite("debug_on"))
            .Set("_offImage", Build.Sprite("debug_off"));
        debug.onClick.AddPersistentListener(debugButton.Touched);

        // The layers: balloons over the play area, guests, coins, popups, tabs, fever.
        var balloonLayer = Build.Go("BalloonLayer").Size(720, 900);
        balloonLayer.AddComponent<CanvasGroup>();

        var coinFly = Build.Go("CoinFlyManager");
        var guestViewObj = Build.Go("GuestViewManager");
        var seats = new GameObject[3];
        var seatNames = new[] { "GuestSeatLeft", "GuestSeatCenter", "GuestSeatRight" };
        for (int i = 0; i < seats.Length; i++) seats[i] = BuildSeat(seatNames[i], guestViewObj, (Guest.Position)i, coinFly, balloonLayer);
        guestViewObj.AddComponent<GuestViewManager>()
            .Set("_guestSeatLeft", seats[0])
            .Set("_guestSeatCenter", seats[1])
            .Set("_guestSeatRight", seats[2])
            .Set("_balloonLayerObj", balloonLayer);
        coinFly.AddComponent<CoinFlyManager>()
            .Set("_coinPrefab", CoinFlyPrefab)
            .Set("_moveFromObj", seats[1])
            .Set("_moveToObj", money);

        var top = Build.Go("TopCanvas");
        var tabLayer = Build.Go("TabLayer", top);
        Build.Go("BackgroundCanvas", tabLayer, false).AddComponent<CanvasGroup>();
        var tabBar = Build.Go("TabBar", canvas).At(0, -600);
        Tab("PurchaseButton", tabBar, tabLayer, PurchaseTabPrefab);
        Tab("FoodButton", tabBar, tabLayer, FoodTabPrefab);
        Tab("GuestButton", tabBar, tabLayer, GuestTabPrefab);
        var diary = Tab("DiaryButton", tabBar, tabLayer, DiaryTabPrefab);
        var diaryNew = Build.Img("New", diary, "new");
        diaryNew.gameObject.AddComponent<CanvasGroup>();
        Tab("SettingButton", tabBar, tabLayer, SettingTabPrefab);

        var feverLayer = Build.Go("FeverLayer");
        var receiver = Build.Go("CYReceiver").AddComponent<CYReceiver>();
        receiver._feverMoneyPopupPrefab = FeverMoneyPopupPrefab;
        receiver._feverGuchiPopupPrefab = FeverGuchiPopupPrefab;
        receiver.m_rewardPos = feverLayer.transform;
        Build.Go("LocalNotification").AddComponent<LocalNotification>();
        Build.Go("ReviewManager").AddComponent<ReviewManager>().Set("_reviewPrefb", ReviewPrefab);

        gameManager
            .Set("_moneyTextObj", money)
            .Set("_potObjs", pots)
            .Set("_popupLayerObj", popupLayer)
            .Set("_odenGaugeSlider", gauge)
            .Set("_guchiPopupPrefab", NewGuchiPrefab)
            .Set("_guestPopupPrefab", NewGuestPrefab)
            .Set("_foodPopupPrefab", NewFoodPrefab)
            .Set("_levelupPopupPrefab", LevelUpPrefab)
            .Set("_helpPrefab", HelpPrefab)
            .Set("_guestViewManagerObj", guestViewObj)
            .Set("_rewardButtonPrefab", rewardButton)
            .Set("_oyajiDiaryNewImage", diaryNew)
            .Set("_balloonLayer", balloonLayer)
            .Set("_tabCanvasLayerTransform", tabLayer.transform)
            .Set("_backKeyMenuPrefab", BackKeyMenuPrefab);
    }

    /// <summary>A seat: the guest's image and its four talks (advice, greeting, bill, exit talk).</summary>
    static GameObject BuildSeat(string name, GameObject parent, Guest.Position position, GameObject coinFly, GameObject balloonLayer)
    {
        var seat = Build.Img(name, parent).gameObject;
        seat.AddComponent<CanvasGroup>().alpha = 0;
        var guest = seat.AddComponent<Guest>();
        guest.conversationObjects = new[]
        {
            Talk("Advice", seat, true, 1),
            Talk("Greeting", seat, false, 1),
            Talk("Bill", seat, true, 1),
            Talk("ExitTalk", seat, true, 0),
        };
        guest.conversationObjects[0].GetComponent<Button>().onClick.AddPersistentListener(guest.RemoveObject);
        guest.conversationObjects[2].GetComponent<Button>().onClick.AddPersistentListener(guest.RemoveObject);
        guest.conversationObjects[3].GetComponent<Button>().onClick.AddPersistentListener(guest.NextPageExitEvent);
        guest._position = position;
        guest.BalloonLayer = balloonLayer;
        guest.Set("_coinFlayManagerObj", coinFly);
        return seat;
    }

    /// <summary>A talk over a seat, inactive until shown: the guest's and the owner's windows, each with a "Text".</summary>
    static GameObject Talk(string name, GameObject seat, bool tappable, float windowAlpha)
    {
        var talk = Build.Go(name, seat, false).At(0, 250);
        talk.AddComponent<CanvasGroup>();
        if (tappable)
        {
            talk.AddComponent<Image>();
            talk.AddComponent<Button>();
        }
        foreach (var window in new[] { "GuestWindow", "OyajiWindow" }) SpeechWindow(window, talk, "window", windowAlpha);
        return talk;
    }

    /// <summary>A tab button: its TabCanvasSwitter opens the tab's prefab in the tab layer.</summary>
    static GameObject Tab(string name, GameObject bar, GameObject tabLayer, GameObject prefab)
    {
        var button = Build.Btn(name, bar);
        var switter = button.gameObject.AddComponent<TabCanvasSwitter>()
            .Set("_tabCanvasObj", tabLayer)
            .Set("_canvasPrefab", prefab);
        button.onClick.AddPersistentListener(switter.OnLoadPrefab);
        return button.gameObject;
    }

    static GameObject BuildBalloon()
    {
        var image = Build.Img("Balloon", null, "balloon");
        image.raycastTarget = false;
        var root = image.gameObject.Size(160, 100);
        root.AddComponent<CanvasGroup>();
        root.AddComponent<Rigidbody2D>();
        root.AddComponent<PolygonCollider2D>();
        var text = Build.Label("Text", root);
        text.raycastTarget = false;
        Build.Go("Zone", root).AddComponent<InvisibleGraphic>();
        root.AddComponent<Balloon>()
            .Set("text", text)
            .Set("image", image);
        return root;
    }

    /// <summary>A popup (NewGuchi, NewGuest, NewFood, LevelUp): the Popup title, the guest image, the texts and the close button.</summary>
    static GameObject BuildPopup<T>(string name, string titleField) where T : MonoBehaviour
    {
        var root = Build.Go(name);
        root.AddComponent<CanvasGroup>();
        var title = Build.Img("PopupTitle", root, "popup_title").gameObject;
        title.AddComponent<Popup>();
        var popup = root.AddComponent<T>()
            .Set("_popupTitleObj", title)
            .Set("_guestObj", Build.Img("Guest", root).gameObject)
            .Set(titleField, Build.Label("Title", root).gameObject)
            .Set("_detailObj", Build.Label("Detail", root).gameObject)
            .Set("_closeButtonObj", Build.Btn("CloseButton", root).gameObject);
        if (popup is NewGuchi) popup.Set("_titleFrameObj", Build.Img("TitleFrame", root).gameObject);
        return root;
    }

    static GameObject BuildBackKeyMenu()
    {
        var root = Build.Go("BackKeyMenu");
        root.AddComponent<BackKeyMenu>()
            .Set("_text", Build.Label("Text", root))
            .Set("_yes", Build.Btn("YesButton", root))
            .Set("_no", Build.Btn("NoButton", root));
        return root;
    }

    static GameObject BuildReview()
    {
        var root = Build.Go("Review");
        var review = root.AddComponent<Ralnebex.Scene.Review.UIController>()
            .Set("_chara", Build.Img("Chara", root, "chara"))
            .Set("_message", Build.Label("Message", root));
        Build.Btn("YesButton", root, review.OnClickYes);
        Build.Btn("LaterButton", root, review.OnClickNo);
        Build.Btn("NeverButton", root, review.OnClickNever);
        return root;
    }

    static GameObject BuildRewardPopup()
    {
        var root = Build.Go("RewardPopup");
        root.AddComponent<CanvasGroup>();
        var popup = root.AddComponent<RewardPopup>();
        popup._feverMoneyPopupPrefab = FeverMoneyPopupPrefab;
        popup._feverGuchiPopupPrefab = FeverGuchiPopupPrefab;
        Build.Btn("YesButton", root, popup.OnClickRewardYes);
        Build.Btn("NoButton", root, popup.OnClickRewardNo);
        return root;
    }

    static GameObject BuildFever<T>(string name) where T : MonoBehaviour
    {
        var root = Build.Img(name, null, "fever").gameObject;
        root.AddComponent<CanvasGroup>();
        Build.Label("Text", root);
        root.AddComponent<T>();
        return root;
    }

    static GameObject BuildPotSteam()
    {
        var root = Build.Img("PotSteam", null, "steam").gameObject;
        root.AddComponent<CanvasGroup>();
        root.AddComponent<PotSteam>();
        return root;
    }
}
