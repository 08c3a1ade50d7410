/*
 * Exercises the tabs of Main (shop, guest book, diary and settings), the Debug scene's set-up
 * buttons, and the page scrolls of Help and the setting help. It drives the interface through
 * Program's tap, choose, back and wait commands, then reads sprites, texts and the save. StartMain
 * writes a prepared save in Help and restarts into Main on the same folder. Cells are found by
 * path under the three tab constants, with grid and cell indexes. Number rebuilds a counter's
 * value from the last character of each digit sprite's name. Swipe and Drag feed a scroll a
 * scripted drag and then wait for it to settle.
 */
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SaveGuchi = Ralnebex.SaveData.Entity.Guchi;
using SaveGuest = Ralnebex.SaveData.Entity.Guest;

namespace Game.Tests.Rules;

/// <summary>The rules under the stall's tabs, the Debug scene's set-ups and the page scrolls.</summary>
[Collection("engine")]
public class TabRuleTests
{
    /// <summary>
    /// Tabs are instantiated under TabLayer, so their object names carry the (Clone) suffix.
    /// </summary>
    const string Shop = "TopCanvas/TabLayer/PurchaseTab(Clone)/Layer1/";
    const string Book = "TopCanvas/TabLayer/GuestTab(Clone)/";
    const string Diary = "TopCanvas/TabLayer/DiaryTab(Clone)/";

    /// <summary>Starts Main on a save past the first run, changed first by setUp.</summary>
    static void StartMain(Action<SaveManager> setUp)
    {
        var data = InProcess.NewDataPath();
        InProcess.Start("Help", data);
        var save = SaveManager.Instance;
        save.FirstLaunch();
        save.IsReview = false;
        // setUp changes the save after FirstLaunch, so its values override the first-run ones
        // before the save is written.
        setUp(save);
        save.Save(false);
        GameManager.IsNewGuchiEvent = GameManager.IsNewGuestEvent = GameManager.IsNewFoodEvent = false;
        GameManager.IsLevelupEvent = GameManager.IsExitEvent = false;
        GameManager.GuchiDuration = 0;
        InProcess.Start("Main", data);
    }

    static void OpenTab(string button)
    {
        Program.Run("tap Canvas/TabBar/" + button);
        // Half a second gives the tab time to open before the next command.
        Program.Wait(0.5f);
    }

    static GameObject At(string path) => Program.Find(path);

    /// <summary>
    /// Yields null when the Image has no sprite.
    /// </summary>
    static string SpriteAt(string path) => At(path).GetComponent<Image>().sprite?.name;

    /// <summary>A DigitsContainerController's number, read from its digit sprites.</summary>
    static int Number(string path) =>
        int.Parse(string.Concat(At(path).transform.Cast<Transform>().Select(d => d.GetComponent<Image>().sprite.name[^1])));

    [Fact]
    public void ShopBuysWithExactlyThePriceOfThePickedFoodsAndRefusesOneLess()
    {
        // Money is one coin under the 130 that foods 1, 2 and 3, already served, plus food 7 will
        // cost.
        StartMain(save => { save.ReleasedFoodIds.AddRange(new[] { 7, 12 }); save.Money = 10 + 20 + 30 + 70 - 1; });
        OpenTab("PurchaseButton");
        // Content/0/5 is the sixth cell of the first grid.
        Assert.False(At(Shop + "Foods/Content/0/5").GetComponent<Button>().interactable); // food 6, locked
        Program.Run($"tap {Shop}Foods/Content/1/0"); // food 7, the first of the second grid
        Assert.Equal("od0_01_04", SpriteAt(Shop + "Foods/Content/1/0"));
        Assert.Equal("od0_02_15", SpriteAt(Shop + "Foods/Content/1/5")); // food 12
        Assert.Equal(130, Number(Shop + "NeededMoney"));

        // The first buy is refused and changes neither Money nor the served foods. With exactly
        // 130, the second buy spends it all.
        Program.Run($"tap {Shop}BuyButton");
        var save = SaveManager.Instance;
        Assert.Equal(129, save.Money);
        Assert.Equal(new[] { 1, 2, 3 }, save.ServedFoodIds);
        save.Money = 130;
        Program.Run($"tap {Shop}BuyButton");
        Assert.Equal(0, save.Money);
        Assert.Equal(new[] { 1, 2, 3, 7 }, save.ServedFoodIds);
        // A purchase restocks the served foods to about 10800 seconds.
        Assert.InRange(save.ServedFoodsAvailableTime, 10799f, 10800f);
    }

