/*
 * Runs a waterfall over a placement's ordered list of ad type strings, trying each entry in turn
 * until one starts loading or the list runs out. The constructor fetches and filters the list,
 * then builds a refresh interval, a last-load time and an ad id for each type. LoadAd restarts at
 * index zero, and LoadPriorityAd, LoadSpecificAd and LoadNextAd recurse through the entries,
 * skipping those loaded too recently or lacking an id. Each attempt replaces the adapter field
 * that Show and Destroy act on. A failure event from the listener advances the shared index.
 */
using System;
using System.Collections.Generic;
using CommonSdk;
using CommonSdk.API;
using UnityEngine;

public class AdCommonManager
{
    /// <summary>
    /// Per ad type, the minimum milliseconds between loads, compared with the millisecond clock in
    /// LoadPriorityAd.
    /// </summary>
    private Dictionary<string, long> refreshIntervalMap = new Dictionary<string, long>();
    /// <summary>
    /// Per ad type, the millisecond time of the last load attempt. It starts at zero, so the first
    /// test compares the full epoch milliseconds with the interval.
    /// </summary>
    private Dictionary<string, long> lastRefreshTime = new Dictionary<string, long>();
    private Dictionary<string, string> adidMap = new Dictionary<string, string>();

    private string positionId;
    private AdListener adListener;
    private BaseAdapter adapter;
    private List<string> priorityList;
    /// <summary>
    /// Shared between LoadAd, which resets it, and OnAdFailed, which advances it after a failure
    /// that arrives later through the listener.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Kept so that OnAdFailed can continue the waterfall with the object that LoadAd received.
    /// </summary>
    private GameObject gameObject;

    public AdCommonManager(string placementId, AdListener adListener)
    {
        this.positionId = placementId;
        this.adListener = adListener;
        this.priorityList = InitPriorityList(this.positionId);
        // Must run after the list is built, because LoadPriorityAd indexes all three maps by the
        // list's entries.
        InitRefreshAdsIntervalAndADID(priorityList, this.positionId);
        // adListener must be non-null here, unlike in the other methods, which check it. When the
        // listener raises this event, OnAdFailed destroys the current adapter and moves to the
        // next entry.
        adListener.OnAdFailedLoAd += OnAdFailed;
    }

    private List<string> InitPriorityList(string positionId)
    {
        // Reads the field rather than the parameter; the two hold the same value when called from
        // the constructor.
        List<string> list = CommonSdkPriorityImpl.GetInstance().GetPriorityList(this.positionId, false);
        return FilterList(list);
    }

    internal bool IsLoading()
    {
        if (adListener != null)
        {
            return adListener.IsLoading();
        }
        return false;
    }

    internal bool IsLoadSuccess()
    {
        if (adListener != null)
        {
            return adListener.IsLoadSuccess();
        }
        return false;
    }


    /// <summary>
    /// A null or empty list falls back to the listener's default list, or to the single
    /// admob_inter1 entry when there is none. When isShowFB is false, every entry starting with
    /// "fb_" is removed afterwards. A list made only of fb_ types therefore ends up empty, and
    /// LoadAd reports OnNoshow at once.
    /// </summary>
    private List<string> FilterList(List<string> priorityList)
    {
        if (priorityList == null || priorityList.Count == 0)
        {
            priorityList = new List<string>();
            if (adListener != null && adListener.GetDefaultPriorityAd() != null)
            {
                priorityList.AddRange(adListener.GetDefaultPriorityAd());
            }
            else
            {
                // 私自加进去的
                priorityList.Add(CommonAdType.admob_inter1.ToString());
            }
        }
        if (!CommonSdkPriorityImpl.GetInstance().isShowFB())
        {
            // 移除:(从不能显示 FB 广告开始)
            priorityList.RemoveAll(delegate(string type)
            {
                return type.StartsWith("fb_");
            });
        }
        return priorityList;
    }

    private void InitRefreshAdsIntervalAndADID(List<string> priorityList, string positionId)
    {
        // Duplicate entries overwrite the same keys, so they share one interval, one timestamp and
        // one id.
        foreach (string adMode in priorityList)
        {
            if (refreshIntervalMap.ContainsKey(adMode))
            {
                refreshIntervalMap[adMode] = CommonSdkParamsImpl.GetInstance().GetRefreshInterval(adMode, positionId);
            }
            else
            {
                refreshIntervalMap.Add(adMode, CommonSdkParamsImpl.GetInstance().GetRefreshInterval(adMode, positionId));
            }

            if (lastRefreshTime.ContainsKey(adMode))
            {
                lastRefreshTime[adMode] = 0;
            }
            else
            {
                lastRefreshTime.Add(adMode, 0);
            }


            string adid = CommonSdkAdManager.GetInstance().GetAdId(this.positionId, adMode);
            if (adidMap.ContainsKey(adMode))
            {
                adidMap[adMode] = adid;
            }
            else
            {
                adidMap.Add(adMode, adid);
            }
        }
    }


    public void LoadAd(GameObject gameObject)
    {
        this.gameObject = gameObject;
        if (adListener != null)
        {
            adListener.OnStartLoad();
        }
        currentIndex = 0;
        LoadPriorityAd(gameObject);
    }

