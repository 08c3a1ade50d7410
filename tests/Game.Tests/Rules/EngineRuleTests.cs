using Ralnebex.Json;
using Ralnebex.SaveData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Tests.Rules;

/// <summary>The engine's behaviours that the game's scripts rely on, shown through the scripts.</summary>
[Collection("engine")]
public class EngineRuleTests
{
    /// <summary>A data folder past the first run, as the first help's end leaves it (food served for three hours).</summary>
    static string PlayedSave()
    {
        var data = InProcess.NewDataPath();
        InProcess.Start("Help", data);
        SaveManager.Instance.FirstLaunch();
        SaveManager.Instance.Save(false);
        return data;
    }

    static void StartMain(string data) => InProcess.Start("Main", data);

    static Transform Layer(string name) => GameObject.Find(name).transform;

    [Fact]
    public void StaticPrefabMakesOneStaticSystemWhoseJsonManagerWakesBeforeSaveManager()
    {
        InProcess.Start("Help", InProcess.NewDataPath());
        var system = SaveManager.Instance.gameObject;
        Assert.Same(system, JsonManager.Instance.gameObject);
        // The first run's Load takes the unlocked foods from JsonManager's data, read in its Awake.
        Assert.NotEmpty(SaveManager.Instance.ReleasedFoodIds);

        SceneManager.LoadScene("Title");
        InProcess.Frames(2);
        Assert.Single(Engine.Roots(), r => r.name == "StaticSystem(Clone)");
        Assert.DoesNotContain(Engine.Roots(), r => r.name == "StaticPrefab");
        Assert.Same(system, SaveManager.Instance.gameObject);

        var second = new GameObject("Sound").AddComponent<SoundManager>();
        InProcess.Frames(1);
        Assert.True(second == null); // a second sound manager removes itself
    }

    [Fact]
    public void NewGuchiPopupShowsAfterItsInvokeRetriesAndIsDestroyedWhenItsCloseHasFadedOut()
    {
        StartMain(PlayedSave());
        GameManager.ShowNewGuchiEvent(1, "New complaint", "Detail", 1, 0); // GuchiDuration 0, as a catch leaves it
        var popup = Layer("PopupLayer").GetChild(0).gameObject;
        Program.Wait(0.5f);
        Assert.False(popup.activeSelf);
        Program.Wait(1.5f);
        Assert.True(popup.activeSelf);
        Assert.Equal("New complaint", popup.transform.Find("Title").GetComponent<Text>().text);

        Program.Run("tap PopupLayer/0/CloseButton");
        Program.Wait(0.25f);
        Assert.InRange(popup.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        Program.Wait(0.5f);
        Assert.True(popup == null);
        Assert.Equal(0, Layer("PopupLayer").childCount);
    }

    [Fact]
    public void ACaughtBalloonGoesUpDownFadesOutAndIsDestroyedByITweenCallbacks()
    {
        StartMain(PlayedSave());
        for (int s = 0; s < 120 && Layer("BalloonLayer").childCount == 0; s++) Program.Wait(1);
        var balloon = Program.Find("BalloonLayer/0").GetComponent<Balloon>();
        var start = balloon.transform.localPosition;
        Program.Run("tap BalloonLayer/0/Zone");

        float top = start.y;
        Vector3? fadeFrom = null, last = null;
        for (int frame = 0; frame < 300 && balloon != null; frame++)
        {
            var p = balloon.transform.localPosition;
            top = Math.Max(top, p.y);
            if (fadeFrom == null && balloon._status == Balloon.Status.FADEOUTING) fadeFrom = p;
            last = p;
            InProcess.Frames(1);
        }
        Assert.True(balloon == null);
        Assert.Equal(start.y + 60, top, 0.5f);
        Assert.Equal(start.y, fadeFrom.Value.y, 0.5f);
        var layer = ((RectTransform)Layer("BalloonLayer")).sizeDelta;
        Assert.Equal(layer.x, last.Value.x, 1f);
        Assert.Equal(-layer.y, last.Value.y, 1f);
    }

    [Fact]
    public void SettingSwitchesSurviveAQuitAndANewStartThroughThePlayerPrefsFile()
    {
        var data = PlayedSave();
        StartMain(data);
        Program.Run("tap Canvas/TabBar/SettingButton");
        Program.Run("tap TopCanvas/TabLayer/SettingTab(Clone)/Layer1/SeButton");
        Program.Run("tap TopCanvas/TabLayer/SettingTab(Clone)/Layer1/PushButton");
        Program.Run("quit");

        InProcess.Start("Main", data);
        var menu = SaveManager.Instance.SystemMenu;
        Assert.False(menu.isBgmDisabled);
        Assert.True(menu.isSeDisabled);
        Assert.True(menu.isNotificationDisabled);
    }

    [Fact]
    public void DestroyedObjectsCompareEqualToNull()
    {
        StartMain(PlayedSave());
        // GameManager keeps its back-key menu in a static; after "No" destroys the menu, that
        // reference must read as null so the next back key opens a new one.
        Program.Run("back");
        var menu = Program.Find("TopCanvas/BackKeyMenu(Clone)");
        Program.Run("tap TopCanvas/BackKeyMenu(Clone)/NoButton");
        Assert.True(menu == null);
        Program.Run("back");
        Assert.NotNull(Program.Find("TopCanvas/BackKeyMenu(Clone)"));

        // Back to Title and into Main again: the old GameManager, still held as the singleton's
        // instance, must read as null so the new one is not taken for a duplicate.
        var first = GameManager.Instance;
        first.LoadTitle();
        Program.Wait(1);
        Program.Run("tap Canvas/MainButton");
        Assert.True(first == null);
        Assert.Same(Program.Find("GameManager").GetComponent<GameManager>(), GameManager.Instance);
    }
}
