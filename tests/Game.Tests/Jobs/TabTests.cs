/*
 * Opens each of the stall's tabs in the player and checks the show dumps, log lines and audio
 * lines it prints, with Number reading amounts from digit sprites. Several tests reuse one
 * PlayerProcess. In those, a run of the Debug scene taps a debug button, and the Main runs after
 * it start from the data folder that run left. Shows are read back by their order in each run's
 * output.
 */
using System.Text.RegularExpressions;
using static Game.Tests.PlayerProcess;

namespace Game.Tests.Jobs;

/// <summary>The stall's tabs (shop, food catalogue, guest book, diary, settings) and the share canvas.</summary>
public class TabTests
{
    /// <summary>Pages through the first-run help; its last page closes it and gives foods 1 to 3.</summary>
    static readonly string Help = "wait 1\n" + string.Concat(Enumerable.Repeat("tap Help(Clone)/NextButton\nwait 0.5\n", 5)) + "wait 0.5\n";

    /// <summary>A number read from its digit sprites.</summary>
    static int Number(string shown) => int.Parse(string.Concat(Regex.Matches(shown, @"\[number_(\d)\]").Select(m => m.Groups[1].Value)));

    [Fact]
    public void ShopStartsFromTheServedFoodsSumsTheirPriceAndBuysOnlyWithEnoughMoney()
    {
        const string shop = "TopCanvas/TabLayer/PurchaseTab(Clone)/Layer1/";
        var p = new PlayerProcess();
        // Show 0 reads the needed money before any tap. Both buy taps, before and after the three
        // food taps, are expected to fail.
        var poor = p.Run(Help + $"tap Canvas/TabBar/PurchaseButton\nwait 0.5\nshow {shop}NeededMoney\ntap {shop}BuyButton\n"
            + $"tap {shop}Foods/Content/0/0\ntap {shop}Foods/Content/0/1\ntap {shop}Foods/Content/0/2\ntap {shop}BuyButton\nshow TopCanvas\n", "Main");
        Assert.Equal(60, Number(Shown(poor, 0)));
        // Counting error sounds directly after a BuyButton line proves both buys failed.
        Assert.Equal(2, Regex.Matches(poor, "BuyButton\nAudio: sound se_Error").Count);
        Assert.Contains("FoodButton(Clone) [od0_02_03]", Shown(poor, 1));
        // The folder this run leaves gives the next run 300000 in money.
        p.Run("wait 0.1\ntap Canvas/DexDebugButton\n", "Debug");
        // Shows, in order: current money, needed money, needed money after the taps on foods 0 and
        // 3, the food list, TopCanvas after buying, the money and the pot.
        var rich = p.Run($"wait 0.5\ntap Canvas/TabBar/PurchaseButton\nwait 0.5\nshow {shop}CurrentMoney\nshow {shop}NeededMoney\n"
            + $"tap {shop}Foods/Content/0/0\ntap {shop}Foods/Content/0/3\nwait 0.1\nshow {shop}NeededMoney\nshow {shop}Foods\n"
            + $"tap {shop}BuyButton\nwait 1.5\nshow TopCanvas\nshow Canvas/Money\nshow Canvas/Pot\npause\n", "Main");
        Assert.Equal(300000, Number(Shown(rich, 0)));
        // The three served foods start selected: 40 + 80 + 100 = 220.
        Assert.Equal(40 + 80 + 100, Number(Shown(rich, 1)));
        // After the taps on foods 0 and 3, the 40 becomes 10, so the sum falls to 190.
        Assert.Equal(10 + 80 + 100, Number(Shown(rich, 2)));
        Assert.Contains("FoodButton(Clone) [od0_01_01]", Shown(rich, 3));
        Assert.Contains("FoodButton(Clone) [od0_02_10]", Shown(rich, 3));
        // A successful buy closes the tab within 1.5 s.
        Assert.DoesNotContain("PurchaseTab", Shown(rich, 4));
        // The buy takes exactly that sum: 300000 − 190 = 299810.
        Assert.Equal(300000 - 190, Number(Shown(rich, 5)));
        Assert.Contains("Pot2 [od1_01_01]", Shown(rich, 6));
        Assert.Matches("\"Oden\", 107\\d\\d, ", rich);
    }

