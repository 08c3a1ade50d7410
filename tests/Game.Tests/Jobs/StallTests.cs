/*
 * Runs the player on scripted input in the Main scene and checks what it prints: the tree dumps of
 * show commands, read back by their order with Shown, plus log and audio lines. Help, Play and
 * Money build those scripts or read the dumps. Each test starts from a fresh data folder. The
 * first test reuses one PlayerProcess, so its second run starts from what the first run left.
 */
using System.Text.RegularExpressions;
using static Game.Tests.PlayerProcess;

namespace Game.Tests.Jobs;

/// <summary>The stall, guests, balloons and leaving, in the Main scene alone.</summary>
public class StallTests
{
    /// <summary>Pages through the first-run help; its last page closes it (the gift comes 0.9 s before the end).</summary>
    static readonly string Help = "wait 1\n" + string.Concat(Enumerable.Repeat("tap Help(Clone)/NextButton\nwait 0.5\n", 5)) + "wait 0.5\n";

    /// <summary>Rounds of 6 s (a caught balloon is gone by the next): a tap on a balloon, every popup closed,
    /// the advice talks and (if bills) the bills tapped.</summary>
    static string Play(int rounds, bool bills = true) => string.Concat(Enumerable.Repeat("wait 6\ntap BalloonLayer/0/Zone\n"
        + string.Concat(new[] { "NewGuchi", "NewGuest", "NewFood", "LevelUp" }.Select(p => $"tap PopupLayer/{p}(Clone)/CloseButton\n"))
        + string.Concat(new[] { "Left", "Center", "Right" }.Select(s => $"tap GuestViewManager/GuestSeat{s}/Advice\n" + (bills ? $"tap GuestViewManager/GuestSeat{s}/Bill\n" : ""))), rounds));

    /// <summary>The money, read from its digit sprites.</summary>
    static int Money(string shown) => int.Parse(string.Concat(Regex.Matches(shown, @"\[number_(\d)\]").Select(m => m.Groups[1].Value)));

    [Fact]
    public void FirstRunHelpGivesTheGiftAndThePotsFollowTheFoodTime()
    {
        // Kept in a variable so the second run below uses the same data folder as the first.
        var p = new PlayerProcess();
        // Show 0 comes while the help is open and show 1 before its pages are passed. Show 2 comes
        // once the gift is in, and show 3 after the debug tap and 8100 s more. The help part alone
        // waits 1 + 5 × 0.5 + 0.5 = 4 s.
        var output = p.Run("wait 1\nshow Help(Clone)\nshow Canvas/Pot\n" + Help + "wait 8\nshow Canvas\ntap Canvas/DebugButton\nwait 8100\nshow Canvas\n", "--development", "Main");
        Assert.Contains("Page6 [help06]", Shown(output, 0));
        Assert.DoesNotContain("Pot0", Shown(output, 1));
        var gift = Shown(output, 2);
        // The gift fills pots 0, 1, 2 and 7, with the gauge full.
        foreach (var pot in new[] { "Pot0 [od1_01_01]", "Pot1 [od1_02_01]", "Pot2 [od1_03_01]", "Pot7 [od1_02_01]", "Gauge value=1", "Digit(Clone) [number_0]", "PotSteam(Clone)" })
            Assert.Contains(pot, gift);
        // After the 8100 s wait the gauge reads 0.25 and the pots have moved on to Pot3 and Pot4,
        // with no Pot5 yet.
        var quarter = Shown(output, 3);
        foreach (var pot in new[] { "Gauge value=0.25", "Pot2 [od1_03_01]", "Pot3 [od1_01_02]", "Pot4 [od1_02_02]" })
            Assert.Contains(pot, quarter);
        Assert.DoesNotContain("Pot5", quarter);
        // Run without --development on the same folder, the help no longer opens.
        Assert.DoesNotContain("Help(Clone)", p.Run("wait 1\nshow\n", "Main"));
    }

