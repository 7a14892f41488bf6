// Stand-in for the Audience Network ads API: an ad loads on the next frame (fails offline); a shown full-screen ad plays while the game is paused.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { TOP, BOTTOM }

    public class RewardData
    {
        public string UserId, Currency;
    }

    public abstract class AdBase : IDisposable
    {
        protected string id;
        protected bool loaded, disposed;

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            EngineHost.Post(() =>
            {
                if (disposed)
                {
                    return;
                }
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Failed("Network Error");
                    return;
                }
                loaded = true;
                Loaded();
            });
        }

        protected abstract void Loaded();

        protected abstract void Failed(string error);

        // Prints the line, then raises the callbacks at the start of the next frame.
        protected bool Play(string kind, Action callbacks)
        {
            if (!loaded || disposed)
            {
                return false;
            }
            loaded = false;
            Console.WriteLine("[ad] " + kind + " shown (" + id + ")");
            EngineHost.Post(callbacks);
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            loaded = false;
        }

        public static implicit operator bool(AdBase ad) => ad is not null;
    }

    public class AdView : AdBase
    {
        static AdView showing;
        public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
        public Action<string> AdViewDidFailWithError;
        bool shown;

        /// <summary>
        /// The size is ignored in this stub, whereas the SDK builds the banner at that size.
        /// </summary>
        public AdView(string placementId, AdSize size)
        {
            id = placementId;
        }

        /// <summary>
        /// The position is ignored here, whereas the SDK places the banner at it.
        /// </summary>
        public bool Show(AdPosition position)
        {
            shown = true;
            Display();
            return true;
        }

        protected override void Loaded()
        {
            AdViewDidLoad?.Invoke();
            Display();
        }

        protected override void Failed(string error) => AdViewDidFailWithError?.Invoke(error);

        void Display()
        {
            if (!shown || !loaded || disposed || showing == this)
            {
                return;
            }
            if (showing == null || showing.disposed)
            {
                Console.WriteLine("[ad] banner shown (" + id + ")");
            }
            showing = this;
            AdViewWillLogImpression?.Invoke();
        }
    }

    public class InterstitialAd : AdBase
    {
        public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick;
        public Action interstitialAdDidClose, interstitialAdActivityDestroyed;
        public Action<string> InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId)
        {
            id = placementId;
        }

        protected override void Loaded() => InterstitialAdDidLoad?.Invoke();

        protected override void Failed(string error) => InterstitialAdDidFailWithError?.Invoke(error);

        public bool Show() => Play("interstitial", () =>
        {
            InterstitialAdWillLogImpression?.Invoke();
            interstitialAdDidClose?.Invoke();
        });
    }

    public class RewardedVideoAd : AdBase
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdWillLogImpression, RewardedVideoAdDidClick;
        public Action RewardedVideoAdComplete, RewardedVideoAdDidSucceed, RewardedVideoAdDidFail;
        public Action RewardedVideoAdDidClose, rewardedVideoAdActivityDestroyed;
        public Action<string> RewardedVideoAdDidFailWithError;

        /// <summary>
        /// rewardData is dropped in this stub. The SDK sends its user id and currency along with
        /// the reward.
        /// </summary>
        public RewardedVideoAd(string placementId, RewardData rewardData = null)
        {
            id = placementId;
        }

        protected override void Loaded() => RewardedVideoAdDidLoad?.Invoke();

        protected override void Failed(string error) => RewardedVideoAdDidFailWithError?.Invoke(error);

        public bool Show() => Play("rewarded video", () =>
        {
            RewardedVideoAdWillLogImpression?.Invoke();
            RewardedVideoAdComplete?.Invoke();
            RewardedVideoAdDidSucceed?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
        });
    }
}