    [Fact]
    public void ShopAndGuestBookGridsGetAPageEachWhenTheLastIsPartFull()
    {
        StartMain(_ => { });
        // Eleven foods fill one grid of 6 and part of a second with 5, giving two pages. Eight
        // guests make grids of 3, 3 and 2, giving three pages.
        JsonManager.Instance.Foods.Remove(12); // 11 foods at 6 a grid
        JsonManager.Instance.Characters.Remove(8); // 8 guests at 3 a grid
        OpenTab("PurchaseButton");
        Assert.Equal(2, At(Shop + "Foods").GetComponent<ScrollRectSnap>().HorizontalPages);
        // back closes the shop, and the one-second wait lets it leave before the guest tab opens.
        Program.Run("back");
        Program.Wait(1);
        OpenTab("GuestButton");
        Assert.Equal(3, At(Book + "Background/Guests").GetComponent<ScrollRectSnap>().HorizontalPages);
    }

    [Theory]
    [InlineData("GuestButton", "Show interstitial")]
    [InlineData("FoodButton", "Show interstitial")]
    [InlineData("DiaryButton", "Show interstitial")]
    [InlineData("SettingButton", "Show Banner")]
    public void ABackKeyPressedAgainDuringTheSlideOutClosesTheTabOnce(string button, string closed)
    {
        StartMain(_ => { });
        OpenTab(button);
        // The second back comes 0.1 seconds into the slide-out. The closing ad call must be logged
        // once, so the tab is closed only once.
        var log = InProcess.Output(() =>
        {
            Program.Run("back");
            Program.Wait(0.1f);
            Program.Run("back");
            Program.Wait(1);
        });
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, closed));
    }

    [Fact]
    public void GuestBookOrdersByListOrderLocksUnmetGuestsAndShowsTheLevelGaugeAndNewUntilOpened()
    {
        StartMain(save =>
        {
            save.Guests[2] = new SaveGuest { catchedCount = 49 };
            save.Guests[5] = new SaveGuest { catchedCount = 150, isRead = true };
        });
        // With list_order_no 0, guest 5 moves to the front of the book.
        JsonManager.Instance.Characters[5].list_order_no = 0;
        OpenTab("GuestButton");
        const string grid = Book + "Background/Guests/Content/";
        Assert.Equal("ch2_02_07", SpriteAt(grid + "0/0/Image")); // guest 5 first: pages [5 0 1] [2 3 4] ...
        // 150 catches show gauge level_03 and 49 show level_01. isRead hides New.
        Assert.Equal("level_03", SpriteAt(grid + "0/0/Gauge"));
        Assert.Null(At(grid + "0/0/New"));
        // Guest 0 has no saved record, so its cell is locked and has no Image.
        Assert.False(At(grid + "0/1").GetComponent<Button>().interactable);
        Assert.Null(At(grid + "0/1/Image"));
        Assert.Equal("level_01", SpriteAt(grid + "1/0/Gauge"));
        Assert.NotNull(At(grid + "1/0/New"));

        // Opening a guest marks it read and removes its New mark.
        Program.Run($"tap {grid}1/0");
        Assert.Null(At(grid + "1/0/New"));
        Assert.True(SaveManager.Instance.Guests[2].isRead);
        Assert.Equal("Guest 2", At(Book + "DetailView/Name").GetComponent<Text>().text);
        Assert.Null(At(Book + "DetailView/EndingButton"));
    }

    [Fact]
    public void GuestComplaintListsSplitByWeightCountCatchesAndLockComplaintsOfAnUnmetGuest()
    {
        StartMain(save =>
        {
            save.Guests[1] = new SaveGuest { catchedCount = 60 };
            // Guest 1 has two caught complaints: 1 with 4 catches, unread, and 28 with 12 catches,
            // already read.
            save.Guchies[1] = new() { [1] = new SaveGuchi { catchedCount = 4 }, [28] = new SaveGuchi { catchedCount = 12, isRead = true } };
        });
        OpenTab("GuestButton");
        Program.Run($"tap {Book}Background/Guests/Content/0/1");
        const string view = Book + "DetailView/";
        // Complaints are split across the Light, Normal and Important lists. The light list holds
        // one cell here, showing complaint 1's 4 catches and New.
        Assert.Equal(1, At(view + "LightList/Content").transform.childCount);
        Assert.Equal(4, Number(view + "LightList/Content/0/Counter/Count"));
        Assert.NotNull(At(view + "LightList/Content/0/New"));

        Program.Run($"tap {view}NormalTab");
        Assert.Null(At(view + "NormalList/Content/0/Cell")); // complaint 2, not caught
        Assert.Equal(12, Number(view + "NormalList/Content/1/Counter/Count"));
        Assert.Null(At(view + "NormalList/Content/1/New"));

        Program.Run($"tap {view}ImportantTab");
        var locked = At(view + "ImportantList/Content/0"); // complaint 3 brings guest 0, not met yet
        Assert.Equal(JsonManager.Instance.System["GUCHI_LIST_GUEST_LOCK"], locked.transform.Find("Title").GetComponent<Text>().text);
        Assert.Equal("ch5_00", locked.GetComponent<Image>().sprite.name);
        Assert.Null(At(view + "ImportantList/Content/1/Cell"));

        Program.Run($"tap {view}LightTab");
        Program.Run($"tap {view}LightList/Content/0");
        // Opening a complaint shows the guest's picture and marks the complaint read.
        Assert.Equal("ch1_02_04", SpriteAt(Book + "GuchiView/Chara"));
        Assert.Null(At(Book + "EventCanvas")); // no exit talk for this complaint
        Assert.True(SaveManager.Instance.Guchies[1][1].isRead);
    }

    [Fact]
    public void DiaryEndingNodesPlayTheirOwnEndingAndTheBackKeyThereLeavesTheDiaryOpen()
    {
        StartMain(save => save.IsGameClear = true);
        OpenTab("DiaryButton");
        Program.Run($"tap {Diary}Layer1/Scroll/Content/2/Image"); // the second listed ending, ending 9
        Program.Wait(2);
        Assert.Equal("Ending 9 before", At("EndingCanvas/Scroll/Content/MessageBeforeStill").GetComponent<Text>().text);
        // back closes only the ending, leaving the diary's Layer1 in place.
        Program.Run("back");
        Program.Wait(2);
        Assert.Null(At("EndingCanvas"));
        Assert.NotNull(At(Diary + "Layer1"));
    }

    [Fact]
    public void DiaryListArrowsScrollTwoNodesAndShowOnlyWhereTheListGoesOn()
    {
        StartMain(_ => { });
        OpenTab("DiaryButton");
        const string layer = Diary + "Layer1/";
        var scroll = At(layer + "Scroll").GetComponent<ScrollRect>();
        Assert.Null(At(layer + "UpArrow"));
        Program.Run($"tap {layer}DownArrow");
        Program.Wait(0.5f);
        // A tap on an arrow scrolls two nodes of 120 units each. UpArrow exists only away from the
        // top.
        Assert.Equal(2 * 120f, scroll.content.anchoredPosition.y, 1f);
        Assert.NotNull(At(layer + "UpArrow"));
        Program.Run($"tap {layer}UpArrow");
        Program.Wait(0.5f);
        Assert.Equal(0f, scroll.content.anchoredPosition.y, 1f);
        Assert.Null(At(layer + "UpArrow"));
        // A normalized position of 0 is the bottom; the frame lets DownArrow disappear there.
        scroll.verticalNormalizedPosition = 0;
        InProcess.Frames(1);
        Assert.Null(At(layer + "DownArrow"));
    }

    static void StartDebugOnASavedGame()
    {
        // Help only writes a save, so Debug starts on a saved game rather than a first run.
        var data = InProcess.NewDataPath();
        InProcess.Start("Help", data);
        SaveManager.Instance.Save(false);
        InProcess.Start("Debug", data);
        InProcess.Frames(1);
    }

    [Fact]
    public void DebugUnlockOnASavedGameUnlocksTheDependencyAsConsultedOnlyWhenAsked()
    {
        StartDebugOnASavedGame();
        Program.Run("choose Canvas/CharaDropdown 7");
        // Without the dependency toggle, releasing guest 7 raises it to LV4, saves its complaints
        // 1, 2, 3 and 25, and holds 26 back as a saved balloon. It also seats the guest in the
        // centre and leaves guest 6 without a record.
        Program.Run("tap Canvas/ReleaseCharacterFlag");
        var save = SaveManager.Instance;
        Assert.Equal(PopLevel.LV4, save.Guests[7].GetRegularLevel());
        Assert.False(save.Guests.ContainsKey(6));
        Assert.Equal(new[] { 1, 2, 3, 25 }, save.Guchies[7].Keys); // the last one waits as a balloon
        Assert.Equal(26, save.GetSaveBalloons().Single().guchiId);
        Assert.Equal(new[] { -1, 7, -1 }, save.SeatGuestIds);

        // With the toggle on, dependency guest 6 is completed with five complaints, while guest 7
        // is still not completed.
        Program.Run("tap Canvas/DependencyToggle");
        Program.Run("tap Canvas/ReleaseCharacterFlag");
        Assert.True(save.Guests[6].isCompleted);
        Assert.Equal(5, save.Guchies[6].Count);
        Assert.False(save.Guests[7].isCompleted);

        Program.Run("tap Canvas/ReleaseCharacterFlag"); // again, the dependency already saved
        Assert.True(save.Guests[6].isCompleted);
        Assert.Equal(PopLevel.LV4, save.Guests[7].GetRegularLevel());
    }

    [Fact]
    public void DebugSetUpsReleaseEachFoodOnceLeaveTheFavouritesInTheMasterDataAndDropAnEarlierSetUpsSeat()
    {
        StartDebugOnASavedGame();
        var favourites = JsonManager.Instance.Characters[1].favorite_food_ids.ToList();
        Program.Run("choose Canvas/CharaDropdown 1");
        Program.Run("tap Canvas/ReleaseCharacterFlag");
        // The second release must not add foods twice: released foods equal the master food keys.
        // Served foods become guest 1's favourites, which the master list keeps.
        Program.Run("tap Canvas/ReleaseCharacterFlag");
        var save = SaveManager.Instance;
        Assert.Equal(JsonManager.Instance.Foods.Keys.Order(), save.ReleasedFoodIds.Order());
        Assert.NotEmpty(favourites);
        Assert.Equal(favourites, save.ServedFoodIds);

        // The two-exit-event set-up seats guests 7 and 8 at the sides and empties the centre seat
        // that the earlier set-up filled.
        Program.Run("tap Canvas/TwoExitEventDebugButton");
        Assert.Equal(new int?[] { 7, null, 8 }, save.GetSaveSeatGuests().Select(s => s?.Id));
    }

    [Fact]
    public void DebugThreeEndingsSeatsGuestsAtLevel3EachWithItsNextComplaintAsABalloon()
    {
        // Debug starts on a fresh folder with no save written first.
        InProcess.Start("Debug", InProcess.NewDataPath());
        InProcess.Frames(1);
        Program.Run("tap Canvas/ThreeEndingDebugButton");
        var save = SaveManager.Instance;
        Assert.Equal(new[] { 0, 1, 4 }, save.SeatGuestIds);
        Assert.Equal(new[] { 0, 1, 4 }, save.GetSaveSeatGuests().Select(s => s.Id));
        // Each seated guest waits with its next complaint as a balloon: 34 for guest 0 and 29 for
        // guests 1 and 4.
        Assert.Equal(new[] { (0, 34), (1, 29), (4, 29) }, save.GetSaveBalloons().Select(b => (b.guestId, b.guchiId)));
        Assert.All(new[] { 0, 1, 4 }, id => Assert.Equal(PopLevel.LV3, save.Guests[id].GetRegularLevel()));
        Assert.Equal(new[] { 1, 2, 3, 33 }, save.Guchies[0].Keys);
        Assert.Equal(new[] { 5, 9, 11 }, save.ServedFoodIds);
        Assert.Equal(300000, save.Money);
    }

    static void Swipe(ScrollRectSnap snap, float to)
    {
        // The position moves between the begin and end of the drag, as a finger would move it. The
        // wait lets the snap finish.
        snap.OnBeginDrag(new PointerEventData());
        snap.horizontalNormalizedPosition = to;
        snap.OnEndDrag(new PointerEventData());
        Program.Wait(1.5f);
    }

    [Fact]
    public void HelpPagesSnapOnOnlyPastAThirdOfAPageAndTheCurrentPageDotIsNotInteractable()
    {
        InProcess.Start("Help", InProcess.NewDataPath());
        InProcess.Frames(2);
        var snap = At("Canvas/Help").GetComponent<ScrollRectSnap>(); // six pages, 0.2 apart
        // A third of a 0.2 page is about 0.067. So 0.04 snaps back to 0 and 0.08 goes on to 0.2.
        // From 0.2, 0.16 is only 0.04 back and stays, while 0.12 is 0.08 back and returns to 0.
        Swipe(snap, 0.04f);
        Assert.Equal(0f, snap.horizontalNormalizedPosition, 3);
        Swipe(snap, 0.08f);
        Assert.Equal(0.2f, snap.horizontalNormalizedPosition, 3);
        Assert.Equal(1, snap.GetCurrentHorizontalIndex());
        Assert.False(At("Canvas/Help/Dots/1").GetComponent<Toggle>().interactable);
        Assert.True(At("Canvas/Help/Dots/0").GetComponent<Toggle>().interactable);
        Assert.NotNull(At("Canvas/Help/PreviousButton"));
        Swipe(snap, 0.16f);
        Assert.Equal(0.2f, snap.horizontalNormalizedPosition, 3);
        Swipe(snap, 0.12f);
        Assert.Equal(0f, snap.horizontalNormalizedPosition, 3);
    }

    static void Drag(PageScrollRect scroll, float x, float delta)
    {
        // The content is placed mid-drag, and the release carries the given horizontal delta.
        scroll.OnBeginDrag(new PointerEventData());
        scroll.content.anchoredPosition = new Vector2(x, scroll.content.anchoredPosition.y);
        scroll.OnEndDrag(new PointerEventData { delta = new Vector2(delta, 0) });
        Program.Wait(1);
    }

    [Fact]
    public void SettingHelpDragsRoundToTheNearestPageAndAShortDragStillTurnsOnePage()
    {
        StartMain(_ => { });
        OpenTab("SettingButton");
        Program.Run("tap TopCanvas/TabLayer/SettingTab(Clone)/Layer1/HelpButton");
        Program.Wait(0.5f);
        const string help = "TopCanvas/TabLayer/SettingHelp(Clone)";
        var scroll = At(help).GetComponent<PageScrollRect>(); // pages 620 apart
        // Pages lie 620 units apart, so -620 is the next page. A drag out to +40 beyond the first
        // page falls back to page 0.
        Drag(scroll, 40, 30); // outward on the first page
        Assert.Equal(0, scroll.PageIndex);
        Assert.True(scroll.CanMove);
        // Only 100 units, under a sixth of a page, yet the drag turns one page to -620.
        Drag(scroll, -100, -30);
        Assert.Equal(-1, scroll.PageIndex);
        Assert.Equal(-620f, scroll.content.anchoredPosition.x, 1f);
        // -1320 is nearest -1240, the third page, which lights Indicator3.
        Drag(scroll, -1320, -30);
        Assert.Equal(-1240f, scroll.content.anchoredPosition.x, 1f);
        Assert.Equal("indicator_on", SpriteAt(help + "/Indicators/Indicator3"));
        // From -1140 with a delta of only 0.5, the content returns to -1240, the nearest page.
        Drag(scroll, -1140, 0.5f);
        Assert.Equal(-1240f, scroll.content.anchoredPosition.x, 1f);
    }
}
