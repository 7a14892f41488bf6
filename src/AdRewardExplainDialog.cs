/*
 * Logs analytics for a pre-ad explanation dialog, then on click plays a rewarded video and closes
 * itself. When the ad reports completion, it swaps in the reward dialog with a random coin amount.
 * The static From picks the analytics label and must be set before the dialog starts.
 */
using UnityEngine;

public class AdRewardExplainDialog : Dialog
{
    /// <summary>
    /// A value of 1 is logged as the free-coins entry, and any other value is logged as the shop
    /// dialog.
    /// </summary>
    public static int From = 0;
    // Use this for initialization
    void Start()
    {
        if(From == 1)
        {
            StatisticAnalysis.WatchAdDialogShow("Free Coins");
        }else
        {
            StatisticAnalysis.WatchAdDialogShow("Shop Dialog");
        }
    }

    /// <summary>
    /// 激励视频按钮的点击事件
    /// </summary>
    public void OnButtonClick()
    {
        if (From == 1)
        {
            StatisticAnalysis.WatchAdDialogClick("Free Coins");
        }
        else
        {
            StatisticAnalysis.WatchAdDialogClick("Shop Dialog");
        }

        if (RewardAdRegion.isFirstClick)
        {
            CUtils.SetFirstClickRewardAdRegion(false);
        }
        AdController.instance.ShowRewardVideoAd();
        AdController.instance.onRewardAdCompleted += OnRewardAdReward;
        this.Close();
    }
    private void OnRewardAdReward()
    {
        // Unsubscribing first means one ad completion pays out once.
        AdController.instance.onRewardAdCompleted -= OnRewardAdReward;
        // Int Range excludes the upper bound, so the reward is 40 to 69 coins.
        int coinCount = Random.Range(40, 70);
        //显示奖励金币得到的界面
        DialogController.instance.ShowDialog(DialogType.RewardAd, DialogShow.REPLACE_CURRENT);
        AdRewardDialog.instance.SetCoinCount(coinCount);
        RewardAdRegion.instance.startCoin.SetActive(false);
    }
    /// <summary>
    /// 这个dialog对话框被关闭时的回调方法
    /// </summary>
    public override void OnDialogCompleteClosed()
    {
        onDialogCompleteClosed();
        AdController.instance.onRewardAdCompleted -= OnRewardAdReward;
        RewardAdRegion.isFirstClick = false;

    }

    void OnDestroy()
    {
        AdController.instance.onRewardAdCompleted -= OnRewardAdReward;
        RewardAdRegion.isFirstClick = false;
    }
}
