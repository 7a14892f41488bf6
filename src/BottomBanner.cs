using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Bottom banner ad. doDestory records whether the banner should be gone, so an ad that finishes
/// loading after DestroyBanner is torn down again.
/// </summary>
public class BottomBanner : MonoBehaviour {
    public static BottomBanner instance;
    AdCommonManager adCommonManager;

    [HideInInspector]
    public bool doDestory = true;
    // Use this for initialization
    void Awake () {
        instance = this;
	}
    void Start() {
        // The manager exists only after Start; ShowBanner and DestroyBanner do nothing before
        // then.
        adCommonManager = new AdCommonManager(CommonSdk.PositionId.GAME_BOTTOM.ToString(), new AdListenerBanner());
    }
    void OnDestroy()
    {
        DestroyBanner();
    }
    internal void DestroyBanner()
    {
        if (adCommonManager != null)
        {
            // The flag is set before Destroy so that a later OnAdLoad sees it.
            doDestory = true;
            adCommonManager.Destroy();
        }
    }
    internal void ShowBanner()
    {

        if (adCommonManager != null)
        {
            doDestory = false;
            adCommonManager.LoadAd(gameObject);
            adCommonManager.Show(0);
        }

    }    

    class AdListenerBanner : CommonSdk.API.AdListener
    {
        public override List<String> GetDefaultPriorityAd()
        {
            return new List<string> { CommonSdk.CommonAdType.admob_banner1.ToString() };
        }

        public override void OnAdClicked()
        {
            base.OnAdClicked();
            
        }

        public override void OnAdClose()
        {
            base.OnAdClose();
        }

        public override void OnAdLoad()
        {
            base.OnAdLoad();
            // instance is the most recently awakened banner.
            if (instance.doDestory)
            {
                instance.DestroyBanner();
            }
        }

        public override void OnAdShow()
        {
            base.OnAdShow();
        }
    }
}
