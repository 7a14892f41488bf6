/*
 * Defines the adapter contract that AdCommonManager drives: SetAdListener, then one Load call,
 * then the matching Show, and finally Destroy. Every virtual is empty, so an adapter that does not
 * override a format ignores calls for it without any error.
 */
using CommonSdk.API;
using UnityEngine;

public abstract class BaseAdapter
{
    public AdListener adListener;

    protected BaseAdapter()
    {

    }
    public void SetAdListener(AdListener adListener) {
        this.adListener = adListener;
    }

    public virtual void LoadBannerAd(string placementId, GameObject gameObject)
    {
    }

    public virtual void LoadInterstitialAd(string placementId, GameObject gameObject)
    {

    }

    public virtual void LoadRewardedVideo(string placementId, GameObject gameObject)
    {

    }

    public virtual void ShowBannerAd()
    {
    }

    public virtual void ShowInterstitial()
    {

    }

    public virtual void ShowRewardedVideo()
    {

    }

    public virtual void Destroy()
    {
    }
}
