/*
 * Adapts the Google Mobile Ads banner, interstitial and rewarded-video APIs to BaseAdapter and
 * forwards their events to the inherited listener. Banner and interstitial get a new ad object on
 * every load and share one set of handlers. The rewarded video uses the library's single
 * RewardBasedVideoAd instance, so its handlers remove themselves from that instance as events
 * fire. A load must come before the matching Show, which checks for the object (and for IsLoaded
 * where the API offers it). Destroy releases the banner and the interstitial.
 */
using System;
using CommonSdk.API;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobAdapter : BaseAdapter
{
	private InterstitialAd interstitialAd; // 插屏广告
	private RewardBasedVideoAd rewardBasedVideo;	// 激励广告
	private BannerView bannerView;	// 横幅广告

	public AdmobAdapter()
	{

	}

    public override void LoadBannerAd(string placementId, GameObject gameObject)
	{
		// A new bottom-positioned banner is created on each call. Its handlers are attached before
		// the request is made.
		bannerView = new BannerView(placementId, AdSize.Banner, AdPosition.Bottom);

		bannerView.OnAdLoaded += this.HandleOnAdLoaded;
		bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
		bannerView.OnAdOpening += this.HandleOnAdOpened;
		bannerView.OnAdClosed += this.HandleOnAdClosed;
		bannerView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}

    public override void LoadInterstitialAd(string placementId, GameObject gameObject)
    {
        // The base calls here and in the other overrides are empty in BaseAdapter.
        base.LoadInterstitialAd(placementId, gameObject);
		interstitialAd = new InterstitialAd(placementId);

		interstitialAd.OnAdLoaded += this.HandleOnAdLoaded;
		interstitialAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
		interstitialAd.OnAdOpening += this.HandleOnAdOpened;
		interstitialAd.OnAdClosed += this.HandleOnAdClosed;
		interstitialAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

		AdRequest request = new AdRequest.Builder().Build();
		interstitialAd.LoadAd(request);
    }

    public override void LoadRewardedVideo(string placementId, GameObject gameObject)
    {
        base.LoadRewardedVideo(placementId, gameObject);

		// This is the library's shared instance. Every AdmobAdapter that loads a rewarded video
		// adds its handlers to this same object, which is why the handlers below unsubscribe
		// themselves.
		rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Called when an ad request has successfully loaded.
		rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
		// Called when the ad starts to play.
		rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
		// Called when the ad completes
        rewardBasedVideo.OnAdCompleted += this.HandleRewardBasedVideoCompleted;

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, placementId);
	}


    /// <summary>
    /// Checks only that a banner object exists, not whether it has loaded.
    /// </summary>
    public override void ShowBannerAd()
    {
        base.ShowBannerAd();
		if (bannerView != null)
		{
			bannerView.Show();
			Debug.Log("Show Banner Ad");
		}
		else
		{
			Debug.Log("Ad not loaded. Please load an ad first.");
		}
    }

    public override void ShowInterstitial()
    {
        base.ShowInterstitial();
		if (interstitialAd != null && interstitialAd.IsLoaded())
		{
			interstitialAd.Show();
			Debug.Log("Show Interstitial Ad");
		}
		else
		{
			Debug.Log("Ad not loaded. Please load an ad first.");
		}
    }

    public override void ShowRewardedVideo()
    {
        base.ShowRewardedVideo();
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
			Debug.Log("Show Rewarded Ad");
		}
		else
		{
			Debug.Log("Ad not loaded. Please load an ad first.");
		}
    }

    /// <summary>
    /// Releases the banner and the interstitial; the shared rewarded instance is left as it is.
    /// HandleOnAdFailedToLoad also calls this, and AdCommonManager.OnAdFailed may call it again on
    /// the same adapter.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
		if (bannerView != null)
		{
			bannerView.Destroy();
		}

		if (interstitialAd != null)
		{
			interstitialAd.Destroy();
		}
	}

    #region BANNER callback handlers

    public void HandleOnAdLoaded(object sender, EventArgs args)
	{
        Debug.Log("HandleAdLoaded event received");
        if (adListener != null)
        {
            adListener.OnAdLoad();
        }
    }

    /// <summary>
    /// The listener is told of the failure before the ads are destroyed. Destroy runs only when a
    /// listener is set.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
        if (adListener != null)
        {
            adListener.OnAdFailed(args.Message);
            Destroy();
        }
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received");
        if (adListener != null)
        {
            adListener.OnAdShow();
        }
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
        if (adListener != null)
        {
            adListener.OnAdClose();
        }
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeavingApplication event received");
        if (adListener != null)
        {
            adListener.OnAdClicked();
        }
    }
    #endregion

    #region RewardBasedVideo callback handlers

    /// <summary>
    /// After a load result, only the show-time handlers stay attached. Removing the load and
    /// failure handlers keeps a later load through the shared instance from notifying this adapter.
    /// </summary>
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
        Debug.Log("HandleRewardBasedVideoLoaded event received");
        if (adListener != null)
        {
            adListener.OnAdLoad();
        }
        if (rewardBasedVideo != null)
		{
            rewardBasedVideo.OnAdLoaded  -= this.HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;

        }
    }

    /// <summary>
    /// Clearing adListener stops every later handler on this adapter from notifying. All eight
    /// handlers are then removed from the shared instance.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        if (adListener != null)
        {
            adListener.OnAdFailed(args.Message);
            adListener = null;
        }
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
            rewardBasedVideo.OnAdCompleted -= this.HandleRewardBasedVideoCompleted;
        }
    }

    /// <summary>
    /// A one-shot handler, like the Started and Completed handlers below.
    /// </summary>
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
        Debug.Log("HandleRewardBasedVideoOpened event received");
        if (adListener != null)
        {
            adListener.OnAdShow();
        }
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;

        }
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
        Debug.Log("HandleRewardBasedVideoStarted event received");
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;

        }
    }
    public void HandleRewardBasedVideoCompleted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoCompleted event received");
        if(rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdCompleted -= this.HandleRewardBasedVideoCompleted;
        }
    }
	/// <summary>
	/// Removes all eight handlers. Removing a handler that is already gone does nothing in C#, so
	/// this covers whichever one-shot handlers have already detached.
	/// </summary>
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
        Debug.Log("HandleRewardBasedVideoClosed event received");
        if (adListener != null)
        {
            adListener.OnAdClose();
        }

		if (rewardBasedVideo != null)
		{
            rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
            rewardBasedVideo.OnAdCompleted -= this.HandleRewardBasedVideoCompleted;
        }
    }

    /// <summary>
    /// The reward type and amount are only logged; the listener gets OnRewardAdCompleted without
    /// them.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
        string type = args.Type;
        double amount = args.Amount;
        Debug.Log("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
        if (adListener != null)
        {
            adListener.OnRewardAdCompleted();
        }

        if (rewardBasedVideo != null) {
            rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
        Debug.Log("HandleRewardBasedVideoLeftApplication event received");
        if (adListener != null)
        {
            adListener.OnAdClicked();
        }

        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
        }
    }
    #endregion
}
