/*
 * Shows the single-player win dialog, records the time and hands out a coin reward. initView fills
 * in the stats and rolls a reward by difficulty, then locks both buttons. aniEnd either offers a
 * rewarded ad after a delay, or unlocks the buttons. Watching the ad multiplies the reward through
 * CallBack and the add coroutine. A button click starts Rubfly, which flies coins to the balance,
 * may show an interstitial ad, and then closes the dialog and loads scene 2 for Play Again or
 * scene 1 for Back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单机胜利弹窗
/// </summary>
public class WinDialog : Dialog
{
    /// <summary>
    /// Set only when an interstitial is shown, so that OnInterstitialAdClose knows which scene to
    /// load: 0 is Play Again, 1 is Back.
    /// </summary>
    private int turnTag = -1;
    private bool isLastLevel = false;//是否是最后一关
    public Image imageCatagory;
    public GameObject TextCoinShow;
    public GameObject currentModel;
    public GameObject currentRecord;
    public GameObject bestRecord;
    public GameObject buttonPlayAgin;
    public GameObject ButtonBack;
    public GameObject rewardAd;
    public GameObject RubyFly;
    public GameObject rewardText;
    /// <summary>
    /// Coins shown as "+N". initView rolls it, add raises it, and Rubfly counts the display down as
    /// the coins fly.
    /// </summary>
    private int rewardNum;
    /// <summary>
    /// The multiplier rolled in ShowRewardAdView. reward() applies rewardNum times this value.
    /// </summary>
    private int rewardMultiple;
    public static WinDialog instance;

    /// <summary>
    /// Handed to AdController in OpenRewardAD, and cleared with null when the dialog closes.
    /// </summary>
    private CallBack rewardCallBack = new CallBack();
    /// <summary>
    /// Set while a rewarded ad is in progress. Rubfly skips the interstitial when it is true.
    /// </summary>
    public bool isOpenRewardAd = false;

    public interface PassCallBack
    {
        void reward();
        void onAdClose(bool isReward);
    }

    public class CallBack : PassCallBack
    {
        public CallBack()
        {

        }
        public void reward()
        {
            // isAdd makes the multiplied reward apply only once, even if reward() is called again.
            if(!WinDialog.instance.isAdd)
            {
                WinDialog.instance.StartCoroutine(WinDialog.instance.add(WinDialog.instance.rewardNum * WinDialog.instance.rewardMultiple));
                WinDialog.instance.isAdd = true;
            }
        }

        public void onAdClose(bool isReward)
        {
            AdController.lastShowAdTime = System.DateTime.Now;
            // When the ad is closed without a reward, the buttons are unlocked here. After a
            // reward, add unlocks them when its count-up ends.
            if (!isReward)
            {
                WinDialog.instance.isOpenRewardAd = false;
                WinDialog.instance.buttonPlayAgin.GetComponent<Button>().enabled = true;
                WinDialog.instance.ButtonBack.GetComponent<Button>().enabled = true;
            }
        }
    }

    protected override void Awake()
    {
        instance = this;
    }

    protected override void Start()
    {
        base.Start();
        isOpenRewardAd = false;
        initView();
    }

    private void initView()
    {
        title.GetComponent<Text>().text = GameState.category + "\nComplete!";
        // Looks up the icon by category name in the loaded category list.
        imageCatagory.sprite = CUtils.GetSprite(CategoryContorller.instance.catagoryList.Find(data => data.name.Equals(GameState.category)).icon);
        currentRecord.GetComponent<Text>().text = TimeUtil.FormatTimeToMSS(MainController.instance.gameTime);
        CUtils.SetCrossTime(GameState.category, GameState.difficulty);
        // A stored best of 0 means there is no record yet, so the current time becomes the best.
        if (CUtils.GetBestRecord(GameState.category, GameState.difficulty) == 0)
        {
            CUtils.SetBestRecord(GameState.category, GameState.difficulty, MainController.instance.gameTime);
            bestRecord.GetComponent<Text>().text = TimeUtil.FormatTimeToMSS(MainController.instance.gameTime);
        }
        else
        {
            // A lower time is better. A best of 95 against a game time of 80 stores 80; against
            // 120 it keeps 95.
            if (CUtils.GetBestRecord(GameState.category, GameState.difficulty) <= MainController.instance.gameTime)
            {
                bestRecord.GetComponent<Text>().text = TimeUtil.FormatTimeToMSS(CUtils.GetBestRecord(GameState.category, GameState.difficulty));
            }
            else
            {
                CUtils.SetBestRecord(GameState.category, GameState.difficulty, MainController.instance.gameTime);
                bestRecord.GetComponent<Text>().text = TimeUtil.FormatTimeToMSS(MainController.instance.gameTime);
            }
        }
        switch (GameState.difficulty)
        {
            case 0:
                currentModel.GetComponent<Text>().text = "Beginner";
                // The integer Random.Range excludes its maximum, so Beginner gives 10–14 coins and
                // Advanced gives 19–23. Any other difficulty leaves rewardNum at 0.
                rewardNum = UnityEngine.Random.Range(10, 15);
                break;
            case 1:
                currentModel.GetComponent<Text>().text = "Easy";
                rewardNum = UnityEngine.Random.Range(13, 18);
                break;
            case 2:
                currentModel.GetComponent<Text>().text = "Medium";
                rewardNum = UnityEngine.Random.Range(16, 21);
                break;
            case 3:
                currentModel.GetComponent<Text>().text = "Advanced";
                rewardNum = UnityEngine.Random.Range(19, 24);
                break;
        }
        TextCoinShow.GetComponent<Text>().text = "+" + rewardNum;
        // The buttons stay locked until aniEnd or the ad flow unlocks them.
        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;
    }
    [HideInInspector]
    public bool isAdd = false;
    //aniEnd状态可发送奖励广告请求
    public void aniEnd()
    {
        if (AdController.instance.IsLoadRewardVideoAdSuccess())
        {
            StatisticAnalysis.OnWinShow("Has reward ad");
            // The offer appears 2 seconds later, and the buttons stay locked until then.
            Timer.Schedule(instance, 2.0f, () =>
            {
                ShowRewardAdView();
            });
        }
        else
        {
            buttonPlayAgin.GetComponent<Button>().enabled = true;
            ButtonBack.GetComponent<Button>().enabled = true;
            StatisticAnalysis.OnWinShow("No reward ad");
            if (AdController.instance.IsCanLoadRewardVideoAd())
            {
                AdController.instance.LoadRewardVideoAd();
            }
        }
    }
    public void ShowRewardAdView()
    {
        buttonPlayAgin.GetComponent<Button>().enabled = true;
        ButtonBack.GetComponent<Button>().enabled = true;
        if (AdController.instance.IsLoadRewardVideoAdSuccess())   
        {
            switch (GameState.difficulty)
            {
                case 0://beginer
                    // Beginner and Easy roll 2–4x, Medium and Advanced roll 2–3x, since the upper
                    // bound is excluded.
                    rewardMultiple = UnityEngine.Random.Range(2, 5);
                    break;
                case 1://easy
                    rewardMultiple = UnityEngine.Random.Range(2, 5);
                    break;
                case 2://medium
                    rewardMultiple = UnityEngine.Random.Range(2, 4);
                    break;
                case 3://advanced
                    rewardMultiple = UnityEngine.Random.Range(2, 4);
                    break;
            }
            rewardText.GetComponent<Text>().text = "Get " + rewardMultiple + "X COINS by";
            rewardAd.SetActive(true);
        }
        else
        {
            rewardAd.SetActive(false);
        }
    }
    public void OnButtonPlayAginClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        StatisticAnalysis.GameStart("Play Again");
        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;
        // One coin is flown per 3 reward, so a reward of 14 flies 4 coins. A reward of 0 closes
        // the dialog directly.
        if (rewardNum > 0)
            instance. StartCoroutine(instance.Rubfly(rewardNum / 3, rewardNum));
        else
        {
            this.Close();
            AdController.instance.setPassCallBack(null);
        }
    }
    public void OnButtonBackClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;
        // Tag 1 sends Rubfly down the Back path, which ends in scene 1.
        instance.StartCoroutine(instance.Rubfly(rewardNum / 3, rewardNum, 1));
    }
    public void CloseRewardAdWindow()
    {
        if (rewardAd != null)
            rewardAd.SetActive(false);
    }
    public void OpenRewardAD()
    {
        StatisticAnalysis.LogEvent(StatisticAnalysisConfig.REWARD_AD_SHOW);
        isOpenRewardAd = true;
        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;
        AdController.instance.ShowRewardVideoAd();
        AdController.instance.setPassCallBack(rewardCallBack);
        rewardAd.SetActive(false);
    }
    private void OnInterstitialAdClose()
    {
        // The handler unsubscribes itself, so each interstitial close runs it only once.
        AdController.instance.onInterstitialAdClose -= OnInterstitialAdClose;
        Timer.Schedule(instance, 0.8f, () =>
        {
            instance.Close();
        });
        AdController.instance.setPassCallBack(null);
        // turnTag was stored by Rubfly when the interstitial was shown.
        if (instance.turnTag == 0)
        {
            CUtils.LoadScene(2, true);
        }
        else if (instance.turnTag == 1)
        {
            CUtils.LoadScene(1, true);
        }
    }

    public IEnumerator add(int num)
    {
        // num becomes the increase alone. With rewardNum 12 and 3x, add(36) gets 24; five steps
        // add 4 each to reach 32, then the last adds 24 % 5 = 4 for 36.
        num = num - rewardNum;
        for (int i = 0; i < 6; i++)
        {
            if (i == 5)
            {
                rewardNum = rewardNum + num % 5;
                instance.TextCoinShow.GetComponent<Text>().text = "+" + rewardNum;
            }
            else
            {
                rewardNum = rewardNum + (num / 5);
                instance.TextCoinShow.GetComponent<Text>().text = "+" + rewardNum;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // The buttons unlock only after the count-up and a further second.
        yield return new WaitForSeconds(1f);
        buttonPlayAgin.GetComponent<Button>().enabled = true;
        ButtonBack.GetComponent<Button>().enabled = true;
    }
    public void closeAfterAd(int tag)
    {
        Timer.Schedule(this, 0.8f, () =>
        {
            this.Close();
        });
        // A fresh rewarded ad is requested for the next dialog, when AdController allows it.
        if (AdController.instance.IsCanLoadRewardVideoAd())
        {
            AdController.instance.LoadRewardVideoAd();
        }
        AdController.instance.setPassCallBack(null);
        if (tag == 0)
        {
            CUtils.LoadScene(2, true);
        }
        else
        {
            CUtils.LoadScene(1, true);
        }
    }
    IEnumerator Rubfly(int Count, int rubyCount, int tag = 0)
    {
        // Coins fly from the object named "Coin" to the object tagged "RubyAddPosition", through a
        // middle point from CUtils.GetMiddlePoint.
        var rubyBalance = GameObject.FindWithTag("RubyAddPosition").transform;
        GameObject startObj = GameObject.Find("Coin");
        Vector3 middlePoint = CUtils.GetMiddlePoint(startObj.transform.position, rubyBalance.position, 0.3f);
        Vector3[] waypoints = { startObj.transform.position, middlePoint, rubyBalance.position };
        int lastNum = rubyCount;
        // Each coin carries rubyCount / Count, and the last also takes the remainder. For 14 coins
        // over 4 flights that is 3, 3, 3 and 5, and the label counts 11, 8, 5, 0.
        for (int i = 0; i < Count; i++)
        {
            var gameObj = GameObject.Instantiate(RubyFly);
            gameObj.SetActive(true);
            gameObj.transform.position = waypoints[0];
            gameObj.transform.localScale = 0.3f * Vector3.one;
            if (i == Count - 1)
            {
                iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rubyCount / Count + rubyCount % Count));
                lastNum -= rubyCount / Count + rubyCount % Count;
                TextCoinShow.GetComponent<Text>().text = "+" + lastNum;
            }
            else
            {
                iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rubyCount / Count));
                lastNum -= rubyCount / Count;
                TextCoinShow.GetComponent<Text>().text = "+" + lastNum;
            }
            iTween.ScaleTo(gameObj, iTween.Hash("scale", 0.2f * Vector3.one, "time", 1.0f));
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1f);
        // An interstitial is tried only when no rewarded ad was opened and the server-set interval
        // has passed since the last ad.
        if (!isOpenRewardAd)
        {
            if ((System.DateTime.Now - AdController.lastShowAdTime).TotalSeconds >= ServerConfigManager.GetInstance().getShowInterAdInterval())
            {
                if (AdController.instance.ShowInterstitialAd())
                {
                    // Scene loading is left to OnInterstitialAdClose, which reads this tag.
                    turnTag = tag;
                    AdController.instance.onInterstitialAdClose += OnInterstitialAdClose;
                    AdController.lastShowAdTime = System.DateTime.Now;
                }
                else
                {
                    // If the interstitial fails to show, the dialog closes at once and a new
                    // interstitial load is started.
                    closeAfterAd(tag);
                    if (AdController.instance.isCanloadInterstitial())
                    {
                        AdController.instance.LoadInterstitialAd();
                    }
                }
            }
            else
            {
                closeAfterAd(tag);
            }
        }
        else
        {
            closeAfterAd(tag);
        }
    }
    IEnumerator TextNumAdd(int num)
    {
        // Counts the label up by 1 every 0.01 s from rewardNum to num. It then flies num / 5 coins
        // carrying num in total.
        for (int i = rewardNum; i <= num; i++)
        {
            TextCoinShow.GetComponent<Text>().text = "+" + i;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(instance.Rubfly(num / 5, num));
    }
}
