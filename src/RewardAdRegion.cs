/*
 * Keeps a free-coin button in step with the rewarded-video ad. A tap either opens an explanation
 * dialog, in the first-click case and with the ad callback cleared, or plays the video and
 * registers a CallBack. The CallBack reaches the region through its static instance, shows the
 * reward dialog once and, on close, clears itself and requests the next video.
 */
using UnityEngine;

public class RewardAdRegion : MonoBehaviour
{
    public static RewardAdRegion instance = null;
    public GameObject RubyFly;
    public GameObject startCoin;
    [HideInInspector]
    public static bool isFirstClick;
    public bool isAllowReward;
    /// <summary>
    /// Runs every frame from Update. The coin icon shows only while a rewarded video is loaded.
    /// </summary>
    public void setAd() {
        if (AdController.instance.IsLoadRewardVideoAdSuccess())
        {
            startCoin.gameObject.SetActive(true);
            Prefs.isShowFreeReward = false;
        }
        else
        {
            startCoin.gameObject.SetActive(false);
            Prefs.isShowFreeReward=true;
        }
    }
    public void showAD() {
        if (CUtils.IsFirstClickRewardAdRegion())
        {
            isFirstClick = true;
            AdRewardExplainDialog.From = 1;
            DialogController.instance.ShowDialog(DialogType.RewardAdExplain, DialogShow.REPLACE_CURRENT);
            AdController.instance.setFreeCallBack(null);
        }
        else {
            // adReward credits once while isAllowReward is set, however many frames the video
            // lasts.
            isAllowReward = true;
            AdController.instance.ShowRewardVideoAd();
            AdController.instance.setFreeCallBack(new CallBack());
        }
    }

    public  class CallBack : FreeCallBack{

        public void adLoaded()
        {
            if (Prefs.isShowFreeReward)
            {
                Prefs.isShowFreeReward = false;
                RewardAdRegion.instance.startCoin.SetActive(true);
            }
        }

        public void adReward()
        {
            if (RewardAdRegion.instance.isAllowReward)
            {
                RewardAdRegion.instance.isAllowReward = false;
                // Random.Range with int bounds excludes the maximum, so the reward is 40 to 69
                // coins.
                int randomNum = UnityEngine.Random.Range(40, 70);
                DialogController.instance.ShowDialog(DialogType.RewardAd, DialogShow.REPLACE_CURRENT);
                AdRewardDialog.instance.SetCoinCount(randomNum);

                RewardAdRegion.instance.startCoin.SetActive(false);
            }
        }

        public void adClose(bool isReward)
        {
            // Clears the callback and requests the next video; without a reward the coin is also
            // hidden, until setAd sees a loaded video again.
            AdController.instance.setFreeCallBack(null);
            AdController.instance.LoadRewardVideoAd();
            if(!isReward)
            RewardAdRegion.instance.startCoin.SetActive(false);
        }
    }

   

    /// <summary>
    /// Callbacks for a loaded video, an earned reward, and a closed ad together with whether the
    /// reward was earned.
    /// </summary>
    public interface FreeCallBack
    {
        void adLoaded();
        void adReward();
        void adClose(bool isReward);
    }

    /// <summary>
    /// CallBack reaches this object only through instance, so Awake must have run before any ad
    /// event.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        setAd();
    }
}
