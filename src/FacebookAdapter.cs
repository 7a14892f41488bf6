/*
 * Adapts Audience Network banner, interstitial and rewarded video to BaseAdapter. Each load
 * disposes the previous ad of that format, creates a new one registered to the given GameObject,
 * assigns callback delegates that forward to the listener, and then requests the ad. Loaded flags
 * set in the load callbacks gate the interstitial and rewarded Show methods and are cleared on
 * show, so each loaded ad shows once. The close flags tell a normal close apart from the ad
 * activity ending without one.
 */
using UnityEngine;
using AudienceNetwork;

/// <summary>
/// Wraps Audience Network banner, interstitial and rewarded video. isLoaded and didClose belong to
/// the interstitial, isRewardedLoaded and didRewardedClose to the rewarded video.
/// </summary>
public class FacebookAdapter : BaseAdapter
{
	private AdView adView;
	private InterstitialAd interstitialAd;
	private RewardedVideoAd rewardedVideoAd;

	private bool isLoaded;
	private bool didClose;
	private bool isRewardedLoaded;
	private bool didRewardedClose;
    public FacebookAdapter()
	{

    }

    public override void LoadBannerAd(string placementId, GameObject gameObject)
    {
        base.LoadBannerAd(placementId, gameObject);
		// Dispose of banner ad if it already exists.
		if (adView)
		{
			adView.Dispose();
		}

		// Create a banner's ad view.
		adView = new AdView(placementId, AdSize.BANNER_HEIGHT_50);

		// Register the ad view to receive events.
		adView.Register(gameObject);

		// Define the banner's ad view callback functions.
		adView.AdViewDidLoad = delegate() {
			Debug.Log("Banner loaded.");
            if (adListener != null)
            {
                adListener.OnAdLoad();
            }
        };
		// A banner failure is only reported; adView is kept until the next load or Destroy.
		adView.AdViewDidFailWithError = delegate(string error) {
			Debug.Log("Banner failed to load with error: " + error);
            if (adListener != null)
            {
                adListener.OnAdFailed(error);
            }
        };
		adView.AdViewWillLogImpression = delegate() {
			Debug.Log("Banner logged impression.");
            if (adListener != null)
            {
                adListener.OnAdShow();
            }
        };
		adView.AdViewDidClick = delegate() {
			Debug.Log("Banner clicked.");
            if (adListener != null)
            {
                adListener.OnAdClicked();
            }
        };

		// Initiate a request to load an ad.
		adView.LoadAd();
    }

    public override void LoadInterstitialAd(string placementId, GameObject gameObject)
    {
        base.LoadInterstitialAd(placementId, gameObject);
        // Dispose of an interstitial loaded before.
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
        // The close delegate captures the local ad, so it disposes the instance it belongs to even
        // if a later load has replaced the field.
        InterstitialAd ad = new InterstitialAd(placementId);
        interstitialAd = ad;

        interstitialAd.Register(gameObject);

        // Define the ad callback functions.
        interstitialAd.InterstitialAdDidLoad = delegate () {
            Debug.Log("Interstitial ad loaded.");
            isLoaded = true;
            didClose = false;
            if (adListener != null)
            {
                adListener.OnAdLoad();
            }
        };
        // Unlike the AdMob adapter, a failure here disposes nothing; the ad object stays until the
        // next load or Destroy.
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error) {
            Debug.Log("Interstitial ad failed to load with error: " + error);
            if (adListener != null)
            {
                adListener.OnAdFailed(error);
            }
        };
        interstitialAd.InterstitialAdWillLogImpression = delegate () {
            Debug.Log("Interstitial ad logged impression.");
            if (adListener != null)
            {
                adListener.OnAdShow();
            }
        };
        interstitialAd.InterstitialAdDidClick = delegate () {
            Debug.Log("Interstitial ad clicked.");
            if (adListener != null)
            {
                adListener.OnAdClicked();
            }
        };

        interstitialAd.interstitialAdDidClose = delegate () {
            Debug.Log("Interstitial ad did close.");
            didClose = true;
            ad.Dispose();
            if (adListener != null)
            {
                adListener.OnAdClose();
            }
        };
        // This fires if the ad activity ends without a close callback; the game is told of the
        // close so that it resumes.
        interstitialAd.interstitialAdActivityDestroyed = delegate () {
            // After a normal close, didClose is true, so the listener gets only one OnAdClose.
            if (!didClose)
            {
                Debug.Log("Interstitial activity destroyed without being closed first.");
                Debug.Log("Game should resume.");
                if (adListener != null)
                {
                    adListener.OnAdClose();
                }
            }
        };

