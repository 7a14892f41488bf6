/*
 * Drives AdCommonManager's waterfall through a Recorder listener that supplies a comma-separated
 * priority list and counts the load, no-show, show and close callbacks. Each test builds its own
 * listener and manager, steps the engine with Frames, then compares the counts. The GameTest base
 * resets the engine and the rewarded-video singleton, so one test's loads do not leak into the
 * next. The Facebook test reads a private adapter field by reflection to fire a callback directly,
 * and the last test checks the refresh-interval fallback on its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using CommonSdk;
using CommonSdk.API;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// AdCommonManager's waterfall over its priority list (the listener's default list: nothing is configured).
public class AdWaterfallTests : GameTest
{
    /// <summary>
    /// Each override calls the base handler before counting, so the manager sees the listener's
    /// normal behaviour as well as the tally.
    /// </summary>
    class Recorder : AdListener
    {
        readonly List<string> list;
        public int loads, noshows, shows, closes;

        /// <summary>
        /// Splits the priority string on commas, so "admob_inter1,none" becomes the two entries
        /// admob_inter1 and none, in that order.
        /// </summary>
        public Recorder(string list)
        {
            this.list = list.Split(',').ToList();
        }

        /// <summary>
        /// Returns a new list on each call, so a caller that edits the returned list leaves the
        /// recorded one unchanged.
        /// </summary>
        public override List<string> GetDefaultPriorityAd() { return new List<string>(list); }
        public override void OnAdLoad() { base.OnAdLoad(); loads++; }
        public override void OnNoshow() { base.OnNoshow(); noshows++; }
        public override void OnAdShow() { base.OnAdShow(); shows++; }
        public override void OnAdClose() { base.OnAdClose(); closes++; }
    }

    /// <summary>
    /// Each step is 0.1 s of game time, so Frames(2) advances 0.2 s.
    /// </summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.Step(0.1f);
        }
    }

    [Theory]
    [InlineData("admob_inter1", 0, 1)]                      // the only network fails: no show
    [InlineData("admob_inter1,none,admob_inter1", 0, 1)]    // none ends the list: the rest is never tried
    [InlineData("admob_inter1,admob_inter1", 1, 0)]         // a failure tries the next entry
    public void FailedLoadMovesDownTheList(string list, int loads, int noshows)
    {
        var listener = new Recorder(list);
        var manager = new AdCommonManager("LEVEL_PASS", listener);
        // The load starts and gets one frame while the internet is unreachable; reachability then
        // comes back for two more frames, and the counts show how the failure moved through the
        // list.
        Application.internetReachability = NetworkReachability.NotReachable;
        manager.LoadAd(null);
        Thread.Sleep(5);
        Frames(1);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Frames(2);
        Assert.Equal(loads, listener.loads);
        Assert.Equal(noshows, listener.noshows);
    }

    [Fact]
    public void EntryWithoutAdIdForThePositionIsPassedOver()
    {
        var listener = new Recorder("admob_banner1,admob_rewarded1");
        new AdCommonManager("GAME", listener).LoadAd(null);
        Frames(1);
        // One load is expected: the banner entry has no id for the GAME position and is passed
        // over, and the rewarded entry loads the rewarded-video singleton.
        Assert.Equal(1, listener.loads);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
    }

    [Fact]
    public void BannerReloadWithinItsIntervalIsSkippedToTheEndOfTheList()
    {
        var listener = new Recorder("admob_banner1");
        var manager = new AdCommonManager("GAME_BOTTOM", listener);
        manager.LoadAd(null);
        Frames(1);
        Assert.Equal(1, listener.loads);
        // A second LoadAd straight after the first is expected to load nothing more, report one
        // no-show and leave the listener not loading.
        manager.LoadAd(null);
        Frames(2);
        Assert.Equal(1, listener.loads);
        Assert.Equal(1, listener.noshows);
        Assert.False(listener.IsLoading());
    }

    [Fact]
    public void FacebookAdsKeepTheirOwnLoadAndALostVideoActivityStillCloses()
    {
        var listener = new Recorder("none");
        var adapter = new FacebookAdapter();
        adapter.SetAdListener(listener);
        adapter.LoadInterstitialAd("inter", null);
        Frames(1);
        adapter.LoadRewardedVideo("video", null);
        adapter.ShowRewardedVideo();
        adapter.ShowInterstitial();
        Frames(1);
        Assert.Equal(1, listener.shows);
        adapter.ShowRewardedVideo();
        // Gets the adapter's private rewardedVideoAd by reflection so the activity-destroyed
        // callback can be fired by hand; the test expects two closes in total once it has run.
        var video = (AudienceNetwork.RewardedVideoAd)typeof(FacebookAdapter).GetField("rewardedVideoAd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adapter);
        video.rewardedVideoAdActivityDestroyed();
        Assert.Equal(2, listener.closes);
    }

    [Fact]
    public void RefreshIntervalFallsBackToTenMinutesForBannersElseZero()
    {
        // 600000 ms is ten minutes (600 s × 1000); with nothing configured the banner falls back
        // to it and the interstitial to 0.
        Assert.Equal(600000L, CommonSdkParamsImpl.GetInstance().GetRefreshInterval("admob_banner1", "GAME_BOTTOM"));
        Assert.Equal(0L, CommonSdkParamsImpl.GetInstance().GetRefreshInterval("admob_inter1", "LEVEL_PASS"));
    }
}
