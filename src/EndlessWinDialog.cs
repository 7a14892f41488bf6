/*
 * Shows the result screen at the end of an endless run and hands out its coin reward. Start fills
 * in the words answered and the best score for the current category and difficulty, and sets the
 * reward to at most 70 coins. Both buttons stay disabled until aniEnd turns them on, either at
 * once or after a 2 s pause that may offer a reward video. Play Again and Back fly the coins away,
 * may show an interstitial, then close the dialog and load scene 3 or scene 1. The nested CallBack
 * and the timer lambdas reach the dialog through the static instance.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class EndlessWinDialog : Dialog
{

     
    private bool isLastLevel;
  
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
    /// Which way to leave once an interstitial closes: 0 is Play Again (scene 3) and 1 is Back
    /// (scene 1). It stays -1 until an interstitial is shown, and OnInterstitialAdClose loads no
    /// scene for -1.
    /// </summary>
    private int turnTag = -1;

    /// <summary>
    /// Coins shown as "+N". It starts as min(70, words answered), add raises it by the video
    /// multiple, and Rubfly's label counts it down as the coins fly.
    /// </summary>
    private int rewardNum;

    /// <summary>
    /// Set only in ShowRewardAdView and read by CallBack.reward. It is 0 if no video offer was ever
    /// shown.
    /// </summary>
    private int rewardMultiple;


    /// <summary>
    /// Handed to AdController in OpenRewardAD so the reward video can report back to this dialog.
    /// </summary>
    private CallBack rewardCallBack = new CallBack();

    /// <summary>
    /// Set in Awake. The nested CallBack has no outer reference, so it works through this field.
    /// </summary>
    public static EndlessWinDialog instance;

    /// <summary>
    /// True once a reward video has been opened. Rubfly then skips the interstitial. onAdClose
    /// clears it when the video gave no reward.
    /// </summary>
    public bool isOpenRewardAd;

    static Timer.Task nl;

    /// <summary>
    /// Guard so that one reward video grants its multiplied coins only once. OpenRewardAD resets
    /// it.
    /// </summary>
    [HideInInspector]
    public bool isAdd = false;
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

    /// <summary>
    /// Best-record rule: a stored best of 0 counts as no record and is replaced. Stored 12 with 8
    /// this run shows 12 and keeps it. Stored 12 with 15 this run stores and shows 15.
    /// </summary>
    private void initView()
    {

		currentRecord.GetComponent<Text>().text = EndlessQuestionBg.instance.totalAnswerNumbers + " Words"; 
		if (CUtils.GetEndlessMaxWord (GameState.category, GameState.difficulty) == 0) {
			CUtils.SetEndlessMaxWord (GameState.category, GameState.difficulty, EndlessQuestionBg.instance.totalAnswerNumbers);
			bestRecord.GetComponent<Text>().text =EndlessQuestionBg.instance.totalAnswerNumbers  + " Words" ;
		} else	if (CUtils.GetEndlessMaxWord (GameState.category, GameState.difficulty) >= EndlessQuestionBg.instance.totalAnswerNumbers){
			bestRecord.GetComponent<Text>().text = CUtils.GetEndlessMaxWord (GameState.category, GameState.difficulty) + " Words" ;
		}else{
            
			CUtils.SetEndlessMaxWord (GameState.category, GameState.difficulty, EndlessQuestionBg.instance.totalAnswerNumbers);
			bestRecord.GetComponent<Text>().text = EndlessQuestionBg.instance.totalAnswerNumbers  + " Words";

		}
		currentModel.GetComponent<Text> ().text = GameState.category;

		// Caps the reward: 85 words gives 70 coins and 20 words gives 20 coins.
		rewardNum = Math.Min(70, EndlessQuestionBg.instance.totalAnswerNumbers);
        TextCoinShow.GetComponent<Text>().text = "+"+rewardNum;
        // The buttons stay off until aniEnd or ShowRewardAdView turns them on.
        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;



	}

	/// <summary>
	/// With a loaded reward video and at least one word answered, waits 2 s and then offers the
	/// video. Otherwise it enables the buttons at once and asks for a video to load for a later
	/// screen.
	/// </summary>
	public void aniEnd()
	{
        //有视频时
        if (AdController.instance.IsLoadRewardVideoAdSuccess()&&EndlessQuestionBg.instance.totalAnswerNumbers!=0)
        {

            StatisticAnalysis.OnWinShow("Has reward ad");
            Timer.Schedule(instance, 2f, () => {
                ShowRewardAdView();
            });
        }
        else
        {
            //没视频时直接让点击

            StatisticAnalysis.OnWinShow("No reward ad");

            buttonPlayAgin.GetComponent<Button>().enabled = true;
            ButtonBack.GetComponent<Button>().enabled = true;

            if (AdController.instance.IsCanLoadRewardVideoAd())
            {
                AdController.instance.LoadRewardVideoAd();
            }
        }
       
    }

    /// <summary>
    /// Checks again that the video is still loaded. Random.Range with ints excludes the upper
    /// bound, so under 50 words the multiple is 2 or 3, and from 50 words it is always 2.
    /// </summary>
    public void ShowRewardAdView()
    {
        //点击按钮
        buttonPlayAgin.GetComponent<Button>().enabled = true;
        ButtonBack.GetComponent<Button>().enabled = true;

        if (AdController.instance.IsLoadRewardVideoAdSuccess()) {
            //使用视频的时候倍数随机一下
            if (EndlessQuestionBg.instance.totalAnswerNumbers < 50)
            {
                rewardMultiple = UnityEngine.Random.Range(2, 4);
            }
            else {
                rewardMultiple = UnityEngine.Random.Range(2, 3);
            }

            rewardText.GetComponent<Text>().text = "Get " + rewardMultiple + "X COINS by";
            rewardAd.SetActive(true);
        
    } else
        {
            rewardAd.SetActive(false);
         }
}

    /// <summary>
    /// Disables both buttons so a second tap cannot start the exit twice. With coins to collect it
    /// runs Rubfly with tag 0; with no coins it runs the same interstitial check inline.
    /// </summary>
    public void OnButtonPlayAginClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        StatisticAnalysis.GameStart("Play Again");


        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;

        if (rewardNum > 0)
        {
            // One flying coin per three reward coins: 20 coins gives 6 sprites. Rubfly handles
            // amounts under 5 with a single sprite.
            instance.StartCoroutine(instance.Rubfly(rewardNum / 3, rewardNum, 0));
        }
        else
        {
            //每隔多久才会主动弹出广告
            if ((DateTime.Now - AdController.lastShowAdTime).TotalSeconds >= ServerConfigManager.GetInstance().getShowInterAdInterval())
            {
                if (AdController.instance.ShowInterstitialAd())
                {
                    turnTag = 0;
                    // OnInterstitialAdClose removes itself and loads the scene chosen by turnTag.
                    AdController.instance.onInterstitialAdClose += OnInterstitialAdClose;

                    AdController.lastShowAdTime = DateTime.Now;
                }
                else
                {
                    // The interstitial failed to show, so leave at once and request a new one for
                    // next time.
                    closeAfterAd(0);

                    if (AdController.instance.isCanloadInterstitial())
                    {
                        AdController.instance.LoadInterstitialAd();
                    }
                }
            }
            else
            {
                closeAfterAd(0);
            }
        }

    }
    /// <summary>
    /// Same flow as Play Again, but with tag 1, so it ends in scene 1.
    /// </summary>
    public void OnButtonBackClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;

        if (rewardNum > 0)
        {
            instance.StartCoroutine(instance.Rubfly(rewardNum / 3, rewardNum, 1));
        }
        else
        {

            if ((DateTime.Now - AdController.lastShowAdTime).TotalSeconds >= ServerConfigManager.GetInstance().getShowInterAdInterval())
            {
                if (AdController.instance.ShowInterstitialAd())
                {
                    turnTag = 1;
                    AdController.instance.onInterstitialAdClose += OnInterstitialAdClose;
                    AdController.lastShowAdTime = DateTime.Now;
                }
                else
                {
                    closeAfterAd(1);
                    if (AdController.instance.isCanloadInterstitial())
                    {
                        AdController.instance.LoadInterstitialAd();
                    }
                }
            }
            else
            {
                closeAfterAd(1);
            }
        }
        

    }


   

    public void CloseRewardAdWindow()
    {
        if (rewardAd != null)
        {
            rewardAd.SetActive(false);
        }
    }
    //激励广告
    public void OpenRewardAD()
    {
        StatisticAnalysis.LogEvent(StatisticAnalysisConfig.REWARD_AD_SHOW);

        isOpenRewardAd = true;
        isAdd = false;

        buttonPlayAgin.GetComponent<Button>().enabled = false;
        ButtonBack.GetComponent<Button>().enabled = false;

        AdController.instance.ShowRewardVideoAd();
        AdController.instance.setEndlessPassCallBack(rewardCallBack);
        rewardAd.SetActive(false);

    }

    /// <summary>
    /// Unsubscribes first so later interstitial closes do not run this again. Closes the dialog
    /// after 0.8 s, detaches the endless callback and loads the scene recorded in turnTag.
    /// </summary>
    void OnInterstitialAdClose()
    {
        AdController.instance.onInterstitialAdClose -= OnInterstitialAdClose;
        Timer.Schedule(instance, 0.8f, () => {
            instance.Close();

        });

        AdController.instance.setEndlessPassCallBack(null);

        if (instance.turnTag == 0)
        {

            CUtils.LoadScene(3, true);
        }
        else if (instance.turnTag == 1)
        {
            CUtils.LoadScene(1, true);
        }
    }

    /// <summary>
    /// What AdController calls on the object set by setEndlessPassCallBack: reward when the video
    /// pays out, onAdClose when it closes.
    /// </summary>
    public interface PassCallBack
    {
        void reward();

        void onAdClose(bool isReward);
    }

    public class CallBack : PassCallBack
    {
        public void reward()
        {
            if (!instance.isAdd)
            {
                // The target is the base reward times the multiple: 20 coins × 3 counts the label
                // up to 60.
                instance.StartCoroutine(instance.add(instance.rewardNum * instance.rewardMultiple));
                instance.isAdd = true;
            }

        }

        public void onAdClose(bool isReward)
        {
            // Restarts the interstitial interval, so an interstitial does not follow straight
            // after the video.
            AdController.lastShowAdTime = DateTime.Now;
            //未获得奖励时关闭
            if (!isReward)
            {
                instance.isOpenRewardAd = false;
                instance.buttonPlayAgin.GetComponent<Button>().enabled = true;
                instance.ButtonBack.GetComponent<Button>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Counts the label up to num in six 0.1 s steps: five steps of a fifth of the gain, then the
    /// remainder. For 20 to 63 the gain is 43, which goes 28, 36, 44, 52, 60, then 63. rewardNum
    /// ends equal to num, and the buttons return 1 s later.
    /// </summary>
    public IEnumerator add(int num)
    {
       
        num = num - rewardNum;

        //假动画
        for (int i = 0; i < 6; i++)
        {
            if (i == 5)
            {
                rewardNum = rewardNum + num % 5;
                instance.TextCoinShow.GetComponent<Text>().text = "+" + rewardNum;
            }
            else
            {
                rewardNum = rewardNum + num / 5;
                instance.TextCoinShow.GetComponent<Text>().text = "+" + rewardNum;
            }
            yield return new WaitForSeconds(0.1f);

        }
        yield return new WaitForSeconds(1f);
        buttonPlayAgin.GetComponent<Button>().enabled = true;
        ButtonBack.GetComponent<Button>().enabled = true;

    }


    /**
	 * 广告关闭后操作
	 */
    public void closeAfterAd(int tag)
    {

        Timer.Schedule(this, 0.8f, () => {
            Close();

        });

        if (AdController.instance.IsCanLoadRewardVideoAd())
        {
            AdController.instance.LoadRewardVideoAd();
        }

        AdController.instance.setEndlessPassCallBack(null);

        if (tag == 0)
        {
            CUtils.LoadScene(3, true);
        }
        else
        {
            CUtils.LoadScene(1, true);
        }
        
    }
    /// <summary>
    /// Clones RubyFly Count times, 0.1 s apart, along a curve from the "Coin" object to the object
    /// tagged RubyAddPosition. Each clone carries its share of rubyCount as the oncompleteparams
    /// for OnMoveComplete. After 1 s it takes the same interstitial-or-leave path as the buttons,
    /// keyed by tag.
    /// </summary>
    IEnumerator Rubfly(int Count, int rubyCount, int tag = 0)
    {

        Transform rubyBalance = GameObject.FindWithTag("RubyAddPosition").transform;

        GameObject startObj = GameObject.Find("Coin");
        Vector3 middlePoint = CUtils.GetMiddlePoint(startObj.transform.position, rubyBalance.position, 0.3f);
        Vector3[] waypoints = { startObj.transform.position, middlePoint, rubyBalance.position };

        int lastNum = rubyCount;
        // Below 5 a single coin carries everything. This also keeps the divisions by Count below
        // away from Count 0, which happens when rubyCount is 1 or 2 (1/3 and 2/3 both give 0).
        if (rubyCount >= 5)
        {
            for (int i = 0; i < Count; i++)
            {
                GameObject gameObj = Instantiate(RubyFly);
                gameObj.SetActive(true);
                gameObj.transform.position = waypoints[0];
                gameObj.transform.localScale = 0.3f * Vector3.one;

                if (i == Count - 1)
                {
                    // The last coin also takes the remainder. For 20 coins over 6 sprites, five
                    // carry 3 and the last carries 5, and the label reads 17, 14, 11, 8, 5, 0.
                    iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rubyCount / Count + rubyCount % Count));
                    lastNum -= (rubyCount / Count + rubyCount % Count);
                    TextCoinShow.GetComponent<Text>().text = "+" + lastNum;

                }
                else
                {

                    iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rubyCount / Count));
                    lastNum -= (rubyCount / Count);
                    TextCoinShow.GetComponent<Text>().text = "+" + lastNum;
                }

                // Each coin shrinks from 0.3 to 0.2 scale over 1 s while it flies.
                iTween.ScaleTo(gameObj, iTween.Hash("scale", 0.2f * Vector3.one, "time", 1f));
                yield return new WaitForSeconds(0.1f);
            }

        }
        else
        {
            GameObject gameObj = Instantiate(RubyFly);
            gameObj.SetActive(true);
            gameObj.transform.position = waypoints[0];
            gameObj.transform.localScale = 0.3f * Vector3.one;

            iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rubyCount));
            TextCoinShow.GetComponent<Text>().text = "+" + 0;

        }

        yield return new WaitForSeconds(1f);
        // After a reward video the interstitial is skipped and the dialog leaves at once.
        if (!isOpenRewardAd)
        {
            if ((DateTime.Now - AdController.lastShowAdTime).TotalSeconds >= ServerConfigManager.GetInstance().getShowInterAdInterval())
            {
                if (AdController.instance.ShowInterstitialAd())
                {
                    turnTag = tag;
                    AdController.instance.onInterstitialAdClose += OnInterstitialAdClose;
                    AdController.lastShowAdTime = DateTime.Now;
                }
                else
                {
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

    /// <summary>
    /// Counts the label up from rewardNum to num one coin every 0.01 s, then after 0.5 s flies
    /// num/5 coins with tag 0. If rewardNum is already above num, the label is left as it is.
    /// </summary>
    IEnumerator TextNumAdd(int num)
    {
        for (int i = rewardNum; i <= num; i++)
        {
            TextCoinShow.GetComponent<Text>().text = "+" + i;
            yield return new WaitForSeconds(0.01f);
        }


        yield return new WaitForSeconds(0.5f);
        StartCoroutine(instance.Rubfly(num / 5, num,0));

    }



}