        // Initiate the request to load the ad.
        interstitialAd.LoadAd();

    }

    public override void LoadRewardedVideo(string placementId, GameObject gameObject)
    {
        base.LoadRewardedVideo(placementId, gameObject);
        // Dispose of a rewarded video loaded before.
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }

        var extraData = new RewardData();
        extraData.UserId = "USER_ID";
        extraData.Currency = "REWARD_ID";
        RewardedVideoAd ad = new RewardedVideoAd(placementId, extraData);
        rewardedVideoAd = ad;


        rewardedVideoAd.Register(gameObject);

        // Define the ad callback functions.
        rewardedVideoAd.RewardedVideoAdDidLoad = delegate () {
            Debug.Log("RewardedVideo ad loaded.");
            isRewardedLoaded = true;
            didRewardedClose = false;
            if (adListener != null)
            {
                adListener.OnAdLoad();
            }
        };

        rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error)
        {
            Debug.Log("RewardedVideo ad failed to load with error: " + error);
            if (adListener != null)
            {
                adListener.OnAdFailed(error);
            }
        };
        rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate () {
            Debug.Log("RewardedVideo ad logged impression.");
            if (adListener != null)
            {
                adListener.OnAdShow();
            }
        };
        rewardedVideoAd.RewardedVideoAdDidClick = delegate () {
            Debug.Log("RewardedVideo ad clicked.");
            if (adListener != null)
            {
                adListener.OnAdClicked();
            }
        };

        // This is the only callback that reports the reward to the listener. The server-validation
        // callbacks below only log.
        rewardedVideoAd.RewardedVideoAdComplete = delegate () {
            Debug.Log("RewardedVideo ad RewardedVideoAdComplete.");
            if (adListener != null)
            {
                adListener.OnRewardAdCompleted();
            }
        };
        rewardedVideoAd.RewardedVideoAdDidSucceed = delegate () {
            Debug.Log("Rewarded video ad validated by server");
        };
        rewardedVideoAd.RewardedVideoAdDidFail = delegate () {
            Debug.Log("Rewarded video ad not validated, or no response from server");
        };

        rewardedVideoAd.RewardedVideoAdDidClose = delegate () {
            Debug.Log("Rewarded video ad did close.");
            didRewardedClose = true;
            ad.Dispose();
            if (adListener != null)
            {
                adListener.OnAdClose();
            }
        };
        rewardedVideoAd.rewardedVideoAdActivityDestroyed = delegate () {
            if (!didRewardedClose)
            {
                Debug.Log("Rewarded video activity destroyed without being closed first.");
                // No reward notification is sent in this case, only the close.
                Debug.Log("Game should resume. User should not get a reward.");
                if (adListener != null)
                {
                    adListener.OnAdClose();
                }
            }
        };

        // Initiate the request to load the ad.
        rewardedVideoAd.LoadAd();
    }

    /// <summary>
    /// The banner has no loaded flag, so this checks only that adView exists.
    /// </summary>
    public override void ShowBannerAd()
    {
		// Show the ad at a specific position: TOP or BOTTOM		
		if (adView != null)
		{
			adView.Show(AdPosition.BOTTOM);
		}
    }
    public override void ShowRewardedVideo()
    {
        base.ShowRewardedVideo();

        // Clearing the flag means a second Show without a new load only logs.
        if (isRewardedLoaded && rewardedVideoAd != null)
        {
            rewardedVideoAd.Show();
            isRewardedLoaded = false;
        }
        else
        {
            Debug.Log("Ad not loaded. Please load an ad first.");
        }
    }

    public override void ShowInterstitial()
    {
        base.ShowInterstitial();

        if (isLoaded && interstitialAd != null){
            interstitialAd.Show();
            isLoaded = false;
        } else {
            Debug.Log("Ad not loaded. Please load an ad first.");
        }
    }

    /// <summary>
    /// Disposes whichever of the three formats exist. The fields keep their references and the
    /// flags keep their values.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        if (adView)
		{
			adView.Dispose();
		}
		if (interstitialAd != null)
		{
			interstitialAd.Dispose();
		}
		if (rewardedVideoAd != null)
		{
			rewardedVideoAd.Dispose();
		}

    }
}
