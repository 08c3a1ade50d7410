// The boot part of the scenes: the StaticSystem prefab, the scenes Splash, Title, HouseAd, Ending,
// Debug and Help, and the first-run help prefab (the stand-in for their scene and prefab assets).
using Pririmex.Ads;
using Ralnebex;
using Ralnebex.Json;
using Ralnebex.SaveData;
using Ralnebex.Scene.Splash;
using Ralnebex.Scene.Title;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    const int HelpPages = 6;
    const float PageWidth = 720f;
    const float PageHeight = 1280f;

    /// <summary>The system singletons, added in the order their Awake methods need.</summary>
    static GameObject StaticSystemPrefab => Prefab("StaticSystem", BuildStaticSystem);

    /// <summary>The first-run help that GameManager shows; it destroys itself at its last page.</summary>
    static GameObject HelpPrefab => Prefab("Help", () => BuildHelpPages("Help", null, true).gameObject);

    /// <summary>One dot of a HorizontalDottedArrow.</summary>
    static GameObject DotPrefab => Prefab("Dot", BuildDot);

    static GameObject BuildStaticSystem()
    {
        var system = Build.Go("StaticSystem");
        system.AddComponent<JsonManager>();
        system.AddComponent<SaveManager>();
        system.AddComponent<GameModel>();
        system.AddComponent<IntentManager>();
        system.AddComponent<SoundManager>()
            .Set("ClipBgms", Build.Clips<SoundManager.BGM>("bgm_"))
            .Set("ClipSes", Build.Clips<SoundManager.SE>("se_"));
        system.AddComponent<GoogleAdsMob>();
        return system;
    }

    static GameObject BuildDot()
    {
        var dot = Build.Img("Dot", null, "dot").gameObject;
        dot.AddComponent<Toggle>();
        return dot;
    }

    /// <summary>A paged ScrollRectSnap (pages side by side in "Content") with a HorizontalDottedArrow:
    /// previous and next buttons and a dot a page. The Help scene adds its UIController to it.</summary>
    static ScrollRectSnap BuildHelpPages(string name, GameObject parent, bool isLastPageDestroy)
    {
        var root = Build.Go(name, parent).Size(PageWidth, PageHeight);
        var snap = root.AddComponent<ScrollRectSnap>();
        var content = Content(root, PageWidth * HelpPages, PageHeight, new Vector2(0, 1));
        for (int i = 0; i < HelpPages; i++)
            Build.Img("Page" + (i + 1), content.gameObject, "help" + (i + 1).ToString("D2")).gameObject.Size(PageWidth, PageHeight).At(PageWidth * i, 0);
        snap.content = content;
        snap.horizontal = true;
        snap.vertical = false;
        snap.HorizontalPages = HelpPages;
        var previous = Build.Btn("PreviousButton", root).gameObject;
        var next = Build.Btn("NextButton", root).gameObject;
        var dots = Build.Go("Dots", root);
        var arrow = root.AddComponent<HorizontalDottedArrow>()
            .Set("previousButton", previous)
            .Set("nextButton", next)
            .Set("indicatorContainer", dots)
            .Set("indicatorPrefab", DotPrefab)
            .Set("isLastPageDestroy", isLastPageDestroy);
        if (isLastPageDestroy)
        {
            arrow.Set("destroyTargetObj", root);
            root.AddComponent<HelpManager>();
        }
        return snap;
    }

    static void Splash()
    {
        StaticPrefabFirst();
        var camera = Build.Go("Main Camera").AddComponent<Camera>();
        var canvas = Build.Go("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasGroup>();
        var logo = Build.Img("Logo", canvas, "logo").gameObject;
        canvas.AddComponent<SplashUIControll>()
            .Set("_logo", logo)
            .Set("_camera", camera);
        Build.Go("AppsFlyer").AddComponent<AppsFlayerInit>();
    }

    static void Title()
    {
        StaticPrefabFirst();
        var canvas = Build.Go("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<TitleUIController>();
        Build.Img("Background", canvas, "title_bg");
        var overlay = Build.Img("OverlayBackground", canvas, "title_logo").gameObject;
        overlay.AddComponent<CanvasGroup>().alpha = 0;
        var touchToStart = Build.Img("TouchToStart", canvas, "touch_to_start").gameObject;
        touchToStart.AddComponent<CanvasGroup>().alpha = 0;

        var main = Build.Go("MainButton", canvas).Size(PageWidth, PageHeight);
        main.AddComponent<InvisibleGraphic>();
        main.AddComponent<Button>().onClick.AddPersistentListener(ui.OnClickTitle);

        var ad = Build.Btn("AdImage", canvas, ui.OnClickOfficialAd);
        ad.GetComponent<Image>().sprite = Build.Sprite("title_ad");
        ad.gameObject.AddComponent<Button01>();
        var debug = Build.Btn("DebugButton", canvas, ui.OnClickDebug);
        Build.Label("Text", debug.gameObject, "Debug");
        debug.gameObject.AddComponent<Button01>();

        ui.Set("overlayBackground", overlay)
            .Set("touchToStart", touchToStart)
            .Set("_debugButton", debug.gameObject)
            .Set("image_Ad", ad.GetComponent<Image>())
            .Set("_mainButton", main);
    }

    static void HouseAd()
    {
        var canvas = Build.Go("HouseAdCanvas");
        canvas.AddComponent<Canvas>();
        var manager = canvas.AddComponent<HouseAdManager>();
        var dialog = Build.Img("Dialog", canvas, "housead_dialog").gameObject;
        Build.Btn("BannerButton", dialog, manager.OnClickBanner).GetComponent<Image>().sprite = Build.Sprite("housead_banner");
        Build.Btn("CloseButton", dialog, manager.OnClickClosed);
        var banner = Build.Img("LocalBanner", canvas, "housead_local_banner").gameObject;
        manager.Set("_dialog", dialog).Set("_localBanner", banner);
    }

    static void Ending()
    {
        var canvas = Build.Go("EndingCanvas");
        canvas.AddComponent<CanvasGroup>().alpha = 0;
        var ui = canvas.AddComponent<Ralnebex.Scene.Ending.UIController>();
        var background = Build.Img("Background", canvas);

        var scroll = Build.Go("Scroll", canvas).Size(PageWidth, PageHeight);
        var scrollRect = scroll.AddComponent<ScrollRect>();
        var content = Build.Go("Content", scroll).Size(PageWidth, PageHeight * 3);
        scrollRect.content = (RectTransform)content.transform;
        scrollRect.horizontal = false;
        scrollRect.vertical = true;
        scroll.AddComponent<Ralnebex.Scene.Ending.AutoScroll>().Set("scrollSpeed", 1f);
        var before = Build.Label("MessageBeforeStill", content).Hide().gameObject;
        var frame = Build.Go("StillFrame", content);
        var still = Build.Img("StillImage", frame);
        var after = Build.Label("MessageAfterStill", content).Hide().gameObject;

        var foregroundContainer = Build.Go("ForegroundContainer", canvas);
        var foreground = Build.Img("Foreground", foregroundContainer, "ending_foreground");
        Build.Btn("ReturnButton", canvas, ui.OnClickReturn);
        var mask = Build.Img("TransitionMask", canvas, "black");
        mask.raycastTarget = false;
        mask.gameObject.AddComponent<CanvasGroup>().alpha = 0;

        ui.Set("background", background)
            .Set("foreground", foreground)
            .Set("stillImage", still)
            .Set("messageBeforeStill", before)
            .Set("messageAfterStill", after)
            .Set("foregroundContainer", foregroundContainer)
            .Set("transitionMask", mask.gameObject)
            .Set("sceneTransitionTime", 1f);
    }

    static void DebugScene()
    {
        StaticPrefabFirst();
        var canvas = Build.Go("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<DebugUIController>();
        var log = Build.Label("Log", canvas);
        var dropdown = Build.Go("CharaDropdown", canvas).AddComponent<Dropdown>();
        dropdown.captionText = Build.Label("Label", dropdown.gameObject);
        dropdown.onValueChanged.AddPersistentListener(ui.SetTargetCharaId);
        var toggle = Build.Go("DependencyToggle", canvas).AddComponent<Toggle>();
        toggle.isOn = false;
        toggle.onValueChanged.AddPersistentListener(ui.SetDependencySwitch);
        DebugButton(canvas, "RemoveAllUserData", ui.RemoveAllUserData);
        DebugButton(canvas, "ReleaseAllFlags", ui.ReleaseAllFlags);
        DebugButton(canvas, "ReleaseAllFlagsBeforeEnding", ui.ReleaseAllFlagsBeforeEnding);
        DebugButton(canvas, "ReleaseCharacterFlag", ui.ReleaseCharacterFlag);
        DebugButton(canvas, "DexDebugButton", ui.DexDebugButton);
        DebugButton(canvas, "TwoExitEventDebugButton", ui.TwoExitEventDebugButton);
        DebugButton(canvas, "ThreeExitEventDebugButton", ui.ThreeExitEventDebugButton);
        DebugButton(canvas, "ThreeEndingDebugButton", ui.ThreeEndingDebugButton);
        DebugButton(canvas, "CloseButton", ui.OnClickClose);
        ui.Set("debugLogText", log).Set("targetCharaDropdown", dropdown);
    }

    static void DebugButton(GameObject parent, string name, UnityEngine.Events.UnityAction click)
    {
        Build.Label("Text", Build.Btn(name, parent, click).gameObject, name);
    }

    static void Help()
    {
        StaticPrefabFirst();
        var canvas = Build.Go("Canvas");
        canvas.AddComponent<Canvas>();
        BuildHelpPages("Help", canvas, false).gameObject.AddComponent<Ralnebex.Scene.Help.UIController>();
    }
}