    /// <summary>
    /// Recursion stops when the index passes the end of the list, which reports OnNoshow. Example:
    /// admob_inter1 has an interval of 30000 and was last loaded at T. A call at T+20000 gives a
    /// difference of 20000, which is not greater than 30000, so the next entry is tried. A call at
    /// T+30001 loads it.
    /// </summary>
    private void LoadPriorityAd(GameObject gameObject)
    {
        if (currentIndex >= priorityList.Count)
        {
            if (adListener != null)
            {
                adListener.OnNoshow();
            }
            return;
        }
        string adMode = priorityList[currentIndex];
        var ticks = DateTime.Now.Ticks;
        var startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // The local clock's ticks minus the epoch's ticks, giving milliseconds. DateTime.Now is
        // local time, so the value includes the local offset.
        long time = (ticks - startTime.Ticks) / TimeSpan.TicksPerMillisecond; //除10000调整为13位
        // A type loaded less than its interval ago is skipped for the next one. Throws
        // KeyNotFoundException if adMode was not in the list used at construction.
        if (time - lastRefreshTime[adMode] > refreshIntervalMap[adMode])
        {
            LoadSpecificAd(gameObject, adMode, adidMap[adMode]);
            // The time is stored after LoadSpecificAd returns. It therefore stamps this entry even
            // when that call skipped it (none, empty id, unknown prefix) and moved on.
            if (lastRefreshTime.ContainsKey(adMode))
            {
                lastRefreshTime[adMode] = time;
            }
            else
            {
                lastRefreshTime.Add(adMode, time);
            }
        }
        else
        {
            LoadNextAd(gameObject);
        }
    }

    /// <summary>
    /// The "none" entry ends the waterfall with OnNoshow instead of moving on. Prefixes are matched
    /// in order, so "admob_banner2" goes to LoadAdmobBanner, and any unmatched prefix is skipped.
    /// </summary>
    private void LoadSpecificAd(GameObject gameObject, string adMode, string adid)
    {
        if (adMode.Equals(CommonAdType.none.ToString()))
        {
            if (adListener != null)
            {
                adListener.OnNoshow();
            }
            return;
        }
        if (string.IsNullOrEmpty(adid))
        {
            LoadNextAd(gameObject);
        }
        else
        {
            Debug.Log("type:" + adMode);
            Debug.Log("adid:" + adid);
            if (adMode.StartsWith("admob_banner"))
            {
                LoadAdmobBanner(adid, gameObject);
            }
            else if (adMode.StartsWith("fb_banner"))
            {
                LoadFbBanner(adid, gameObject);
            }
            else if (adMode.StartsWith("admob_inter"))
            {
                LoadAdmobInter(adid, gameObject);
            }
            else if (adMode.StartsWith("fb_inter"))
            {
                LoadFbInter(adid, gameObject);
            }
            else if (adMode.StartsWith("admob_rewarded"))
            {
                LoadAdmobReward(adid, gameObject);
            }
            else if (adMode.StartsWith("fb_rewarded"))
            {
                LoadFbReward(adid, gameObject);
            }
            else
            {
                LoadNextAd(gameObject);
            }
        }
    }

    private void LoadNextAd(GameObject gameObject)
    {
        currentIndex++;
        LoadPriorityAd(gameObject);
    }

    /// <summary>
    /// Destroys the adapter that failed, then tries the entry after the one that index points at.
    /// </summary>
    private void OnAdFailed(object sender, EventArgs e)
    {
        if (adapter != null)
        {
            adapter.Destroy();
        }
        LoadNextAd(gameObject);
    }

    /// <summary>
    /// Each loader replaces the adapter field with a new instance wired to the same listener. The
    /// earlier adapter is not destroyed by the loader.
    /// </summary>
    private void LoadAdmobBanner(string placementId, GameObject gameObject)
    {
        adapter = new AdmobAdapter();
        adapter.SetAdListener(adListener);
        adapter.LoadBannerAd(placementId, gameObject);
    }

    private void LoadFbBanner(string placementId, GameObject gameObject)
    {
        adapter = new FacebookAdapter();
        adapter.SetAdListener(adListener);

        adapter.LoadBannerAd(placementId, gameObject);
    }
    private void LoadAdmobInter(string placementId, GameObject gameObject)
    {
        adapter = new AdmobAdapter();
        adapter.SetAdListener(adListener);

        adapter.LoadInterstitialAd(placementId, gameObject);
    }

    private void LoadFbInter(string placementId, GameObject gameObject)
    {
        adapter = new FacebookAdapter();
        adapter.SetAdListener(adListener);

        adapter.LoadInterstitialAd(placementId, gameObject);
    }
    private void LoadAdmobReward(string placementId, GameObject gameObject)
    {
        adapter = new AdmobAdapter();
        adapter.SetAdListener(adListener);
        adapter.LoadRewardedVideo(placementId, gameObject);
    }

    private void LoadFbReward(string placementId, GameObject gameObject)
    {
        adapter = new FacebookAdapter();

        adapter.SetAdListener(adListener);
        adapter.LoadRewardedVideo(placementId, gameObject);
    }

    /// <summary>
    /// 0 shows a banner, 1 an interstitial and 2 a rewarded video; other values and a null adapter
    /// do nothing. The call goes to the adapter created last, whatever format it loaded.
    /// </summary>
    public void Show(int type)
    {
        if (adapter != null)
        {
            if (type == 0)
            {
                adapter.ShowBannerAd();
            }
            else if (type == 1)
            {
                adapter.ShowInterstitial();
            }
            else if (type == 2)
            {
                adapter.ShowRewardedVideo();
            }
        }
    }

    public void Destroy()
    {
        if (adapter != null)
        {
            adapter.Destroy();
        }
    }
}
