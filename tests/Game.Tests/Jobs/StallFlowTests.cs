/*
 * Plays the stall through scripted player runs and checks what the game prints, shows and saves.
 * Every test starts from Prepared, which runs Debug-scene commands in a new PlayerProcess and then
 * sets PREF_KEY_GAME_TIME to 0; later runs on that PlayerProcess start from what the last one
 * saved. Between runs ReadPrefs and SetPrefs edit playerprefs.json as JSON, and Saved decodes the
 * lists stored in it. Blocks collects, for each echo of one exact command, the lines printed
 * before the next line starting with "> ". The newline after the command keeps "show Canvas" from
 * also matching "show Canvas/Money".
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Ralnebex.SaveData.Entity;
using SavedBalloon = Ralnebex.SaveData.Entity.Balloon;

namespace Game.Tests.Jobs;

/// <summary>Exit talk, completion, save and restore, reward, back key, notification, review.</summary>
public class StallFlowTests
{
    [Fact]
    public void ExitTalkPlaysItsPagesATapAPageThenCatchesItsBalloon()
    {
        // Guest 7 (left seat) is done and holds the exit-event complaint 26 (exit event 726, two pages).
        var p = Prepared("tap Canvas/TwoExitEventDebugButton");
        // Each ExitTalk tap turns one page. The first seat show is on page 0, the second follows
        // one tap, and the third follows the second tap, after the two-page talk has ended.
        var output = p.Run("wait 4\nshow GuestViewManager/GuestSeatLeft\nshow BalloonLayer\n"
            + "tap GuestViewManager/GuestSeatLeft/ExitTalk\nwait 1\nshow GuestViewManager/GuestSeatLeft\n"
            + "tap GuestViewManager/GuestSeatLeft/ExitTalk\nwait 1\nshow GuestViewManager/GuestSeatLeft\nshow BalloonLayer\nshow PopupLayer\n", "Main");
        var seat = Blocks(output, "show GuestViewManager/GuestSeatLeft");
        Assert.Contains("Text \"Exit talk 726 page 0\"", seat[0]);
        var layer = Blocks(output, "show BalloonLayer");
        // While the talk runs, the balloon layer and its balloon print with alpha=0; after one tap
        // the guest's window is faded and OyajiWindow carries page 1.
        Assert.StartsWith("BalloonLayer alpha=0\n", layer[0]);
        Assert.Contains("Balloon(Clone) [balloon02] alpha=0\n    Text \"Guest 7 complaint 26\"", layer[0]);
        Assert.Contains("GuestWindow [window] alpha=0\n", seat[1]);
        Assert.Contains("OyajiWindow [window]\n      Text \"Exit talk 726 page 1\"", seat[1]);
        // The end: the talk is gone, the layer is back, its balloon is shown and caught (its Zone off).
        Assert.DoesNotContain("ExitTalk", seat[2]);
        // After the talk the layer has no alpha=0 and the talk's balloon comes first, followed by
        // another balloon.
        Assert.StartsWith("BalloonLayer\n  Balloon(Clone) [balloon02]\n    Text \"Guest 7 complaint 26\"\n  Balloon", layer[1]);
        Assert.Contains("Title \"Guest 7 complaint 26 title\"", Blocks(output, "show PopupLayer")[0]);
    }

    [Fact]
    public void CompletionShowsAdviceThePayAndTheEndingsThenTitleCleared()
    {
        // All characters complete but guest 0, seated with its last complaint (34) afloat.
        var p = Prepared("tap Canvas/ReleaseAllFlagsBeforeEnding");
        // Catching balloon 0 and closing its popup leaves guest 0 done. Tapping Advice then lets
        // it pay, and two endings play, each closed by ReturnButton, before the title canvas
        // shows.
        var output = p.Run("wait 1\ntap BalloonLayer/0/Zone\nwait 3\ntap PopupLayer/0/CloseButton\nwait 3\n"
            + "show GuestViewManager/GuestSeatCenter\ntap GuestViewManager/GuestSeatCenter/Advice\nwait 2\n"
            + "show Canvas/Money\nshow EndingCanvas\ntap EndingCanvas/ReturnButton\nwait 2\nshow EndingCanvas\n"
            + "tap EndingCanvas/ReturnButton\nwait 2\nshow Canvas\n", "Main");
        Assert.Contains("Advice\n    GuestWindow [window]\n      Text \"Guest 0 advice\"", Blocks(output, "show GuestViewManager/GuestSeatCenter")[0]);
        Assert.Contains("[number_1]\n  Digit(Clone) [number_1]\n  Digit(Clone) [number_0]", Blocks(output, "show Canvas/Money")[0]);
        var endings = Blocks(output, "show EndingCanvas");
        Assert.Contains("MessageBeforeStill \"Ending 1 before\"", endings[0]);
        Assert.Contains("MessageBeforeStill \"Final ending before\"", endings[1]);
        Assert.Contains("TouchToStart", Blocks(output, "show Canvas")[0]);
        // The clear flag is stored as the JSON string "True", which is what the string cast reads;
        // a JSON boolean would make that cast throw.
        Assert.Equal("True", (string)ReadPrefs(p)["PREF_KEY_IS_GAME_CLEAR"]);

        // Guest 5 has no advice lines: it pays and leaves at once, and its ending plays.
        p = Prepared(Guest5);
        output = p.Run("wait 1\ntap BalloonLayer/0/Zone\nwait 3\ntap PopupLayer/0/CloseButton\nwait 3\nshow GuestViewManager\nshow EndingCanvas\n", "Main");
        // alpha=0 on the centre seat shows that guest 5 has paid and left.
        Assert.Contains("GuestSeatCenter [ch1_06_01] alpha=0\n", Blocks(output, "show GuestViewManager")[0]);
        Assert.DoesNotContain("Advice", output);
        Assert.Contains("MessageBeforeStill \"Ending 6 before\"", Blocks(output, "show EndingCanvas")[0]);
    }

    [Fact]
    public void SavesAndRestoresSeatsAndBalloonsAndCatchesUpTimeAway()
    {
        var p = Prepared(Guest5);
        var settings = "TopCanvas/TabLayer/SettingTab(Clone)/Layer1/";
        // Pausing and resuming makes the game save on pause; DebugTitleBackButton in the settings
        // tab saves and then returns to the title canvas.
        var output = p.Run("tap Canvas/DebugButton\nwait 40\npause\nresume\ntap Canvas/TabBar/SettingButton\nwait 1\n"
            + "show GuestViewManager\nshow BalloonLayer\ntap " + settings + "DebugTitleBackButton\nshow Canvas\n", "--development", "Main");
        // Each (.*\n)* lets any lines stand between the echoed command and the lines that must
        // follow it.
        Assert.Matches("> pause\n(.*\n)*SaveManager::OnApplicationPause pauseStatus=True\nSaveManager: Save\n", output);
        Assert.Matches("DebugTitleBackButton\n(.*\n)*SaveManager: Save\nセーブした\n(.*\n)*> show Canvas\nCanvas\n", output);
        var seats = Blocks(output, "show GuestViewManager")[0];
        var balloons = Blocks(output, "show BalloonLayer")[0];
        var saved = Saved<List<SavedBalloon>>(p, "PREF_KEY_BALLOONS");

        // A restart restores the seats and the balloons where they were; quitting saves.
        SetPrefs(p, ("PREF_KEY_GAME_TIME", "0"));
        output = p.Run("wait 0.1\nshow GuestViewManager\nshow BalloonLayer\nshow Canvas/Gauge\n", "Main");
        Assert.Equal(seats, Blocks(output, "show GuestViewManager")[0]);
        // StartsWith rather than Equal: the restored layer begins with the earlier balloons and
        // may hold more after them.
        Assert.StartsWith(balloons, Blocks(output, "show BalloonLayer")[0]);
        Assert.EndsWith("SaveManager::OnApplicationQuit\nSaveManager: Save\nセーブした\n", output);
        var restored = Saved<List<SavedBalloon>>(p, "PREF_KEY_BALLOONS");
        var seated = Saved<List<GuestSeta>>(p, "PREF_KEY_SEAT_GUEST_SEATS");
        Assert.True(saved.Count > 1);
        for (int i = 0; i < saved.Count; i++)
            Assert.Equal((saved[i].guchiId, saved[i].posX, saved[i].posY), (restored[i].guchiId, restored[i].posX, restored[i].posY));
        var gauge = Gauge(output);

        // Ten minutes away: caught up in the first frame; guests with complaints left let them out.
        SetPrefs(p, ("PREF_KEY_GAME_TIME", (DateTime.Now.Ticks - 600 * TimeSpan.TicksPerSecond).ToString()));
        output = p.Run("wait 1.1\nshow Canvas/Gauge\ntap Canvas/DebugButton\nwait 181\n", "--development", "Main");
        // 60[0-9] accepts 600 to 609 s, allowing for the time between writing the prefs and the
        // game reading them. The lazy match ends at the next echoed command.
        var caughtUp = Regex.Match(output, "DiffTIme=60[0-9]\n(.*\n)*?> ").Value;
        Assert.NotEmpty(caughtUp);
        // s?.Energy > 0 is false for a null seat, so only seated guests with energy left must each
        // make a complaint during the catch-up.
        foreach (var seat in seated.Where(s => s?.Energy > 0)) Assert.Contains("愚痴を生成します。guestId=" + seat.Id + "\n", caughtUp);
        // gauge is the restart's first value and Gauge(output) is this run's first, read at 1.1 s;
        // the ten minutes must lower it by 0.04 to 0.07.
        Assert.InRange(gauge - Gauge(output), 0.04f, 0.07f);
        Assert.Matches("> wait 181\n(.*\n)*自動セーブを開始\nSaveManager: Save\nセーブした", output);
        var later = Saved<List<SavedBalloon>>(p, "PREF_KEY_BALLOONS");
        // Every balloon's totalTime must have grown by at least the 600 s away.
        for (int i = 0; i < restored.Count; i++) Assert.True(later[i].totalTime >= restored[i].totalTime + 600);
    }

    [Fact]
    public void RewardButtonDialogAndFever()
    {
        // Guests arrive from 10 s on and stay: the stall keeps running.
        var p = Prepared(Guest5);
        // The shows come after waits of 29, 2, 300, 121 and 180 s, which gives the times in the
        // comments below: 29 + 2 = 31, 31 + 300 = 331, 331 + 121 = 452, 452 + 180 = 632.
        var output = p.Run("wait 29\nshow Canvas/RewardButton\nwait 2\nshow Canvas/RewardButton\n"
            + "tap Canvas/RewardButton\nshow PopupLayer\ntap PopupLayer/RewardPopup(Clone)/NoButton\nshow PopupLayer\n"
            + "tap Canvas/DebugButton\nwait 300\nshow Canvas/RewardButton\nwait 121\nshow Canvas/RewardButton\nwait 180\n"
            + "tap Canvas/DebugButton\nshow Canvas/RewardButton\ntap Canvas/RewardButton\ntap PopupLayer/RewardPopup(Clone)/YesButton\n"
            + "show FeverLayer\nshow BalloonLayer\nwait 2.5\nshow FeverLayer\nshow Canvas/Money\ntap BalloonLayer/49/Zone\nwait 3\nshow BalloonLayer\n",
            "--development", "Main");
        var button = Blocks(output, "show Canvas/RewardButton");
        Assert.StartsWith("RewardButton alpha=0\n", button[0]);  // 29 s
        Assert.StartsWith("RewardButton\n", button[1]);          // 31 s
        Assert.StartsWith("RewardButton\n", button[2]);          // 331 s
        Assert.StartsWith("RewardButton alpha=0\n", button[3]);  // 452 s
        Assert.StartsWith("RewardButton\n", button[4]);          // 632 s
        var popups = Blocks(output, "show PopupLayer");
        Assert.Contains("RewardPopup(Clone)", popups[0]);
        Assert.DoesNotContain("RewardPopup(Clone)", popups[1]);
        Assert.Contains("TalkingDataGA.DoCallAD_Jili()", output);
        var fever = Blocks(output, "show FeverLayer");
        Assert.Equal("FeverLayer\n", fever[1]);
        // Either fever may follow YesButton; the test checks the one that fever[0] shows.
        if (fever[0].Contains("FeverMoneyPopup"))
        {
            Assert.Contains("Text \"    Got 330 coins!\"", fever[0]); // ten times the served foods' 33
            Assert.Contains("Money\n  Digit(Clone) [number_3]\n  Digit(Clone) [number_3]\n  Digit(Clone) [number_0]\n", output);
            Assert.Contains("Audio: sound se_Coin", output);
        }
        else
        {
            // Complaint fever: the balloon layer fills to 50 at once; after it, a caught one is not replaced.
            Assert.Contains("FeverGuchiPopup(Clone) [fever]\n    Text \"Complaint fever!\"", fever[0]);
            var layers = Blocks(output, "show BalloonLayer");
            // Counting "\n  Balloon" counts the layer's direct children at two-space indent: 50
            // after the fever fills the layer, 49 after balloon 49's Zone is tapped.
            Assert.Equal(50, Regex.Matches(layers[0], "\n  Balloon").Count);
            Assert.Equal(49, Regex.Matches(layers[1], "\n  Balloon").Count);
        }
    }

    [Fact]
    public void BackKeyOpensTheExitMenuNoOrBackClosesYesQuits()
    {
        var p = Prepared("tap Canvas/ReleaseCharacterFlag");
        var menu = "TopCanvas/BackKeyMenu(Clone)/";
        // Three rounds: back opens the menu and No closes it; back opens it again and back closes
        // it; back opens it once more and Yes quits.
        var output = p.Run("wait 1\nback\nshow TopCanvas\ntap " + menu + "NoButton\nshow TopCanvas\n"
            + "back\nback\nshow TopCanvas\nback\ntap " + menu + "YesButton\nshow TopCanvas\n", "Main");
        var shown = Blocks(output, "show TopCanvas");
        Assert.Equal("TopCanvas\n  TabLayer\n  BackKeyMenu(Clone)\n    Text \"Quit the game?\"\n    YesButton\n    NoButton\n", shown[0]);
        Assert.Equal("TopCanvas\n  TabLayer\n", shown[1]);
        Assert.Equal("TopCanvas\n  TabLayer\n", shown[2]);
        Assert.Equal(3, shown.Length);  // yes quits: no command after it runs
        Assert.Contains("SaveManager::OnApplicationQuit", output);
    }

    [Fact]
    public void PauseSchedulesANotificationUnlessPushIsOff()
    {
        var p = Prepared("tap Canvas/ReleaseCharacterFlag");
        var output = p.Run("wait 1\npause\nresume\ntap Canvas/TabBar/SettingButton\nwait 1\n"
            + "tap TopCanvas/TabLayer/SettingTab(Clone)/Layer1/PushButton\npause\nresume\n", "Main");
        // The message must be one of data.json's notification messages, read from the Resources
        // folder next to the test binaries.
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "data.json")));
        var messages = data["notification"].AsArray().Select(n => (string)n["message"]).ToList();
        // Group 1 is the message and group 2 the delay in seconds passed to addLocalNotification.
        var calls = Regex.Matches(output, "Call\\(\"addLocalNotification\", \"(.*)\", \"Oden\", (\\d+), 0\\)");
        // Single: the first pause schedules a notification, and the second pause, after PushButton
        // has turned push off, schedules none.
        Assert.Single(calls);
        Assert.Contains(calls[0].Groups[1].Value, messages);
        // 10800 s is three hours (3 × 3600); the range also allows up to 100 s less.
        Assert.InRange(int.Parse(calls[0].Groups[2].Value), 10700, 10800);
        // The call must appear before the PushButton tap's echo, which shows it came from the
        // first pause.
        Assert.True(output.IndexOf("> tap TopCanvas") > calls[0].Index);
    }

    [Fact]
    public void ReviewPromptCountsDownAndLaterNeverYesAreKept()
    {
        // A fifth of the complaints caught, not cleared: the prompt shows at the first start.
        var p = Prepared("tap Canvas/ReleaseAllFlagsBeforeEnding");
        var output = p.Run("wait 0.1\nshow Review(Clone)/Message\ntap Review(Clone)/LaterButton\nshow Review(Clone)\n", "Main");
        Assert.Contains("Message \"Please review the game\"", output);
        Assert.Contains("no active object at Review(Clone)", output);
        // Later keeps the prompt on ("True") and sets the count to 5.
        Assert.Equal(("True", 5), Review(p));

        // With the count at 2 this start shows no prompt, and the next start, with only the game
        // time reset, shows it again.
        SetPrefs(p, ("PREF_KEY_GAME_TIME", "0"), ("PREF_KEY_REVIEW_COUNT", 2));
        Assert.Contains("no active object at Review(Clone)", p.Run("wait 0.1\nshow Review(Clone)\n", "Main"));
        SetPrefs(p, ("PREF_KEY_GAME_TIME", "0"));
        output = p.Run("wait 0.1\nshow Review(Clone)/Message\ntap Review(Clone)/NeverButton\n", "Main");
        Assert.Contains("Message \"Please review the game\"", output);
        Assert.Equal(("False", 5), Review(p));

        // After Never, even a count of 1 brings no prompt.
        SetPrefs(p, ("PREF_KEY_GAME_TIME", "0"), ("PREF_KEY_REVIEW_COUNT", 1));
        Assert.Contains("no active object at Review(Clone)", p.Run("wait 0.1\nshow Review(Clone)\n", "Main"));

        // Cleared: the second text; yes opens the store and stops the prompt.
        SetPrefs(p, ("PREF_KEY_GAME_TIME", "0"), ("PREF_KEY_IS_REVEW", "True"), ("PREF_KEY_IS_GAME_CLEAR", "True"));
        output = p.Run("wait 0.1\nshow Review(Clone)/Message\ntap Review(Clone)/YesButton\n", "Main");
        Assert.Contains("Message \"Thanks for playing, please review\"", output);
        // The player only logs OpenURL, so the test looks for that printed line.
        Assert.Contains("OpenURL: https://", output);
        Assert.Equal(("False", 5), Review(p));
    }

    /// <summary>Guest 5 seated with its last complaint afloat and its foods served: the guests it brings
    /// (0, 1, 2) have no exit talk, which would hold the stall.</summary>
    const string Guest5 = "choose Canvas/CharaDropdown 5\ntap Canvas/ReleaseCharacterFlag";

    /// <summary>A data folder set up by the Debug scene's commands, saved with no time away.</summary>
    static PlayerProcess Prepared(string commands)
    {
        var p = new PlayerProcess();
        p.Run(commands + "\n", "Debug");
        // Only PREF_KEY_GAME_TIME is overwritten; every other key the Debug run saved stays as it
        // was.
        SetPrefs(p, ("PREF_KEY_GAME_TIME", "0"));
        return p;
    }

    /// <summary>
    /// playerprefs.json in the process's data folder holds all prefs as one JSON object.
    /// </summary>
    static JsonObject ReadPrefs(PlayerProcess p) =>
        JsonNode.Parse(File.ReadAllText(Path.Combine(p.DataPath, "playerprefs.json"))).AsObject();

    static void SetPrefs(PlayerProcess p, params (string Key, object Value)[] values)
    {
        var prefs = ReadPrefs(p);
        // SerializeToNode keeps each value's JSON type, so "True" stays a string and 2 becomes a
        // number; keys not listed are left alone.
        foreach (var (key, value) in values) prefs[key] = JsonSerializer.SerializeToNode(value);
        File.WriteAllText(Path.Combine(p.DataPath, "playerprefs.json"), prefs.ToJsonString());
    }

    static (string, int) Review(PlayerProcess p)
    {
        var prefs = ReadPrefs(p);
        // The int cast needs the count stored as a JSON number, as SetPrefs writes it from an int.
        return ((string)prefs["PREF_KEY_IS_REVEW"], (int)prefs["PREF_KEY_REVIEW_COUNT"]);
    }

#pragma warning disable SYSLIB0011 // the game saves its lists with BinaryFormatter
    /// <summary>
    /// The pref is a Base64 string of BinaryFormatter bytes. T must be the saved type, such as
    /// List&lt;Balloon&gt; for PREF_KEY_BALLOONS, or the cast throws.
    /// </summary>
    static T Saved<T>(PlayerProcess p, string key) =>
        (T)new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String((string)ReadPrefs(p)[key])));
#pragma warning restore SYSLIB0011

    /// <summary>
    /// Takes the first "Gauge value=" in the output and parses it with the invariant culture, so
    /// '.' is the decimal point. With no match the string is empty and float.Parse throws.
    /// </summary>
    static float Gauge(string output) =>
        float.Parse(Regex.Match(output, "Gauge value=([0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>What each run of the command printed, up to the next command.</summary>
    static string[] Blocks(string output, string command) =>
        Regex.Matches(output.Replace("\r", ""), "^> " + Regex.Escape(command) + "\n((?:(?!> ).*\n)*)", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value).ToArray();
}
