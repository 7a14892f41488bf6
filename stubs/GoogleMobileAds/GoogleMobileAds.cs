// Stand-in for the Google Mobile Ads API: an ad loads on the next frame (fails offline); a shown full-screen ad plays while the game is paused.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected string id;
        protected bool loaded, destroyed;

        public bool IsLoaded() => loaded;

        protected void Load()
        {
            EngineHost.Post(() =>
            {
                if (destroyed)
                {
                    return;
                }
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
                Loaded();
            });
        }

        protected virtual void Loaded()
        {
        }

        // Prints the line, then raises opening, the middle callbacks and closed at the start of the next frame.
        protected void Play(string kind, Action middle)
        {
            loaded = false;
            Console.WriteLine("[ad] " + kind + " shown (" + id + ")");
            EngineHost.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                middle?.Invoke();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class BannerView : AdBase
    {
        static BannerView showing;
        bool shown;

        /// <summary>
        /// Size and position are ignored in this stub. The SDK creates the banner with that size at
        /// that position.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            id = adUnitId;
        }

        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            shown = true;
            Loaded();
        }

        /// <summary>
        /// Here a loaded banner is displayed only after Show. The SDK displays a banner as soon as
        /// it loads.
        /// </summary>
        protected override void Loaded()
        {
            if (!shown || !loaded || destroyed)
            {
                return;
            }
            if (showing == null)
            {
                Console.WriteLine("[ad] banner shown (" + id + ")");
            }
            showing = this;
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
            if (showing == this)
            {
                showing = null;
            }
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId)
        {
            id = adUnitId;
        }

        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (loaded && !destroyed)
            {
                Play("interstitial", null);
            }
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class RewardBasedVideoAd : AdBase
    {
        public event EventHandler<EventArgs> OnAdStarted, OnAdCompleted;
        public event EventHandler<Reward> OnAdRewarded;
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        // Tests: a fresh singleton without the handlers and state of an earlier test.
        public static void Reset() => Instance = new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId)
        {
            id = adUnitId;
            Load();
        }

        public void Show()
        {
            if (loaded)
            {
                Play("rewarded video", () =>
                {
                    OnAdStarted?.Invoke(this, EventArgs.Empty);
                    // The reward is fixed at one "coins" here. The SDK reports the type and amount
                    // configured for the ad unit.
                    OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
                    OnAdCompleted?.Invoke(this, EventArgs.Empty);
                });
            }
        }
    }
}
