// The tabs part: the prefabs that the stall's TabCanvasSwitters open over the shared background
// (Purchase, Food, Guest, Diary, Setting, each a TabCanvasChild with its UI controller and a sliding
// title bar holding the back button), and the SNS canvas that the ShareTrigger opens.
using System;
using System.Linq;
using System.Reflection;
using Ralnebex;
using Ralnebex.Json.JsonEntity;
using Ralnebex.Scene.Guest;
using Ralnebex.Scene.Purchase;
using Ralnebex.SnsModal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    const float TabPageWidth = 560f;
    const float TabPageHeight = 700f;
    const int FoodsPerGrid = 6;
    const int GuestsPerGrid = 3;
    const float DiaryNodeHeight = 120f;

    public static GameObject PurchaseTabPrefab => Prefab("PurchaseTab", BuildPurchaseTab);
    public static GameObject FoodTabPrefab => Prefab("FoodTab", BuildFoodTab);
    public static GameObject GuestTabPrefab => Prefab("GuestTab", BuildGuestTab);
    public static GameObject DiaryTabPrefab => Prefab("DiaryTab", BuildDiaryTab);
    public static GameObject SettingTabPrefab => Prefab("SettingTab", BuildSettingTab);
    public static GameObject SnsCanvasPrefab => Prefab("SnsCanvas", BuildSnsCanvas);

    static GameObject FoodsGridPrefab => Prefab("FoodsGrid", () => Build.Go("FoodsGrid").Size(TabPageWidth, TabPageHeight));
    static GameObject FoodButtonPrefab => Prefab("FoodButton", BuildFoodButton);
    static GameObject OdenFramePrefab => Prefab("OdenFrame", BuildOdenFrame);
    static GameObject GuestGridPrefab => Prefab("GuestGrid", () => Build.Go("GuestGrid").Size(TabPageWidth, TabPageHeight));
    static GameObject GuestButtonPrefab => Prefab("GuestButton", BuildGuestButton);
    static GameObject GuchiNodePrefab => Prefab("GuchiNode", BuildGuchiNode);
    static GameObject GuchiLockNodePrefab => Prefab("GuchiLockNode", BuildGuchiLockNode);
    static GameObject DiaryNodePrefab => Prefab("DiaryNode", BuildDiaryNode);
    static GameObject SettingHelpPrefab => Prefab("SettingHelp", BuildSettingHelp);

    /// <summary>The master data, for the sizes that a layout group would give the scroll contents.</summary>
    static Struct TabData => JsonUtility.FromJson<Struct>(((TextAsset)Resources.Load("data")).text);

    /// <summary>A tab's root: the TabCanvasChild and the tab's UI controller on one object.</summary>
    static T TabRoot<T>(string name, out GameObject root) where T : MonoBehaviour
    {
        root = Build.Go(name).Size(640, 1136);
        root.AddComponent<TabCanvasChild>();
        return root.AddComponent<T>();
    }

    /// <summary>The title bar that slides in and out, holding the back button.</summary>
    static TitlebarSlider TitleBar(GameObject root, UnityAction back)
    {
        var bar = Build.Go("TitleBar", root).Size(200, 80).At(-420, 520);
        bar.AddComponent<CanvasGroup>();
        var slider = bar.AddComponent<TitlebarSlider>();
        slider.OnSlideOut = new UnityEvent();
        Build.Btn("BackButton", bar, back);
        return slider;
    }

    /// <summary>A horizontal ScrollRectSnap whose content holds the pages side by side, from the left.</summary>
    static ScrollRectSnap SnapScroll(string name, GameObject parent, int pages)
    {
        var go = Build.Go(name, parent).Size(TabPageWidth, TabPageHeight);
        var snap = go.AddComponent<ScrollRectSnap>();
        snap.content = Content(go, TabPageWidth * Math.Max(pages, 1), TabPageHeight, new Vector2(0, 1));
        snap.horizontal = true;
        snap.vertical = false;
        return snap;
    }

    static RectTransform Content(GameObject scroll, float width, float height, Vector2 pivot)
    {
        var content = (RectTransform)Build.Go("Content", scroll).Size(width, height).transform;
        content.pivot = pivot;
        return content;
    }

    /// <summary>A vertical list: a ScrollRect with its content growing downwards.</summary>
    static ScrollRect ListScroll(string name, GameObject parent, float height)
    {
        var go = Build.Go(name, parent).Size(TabPageWidth, height);
        var scroll = go.AddComponent<ScrollRect>();
        scroll.content = Content(go, TabPageWidth, height, new Vector2(0.5f, 1));
        scroll.horizontal = false;
        scroll.vertical = true;
        return scroll;
    }

    /// <summary>A click with a fixed argument (the inspector's static argument): a delegate of a
    /// static method closed over the component, which Instantiate points at the clone.</summary>
    static UnityAction Bound<T>(T target, string staticMethod) where T : Component
    {
        var method = typeof(Scenes).GetMethod(staticMethod, BindingFlags.Static | BindingFlags.NonPublic);
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);
    }

    static void SwitchToTab1(DetailViewController view) { view.OnSwitchTab(1); }
    static void SwitchToTab2(DetailViewController view) { view.OnSwitchTab(2); }
    static void SwitchToTab3(DetailViewController view) { view.OnSwitchTab(3); }

    // ---- Purchase ----

    static GameObject BuildPurchaseTab()
    {
        var ui = TabRoot<PurchaseUIController>("PurchaseTab", out var root);
        var layer1 = Build.Go("Layer1", root);
        var foodCount = TabData.food.Count;
        var scroll = SnapScroll("Foods", layer1, (foodCount + FoodsPerGrid - 1) / FoodsPerGrid);
        scroll.gameObject.AddComponent<CanvasGroup>();
        var foods = scroll.gameObject.AddComponent<FoodsContainerController>()
            .Set("foodsGridPrefab", FoodsGridPrefab)
            .Set("gridButtonLimit", FoodsPerGrid)
            .Set("foodButtonPrefab", FoodButtonPrefab);
        for (int i = 0; i < GameDef.ODEN_SIIRE_MAX; i++)
            Build.Img("FoodSlot" + i, layer1).gameObject.AddComponent<FoodSlotController>();
        var current = Digits("CurrentMoney", layer1);
        var needed = Digits("NeededMoney", layer1);
        Build.Btn("BuyButton", layer1, ui.OnClickProductPurchaseButton);
        ui.Set("currentMoney", current)
            .Set("neededMoney", needed)
            .Set("titleSlider", TitleBar(root, ui.OnClickBackBtn))
            .Set("foodsContainer", foods)
            .Set("layer1", layer1);
        return root;
    }

    /// <summary>A food button, not interactable until the container sets a released food on it.</summary>
    static GameObject BuildFoodButton()
    {
        var button = Build.Btn("FoodButton", null);
        button.interactable = false;
        return button.gameObject.AddComponent<FoodButtonController>().gameObject;
    }

    // ---- Food catalogue ----

    static GameObject BuildFoodTab()
    {
        var ui = TabRoot<Ralnebex.Scene.Food.UIController>("FoodTab", out var root);
        var layer1 = Build.Go("Layer1", root);
        var scroll = SnapScroll("Foods", layer1, TabData.food.Count);
        var container = scroll.gameObject.AddComponent<Ralnebex.Scene.Food.FoodContainerController>();
        container.Set("odenFramePrefab", OdenFramePrefab)
            .Set("previousButton", Build.Btn("PreviousButton", layer1, container.ScrollToPreviousPage).gameObject)
            .Set("nextButton", Build.Btn("NextButton", layer1, container.ScrollToNextPage).gameObject);
        ui.Set("layer1", layer1).Set("titleSlider", TitleBar(root, ui.onClickBackBtn));
        return root;
    }

    static GameObject BuildOdenFrame()
    {
        var frame = Build.Go("OdenFrame").Size(TabPageWidth, TabPageHeight);
        frame.AddComponent<Ralnebex.Scene.Food.OdenFrameController>()
            .Set("odenImage", Build.Img("Image", frame))
            .Set("titleText", Build.Label("Title", frame))
            .Set("detailText", Build.Label("Detail", frame));
        return frame;
    }

    // ---- Guest book ----

    static GameObject BuildGuestTab()
    {
        var ui = TabRoot<Ralnebex.Scene.Guest.UIController>("GuestTab", out var root);
        var background = Build.Go("Background", root);
        var scroll = SnapScroll("Guests", background, (TabData.character.Count + GuestsPerGrid - 1) / GuestsPerGrid);
        var guests = scroll.gameObject.AddComponent<GuestContainerController>()
            .Set("guestGridPrefab", GuestGridPrefab)
            .Set("gridButtonLimit", GuestsPerGrid)
            .Set("guestButtonPrefab", GuestButtonPrefab);

        var detailObj = Build.Go("DetailView", root, false);
        var guchiView = BuildGuchiView(root);
        var eventCanvas = BuildEventCanvas(root);
        var detail = detailObj.AddComponent<DetailViewController>();
        detail.Set("guestImage", Build.Img("Chara", detailObj))
            .Set("guestName", Build.Label("Name", detailObj))
            .Set("foodImages", Enumerable.Range(0, 3).Select(i => Build.Img("Food" + i, detailObj)).ToArray())
            .Set("guestDetail", Build.Label("Profile", detailObj))
            .Set("endingButton", Build.Btn("EndingButton", detailObj, detail.ShowEndingScene).gameObject)
            .Set("tabButtons", new[]
            {
                Build.Btn("LightTab", detailObj, Bound(detail, nameof(SwitchToTab1))),
                Build.Btn("NormalTab", detailObj, Bound(detail, nameof(SwitchToTab2))),
                Build.Btn("ImportantTab", detailObj, Bound(detail, nameof(SwitchToTab3))),
            });
        // The complaint lists by weight (light, normal, important) are the three tabs' views.
        var lists = new[] { "LightList", "NormalList", "ImportantList" }.Select(name =>
            ListScroll(name, detailObj, 500).gameObject.AddComponent<GuchiListController>()
                .Set("guchiNodePrefab", GuchiNodePrefab)
                .Set("guchiLockNodePrefab", GuchiLockNodePrefab)
                .Set("guchiView", guchiView)
                .Set("guestEventReproduction", eventCanvas)).ToArray();
        detail.Set("guchiLists", lists).Set("tabViews", lists.Select(l => l.gameObject).ToArray());
        Build.Btn("CloseButton", detailObj, detail.CloseDetailView);

        var onClick = new OnClickEvent();
        onClick.AddPersistentListener(detail.ShowDetailView);
        guests.Set("onClick", onClick);

        ui.Set("background", background)
            .Set("titleSlider", TitleBar(root, ui.onClickBackBtn))
            .Set("_detailView", detailObj)
            .Set("_guchiView", guchiView.gameObject);
        return root;
    }

    static GameObject BuildGuestButton()
    {
        var button = Build.Btn("GuestButton", null);
        button.interactable = false;
        var go = button.gameObject;
        go.AddComponent<GuestButtonController>()
            .Set("guestImage", Build.Img("Image", go).Hide())
            .Set("levelGauge", Build.Img("Gauge", go).Hide())
            .Set("newBadge", Build.Img("New", go, "new").Hide().gameObject)
            .Set("completeBadge", Build.Img("Complete", go, "complete").Hide().gameObject);
        return go;
    }

    static T Hide<T>(this T component) where T : Component
    {
        component.gameObject.SetActive(false);
        return component;
    }

    static GameObject BuildGuchiNode()
    {
        var button = Build.Btn("GuchiNode", null);
        button.interactable = false;
        var go = button.gameObject.Size(TabPageWidth, 100);
        var counter = Build.Go("Counter", go, false);
        go.AddComponent<GuchiNodeController>()
            .Set("cellImage", Build.Img("Cell", go).Hide())
            .Set("title", Build.Label("Title", go))
            .Set("counter", counter)
            .Set("countDigitsContainer", Digits("Count", counter))
            .Set("newBadge", Build.Img("New", go, "new").Hide().gameObject);
        return go;
    }

    static GameObject BuildGuchiLockNode()
    {
        var go = Build.Btn("GuchiLockNode", null).gameObject.Size(TabPageWidth, 100);
        go.AddComponent<GuestLockNodeController>().Set("title", Build.Label("Title", go));
        return go;
    }

    static GuchiViewController BuildGuchiView(GameObject root)
    {
        var view = Build.Go("GuchiView", root, false);
        var controller = view.AddComponent<GuchiViewController>();
        controller.Set("charaTilt", Build.Img("Chara", view))
            .Set("title", Build.Label("Title", view))
            .Set("detail", Build.Label("Detail", view));
        Build.Btn("CloseButton", view, controller.Close);
        return controller;
    }

    /// <summary>The exit-talk replay: the event canvas (inactive until a complaint with an exit talk
    /// is opened; a tap turns the page) holding the guest and the two speech windows.</summary>
    static GameObject BuildEventCanvas(GameObject root)
    {
        var canvas = Build.Go("EventCanvas", root, false);
        canvas.AddComponent<CanvasGroup>();
        var guest = Build.Img("Guest", canvas).gameObject;
        var guestWindow = SpeechWindow("GuestWindow", canvas);
        var oyajiWindow = SpeechWindow("OyajiWindow", canvas);
        var replay = guest.AddComponent<GuestEventReproduction>()
            .Set("_guestWindowObj", guestWindow)
            .Set("_oyajiWindowObj", oyajiWindow)
            .Set("_eventCanvas", canvas);
        canvas.AddComponent<Image>();
        canvas.AddComponent<Button>().onClick.AddPersistentListener(replay.NextPageExitEvent);
        return guest;
    }

    /// <summary>A speech window: an image with a CanvasGroup and a "Text".</summary>
    static GameObject SpeechWindow(string name, GameObject parent, string sprite = null, float alpha = 0)
    {
        var window = Build.Img(name, parent, sprite).gameObject;
        window.AddComponent<CanvasGroup>().alpha = alpha;
        Build.Label("Text", window);
        return window;
    }

    // ---- Diary ----

    static GameObject BuildDiaryTab()
    {
        var ui = TabRoot<Ralnebex.Scene.Diary.UIController>("DiaryTab", out var root);
        var background = Build.Img("Background", root).gameObject;
        var layer1 = Build.Go("Layer1", root);
        var data = TabData;
        // The diary lists the opening, every ending with a main_end and every diary complaint,
        // shown or blank, so the content's height is fixed by the data.
        var nodes = 1 + data.ending.Count(e => e.main_end != 0) + data.guchi.Sum(g => g.guchi.Count(c => c.diary_flag));
        var scroll = ListScroll("Scroll", layer1, 800);
        scroll.content.sizeDelta = new Vector2(TabPageWidth, nodes * DiaryNodeHeight);
        scroll.gameObject.AddComponent<VerticalScroll>()
            .Set("upperArrow", Build.Btn("UpArrow", layer1).gameObject)
            .Set("lowerArrow", Build.Btn("DownArrow", layer1).gameObject);

        var detail = Build.Go("DetailView", root, false);
        detail.AddComponent<CanvasGroup>();
        var nameMask = Build.Go("NameMask", detail);
        Build.Label("Text", Build.Img("Name", nameMask).gameObject);
        Build.Label("Text", Build.Img("OyajiBack", detail).gameObject);
        Build.Label("GuchiDetail", detail);
        Build.Img("Chara", detail);
        Build.Btn("CloseButton", detail, ui.StartFeedOut);

        ui.Set("layer1", layer1)
            .Set("contentObject", scroll.content.gameObject)
            .Set("diaryNodePrefab", DiaryNodePrefab)
            .Set("detailView", detail)
            .Set("background", background)
            .Set("DetailView", detail)
            .Set("titleSlider", TitleBar(root, ui.onClickBackBtn));
        return root;
    }

    static GameObject BuildDiaryNode()
    {
        var node = Build.Go("DiaryNode").Size(TabPageWidth, DiaryNodeHeight);
        Build.Img("Icon", node).Hide();
        var balloon = Build.Img("Image", node).Hide().gameObject;
        balloon.AddComponent<Button>();
        Build.Label("Text", balloon);
        Build.Img("New", node, "new").Hide();
        return node;
    }

    // ---- Setting ----

    static GameObject BuildSettingTab()
    {
        var ui = TabRoot<Ralnebex.Scene.Setting.UIController>("SettingTab", out var root);
        var layer1 = Build.Go("Layer1", root);
        var group = layer1.AddComponent<CanvasGroup>();
        var bgm = Build.Btn("BgmButton", layer1, ui.OnClickBgm);
        var se = Build.Btn("SeButton", layer1, ui.OnClickSe);
        var push = Build.Btn("PushButton", layer1, ui.OnClickPush);
        Build.Btn("HelpButton", layer1, ui.OnClickHelp);
        Build.Btn("StaffButton", layer1, ui.OnClickShowStaff);
        Build.Btn("LicenseButton", layer1, ui.OnClickShowLicense);
        var version = Build.Label("Version", layer1, "Ver. {0}");
        var debugBack = Build.Img("DebugTitleBackButton", layer1).gameObject.AddComponent<Ralnebex.Scene.Setting.DebugTitleBackButton>();
        debugBack.gameObject.AddComponent<Button>().onClick.AddPersistentListener(debugBack.OnClick);

        var staff = Build.Img("Staff", root, "staff").Hide().gameObject;
        Build.Btn("CloseButton", staff, ui.OnClickDismissStaff);
        var license = Build.Img("License", root, "license").Hide().gameObject;
        Build.Btn("CloseButton", license, ui.OnClickDismissLicense);
#pragma warning disable CS0618 // SceneHolder is marked obsolete, yet the help pages look it up.
        Build.Go("SceneHolder", root).AddComponent<SceneHolder>().scene = SceneHolder.GameScene.Setting;
#pragma warning restore CS0618

        ui.Set("titleSlider", TitleBar(root, ui.onClickBackBtn))
            .Set("bgmButton", bgm.GetComponent<Image>())
            .Set("bgmDot", Build.Img("Dot", bgm.gameObject))
            .Set("seButton", se.GetComponent<Image>())
            .Set("seDot", Build.Img("Dot", se.gameObject))
            .Set("pushButton", push.GetComponent<Image>())
            .Set("pushDot", Build.Img("Dot", push.gameObject))
            .Set("layer1CanvasGroup", group)
            .Set("versionText", version)
            .Set("BUTTON_ON", Build.Sprite("button_on"))
            .Set("BUTTON_OFF", Build.Sprite("button_off"))
            .Set("DOT_ON", Build.Sprite("dot_on"))
            .Set("DOT_OFF", Build.Sprite("dot_off"))
            .Set("_staffObj", staff)
            .Set("_licenseObj", license)
            .Set("_helpPrefab", SettingHelpPrefab);
        return root;
    }

    /// <summary>The settings' help: six pages in a grid, moved by a PageScrollRect; arrows and page
    /// indicators from a PageUIController.</summary>
    static GameObject BuildSettingHelp()
    {
        var help = Build.Go("SettingHelp").Size(TabPageWidth, 800);
        var scroll = help.AddComponent<PageScrollRect>();
        var pages = help.AddComponent<PageUIController>();
        var content = Content(help, 620 * HelpPages, 800, new Vector2(0, 1));
        var grid = content.gameObject.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(TabPageWidth, 800);
        grid.spacing = new Vector2(60, 0);
        grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        grid.constraintCount = 1;
        for (int i = 0; i < HelpPages; i++)
            Build.Img("Page" + (i + 1), content.gameObject, "help" + (i + 1).ToString("D2"));
        scroll.content = content;
        scroll.horizontal = true;
        scroll.vertical = false;

        var on = Build.Sprite("indicator_on");
        var off = Build.Sprite("indicator_off");
        var indicators = Build.Go("Indicators", help);
        UnityAction[] jumps = { pages.OnClickLeft, pages.OnClickMiddle, pages.OnClickThird, null, null, pages.OnClickRight };
        var dots = Enumerable.Range(0, HelpPages).Select(i =>
        {
            var dot = Build.Btn("Indicator" + (i + 1), indicators, jumps[i]);
            dot.GetComponent<Image>().sprite = i == 0 ? on : off;
            return dot.gameObject;
        }).ToArray();
        pages.Set("indicators", dots)
            .Set("arrows", new[]
            {
                Build.Btn("LeftArrow", help, pages.OnClickLeftArrow).Hide().gameObject,
                Build.Btn("RightArrow", help, pages.OnClickRightArrow).gameObject,
            })
            .Set("sprites", new[] { off, on });
        pages._pageCount = HelpPages;
        return help;
    }

    // ---- SNS ----

    /// <summary>The SNS canvas: it takes a screenshot at once, shows it with the share, save and
    /// close buttons.</summary>
    static GameObject BuildSnsCanvas()
    {
        var canvas = Build.Go("SnsCanvas").Size(720, 1280);
        canvas.AddComponent<CanvasGroup>();
        canvas.AddComponent<ScreenshotManager>();
        var modal = canvas.AddComponent<SnsModalController>();
        var buttons = canvas.AddComponent<SnsButtonManager>();
        modal.Set("_shotImage", Build.Img("ShotImage", canvas).gameObject.Size(360, 640).GetComponent<Image>())
            .Set("_shotText", Build.Label("Text", canvas));
        Build.Btn("CloseButton", canvas, modal.OnClickClose);
        Build.Btn("SaveButton", canvas, modal.OnClickSave);
        buttons.Set("_shareButton", Build.Btn("ShareButton", canvas, buttons.OnClickShareButton).Hide());
        return canvas;
    }
}