    [Fact]
    public void GuestsArriveEveryTenSecondsByFavouriteFoodAndNgRules()
    {
        // Help ends 4 s in, so the shows fall at about 13.5, 17.5 and 37.5 s. They catch the first
        // guest's greeting and popup, then the greeting gone, then three seated guests.
        var output = new PlayerProcess().Run(Help + "wait 9.5\nshow GuestViewManager\nshow PopupLayer\nwait 4\nshow GuestViewManager\nwait 20\nshow GuestViewManager\n", "Main");
        var ids = Regex.Matches(output, @"Guest::Init guestId=(\d)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        Assert.Equal(3, ids.Distinct().Count());
        // Only guests 0, 1, 2 and 5 may come, and 2 and 5 must. With three distinct ids, the third
        // is 0 or 1.
        Assert.Subset(new HashSet<int> { 0, 1, 2, 5 }, ids.ToHashSet());
        Assert.Contains(2, ids);
        Assert.Contains(5, ids);
        // ids[0] is the first guest to be initialised; its arrival log, greeting and popup title
        // are checked.
        Assert.Contains($"新規客:No.{ids[0]}", output);
        Assert.Contains($"Text \"Guest {ids[0]} hello\"", Shown(output, 0));
        Assert.Contains("Text \"Welcome!\"", Shown(output, 0));
        Assert.Contains($"Title \"Guest {ids[0]}\"", Shown(output, 1));
        Assert.DoesNotContain("Greeting", Shown(output, 2));
        // Three seat lines, each carrying a ch1 sprite, mean every seat is filled.
        Assert.Equal(3, Regex.Matches(Shown(output, 3), @"GuestSeat\w+ \[ch1_0\d_01\]\n").Count);
    }

    [Fact]
    public void BalloonsRiseOnTimeAndACatchChargesAndCounts()
    {
        // Show 0 (about 23.5 s) comes before any balloon and show 1 a second later. The NewGuest
        // popup is closed twice, and shows 3 and 4 follow 24 and 25 s later. Play(600) then runs
        // 600 rounds of 6 s, 3600 s in all, for the level-up.
        var output = new PlayerProcess().Run(Help + "wait 19.5\nshow BalloonLayer\nwait 1\nshow BalloonLayer\ntap BalloonLayer/0/Zone\n"
            + "tap PopupLayer/NewGuest(Clone)/CloseButton\nwait 1\ntap PopupLayer/NewGuest(Clone)/CloseButton\nwait 1\nshow PopupLayer\n"
            + "wait 24\nshow BalloonLayer\nwait 1\nshow BalloonLayer\ntap Canvas/DebugButton\n" + Play(600), "--development", "Main");
        // The line after the first guest's init carries the number of complaints it is set to
        // give.
        var first = Regex.Match(output, @"Guest::Init guestId=(\d)\n愚痴排出予定数:(\d+)");
        var guest = first.Groups[1].Value;
        Assert.DoesNotContain("Balloon(Clone)", Shown(output, 0));
        // The risen balloon belongs to that guest; its text is kept to match against the popup
        // title.
        var complaint = Regex.Match(Shown(output, 1), $"Text \"(Guest {guest} complaint \\d+)\"").Groups[1].Value;
        Assert.NotEmpty(complaint);
        // A catch charges 33, and a running total of 33 makes it the guest's first charge.
        Assert.Contains($"添加到客户付款：guestId={guest}, price=33, 目前的总付款金额=33", output);
        Assert.Contains($"Title \"{complaint} title\"", Shown(output, 2));
        Assert.DoesNotContain($"Guest {guest} complaint", Shown(output, 3));
        // Show 4 holds a second balloon from that guest exactly when it has more than one
        // complaint to give.
        Assert.Equal(int.Parse(first.Groups[2].Value) > 1, Shown(output, 4).Contains($"Guest {guest} complaint"));
        Assert.Contains("常連度up:", output);
        Assert.Contains("Audio: sound se_GuestLevelUp", output);
    }

    [Fact]
    public void ASpentGuestPaysItsBillAndMoneyReleasesFoods()
    {
        // Each seat is shown just before its bill is tapped, as a bill may come up in the frame after a tap.
        var output = new PlayerProcess().Run(Help + Play(70, bills: false) + "show Canvas/Money\n"
            + string.Concat(new[] { "Left", "Center", "Right" }.Select(s => $"show GuestViewManager/GuestSeat{s}\ntap GuestViewManager/GuestSeat{s}/Bill\n"))
            + "show CoinFlyManager\nwait 1\nshow Canvas/Money\n" + Play(100), "Main");
        // Shows 1 to 3 are the seat dumps, read just before each bill tap. Each bill line gives
        // its amount, and a seat with no bill adds nothing.
        var charges = Enumerable.Range(1, 3).SelectMany(n => Regex.Matches(Shown(output, n), @"一共是(\d+)元")).Select(m => int.Parse(m.Groups[1].Value)).ToList();
        Assert.NotEmpty(charges);
        Assert.Contains("CoinFly(Clone) [coin]", Shown(output, 4));
        // Money after the taps and one second equals money before plus every bill, e.g. 120 + 33 +
        // 40 = 193.
        Assert.Equal(Money(Shown(output, 0)) + charges.Sum(), Money(Shown(output, 5)));
        // By the end of the 100 further rounds, food 4 has been released with its sound.
        Assert.Contains("新的关东煮:Food 4", output);
        Assert.Contains("Audio: sound se_NewFood", output);
    }
}