    [Fact]
    public void FoodCatalogueHasAPagePerReleasedFoodAndArrowsOnlyWhereAPageLies()
    {
        const string tab = "TopCanvas/TabLayer/FoodTab(Clone)";
        // Shows, in order: the opening page, the page after one Next, the page after a second
        // Next, then TopCanvas 0.1 s and 0.6 s after the back key.
        var output = new PlayerProcess().Run(Help + $"tap Canvas/TabBar/FoodButton\nwait 0.5\nshow {tab}\n"
            + $"tap {tab}/Layer1/NextButton\nwait 1\nshow {tab}/Layer1\ntap {tab}/Layer1/NextButton\nwait 1\nshow {tab}/Layer1\n"
            + $"tap {tab}/Layer1/PreviousButton\nwait 1\nback\nwait 0.1\nshow TopCanvas\nwait 0.5\nshow TopCanvas\n", "Main");
        var first = Shown(output, 0);
        // The catalogue opens on Food 3, the highest of the foods 1 to 3 the help gives, and holds
        // no page for food 4.
        Assert.Contains("Title \"Food 3\"\n          Detail \"Food 3 detail\"", first);
        Assert.DoesNotContain("Food 4", first);
        Assert.Contains("NextButton", first);
        Assert.DoesNotContain("PreviousButton", first);
        // The middle page has both arrows; the last page ends on Previous alone.
        Assert.Contains("PreviousButton\n  NextButton", Shown(output, 1));
        Assert.EndsWith("PreviousButton", Shown(output, 2).TrimEnd());
        // Two Next taps and one Previous each play se_Page, counted only after the tab button's
        // line.
        Assert.Equal(3, Regex.Matches(output.Split("FoodButton")[1], "se_Page").Count);
        // 0.1 s after back, the tab is still there behind a background canvas at alpha 0; by 0.6 s
        // both are gone.
        Assert.Contains("BackgroundCanvas alpha=0\n    FoodTab(Clone)\n      TitleBar", Shown(output, 3));
        Assert.DoesNotContain("FoodTab", Shown(output, 4));
        Assert.DoesNotContain("BackgroundCanvas", Shown(output, 4));
    }

    [Fact]
    public void GuestBookShowsDetailsComplaintsTheExitTalkAndTheEnding()
    {
        const string tab = "TopCanvas/TabLayer/GuestTab(Clone)";
        var p = new PlayerProcess();
        // This Debug run prepares the shared folder so that the following Main run can take guest
        // 0 through its ending.
        p.Run("wait 0.1\ntap Canvas/ReleaseAllFlagsBeforeEnding\n", "Debug");
        // Guest 0 completes: its ending, then the last one, and back to Title.
        p.Run("wait 2\ntap Review(Clone)/NeverButton\ntap BalloonLayer/0/Zone\nwait 3\ntap PopupLayer/NewGuchi(Clone)/CloseButton\nwait 3\n"
            + "tap GuestViewManager/GuestSeatCenter/Advice\nwait 5\ntap EndingCanvas/ReturnButton\nwait 5\ntap EndingCanvas/ReturnButton\nwait 3\n", "Main");
        // Shows, in order: row 0 of the guests, guest 0's detail, the replayed ending, the
        // important list of the guest at row 1, its complaint view, the exit talk before and after
        // a tap, then TopCanvas after each of three back keys.
        var output = p.Run($"wait 0.5\ntap Canvas/TabBar/GuestButton\nwait 0.5\nshow {tab}/Background/Guests/Content/0\n"
            + $"tap {tab}/Background/Guests/Content/0/0\nwait 0.5\nshow {tab}/DetailView\ntap {tab}/DetailView/EndingButton\nwait 3\nshow EndingCanvas\n"
            + $"tap EndingCanvas/ReturnButton\nwait 2\ntap {tab}/DetailView/CloseButton\ntap {tab}/Background/Guests/Content/1/0\nwait 0.5\n"
            + $"tap {tab}/DetailView/ImportantTab\nwait 0.5\nshow {tab}/DetailView/ImportantList\ntap {tab}/DetailView/ImportantList/Content/1\nwait 1\n"
            + $"show {tab}/GuchiView\nshow {tab}/EventCanvas\ntap {tab}/EventCanvas\nwait 1\nshow {tab}/EventCanvas\n"
            + "back\nwait 0.1\nshow TopCanvas\nback\nwait 0.1\nshow TopCanvas\nback\nwait 0.5\nshow TopCanvas\n", "Main");
        // Each of the three guests in row 0 shows the level_04 gauge with New and Complete marks.
        Assert.Equal(3, Regex.Matches(Shown(output, 0), "Gauge \\[level_04\\]\n *New \\[new\\]\n *Complete \\[complete\\]").Count);
        var detail = Shown(output, 1);
        Assert.Contains("Name \"Guest 0\"", detail);
        Assert.Contains("Food0 [od3_01]\n  Food1 [od3_04]\n  Food2 [od3_07]\n  Profile \"Guest 0 profile\"\n  EndingButton", detail);
        Assert.Contains("Digit(Clone) [number_1]", detail);
        Assert.Contains("Ending 1 before", Shown(output, 2));
        // The important list marks complaint 23 of guest 3 as new. Tapping entry 1 opens that
        // complaint's detail and exit talk 323.
        Assert.Contains("Title \"Guest 3 complaint 23 title\"\n      New [new]", Shown(output, 3));
        Assert.Contains("Detail \"Guest 3 complaint 23 detail\"", Shown(output, 4));
        Assert.Contains("Text \"Exit talk 323 page 0\"", Shown(output, 5));
        Assert.Contains("Text \"Exit talk 323 page 1\"", Shown(output, 6));
        // Each back closes one layer: first the complaint view, then the detail view, then the
        // tab.
        Assert.Contains("DetailView", Shown(output, 7));
        Assert.DoesNotContain("GuchiView", Shown(output, 7));
        Assert.DoesNotContain("DetailView", Shown(output, 8));
        Assert.DoesNotContain("GuestTab", Shown(output, 9));
    }

