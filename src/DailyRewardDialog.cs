/*
 * Runs the daily reward dialog. The first panel lets the player pick a reward, which reveals a
 * random coin amount and the picked image on the second panel. A rewarded ad can then multiply
 * that amount: addAction wires load, error and close handlers that switch between the loading,
 * watch and unavailable buttons, and SowRewardAd plays the ad. On completion the coin text counts
 * up in five steps. Handlers detach themselves after firing and again in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.EventSystems;

public class DailyRewardDialog : Dialog
{

    /// <summary>
    /// 每日奖励对话框
    /// </summary>
    public static DailyRewardDialog instance;

    public GameObject Content1;
    public GameObject Content2;
    public GameObject Content3;

    public GameObject LoadingAd;
    public GameObject WatchAd;
    public GameObject UnvaliableAd;

    public Text CoinCount;
    public Image LargeImage;

    /// <summary>
    /// The coin amount shown on the second panel; it is raised in place when the ad multiplier is
    /// paid.
    /// </summary>
    [HideInInspector]
    public int ConinCount;

    /// <summary>
    /// The reward multiplier, shown on the watch button as "Get NX".
    /// </summary>
    [HideInInspector]
    public int random;
    protected override void Awake()
    {
        base.Awake();
        Debug.Log("DailyRewardDialog Awake");
        instance = this;

        // Int Range excludes the upper bound, so this always yields 2 and the ad doubles the
        // coins.
        random = UnityEngine.Random.Range(2, 3);
    }

    protected override void Update()
    {
        base.Update();
 
    }
    protected override void Start()
    {
        base.Start();
        // Only the first panel is visible when the dialog opens.
        Content1.SetActive(true);
        Content2.SetActive(false);
        Content3.SetActive(false);
        Debug.Log("DailyRewardDialog Start");
    }
    /// <summary>
    /// 对话框被关闭
    /// </summary>
    public override void Close()
    {
        base.Close();
        Debug.Log("DailyRewardDialog Close");
    }

    /// <summary>
    /// 对话框打开
    /// </summary>
    public override void Show()
    {
        base.Show();
        Debug.Log("DailyRewardDialog show");
    }

    /// <summary>
    /// 对话框被点击
    /// </summary>
    public void OnDialogClicked()
    {
        Debug.Log("OnDialogClicked......");
    }

    /// <summary>
    /// 每天的奖励被点击了
    /// </summary>
    public void OnDailyRewardClicked()
    {
        Debug.Log("OnDailyRewardClicked");
        //播放点击却爱的音效
        Sound.instance.PlayButton(Sound.Button.Default);

        Content1.SetActive(false);
        Content2.SetActive(true);
        Content3.SetActive(false);

        // The upper bound 70 is excluded, so the amount is 40 to 69.
        ConinCount = UnityEngine.Random.RandomRange(40, 70);
        CoinCount.text = "+" + ConinCount;

        // The clicked reward button is read from the event system, so this must run from a UI
        // click; that button's sprite becomes the large image.
        GameObject clickButton = EventSystem.current.currentSelectedGameObject;
        LargeImage.sprite = clickButton.GetComponent<Image>().sprite;
        clickButton.SetActive(true);
    }

    public void addAction()
    {
        // Each of these handlers removes itself after it fires, and the ad's close removes them
        // all, so call addAction again before every new ad load.
        AdController.instance.onRewardAdLoaded += OnRewardAdLoaded;
        AdController.instance.onRewardAdError += OnRewardAdLoadError;
        AdController.instance.onRewardAdClose += OnRewardAdClosed;

    }

    //激励视频广告加载完毕
    private void OnRewardAdLoaded()
    {
        WatchAd.SetActive(true);
        // The text is found by tag at runtime, so an active object tagged DailyRewardCountText
        // must exist when the ad loads.
        GameObject.FindGameObjectWithTag("DailyRewardCountText").GetComponent<Text>().text = "Get " + random + "X";
        UnvaliableAd.SetActive(false);
        LoadingAd.SetActive(false);
        AdController.instance.onRewardAdLoaded -= OnRewardAdLoaded;

    }


    //广告加载失败
    private void OnRewardAdLoadError()
    {
        WatchAd.SetActive(false);
        UnvaliableAd.SetActive(true);
        LoadingAd.SetActive(false);
        AdController.instance.onRewardAdError -= OnRewardAdLoadError;

    }

    /// <summary>
    /// 显示激励视频广告
    /// </summary>
    public void SowRewardAd()
    {
        AdController.instance.ShowRewardVideoAd();
        // Removing before adding keeps a single subscription when the button is pressed more than
        // once.
        AdController.instance.onRewardAdCompleted -= OnRewardAdCompleted;
        AdController.instance.onRewardAdCompleted += OnRewardAdCompleted;
    }

    public void OnRewardAdCompleted()
    {
        Debug.Log("OnRewardAdCompleted.random = " + random);
        // The shown amount already counts once, so only (random - 1) times it is added: with
        // random 2 and 50 coins, the increase is 50 and the total becomes 100.
        int increase = (random - 1) * ConinCount;
        StartCoroutine(changeCoinText(increase));
        WatchAd.SetActive(false);
        UnvaliableAd.SetActive(false);
        LoadingAd.SetActive(false);
        AdController.instance.onRewardAdCompleted -= OnRewardAdCompleted;

    }

    private void OnRewardAdClosed(bool isReward)
    {
        // A close without a reward shows the unavailable button instead of offering the ad again.
        if (!isReward )
        {
            WatchAd.SetActive(false);
            UnvaliableAd.SetActive(true);
            LoadingAd.SetActive(false);
        }

        // The ad is used: a later load neither offers it again nor pays this dialog.
        removeAction();
    }

    // The ad controller outlives the dialog.
    void OnDestroy()
    {
        removeAction();
    }

    private void removeAction()
    {
        AdController.instance.onRewardAdLoaded -= OnRewardAdLoaded;
        AdController.instance.onRewardAdError -= OnRewardAdLoadError;
        AdController.instance.onRewardAdClose -= OnRewardAdClosed;
        AdController.instance.onRewardAdCompleted -= OnRewardAdCompleted;
    }

    IEnumerator changeCoinText(int increase)
    {
        for (int i = 0; i < 5; i++)
        {
            Debug.Log("changeCoinText.ConinCount = " + ConinCount);
            if (i == 4)
            {
                // The last step adds the remainder so the total is exact: an increase of 47 adds
                // 9, 9, 9, 9 and then 11, taking 47 to 94.
                ConinCount = ConinCount + increase / 5 + increase % 5;
                CoinCount.text = "+" + ConinCount;
            }
            else
            {
                ConinCount = ConinCount + increase / 5;
                CoinCount.text = "+" + ConinCount;
            }
            // Five steps 0.1 s apart make the count-up last about half a second.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
