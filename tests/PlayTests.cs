/*
 * Drives the game through a test host: each test boots, clicks from Home through the ANIMALS
 * category and a mode into the Main or Endless scene, drags across answers, then reads the text
 * dump from Look. Play picks the mode and an optional difficulty. Find turns a stored answer into
 * one drag and then advances time so effects and dialogs can settle. Assertions also read
 * controller singletons, saved prefs and the coin balance directly, and the tests expect Boot to
 * leave a balance of 100.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Solo and endless play, from Home through the Main and Endless scenes, and the hint and
// endless-timer rules they rest on.
public class PlayTests : GameTest
{
    /// <summary>
    /// Expected clock colour once endless time falls under the warning value, given as 0-255
    /// components scaled to Unity's 0-1 range.
    /// </summary>
    static readonly Color Warning = new Color(252f / 255, 56f / 255, 80f / 255);

    static void Play(string mode, string difficulty = null)
    {
        Click("Play");
        Click("ANIMALS");
        Click(mode, 2);
        // Endless passes no difficulty, so this second click is skipped for it.
        if (difficulty != null)
        {
            Click(difficulty, 2);
        }
    }

    // A level answer is "r1,c1,r2,c2"; the host drags by column first.
    static void Find(string answer, float seconds = 1)
    {
        // Example: "0,2,4,2" parses to [0,2,4,2] and drags from (2,0) to (2,4); the failure
        // message includes the dump so a refused drag shows the board.
        var p = answer.Split(',').Select(int.Parse).ToArray();
        Assert.True(Host.Drag(p[1], p[0], p[3], p[2]), "drag refused in\n" + Look());
        // A value of 0 lets a test read state right after the find, before any time passes.
        Host.Run(seconds);
    }

    static void FindAll(GameSearchLevel level)
    {
        // The keys are copied first so the loop does not enumerate the live dictionary while drags
        // run.
        foreach (var word in level.Answers.Keys.ToList())
        {
            Find(level.Answers[word]);
        }
    }

    static string Buttons()
    {
        // First throws if the dump has no Buttons: line.
        return Look().Split('\n').First(l => l.StartsWith("Buttons:"));
    }

    static Text Clock()
    {
        return EndlessController.instance.header.transform.Find("CountDown/time").GetComponent<Text>();
    }

    [Fact]
    public void SoloLevelIsFreshQueuedWordsFillFreedSlotsAndAllFoundWins()
    {
        Boot();
        var recent = Enumerable.Range(0, 10).ToList();
        Prefs.SetLastTenLevels("ANIMALS", 3, recent);
        Play("Normal", "Advanced");
        var level = MainController.instance.gameLevel;
        var last = Prefs.GetLastTenLevels("ANIMALS", 3);
        Assert.Equal(recent.Skip(1), last.Take(9));
        Assert.DoesNotContain(last[9], recent);
        var look = Look();
        Assert.Contains("Scene: Main", look);
        // Each map row is expected with a two-space indent and spaced letters, so "CAT" appears as
        // "  C A T".
        Assert.Contains(string.Join("\n", level.map.Select(r => "  " + string.Join(" ", r.ToCharArray()))), look);
        var words = level.Answers.Keys.ToList();
        Assert.Equal(8, words.Count);
        // Only the first five of the eight words are shown at the start; finding words[0] must
        // bring in words[5].
        Assert.Equal(words.Take(5).Select(w => "Canvas/Answer/Word(Clone): " + w), look.Split('\n').Where(l => l.Contains("Word(Clone)")));
        Find(level.Answers[words[0]]);
        Assert.Contains("Word(Clone): " + words[5] + "\n", Look());
        Assert.DoesNotContain("Word(Clone): " + words[0], Look());
        foreach (var word in words.Skip(1))
        {
            Assert.DoesNotContain("Dialogs:", Look());
            // Half-second runs let each find settle without giving a dialog time to appear before
            // the last word.
            Find(level.Answers[word], 0.5f);
        }
        Assert.Contains("Word(Clone): " + words[7] + "  (done)", Look());
        // The Win dialog only shows after a further second.
        Host.Run(1);
        Assert.Contains("Dialogs: Win(Clone)", Look());
    }

    [Fact]
    public void HintsShowTheNextUnfoundWordUntilItIsFound()
    {
        Boot();
        Play("Normal", "Beginner");
        var a = Answer.instance.answers.ToArray();
        var line = Hint.instance.lineHint;
        // From 100 coins, Hint1 costs 60 here and Hint2 later costs 30, leaving 10; while a hint
        // line is drawn, both hint buttons stay hidden.
        Click("Hint1");
        Assert.Equal(40, CurrencyController.GetBalance());
        Assert.Equal(2, line.positionCount);
        Assert.DoesNotContain("Hint", Buttons());
        // Finding a different answer keeps the two-point hint line until the hinted word itself is
        // found.
        Find(a[1]);
        Assert.Equal(2, line.positionCount);
        Assert.DoesNotContain("Hint", Buttons());
        Find(a[0]);
        Assert.Equal(0, line.positionCount);
        Assert.Contains("Hint1, Hint2", Buttons());
        Click("Hint2");
        Assert.Equal(10, CurrencyController.GetBalance());
        Assert.Contains("Hint1, Pause", Buttons());
        // Hint2 hid itself after use, and finding a[2] brings it back.
        Find(a[3]);
        Assert.DoesNotContain("Hint2", Buttons());
        Find(a[2]);
        Assert.Contains("Hint1, Hint2", Buttons());
    }

    [Fact]
    public void SoloWinRecordsTheTimeAndFliesMultipliedCoinsIn()
    {
        Boot();
        Play("Normal", "Beginner");
        var level = MainController.instance.gameLevel;
        FindAll(level);
        Host.Run(5);
        var look = Look();
        Assert.Contains("Dialogs: Win(Clone)", look);
        var time = MainController.instance.gameTime;
        // With no earlier record, the best time equals this game's time.
        Assert.Equal(time, CUtils.GetBestRecord("ANIMALS", 0));
        Assert.Contains("Record: " + TimeUtil.FormatTimeToMSS(time) + "\n", look);
        Assert.Contains("Best: " + TimeUtil.FormatTimeToMSS(time) + "\n", look);
        int coins = int.Parse(look.Split('\n').First(l => l.Contains("/Coins: +")).Split('+')[1]);
        // A reward of 12 coins would allow a paid amount of 24, 36 or 48, since the ad payout must
        // be a whole multiple of 2 to 4 times the plain reward.
        Assert.InRange(coins, 10, 14);
        Click("Watch", 3);
        int paid = int.Parse(Look().Split('\n').First(l => l.Contains("/Coins: +")).Split('+')[1]);
        Assert.Contains(paid / coins, new[] { 2, 3, 4 });
        Assert.Equal(0, paid % coins);
        Click("Play Again", 4);
        Assert.Contains("Scene: Main", Look());
        Assert.NotSame(level, MainController.instance.gameLevel);
        // The balance gains only the ad-multiplied payout, not the plain reward on top of it.
        Assert.Equal(100 + paid, CurrencyController.GetBalance());
    }

    [Fact]
    public void SoloWinWithoutAReadyAdLoadsOneOnLeaving()
    {
        Host.Boot();
        // With no connection no reward ad is loaded, and connectivity is restored only before
        // Back, which must then load one.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Run(1);
        Play("Normal", "Beginner");
        FindAll(MainController.instance.gameLevel);
        Host.Run(5);
        Assert.Contains("Dialogs: Win(Clone)", Look());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click("Back", 4);
        Assert.Contains("Scene: Category", Look());
        Assert.True(AdController.instance.IsLoadRewardVideoAdSuccess());
    }

    [Fact]
    public void PauseStopsTheClockResumesAndQuitsToCategories()
    {
        Boot();
        Play("Normal", "Easy");
        Click("Pause");
        Assert.Contains("Dialogs: Pause(Clone)", Look());
        float time = MainController.instance.gameTime;
        // Two seconds of host time while paused must leave gameTime unchanged.
        Host.Run(2);
        Assert.Equal(time, MainController.instance.gameTime);
        Click("Resume");
        Assert.DoesNotContain("Dialogs:", Look());
        Assert.True(MainController.instance.gameTime > time);
        // Escape reopens the pause dialog just as the Pause button did.
        EngineHost.KeyDown(KeyCode.Escape);
        Host.Run(1);
        Assert.Contains("Dialogs: Pause(Clone)", Look());
        Click("Quit", 2);
        Assert.Contains("Scene: Category", Look());
    }

    [Fact]
    public void EndlessCountsDownWordsAddTimeOneAdExtendsThenTheResultPays()
    {
        Boot();
        Play("Endless");
        var c = EndlessController.instance;
        Assert.Contains("Scene: Endless", Look());
        // The clock starts near three minutes, and the range allows for time already run during
        // the Play clicks.
        Assert.InRange(c.timeUptimeValue, 177, 180);
        Assert.Contains("time: 02:5", Look());
        var level = c.gameLevel;
        int words = level.Answers.Count;
        float before = c.timeUptimeValue;
        Find(level.Answers.Values.First(), 0);
        // A found word adds 10 seconds, less the moment the drag itself takes.
        Assert.InRange(c.timeUptimeValue, before + 9.8f, before + 10);
        FindAll(level);
        // Finding every word loads a new level, and its first row must then show in the dump.
        Assert.NotSame(level, c.gameLevel);
        Assert.Contains(string.Join(" ", c.gameLevel.map[0].ToCharArray()), Look());
        Host.Run(c.timeUptimeValue + 10, 0.5f);
        Assert.Contains("Dialogs: TimeUp(Clone)", Look());
        Click("Watch");
        Assert.DoesNotContain("Dialogs:", Look());
        // The ad restarts the clock near 29 seconds; when those run out, EndlessWin opens instead
        // of a second TimeUp.
        Assert.InRange(c.timeUptimeValue, 28.5f, 29.5f);
        Host.Run(30, 0.5f);
        Assert.Contains("Dialogs: EndlessWin(Clone)", Look());
        Host.Run(4);
        var look = Look();
        // Record, best and coins all equal the words found in the first level, one coin per word.
        Assert.Contains("Record: " + words + " Words", look);
        Assert.Contains("Best: " + words + " Words", look);
        Assert.Contains("Coins: +" + words + "\n", look);
        Click("No thanks");
        Click("Back", 3);
        Assert.Contains("Scene: Category", Look());
        Assert.Equal(100 + words, CurrencyController.GetBalance());
    }

    [Fact]
    public void HintCostIsTheButtonsLabelAndShortOpensTheShopInstead()
    {
        Boot();
        Play("Normal", "Beginner");
        // Setting the label to 45 makes Hint2 charge 45, so its cost comes from the button text.
        Hint.instance.hintNumber2.text = "45";
        Click("Hint2");
        Assert.Equal(55, CurrencyController.GetBalance());
        Find(Answer.instance.answers[0]);
        Click("Hint1");
        // With 55 coins, Hint1 opens the shop, charges nothing and draws no line.
        Assert.Contains("Dialogs: Shop(Clone)", Look());
        Assert.Equal(55, CurrencyController.GetBalance());
        Assert.Equal(0, Hint.instance.lineHint.positionCount);
    }

    [Fact]
    public void EndlessHintsChargeTheSameAndShortOpensTheShop()
    {
        Boot();
        Play("Endless");
        // A balance of 50 is short for Hint1 yet covers Hint2's cost of 30.
        CurrencyController.SetBalance(50);
        Click("Hint1");
        Assert.Contains("Dialogs: Shop(Clone)", Look());
        Assert.Equal(50, CurrencyController.GetBalance());
        Click("Close");
        Click("Hint2");
        Assert.Equal(20, CurrencyController.GetBalance());
        Assert.Equal(2, Hint.instance.lineHint.positionCount);
        Assert.Contains("Hint1, Pause", Buttons());
    }

    [Fact]
    public void EndlessClockTurnsRedUnderTheWarningValueAndBackWhenAWordAddsTime()
    {
        Boot();
        Play("Endless");
        var c = EndlessController.instance;
        // 31.5 minus 2 seconds leaves 29.5, shown as 00:29 in the warning colour. A found word
        // adds 10 for 00:39 in white, so the threshold lies between these.
        c.timeUptimeValue = 31.5f;
        Host.Run(2, 0.5f);
        Assert.Equal("00:29", Clock().text);
        Assert.Equal(Warning, Clock().color);
        Find(c.gameLevel.Answers.Values.First(), 0);
        Assert.Equal("00:39", Clock().text);
        Assert.Equal(Color.white, Clock().color);
    }

    [Fact]
    public void EndlessRunOutWithoutAReadyAdShowsTheResultAtOnce()
    {
        Host.Boot();
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Run(1);
        Play("Endless");
        // One second runs out within the two-second run; with no ad ready, EndlessWin opens
        // directly and the timer stops at 0.
        EndlessController.instance.timeUptimeValue = 1;
        Host.Run(2, 0.5f);
        Assert.Contains("Dialogs: EndlessWin(Clone)", Look());
        Assert.Equal(0, EndlessController.instance.timeUptimeValue);
    }
}
