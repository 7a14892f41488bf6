/*
 * Boots the game through Host and plays the Home and Category screens by clicking named buttons
 * and matching the host's text dump. The tests check balances, saved prefs, ads, notifications and
 * the shop. Printed swaps the console writer for the length of an action and restores it even when
 * the action throws, for tests that check what the game prints. Several tests boot more than once
 * to check what is kept across launches.
 */
using System;
using System.IO;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;
using ZKWCryptoPlayerPrefs;

// The Home and Category screens, their dialogs, ads, the reminder and the shop, played through
// the host.
public class HomeTests : GameTest
{
    /// <summary>
    /// Same yyyy-MM-dd form as the stored install day it is compared with.
    /// </summary>
    static string Today => DateTime.Now.ToString("yyyy-MM-dd");

    static string Printed(Action play)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { play(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }

    [Fact]
    public void FirstLaunchSetsUpTheGuestAndShowsHome()
    {
        Boot();
        var look = Look();
        Assert.Contains("Scene: Home", look);
        Assert.Contains("Balance: 100\n", look);
        Assert.Contains("Free coins", look);
        Assert.DoesNotContain("Dialogs:", look);
        Assert.True(CUtils.IsGameInitialized());
        Assert.Equal(Today, CUtils.GetInstallTimeInDays());
        Assert.StartsWith("guest", PlayerUtil.GetUserId());
    }

    [Fact]
    public void DailyRewardOnALaterDayDoubledAndOncePerDay()
    {
        Boot();
        // Moving the install day back one day makes the next boot a later day, so the daily reward
        // dialog appears.
        CPlayerPrefs.SetString("install_day", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
        Boot();
        Assert.Contains("Dialogs: DailyReward", Look());
        Click("Box 2");
        // Reads the number between "CoinCount: +" and the line end: "CoinCount: +52\n" gives 52,
        // which must fall in 40..69.
        int box = int.Parse(Look().Split("CoinCount: +")[1].Split('\n')[0]);
        Assert.InRange(box, 40, 69);
        // Get 2X is clicked twice, the first time with no run in between, yet the button
        // disappears and the payout doubles only once: 100 + 2 × box.
        Click("Get 2X", 0);
        Click("Get 2X");
        Assert.DoesNotContain("Get 2X", Look());
        Click("Claim", 3);
        Assert.Equal(100 + 2 * box, CurrencyController.GetBalance());
        Assert.Contains("Balance: " + (100 + 2 * box), Look());
        Assert.DoesNotContain("Dialogs:", Look());
        Boot();
        Assert.DoesNotContain("Dialogs:", Look());
        // Claimed without the ad, the dialog leaves nothing on the ad controller that outlives it.
        CPlayerPrefs.SetString("daily_reward_day", "");
        Boot();
        Click("Box 1");
        Click("Claim", 3);
        Assert.Null(AdController.instance.onRewardAdError);
    }

    [Fact]
    public void FreeCoinsExplainOnceThenPayOut()
    {
        Boot();
        Click("Free coins");
        Assert.Contains("Dialogs: RewardAdExplain", Look());
        Click("Watch", 0.5f);
        Click("Claim", 2);
        int first = CurrencyController.GetBalance();
        // The first payout comes after the explanation dialog; from 100, a reward of 40..69 gives
        // 140..169.
        Assert.InRange(first, 140, 169);
        Click("Free coins", 0.5f);
        Assert.Contains("Dialogs: RewardAd(Clone)", Look());
        Click("Claim", 2);
        Assert.InRange(CurrencyController.GetBalance() - first, 40, 69);
        Assert.Contains("Balance: " + CurrencyController.GetBalance(), Look());
    }

    [Fact]
    public void CategoriesListedUnlockedFirstAndEscapeGoesHome()
    {
        Boot();
        // Saving "2" as the server unlock is expected to list FRUITS first, then ANIMALS followed
        // by a locked line.
        CUtils.SaveServerUnlock("2");
        Click("Play");
        Assert.Matches("Name: FRUITS\n.*Name: ANIMALS\n.*Lock: Locked\n", Look());
        EngineHost.KeyDown(KeyCode.Escape);
        Host.Run(1);
        Assert.Contains("Scene: Home", Look());
    }

    [Fact]
    public void UnlockCosts500AndIsSaved()
    {
        Boot();
        Click("Play");
        Click("FRUITS");
        Assert.Contains("don't have enough coins", Look());
        Assert.Contains("Buttons: Cancel\n", Look());
        Click("Cancel");
        // 600 minus the 500 unlock price leaves the expected 100.
        CurrencyController.SetBalance(600);
        Click("FRUITS");
        Click("Unlock", 3);
        Assert.Equal(100, CurrencyController.GetBalance());
        Assert.DoesNotContain("Locked", Look());
        Boot();
        Click("Play");
        Assert.Contains("Name: FRUITS", Look());
        Assert.DoesNotContain("Locked", Look());
    }

    [Fact]
    public void AdsComeThroughTheWaterfallWithDefaultIds()
    {
        Host.Boot();
        // Reachability is cut between boot and run, so Free coins stays hidden and no interstitial
        // can show; the later Boot is expected to bring both back.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Run(1);
        Assert.DoesNotContain("Free coins", Look());
        Assert.False(AdController.instance.ShowInterstitialAd());
        Boot();
        Assert.Contains("Free coins", Look());
        Assert.True(AdController.instance.IsLoadRewardVideoAdSuccess());
        var printed = Printed(() =>
        {
            Assert.True(AdController.instance.ShowInterstitialAd());
            Click("Play");
            Click("ANIMALS");
            Click("Normal");
            Click("Beginner", 2);
        });
        // These ids are the default ones used when nothing is configured.
        Assert.Contains("[ad] interstitial shown (default-inter-1)", printed);
        Assert.Contains("[ad] banner shown (default-banner-1)", printed);
    }

    [Fact]
    public void ReminderAt20WhileAwayCancelledOnReturn()
    {
        Boot();
        // The next 20:00: today if it is still ahead, otherwise tomorrow, so at 21:30 it is 20:00
        // tomorrow. Pending is cleared so only what the pause schedules is counted.
        var due = DateTime.Today.AddHours(20);
        if (DateTime.Now >= due)
        {
            due = due.AddDays(1);
        }
        NotificationManager.Pending.Clear();
        EngineHost.Pause(true);
        // Pausing schedules one reminder within a minute of that time, resuming cancels it, and
        // quitting schedules it again.
        Assert.InRange(Assert.Single(NotificationManager.Pending).due, due.AddMinutes(-1), due.AddMinutes(1));
        EngineHost.Pause(false);
        Assert.Empty(NotificationManager.Pending);
        EngineHost.Quit();
        Assert.InRange(Assert.Single(NotificationManager.Pending).due, due.AddMinutes(-1), due.AddMinutes(1));
    }

    [Fact]
    public void ShopPurchaseIsAnsweredUnpaid()
    {
        Boot();
        Click("Remove ads");
        Click("Shop");
        Assert.Contains("Dialogs: Shop", Look());
        // Buying coins prints an unpaid purchase, and the balance stays at the starting 100.
        Assert.Matches("\\[store\\] purchase of .* not paid", Printed(() => Click("Buy coins")));
        Assert.Equal(100, CurrencyController.GetBalance());
    }

    [Fact]
    public void HomeButtonsAndTheirDialogs()
    {
        Boot();
        Click("Settings");
        Assert.Contains("Dialogs: Settings", Look());
        Click("Close");
        Assert.DoesNotContain("Dialogs:", Look());
        Click("Rate");
        var printed = Printed(() => Click("Yes"));
        Assert.Contains("Open URL: market://details?id=", printed);
        Click("Facebook");
        // The first Facebook click logs in; the second, already logged in, opens the page.
        Assert.True(CUtils.IsLogin());
        Assert.Contains("Open URL: https://www.facebook.com/", Printed(() => Click("Facebook")));
        Click("Quit");
        Click("Yes");
        Assert.True(EngineHost.QuitRequested);
    }
}
