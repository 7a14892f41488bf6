/*
 * Sets up a match with no scenes. Match clears PlayerPrefs, registers empty Match and MatchResult
 * scenes, creates the hall manager, a ClientManager kept across loads with a level of n words and
 * a child AIPlayer, then steps once so they start. Outcome packs the saved tallies into victories
 * × 10 + failures, so 10 is a player win, 1 a loss and 0 still open. Randomised cases are run many
 * times so every branch appears. The last test feeds FinishGame results to BattleInformation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The computer player (AIPlayer through ClientManager) and the win-rate panel, without the match scenes.
public class MatchRulesTests : GameTest
{
    static ClientManager Match(int words)
    {
        PlayerPrefs.DeleteAll();
        EngineHost.RegisterScene(4, "Match", () => { });
        EngineHost.RegisterScene(5, "MatchResult", () => { });
        new GameObject("Hall").AddComponent<NetWorkHallManager>();
        var client = new GameObject("ClientManager").AddComponent<ClientManager>();
        Object.DontDestroyOnLoad(client.gameObject);
        client.gameLevel = ScriptableObject.CreateInstance<GameSearchLevel>();
        // Word i is "Wi" with answer "i,0,i,3", so W0 is "0,0,0,3", the line the tests draw.
        client.gameLevel.Answers = Enumerable.Range(0, words).ToDictionary(i => "W" + i, i => i + ",0," + i + ",3");
        client.aiPlayer = new GameObject("AIPlayer").AddComponent<AIPlayer>();
        client.aiPlayer.transform.SetParent(client.transform);
        EngineHost.Step(0);
        return client;
    }

    static int Outcome()
    {
        return CUtils.GetVictoryCount() * 10 + CUtils.GetFailCount();
    }

    [Fact]
    public void ComputerAnswersWithinItsLevelsWindow()
    {
        // The seconds within which each computer level is expected to find its one word: level 1
        // between 10 and 18.
        var windows = new Dictionary<int, (int, int)> { { 1, (10, 18) }, { 2, (13, 22) }, { 3, (17, 26) } };
        var levels = new HashSet<int>();
        for (int run = 0; run < 200; run++)
        {
            EngineHost.Reset();
            var ai = Match(1).aiPlayer;
            int seconds = 0;
            // Up to 30 one-second steps until a result is saved; with one word the computer's find
            // ends the match as a loss (Outcome 1).
            while (Outcome() == 0 && seconds < 30)
            {
                EngineHost.Step(1);
                seconds++;
            }
            Assert.Equal(1, Outcome());
            Assert.InRange(seconds, windows[ai.level].Item1, windows[ai.level].Item2);
            levels.Add(ai.level);
        }
        // Over 200 runs all three levels are expected to turn up.
        Assert.Equal(new[] { 1, 2, 3 }, levels.OrderBy(l => l));
    }

    [Theory]
    [InlineData(2, 10)] // one word each: a tie is the player's win
    [InlineData(3, 1)]  // the computer finds more: the player's loss
    public void LastWordDecidesByCount(int words, int outcome)
    {
        var client = Match(words);
        // The player takes W0 first; with 2 words each side finds one, a tie, and with 3 the
        // computer finds the other two.
        client.sendDrawLine("0,0,0,3", 0, 0, 0, 3);
        for (int i = 0; i < 60 && Outcome() == 0; i++)
        {
            EngineHost.Step(1);
        }
        Assert.Equal(outcome, Outcome());
    }

    [Fact]
    public void ComputerAnswersARematchInTimeEitherWay()
    {
        var answers = new HashSet<bool>();
        for (int run = 0; run < 30; run++)
        {
            EngineHost.Reset();
            var client = Match(3);
            var first = client.aiPlayer;
            client.requestReMatch();
            EngineHost.Step(0.25f);
            // Unity's == treats a destroyed object as null: the computer is still there at 0.25 s
            // and gone by 1.45 s (0.25 + 12 × 0.1).
            Assert.True(first != null);
            for (int i = 0; i < 12; i++)
            {
                EngineHost.Step(0.1f);
            }
            Assert.True(first == null);
            answers.Add(client.aiPlayer != null);
        }
        // Across 30 runs a new computer player is expected in some runs and none in others.
        Assert.Equal(2, answers.Count);
    }

    // The other 30% invites a rematch, which only the MatchResult scene shows.
    [Fact]
    public void ComputerLeavesAfterTheMatchOrStays()
    {
        var answers = new HashSet<bool>();
        for (int run = 0; run < 30; run++)
        {
            EngineHost.Reset();
            var client = Match(1);
            client.sendDrawLine("0,0,0,3", 0, 0, 0, 3);
            // With one word, the player's find wins at once (Outcome 10).
            Assert.Equal(10, Outcome());
            float left = 0;
            for (int i = 1; i <= 90 && left == 0; i++)
            {
                EngineHost.Step(0.1f);
                // Leaving time in tenths: i = 30 is 3.0 s; a departure must fall within 2.5..8.5
                // s, and over 30 runs both leaving and staying must occur.
                left = client.aiPlayer == null ? i / 10f : 0;
            }
            if (left > 0)
            {
                Assert.InRange(left, 2.5f, 8.5f);
            }
            answers.Add(left > 0);
        }
        Assert.Equal(2, answers.Count);
    }

    [Fact]
    public void WinRateAndStreakFollowResults()
    {
        new GameObject("Hall").AddComponent<NetWorkHallManager>();
        var client = new GameObject("ClientManager").AddComponent<ClientManager>();
        var panel = new GameObject("Battle").AddComponent<BattleInformation>();
        Text T(string name) => new GameObject(name).AddComponent<Text>();
        panel.progress = new GameObject("Bar").AddComponent<Image>();
        (panel.progressBarText, panel.winCount, panel.losesCount, panel.streak) = (T("Rate"), T("Wins"), T("Losses"), T("Streak"));
        string Shown()
        {
            panel.ReFreshData();
            return panel.progressBarText.text + " " + panel.winCount.text + "/" + panel.losesCount.text + " streak " + panel.streak.text;
        }

        // A fresh panel shows 0% and an empty bar.
        Assert.Equal("0% 0/0 streak 0", Shown());
        Assert.Equal(0f, panel.progress.fillAmount);
        client.FinishGame(true);
        client.FinishGame(true);
        client.FinishGame(false);
        // Two wins and a loss give 2/3, shown truncated as 66%; the loss resets the streak to 0.
        Assert.Equal("66% 2/1 streak 0", Shown());
        Assert.Equal(2f / 3, panel.progress.fillAmount, 3);
        client.FinishGame(true);
        client.FinishGame(true);
        // Two more wins give 4 of 5, 80%, and a streak of 2.
        Assert.Equal("80% 4/1 streak 2", Shown());
        EngineHost.RegisterScene(5, "MatchResult", () => { });
        EngineHost.Step(0);
    }
}