    [Fact]
    public void DiaryReplaysTheOpeningShowsCaughtComplaintsWithNewAndEndingsAfterTheClear()
    {
        const string tab = "TopCanvas/TabLayer/DiaryTab(Clone)";
        const string nodes = tab + "/Layer1/Scroll/Content";
        var p = new PlayerProcess();
        // The folder this Debug run leaves gives the diary button its New mark and the list its
        // guest 3 entries.
        p.Run("wait 0.1\ntap Canvas/DexDebugButton\n", "Debug");
        // Shows, in order: the diary button, the node list, node 11's detail, the list after nodes
        // 11 and 12 were viewed, the opening replayed from node 0, and the button after leaving
        // the tab.
        var output = p.Run($"wait 0.5\nshow Canvas/TabBar/DiaryButton\ntap Canvas/TabBar/DiaryButton\nwait 0.5\nshow {nodes}\n"
            + $"tap {nodes}/11/Image\nwait 0.6\nshow {tab}/DetailView\ntap {tab}/DetailView/CloseButton\nwait 0.6\n"
            + $"tap {nodes}/12/Image\nwait 0.6\ntap {tab}/DetailView/CloseButton\nwait 0.6\nshow {nodes}\n"
            + $"tap {nodes}/0/Image\nwait 2\nshow EndingCanvas\ntap EndingCanvas/ReturnButton\nwait 2\n"
            + $"tap {tab}/TitleBar/BackButton\nwait 0.5\nshow Canvas/TabBar/DiaryButton\n", "Main");
        Assert.Contains("New [new]", Shown(output, 0));
        // The button's New mark starts fully visible, with no alpha printed.
        Assert.DoesNotContain("alpha", Shown(output, 0));
        var list = Shown(output, 1);
        Assert.Contains("Text \"Opening\"", list);
        Assert.Contains("Text \"Guest 3 complaint 22 title\"\n    New [new]", list);
        Assert.Equal(3, Regex.Matches(list, "Icon").Count);
        // There are no ending entries before the clear; the ReleaseAllFlags run below adds Ending
        // 1 and Ending 3.
        Assert.DoesNotContain("Ending", list);
        Assert.Contains("OyajiBack\n    Text \"Guest 3 complaint 2 diary\"\n  GuchiDetail \"Guest 3 complaint 2 detail\"", Shown(output, 2));
        // Viewing nodes 11 and 12 clears every New mark in the list, and the button's mark is then
        // at alpha 0.
        Assert.DoesNotContain("New", Shown(output, 3));
        Assert.Contains("Opening story", Shown(output, 4));
        Assert.Contains("New [new] alpha=0", Shown(output, 5));
        p.Run("wait 0.1\ntap Canvas/ReleaseAllFlags\n", "Debug");
        var clear = p.Run($"wait 0.5\ntap Canvas/TabBar/DiaryButton\nwait 0.5\nshow {nodes}\n", "Main");
        Assert.Contains("Text \"Ending 1\"", Shown(clear, 0));
        Assert.Contains("Text \"Ending 3\"", Shown(clear, 0));
    }

