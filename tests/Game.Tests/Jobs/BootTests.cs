/*
 * Runs the player on scripted wait, show, tap, choose and back commands, with an optional start
 * scene and --development, and checks the text it prints. That text includes audio and SDK calls
 * and the object trees that Shown picks out by the index of each show. The first test reuses one
 * PlayerProcess for two runs, so the second run starts from what the first left behind.
 */
using static Game.Tests.PlayerProcess;

namespace Game.Tests.Jobs;

/// <summary>Start, title, the Debug scene and the Help scene.</summary>
public class BootTests
{
    [Fact]
    public void FirstRunPlaysTheOpeningThenTitleAndALaterRunGoesToTitleAt15Seconds()
    {
        var p = new PlayerProcess();
        // The first run closes the opening with ReturnButton and starts main from the title, then
        // taps NextButton five times to step through Help(Clone)'s pages.
        var first = p.Run("wait 2\nshow EndingCanvas\ntap EndingCanvas/ReturnButton\nwait 1\nshow\ntap Canvas/MainButton\nwait 1\n"
            + string.Concat(Enumerable.Repeat("tap Help(Clone)/NextButton\nwait 1\n", 5)));
        Assert.Contains("MessageBeforeStill \"Opening story\"", Shown(first, 0));
        Assert.Contains("Audio: play bgm_EndingNormal", first);
        Assert.Contains("MainButton", Shown(first, 1));
        // Shows at 1.4 s and 1.6 s bracket the switch: the first has the logo without MainButton,
        // the second has MainButton, and no EndingCanvas appears because the opening is not
        // replayed.
        var later = p.Run("wait 1.4\nshow\nwait 0.2\nshow\n");
        Assert.Contains("Logo [logo]", Shown(later, 0));
        Assert.DoesNotContain("MainButton", Shown(later, 0));
        Assert.Contains("MainButton", Shown(later, 1));
        Assert.DoesNotContain("EndingCanvas", later);
    }

    [Fact]
    public void TitlePlaysMusicShowsTheHouseAdReachesTheSdkAndStartsMain()
    {
        // Show 0 comes at about 0.04 s with the house ad up; show 1, a second later, lacks both
        // the ad and, outside development, DebugButton. The AdImage tap and the back key lead to
        // the two TalkingDataGA calls checked below.
        var output = new PlayerProcess().Run("wait 0.03\nwait 0.01\nshow\nwait 1\nshow\ntap Canvas/AdImage\nback\nwait 5\nshow Canvas\ntap Canvas/MainButton\nwait 1\nshow\n", "Title");
        Assert.Contains("Audio: play bgm_Main (loop)", output);
        Assert.Contains("HouseAdCanvas", Shown(output, 0));
        Assert.DoesNotContain("HouseAdCanvas", Shown(output, 1));
        Assert.DoesNotContain("DebugButton", Shown(output, 1));
        Assert.Contains("TalkingDataGA.DoCallTap()", output);
        Assert.Contains("TalkingDataGA.DoSDKCallQuit()", output);
        Assert.DoesNotContain("AdImage", Shown(output, 2));
        Assert.Contains("GameManager", Shown(output, 3));
        var debug = new PlayerProcess().Run("wait 1\ntap Canvas/DebugButton\nwait 1\nshow\n", "--development", "Title");
        Assert.Contains("ReleaseAllFlags", Shown(debug, 0));
    }

    [Fact]
    public void DebugButtonsLeaveSavesThatTheStallPlays()
    {
        var p = new PlayerProcess();
        var chara = p.Run("wait 0.1\nchoose Canvas/CharaDropdown 7\ntap Canvas/DependencyToggle\ntap Canvas/ReleaseCharacterFlag\nshow Canvas/Log\n"
            + "tap Canvas/CloseButton\nwait 1\ntap Canvas/MainButton\nwait 2\nshow GuestViewManager\nshow BalloonLayer\n", "Debug");
        Assert.Contains("Guest 6が相談後", Shown(chara, 0));
        Assert.Contains("GuestSeatCenter [ch1_08_01]", Shown(chara, 1));
        Assert.Contains("Text \"Guest 7 complaint 26\"", Shown(chara, 2));
        // A second Debug run on the same data releases all flags; the Main run after it finds
        // Ending 3 in the diary.
        p.Run("wait 0.1\ntap Canvas/ReleaseAllFlags\n", "Debug");
        var cleared = p.Run("wait 1\ntap Canvas/TabBar/DiaryButton\nwait 2\nshow TopCanvas\n", "Main");
        Assert.Contains("Text \"Ending 3\"", Shown(cleared, 0));
    }

    [Fact]
    public void HelpPagesTurnByArrowsAndDotsAndTheBackKeyEndsIt()
    {
        var output = new PlayerProcess().Run("wait 0.5\nshow Canvas/Help\ntap Canvas/Help/NextButton\nwait 1\nshow Canvas/Help\n"
            + "tap Canvas/Help/Dots/0\nwait 1\nshow Canvas/Help\ntap Canvas/Help/Dots/3\nwait 1\nback\nwait 1\nshow\n", "Help");
        // Splitting on Dot(Clone) gives one piece more than the count, so six dots give seven
        // pieces.
        Assert.Equal(6, Shown(output, 0).Split("Dot(Clone)").Length - 1);
        Assert.DoesNotContain("PreviousButton", Shown(output, 0));
        Assert.Contains("PreviousButton", Shown(output, 1));
        Assert.DoesNotContain("PreviousButton", Shown(output, 2));
        Assert.True(output.Split("Audio: sound se_Page").Length - 1 >= 5);
        Assert.DoesNotContain("Canvas", Shown(output, 3));
        Assert.Contains("StaticSystem(Clone)", Shown(output, 3));
    }
}
