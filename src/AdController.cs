/*
 * Owns one interstitial ad slot and one rewarded ad slot, each an AdCommonManager created on
 * demand with a nested listener, and starts loading both once the component starts. The nested
 * listeners reach the controller through the static instance, so Awake must have run before any ad
 * callback fires. When an ad closes, its manager is destroyed and set to null, and a new one is
 * created and loaded, so each shown ad is followed by a fresh request. The rewarded result is kept
 * in isReward, set on completion and passed to every registered close callback before being
 * cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonSdk.API;
using System;
using CommonSdk;

public class AdController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several of these components wake, the last one is the one the
    /// listeners and callers use.
    /// </summary>
    public static AdController instance;
    AdCommonManager adInterManager;
    AdCommonManager adRewardManager;
    /// <summary>
    /// Set true by OnRewardAdCompleted and read by every close callback; stays false if the ad
    /// closes without completing.
    /// </summary>
    private bool isReward;
    /// <summary>
    /// Stamped only when an interstitial is shown; rewarded ads leave it unchanged.
    /// </summary>
    public static DateTime lastShowAdTime;
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        initAD();
    }
    /// <summary>
    /// Interstitial listener whose default priority list holds only the admob_inter1 type.
    /// </summary>
    class AdListenerInter : AdListener
    {
        public override List<string> GetDefaultPriorityAd()
        {
            return new List<string>() { CommonAdType.admob_inter1.ToString() };
        }
        public override void OnAdClicked()
        {
            base.OnAdClicked();
        }
        public override void OnAdClose()
        {
            base.OnAdClose();

            // The game's close callback runs while adInterManager still refers to the ad that just
            // closed.
            if (instance.onInterstitialAdClose != null)
            {
                instance.onInterstitialAdClose();
            }

            if (instance.adInterManager != null)
            {
                // Destroying and nulling makes LoadInterstitialAd below build a new manager
                // instead of reusing the spent one.
                instance.adInterManager.Destroy();
                instance.adInterManager = null;
            }
            instance.LoadInterstitialAd();
        }

        public override void OnAdLoad()
        {
            base.OnAdLoad();
        }

        public override void OnAdShow()
        {
            // Overwrites the stored first-show time only when it lies later than now, so an
            // earlier stamp is kept.
            if (CUtils.GetFirstShowInterstitialAdTime() > DateTime.Now)
                CUtils.SetFirstShowInterstitialAdTime();
            base.OnAdShow();
        }
    }

    class AdListenerReward : AdListener
    {
        public override List<string> GetDefaultPriorityAd()
        {
            return new List<string>() { CommonAdType.admob_rewarded1.ToString() };
        }
        public override void OnAdClicked()
        {
            base.OnAdClicked();
        }
        public override void OnAdClose()
        {
            base.OnAdClose();
            if (instance.onRewardAdClose != null)
            {
                // Order: this callback, then a new load, then the dialog callbacks, all reading
                // the same isReward before it is reset at the end.
                instance.onRewardAdClose(instance.isReward);
            }
            if (instance.adRewardManager != null)
            {
                instance.adRewardManager.Destroy();
                instance.adRewardManager = null;
            }
            instance.LoadRewardVideoAd();

            if (instance.PassCall != null)
            {
                instance.PassCall.onAdClose(instance.isReward);
            }
            if (instance.endlessPassCall != null)
            {
                instance.endlessPassCall.onAdClose(instance.isReward);
            }
            if (instance.FreeCall != null)
            {
                instance.FreeCall.adClose(instance.isReward);
            }
            if (instance.AddTimeCall != null)
            {
                instance.AddTimeCall.onAdClose(instance.isReward);
            }
            // Reset last so every callback above sees the result; without it the next ad would
            // start out already marked as rewarded.
            instance.isReward = false;
        }

        public override void OnAdLoad()
        {
            base.OnAdLoad();
            if(instance.onRewardAdLoaded != null)
            {
                instance.onRewardAdLoaded();
            }
            // Of the dialog callbacks, only FreeCall is told when a rewarded ad loads.
            if (instance.FreeCall != null)
            {
                instance.FreeCall.adLoaded();
            }
        }

        public override void OnNoshow()
        {
            base.OnNoshow();

            //提示视频加载失败提示
            if(instance.onRewardAdError != null)
                instance.onRewardAdError();
        }

        public override void OnAdShow()
        {
            base.OnAdShow();
        }

        public override void OnRewardAdCompleted()
        {
            base.OnRewardAdCompleted();
            instance.isReward = true;

            if (instance.onRewardAdCompleted != null)
                instance.onRewardAdCompleted();
            if (instance.PassCall != null)
            {
                instance.PassCall.reward();
            }
            if (instance.FreeCall != null)
            {
                instance.FreeCall.adReward();
            }
            if (instance.AddTimeCall != null)
            {
                instance.AddTimeCall.reward();
            }
            if (instance.endlessPassCall != null)
            {
                instance.endlessPassCall.reward();
            }
        }
    }

    public void initAD()
    {
        LoadInterstitialAd();
        LoadRewardVideoAd();
    }

    public bool isCanloadInterstitial()
    {
        // True when there is no manager yet or the current one is neither loaded nor loading;
        // while a request is in flight this returns false, so ShowInterstitialAd does not start a
        // second one.
        return adInterManager == null || (!adInterManager.IsLoadSuccess() && !adInterManager.IsLoading());
    }

    /// <summary>
    /// 加载插页广告
    /// </summary>
    public void LoadInterstitialAd()
    {
        if (adInterManager == null)
        {
            // Created lazily and reused until OnAdClose destroys it; a manager that has already
            // loaded is not asked to load again.
            adInterManager = new AdCommonManager(PositionId.LEVEL_PASS.ToString(), new AdListenerInter());
        }
        if (!adInterManager.IsLoadSuccess())
        {
            adInterManager.LoadAd(gameObject);
        }
    }
    public Action onInterstitialAdClose;
    /// <summary>
    /// 展示插页广告
    /// </summary>
    public bool ShowInterstitialAd()
    {
        // On success returns true and stamps lastShowAdTime; otherwise returns false and starts a
        // load only if none is pending or finished.
        if (adInterManager != null && adInterManager.IsLoadSuccess())
        {
            adInterManager.Show(1);
            lastShowAdTime = DateTime.Now;
            return true;
        }
        if (instance.isCanloadInterstitial())
        {
            instance.LoadInterstitialAd();
        }
        return false;
    }

    /// <summary>
    /// 加载视频广告（奖励）
    /// </summary>
    public void LoadRewardVideoAd()
    {
        if (adRewardManager == null)
        {
            adRewardManager = new AdCommonManager(PositionId.GAME.ToString(), new AdListenerReward());
        }

        if (!adRewardManager.IsLoadSuccess())
        {
            adRewardManager.LoadAd(gameObject);
        }
    }

    /// <summary>
    /// 是否可以加载视频广告
    /// </summary>
    public bool IsCanLoadRewardVideoAd()
    {
        // Same test as isCanloadInterstitial in negated form: false only when a manager exists and
        // is loaded or loading.
        return !(adRewardManager != null && (adRewardManager.IsLoadSuccess() || adRewardManager.IsLoading()));
    }

    /// <summary>
    /// 是否加载视频广告完成
    /// </summary>
    public bool IsLoadRewardVideoAdSuccess()
    {
        return adRewardManager != null && adRewardManager.IsLoadSuccess();
    }

    public Action<bool> onRewardAdClose;

    public Action onRewardAdLoaded;
    public Action onRewardAdError;
    public Action onRewardAdCompleted;

    /// <summary>
    /// These dialog callbacks are not cleared here after an ad closes, so each one keeps getting
    /// reward and close notifications until it is replaced.
    /// </summary>
    public WinDialog.PassCallBack PassCall;
    public EndlessWinDialog.PassCallBack endlessPassCall;
    public RewardAdRegion.FreeCallBack FreeCall;
    public TimeUpDialog.AddTimeCallBack AddTimeCall;
    /// <summary>
    /// 展示视频广告（奖励）
    /// </summary>
    public void ShowRewardVideoAd()
    {
        // This does nothing if the ad is not loaded, so callers should check
        // IsLoadRewardVideoAdSuccess first.
        if (adRewardManager != null && adRewardManager.IsLoadSuccess())
        {
            adRewardManager.Show(2);
        }
    }

    /// <summary>
    /// Overwrites any earlier PassCall; passing null stops the WinDialog callback from receiving
    /// further events.
    /// </summary>
    public void setPassCallBack(WinDialog.PassCallBack call)
    {
        PassCall = call;
    }
    public void setEndlessPassCallBack(EndlessWinDialog.PassCallBack call)
    {
        endlessPassCall = call;
    }
    public void setFreeCallBack(RewardAdRegion.FreeCallBack call)
    {
        FreeCall = call;
    }
    public void setAddTimeCallBack(TimeUpDialog.AddTimeCallBack call)
    {
        AddTimeCall = call;
    }
}