    [Fact]
    public void SettingsKeepTheSwitchesAndOpenHelpStaffLicenceAndTitle()
    {
        const string tab = "TopCanvas/TabLayer/SettingTab(Clone)";
        const string help = "TopCanvas/TabLayer/SettingHelp(Clone)";
        var p = new PlayerProcess();
        // BGM is tapped three times, an odd count, so it ends off like SE and push, and the taps
        // print a loop play and a stop of bgm_Main. Quit lets the next run read the switches back.
        var first = p.Run($"wait 0.5\ntap Canvas/TabBar/SettingButton\nwait 0.5\ntap {tab}/Layer1/BgmButton\ntap {tab}/Layer1/BgmButton\n"
            + $"tap {tab}/Layer1/BgmButton\ntap {tab}/Layer1/SeButton\ntap {tab}/Layer1/PushButton\nquit\n", "Main");
        Assert.Contains("Audio: play bgm_Main (loop)", first);
        Assert.Contains("Audio: stop bgm_Main", first);
        // Shows, in order: Layer1, the staff view, the licence, the tab after both close, the help
        // after one right arrow and back, TabLayer after four more arrows, then Canvas after the
        // title-back tap.
        var output = p.Run($"wait 0.5\ntap Canvas/TabBar/SettingButton\nwait 0.5\nshow {tab}/Layer1\ntap {tab}/Layer1/StaffButton\nshow {tab}/Staff\n"
            + $"back\nwait 0.1\ntap {tab}/Layer1/LicenseButton\nshow {tab}/License\ntap {tab}/License/CloseButton\nshow {tab}\n"
            + $"tap {tab}/Layer1/HelpButton\nwait 0.5\ntap {help}/RightArrow\nwait 1\nback\nshow {help}\n"
            + string.Concat(Enumerable.Repeat($"tap {help}/RightArrow\nwait 1\n", 4)) + $"show TopCanvas/TabLayer\n"
            + $"tap {tab}/Layer1/DebugTitleBackButton\nwait 2\nshow Canvas\n", "--development", "Main");
        // All three switches read off in this new run, so the first run's taps were kept in the
        // folder.
        Assert.Equal(3, Regex.Matches(Shown(output, 0), @"\[button_off\]\n *Dot \[dot_off\]").Count);
        Assert.Contains("Version \"Ver. 1.0\"\n  DebugTitleBackButton", Shown(output, 0));
        Assert.Contains("Staff [staff]", Shown(output, 1));
        Assert.Contains("License [license]", Shown(output, 2));
        Assert.DoesNotContain("Staff [staff]", Shown(output, 3));
        Assert.DoesNotContain("License [license]", Shown(output, 3));
        // After one right arrow and the back key, the help is still open on its second indicator,
        // with both arrows shown.
        Assert.Contains("Indicator1 [indicator_off]\n    Indicator2 [indicator_on]", Shown(output, 4));
        Assert.Contains("LeftArrow\n  RightArrow", Shown(output, 4));
        // By four more right-arrow taps the help has closed, leaving the setting tab.
        Assert.DoesNotContain("SettingHelp", Shown(output, 5));
        Assert.Contains("SettingTab(Clone)", Shown(output, 5));
        // Title back leads to a scene with a MainButton.
        Assert.Contains("MainButton", Shown(output, 6));
        var release = p.Run($"wait 0.5\ntap Canvas/TabBar/SettingButton\nwait 0.5\nshow {tab}/Layer1\n", "Main");
        // A run without --development has no title-back button.
        Assert.DoesNotContain("DebugTitleBackButton", Shown(release, 0));
    }

    [Fact]
    public void ShareTakesAScreenshotAndSendsItWithTheMessageAndStoreUrl()
    {
        var p = new PlayerProcess();
        var output = p.Run("wait 0.5\ntap Canvas/ShareButton\nwait 0.5\nshow SnsCanvas(Clone)\ntap SnsCanvas(Clone)/ShareButton\n"
            + "tap SnsCanvas(Clone)/SaveButton\ntap SnsCanvas(Clone)/SaveButton\ntap SnsCanvas(Clone)/CloseButton\nwait 0.5\nshow\n", "Main");
        // Exactly one PNG is written to the data folder's cache, and its first four bytes are the
        // PNG signature.
        var shot = Directory.GetFiles(Path.Combine(p.DataPath, "cache"), "*.png").Single();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
        Assert.Contains("ShotImage []\n  Text \"Share a screenshot\"", Shown(output, 0));
        Assert.Contains("ShareButton", Shown(output, 0));
        // The share log names that same file, along with the message and the store URL.
        Assert.Contains($"Message: Share message\n  ImagePath: {shot}\n  Url: https://example.com/store/ios", output);
        Assert.Contains("CloseButton\nAudio: sound se_Back", output);
        Assert.DoesNotContain("SnsCanvas", Shown(output, 1));
    }
}
