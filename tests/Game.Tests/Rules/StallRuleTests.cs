/*
 * Drives the stall's rules through the game's own components in this process. Each test writes a
 * save in the Help scene, restarts into Main on the same data folder, then seats guests, restores
 * balloons or calls private methods directly, and checks the save and the scene. StartMain, Seat
 * and RestoredBalloon build the state. Draws and Private sample a random choice by calling one
 * method 64 times and keeping the distinct int results. Log captures the game's output and fails
 * the test on any printed exception.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using SavedGuchi = Ralnebex.SaveData.Entity.Guchi;
using SavedGuest = Ralnebex.SaveData.Entity.Guest;

namespace Game.Tests.Rules;

/// <summary>The stall's rules where the job tests take another path, through the game's own classes.</summary>
[Collection("engine")]
public class StallRuleTests
{
    /// <summary>Main on a played save (foods 1 to 3 served for three hours), setup applied to the save first;
    /// the first frame runs unless told not to.</summary>
    static SaveManager StartMain(Action<SaveManager> setup = null, bool firstFrame = true)
    {
        // A fresh temporary folder for each call keeps one test's save away from the next.
        var data = InProcess.NewDataPath();
        InProcess.Start("Help", data);
        // setup runs after FirstLaunch, so it can override what FirstLaunch set. Save writes the
        // result before Main starts and loads it.
        SaveManager.Instance.FirstLaunch();
        setup?.Invoke(SaveManager.Instance);
        SaveManager.Instance.Save(false);
        InProcess.Start("Main", data);
        // With firstFrame false a test can change the save, such as its Time, before the first
        // frame runs. The frame runs inside Log, so a printed exception fails the test.
        if (firstFrame) Log(() => InProcess.Frames(1));
        return SaveManager.Instance;
    }

    /// <summary>Seats a guest (0 left, 1 center, 2 right) as a restored seat: active at once.</summary>
    static global::Guest Seat(int seat, GuestSeta seta)
    {
        var save = SaveManager.Instance;
        // TryAdd keeps any record the test stored for this guest beforehand, such as a
        // catchedCount.
        save.Guests.TryAdd(seta.Id, default);
        save.SeatGuestIds[seat] = seta.Id;
        // The GuestViewManager's children are the three seats in order, so the seat number is the
        // child index.
        var guest = Program.Find("GuestViewManager").transform.GetChild(seat).GetComponent<global::Guest>();
        guest.Init(seta);
        return guest;
    }

    static Balloon RestoredBalloon(int guestId, int guchiId, float totalTime)
    {
        var obj = Object.Instantiate((GameObject)Resources.Load("Prefabs/Balloon"));
        // Balloons are parented to BalloonLayer, the layer whose child count the cap test reads.
        obj.transform.SetParent(GameObject.Find("BalloonLayer").transform, false);
        var balloon = obj.GetComponent<Balloon>();
        balloon.RestoreGuchi(guestId, guchiId, 33, totalTime);
        return balloon;
    }

    /// <summary>The distinct results of many draws (the game draws at random).</summary>
    static int[] Draws(Func<object> draw) => Enumerable.Range(0, 64).Select(_ => draw()).OfType<int>().Distinct().Order().ToArray();

    /// <summary>A call of a private method of the game's (the rule's own method, not reachable otherwise).</summary>
    static Func<object> Private(object target, string method, params object[] args) =>
        () => target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

    static string Log(Action action)
    {
        // The captured output is also returned, so a caller can parse it, as the pause test does
        // for the notification call.
        var log = InProcess.Output(action);
        Assert.DoesNotContain("EXCEPTION", log);
        return log;
    }

    [Fact]
    public void TheNextGuestLikesAServedFoodIsNoSeatedGuestOrItsNgAndAfterCompletingRevisitsOnlyByFlagOrClear()
    {
        var save = StartMain();
        var manager = Program.Find("GuestViewManager").GetComponent<GuestViewManager>();
        // Each call replaces the served foods and seat 0's guest id, with -1 for an empty seat,
        // and then samples GetAppearGuestNumber.
        int[] Next(int seated, params int[] foods)
        {
            save.ServedFoodIds = foods.ToList();
            save.SeatGuestIds[0] = seated;
            return Draws(Private(manager, "GetAppearGuestNumber"));
        }
        // With nothing served, no draw returns an int.
        Assert.Empty(Next(-1));
        Assert.Equal(new[] { 2, 5 }, Next(-1, 3));
        Assert.Equal(new[] { 0, 2, 5 }, Next(-1, 1, 3));  // any served food, not all
        // Food 3 brings guests 2 and 5; with 5 already seated only 2 is left.
        Assert.Equal(new[] { 2 }, Next(5, 3));
        Assert.Equal(new[] { 5 }, Next(1, 1));            // 0 is 1's NG guest
        Assert.Equal(new[] { 5 }, Next(0, 2));            // and 1 is 0's
        Assert.Equal(new[] { 1 }, Next(3, 5));            // 4 is 3's

        save.Guests[0] = new SavedGuest { isCompleted = true };  // revisits
        save.Guests[2] = new SavedGuest { isCompleted = true };  // does not
        save.Guests[5] = new SavedGuest { catchedCount = 40 };   // does not, not completed
        // Guest 2, completed, drops out of the earlier { 0, 2, 5 }. Guest 5 stays because its
        // catches alone do not complete it.
        Assert.Equal(new[] { 0, 5 }, Next(-1, 1, 3));
        save.IsGameClear = true;
        // Clearing the game lets completed guest 2 appear again.
        Assert.Equal(new[] { 0, 2, 5 }, Next(-1, 1, 3));
    }

    [Fact]
    public void AComplaintIsDrawnByTheMoodLevelItsNeededComplaintAndNoSecondExitEvent()
    {
        var save = StartMain();
        // One balloon object is reused as the target. DrawGuchiNum writes the drawn id into it,
        // and Drawn reads GuchiId after each call.
        var target = Object.Instantiate((GameObject)Resources.Load("Prefabs/Balloon"));
        target.transform.SetParent(GameObject.Find("BalloonLayer").transform, false);
        int[] Drawn(int id, PopLevel level, int exitEvent = -1)
        {
            // Seat 1 is seated anew on each call with the given id, mood level and exit-event
            // complaint.
            var draw = Private(Seat(1, new GuestSeta { Id = id, FeelLv = level, ExitEventGuchiId = exitEvent }), "DrawGuchiNum", target);
            return Draws(() => { draw(); return target.GetComponent<Balloon>().GuchiId; });
        }
        Assert.Equal(new[] { 1, 2 }, Drawn(0, PopLevel.LV2));
        // The pool follows the mood level: LV2 draws 1 and 2, while LV4 draws 1, 3 and 34.
        Assert.Equal(new[] { 1, 3, 34 }, Drawn(0, PopLevel.LV4));
        save.Guchies[0][2] = new SavedGuchi();
        Assert.Equal(new[] { 1, 2, 33 }, Drawn(0, PopLevel.LV2));    // 33 needs its own 2

        Assert.Equal(new[] { 1, 2 }, Drawn(1, PopLevel.LV1));
        save.Guchies[0][1] = new SavedGuchi();
        Assert.Equal(new[] { 1, 2, 3 }, Drawn(1, PopLevel.LV1));     // 3 needs guest 0's 1

        Assert.Equal(new[] { 1, 2, 3, 23 }, Drawn(3, PopLevel.LV1));
        Assert.Equal(new[] { 1, 2, 3 }, Drawn(3, PopLevel.LV1, 23)); // 23 has an exit event
    }

    [Theory]
    [InlineData(false, GameDef.GUCHI_COUNT_MAX)]
    [InlineData(true, GameDef.GUCHI_FEVER_COUNT_MAX)]
    public void GuestsStopLettingOutBalloonsAtThirtyOrFiftyInFever(bool fever, int limit)
    {
        StartMain();
        // Full energy, a long waiting time and no first-pop flag keep the guest letting out
        // balloons. The single 10800-second UpdateSeat then shows where the count stops.
        Seat(1, new GuestSeta { Id = 0, Energy = 100, WaitingTime = 5000, IsFirstGuchiPop = false });
        Program.Find("GuestViewManager").GetComponent<GuestViewManager>().UpdateSeat(0, 10800, false, 0, fever);
        Assert.Equal(limit, GameObject.Find("BalloonLayer").transform.childCount);
    }

    [Theory]
    [InlineData(9, 1, 0, 1)]     // under 50 caught, the regular level holds the mood at 1
    [InlineData(9, 1, 50, 2)]    // the tenth balloon raises it
    [InlineData(39, 3, 300, 4)]  // no higher than 4
    public void ABalloonRaisesTheMoodEveryTenUpToTheRegularLevel(int pop, int feel, int caught, int level)
    {
        var save = StartMain();
        save.Guests[0] = new SavedGuest { catchedCount = caught };
        // Pop counts the balloons already let out, so with 9 this one is the tenth. The mood may
        // rise one step but no higher than the regular level that catchedCount gives. For example,
        // 39 pops with mood 3 and 300 catches reaches 4.
        var guest = Seat(1, new GuestSeta { Id = 0, Energy = 5, Pop = pop, FeelLv = (PopLevel)feel, WaitingTime = 30, IsFirstGuchiPop = false });
        Assert.True(guest.AddGuchi(0, false, false));
        Assert.Equal((PopLevel)level, guest.GetGuestSeta().FeelLv);
        // The guest's sprite name ends in the mood level's digit, so the picture changes with the
        // level.
        Assert.Equal($"ch1_01_0{level}", guest.GetComponent<Image>().sprite.name);
    }

    [Theory]
    [InlineData(48, 1, 0)]
    [InlineData(49, 1, 2)]
    [InlineData(147, 3, 3)]
    [InlineData(299, 2, 4)]
    [InlineData(300, 3, 0)]
    public void CatchesRaiseTheRegularLevelAt50_150And300WithALevelUpPopup(int caught, int add, int level)
    {
        var save = StartMain();
        save.Guests[0] = new SavedGuest { catchedCount = caught };
        var guest = Seat(1, new GuestSeta { Id = 0 });
        GameManager.GuchiDuration = 2;  // the popup waits a second after the last catch
        // One popup follows only when the total crosses a threshold: 49 + 2 passes 50, 147 + 3
        // reaches 150, and 299 + 2 passes 300. 48 + 1 and 300 + 3 cross none, and the popup shows
        // the new level's sprite.
        guest.AddGuchiCollectCount(add);
        Assert.Equal(caught + add, save.Guests[0].catchedCount);
        var popups = GameObject.Find("PopupLayer").transform.Cast<Transform>().ToList();
        Assert.Equal(level == 0 ? 0 : 1, popups.Count);
        if (level > 0) Assert.Equal($"ch1_01_0{level}", popups[0].Find("Guest").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ABalloonLeftTwelveHoursSpoilsThenATapPaysTenOnceAndCountsNoCatchButAnExitTalkOneNeverSpoilsNorCatches()
    {
        var save = StartMain();
        var guest = Seat(1, new GuestSeta { Id = 0 });
        // Half a second short of SPOIL_TIME, so the one-second update below crosses it.
        var balloon = RestoredBalloon(0, 1, GameDef.SPOIL_TIME - 0.5f);
        var text = balloon.transform.Find("Text").GetComponent<Text>();
        balloon.UpdateBalloon(1);
        Assert.Equal("Guest 0 complaint 1", text.text);
        // The text still shows right after the crossing update. The next update clears it and
        // swaps in the spoiled sprite.
        balloon.UpdateBalloon(0);
        Assert.Equal("", text.text);
        Assert.Equal("balloonxx", balloon.GetComponent<Image>().sprite.name);

        var zone = balloon.transform.Find("Zone").gameObject;
        PointerInput.Tap(zone);
        PointerInput.Tap(zone);  // a caught balloon is caught once
        // A spoiled catch pays 10, not the 33 that a fresh catch pays in the touch test. It adds
        // to the seta's Collection but to neither catchedCount nor the complaint records, so no
        // popup appears.
        Assert.Equal(10, guest.GetCharge());
        Assert.Equal(1, guest.GetGuestSeta().Collection);
        Assert.Equal(0, save.Guests[0].catchedCount);
        Assert.False(save.Guchies[0].ContainsKey(1));
        Assert.Equal(0, GameObject.Find("PopupLayer").transform.childCount);

        var exitGuest = Seat(0, new GuestSeta { Id = 3 });
        // Complaint 23 is an exit talk. Even 100 seconds past SPOIL_TIME it keeps its text, and a
        // tap pays nothing.
        var exitTalk = RestoredBalloon(3, 23, GameDef.SPOIL_TIME + 100);
        exitTalk.UpdateBalloon(0);
        Assert.Equal("Guest 3 complaint 23", exitTalk.transform.Find("Text").GetComponent<Text>().text);
        PointerInput.Tap(exitTalk.transform.Find("Zone").gameObject);
        Assert.Equal(0, exitGuest.GetCharge());
    }

    [Fact]
    public void TheEnterAndDownOfOneTouchCatchABalloonOnce()
    {
        var save = StartMain();
        var guest = Seat(1, new GuestSeta { Id = 0 });
        var balloon = RestoredBalloon(0, 1, 0);
        Log(() =>
        {
            // Both events of one touch reach the balloon; the charge and catchedCount show that it
            // was caught a single time.
            balloon.OnPointerEnter(new PointerEventData());
            balloon.OnPointerDown(new PointerEventData());
        });
        Assert.Equal(33, guest.GetCharge());
        Assert.Equal(1, save.Guchies[0][1].catchedCount);
    }

    [Fact]
    public void TheMoneyFeverGrantsTheCoinsItShowsTenTimesTheServedPrice()
    {
        var save = StartMain(); // foods 1 to 3 served: 10 + 11 + 12
        var money = save.Money;
        var prefab = GameObject.Find("CYReceiver").GetComponent<CYReceiver>()._feverMoneyPopupPrefab;
        var popup = Object.Instantiate(prefab, GameObject.Find("FeverLayer").transform);
        // The popup text shows ten times the served prices, 33 × 10 = 330. The coins reach Money
        // after one more second.
        Program.Wait(1);
        Assert.Equal("    Got 330 coins!", popup.transform.Find("Text").GetComponent<Text>().text);
        Program.Wait(1);
        Assert.Equal(money + 330, save.Money);
    }

    [Fact]
    public void MoneyReleasesEachFoodItReachesOnceAndTheirPopupsShowOneAtATime()
    {
        var save = StartMain();
        // Reaching 600 twice must release foods 4 to 6 once each, after the first three.
        GameManager.UpdateMoneyText(600);
        GameManager.UpdateMoneyText(600);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, save.ReleasedFoodIds.Order());
        var layer = GameObject.Find("PopupLayer").transform;
        string[] Shown() => layer.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.Find("Title").GetComponent<Text>().text).ToArray();
        // There is one popup for each new food, three in all, but only one is active at a time.
        // Closing it clears IsNewFoodEvent, and the next shows a second later.
        Assert.Equal(3, layer.childCount);
        Assert.True(GameManager.IsNewFoodEvent);
        Assert.Equal(new[] { "Food 4" }, Shown());
        Program.Run("tap PopupLayer/0/CloseButton");
        Assert.False(GameManager.IsNewFoodEvent);
        Program.Wait(1);
        Assert.Equal(new[] { "Food 5" }, Shown());
    }

    [Theory]
    [InlineData(-1, false)]
    [InlineData(0, true)]
    public void TheReviewPromptBeforeTheClearNeedsAFifthOfAllComplaintsCaught(int offset, bool prompt)
    {
        var save = StartMain(s =>
        {
            var all = JsonManager.Instance.Guchies.SelectMany(g => g.Value.Keys.Select(k => (g.Key, k))).ToList();
            // (all.Count + 4) / 5 is a fifth rounded up. For 42 complaints it is 46 / 5 = 9, and
            // offset -1 saves 8, one short of the prompt.
            foreach (var (guest, guchi) in all.Take((all.Count + 4) / 5 + offset))
            {
                s.Guchies.TryAdd(guest, new Dictionary<int, SavedGuchi>());
                s.Guchies[guest][guchi] = new SavedGuchi();
            }
        });
        // Main shows the Review prompt on start only at the threshold, and ReviewCount then holds
        // REVEW_COUNT_MAX.
        Assert.Equal(prompt, Program.Find("Review(Clone)") != null);
        Assert.Equal(prompt ? GameDef.REVEW_COUNT_MAX : 0, save.ReviewCount);
    }

    [Theory]
    [InlineData(180.9f, null)]
    [InlineData(181.5f, 181)]
    public void PauseSchedulesTheNotificationForWhenTheFoodRunsOutOnlyPast180Seconds(float left, int? seconds)
    {
        var save = StartMain();
        save.ServedFoodsAvailableTime = left;
        // The regex pulls the delay in seconds out of the logged native call. 181.5 seconds left
        // schedules 181, while 180.9 schedules no call.
        var call = Regex.Match(Log(() => Engine.Pause(true)), "Call\\(\"addLocalNotification\", \".+\", \"Oden\", (\\d+), 0\\)");
        Assert.Equal(seconds, call.Success ? int.Parse(call.Groups[1].Value) : null);
    }

    [Theory]
    [InlineData(5, false)]
    [InlineData(100, true)]
    public void TimeAwayOverFiveSecondsIsCaughtUpInTheFirstFrameAndFillsTheEmptySeats(int away, bool caughtUp)
    {
        var save = StartMain(firstFrame: false);
        // Time holds the ticks of the last save. Moving it away seconds back makes the first frame
        // see an absence of that length.
        save.Time = DateTime.Now.Ticks - away * TimeSpan.TicksPerSecond;
        Log(() => InProcess.Frames(1));
        // After 100 seconds away the served food has 100 seconds less than ODEN_MAX; after 5 it
        // stays full.
        Assert.Equal(GameDef.ODEN_MAX - (caughtUp ? away : 0), save.ServedFoodsAvailableTime, 0.5);
        // Seats holding SEAT_EXIT count as empty here. All three are filled only when the absence
        // is caught up.
        Assert.Equal(caughtUp ? 3 : 0, save.SeatGuestIds.Count(id => id != GameDef.SEAT_EXIT));
        Assert.Equal(0, save.Time); // checked once: a short absence is not caught up later either
    }
}
