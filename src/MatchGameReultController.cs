/*
 * Shows the end-of-match screen. Awake fills both player slots from Facebook, or in test mode the
 * AI rival's name. Start adds one to the session win or loss count according to
 * ClientManager.isWin and prints the running score. Bottom1 to Bottom3 and WartingRegion are
 * toggled so that one region is visible, depending on MatchResultMode and on rematch events. The
 * buttons pass rematch accept, decline and find-new-opponent requests to ClientManager. Leaving
 * sends an exit to the server and returns to scene 6, while starting a new game goes to scene 7.
 */
using UnityEngine;
using UnityEngine.UI;
public class MatchGameReultController : BaseController
{
    public static MatchGameReultController instance;
    public Text ResultDesc;
    public Text ResultCount;
    public Text declineDesc;
    public GameObject Player1;
    public GameObject Player2;
    public GameObject Bottom1;
    public GameObject Bottom2;
    public GameObject Bottom3;
    public GameObject WartingRegion;
    public GameObject Player1Ico;
    public GameObject Player2Ico;
    private Text Player1Name;
    private Text Player2Name;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        // The name labels are cached before the Facebook loads start, because the name callbacks
        // write into them.
        Player1Name = Player1Ico.transform.Find("Name").GetComponent<Text>();
        Player2Name = Player2Ico.transform.Find("Name").GetComponent<Text>();
        FacebookController.instance.LoadUserIcon(OnUserIconLoaded);
        FacebookController.instance.LoadUserIdAndName(OnUserIdAndNameLoaded);
        // The rival branch mirrors MatchController: an "fb" id loads the rival's avatar and name,
        // and otherwise only a test-mode AI rival gets a name.
        if (PlayerUtil.rivalId.StartsWith("fb"))
        {
            FacebookController.instance.LoadUserIconById(OnUserIconLoadedById);
            FacebookController.instance.LoadUserIdAndNameById(OnUserIdAndNameLoadedById);
        }
        else
        {
            if (BuildUtil.GetInstance().GetTestMode())
            {

                if (ClientManager.AI_PLAYER_NAME.Equals(PlayerUtil.rivalName))
                {
                    OnUserIdAndNameLoadedById(PlayerUtil.rivalName);
                }
            }
        }
    }
    

    private void OnUserIconLoaded(Texture texture)
    {
        if (texture != null)
        {
            Player1Ico.GetComponent<CircleImage>().enabled = true;
            Player1Ico.GetComponent<CircleImage>().sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
    }

    private void OnUserIdAndNameLoaded(string userId, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            this.Player1Name.text = name;
        }
    }
    private void OnUserIdAndNameLoadedById(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            
            this.Player2Name.text = name;
        }
    }
    private void OnUserIconLoadedById(Texture texture)
    {
        if (texture != null)
        {
            CircleImage rivalCircleImage = Player2Ico.transform.GetComponent<CircleImage>();
            rivalCircleImage.enabled = true;
            rivalCircleImage.sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
    }

    // Use this for initialization
    void Start()
    {
        if (ClientManager.Instance.isWin)
        {
            // The counters live on PlayerUtil, so the score keeps running across result screens,
            // and each visit here adds exactly one. For example, after two wins and one loss the
            // label reads "2 - 1".
            PlayerUtil.winNum += 1;
            ResultDesc.text = "You Win !";
            ResultCount.text = PlayerUtil.winNum + " - " + PlayerUtil.loseNum;
        }
        else
        {
            PlayerUtil.loseNum += 1;
            ResultDesc.text = "You Lost !";
            ResultCount.text = PlayerUtil.winNum + " - " + PlayerUtil.loseNum;
        }
        // Mode 1 shows Bottom2, mode 3 the find-new-opponent state, and mode 4 the disconnect
        // message. Any other value leaves the regions as the scene set them.
        if (ClientManager.Instance.MatchResultMode == 1)
        {
            Bottom1.SetActive(false);
            Bottom2.SetActive(true);
            Bottom3.SetActive(false);
            WartingRegion.SetActive(false);
        }else if (ClientManager.Instance.MatchResultMode == 3)
        {
            FindNewOponent();
        }else if (ClientManager.Instance.MatchResultMode == 4)
        {
            DisConnectToServer();
        }
        // The mode is reset to 1 after use, so the next result screen shows Bottom2 unless the
        // mode is changed before that screen loads.
        ClientManager.Instance.MatchResultMode = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DialogController.instance.IsDialogShowing() == false)
                OnBack();
        }
    }

    public void OnBack()
    {
        // The back event is logged only for matches without an AI player.
        if (ClientManager.Instance.aiPlayer == null)
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_NEXT, "Next", "Back");
        }
        ClientManager.Instance.sendExitGame();
        CUtils.LoadScene(6,true);
    }

    public void RequestReMatch()
    {
        Bottom1.SetActive(false);
        Bottom2.SetActive(false);
        Bottom3.SetActive(false);
        // Only the waiting region stays visible while the rival's answer is pending.
        WartingRegion.SetActive(true);
        ClientManager.Instance.requestReMatch();
    }

    public void RequestReMatchInvite()
    {
        WartingRegion.SetActive(false);
        Bottom1.SetActive(true);
        Bottom2.SetActive(false);
        Bottom3.SetActive(false);
    }
    public void DisConnectToServer()
    {
        WartingRegion.SetActive(false);
        Bottom1.SetActive(false);
        Bottom2.SetActive(false);
        Bottom3.SetActive(true);
        declineDesc.text = "You have disconnected. Please check your network.";
    }

    /// <summary>
    /// Both branches show only Bottom3, but only a decline by this player sets the message;
    /// otherwise declineDesc keeps whatever text it already had.
    /// </summary>
    public void DeclineReMatch(bool isSelf)
    {
        if (isSelf)
        {
            WartingRegion.SetActive(false);
            Bottom1.SetActive(false);
            Bottom2.SetActive(false);
            Bottom3.SetActive(true);
            declineDesc.text = "You have canceled a Rematch.";
        }
        else
        {
            WartingRegion.SetActive(false);
            Bottom1.SetActive(false);
            Bottom2.SetActive(false);
            Bottom3.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the same Bottom3 region as a decline or a disconnect, but leaves declineDesc
    /// unchanged.
    /// </summary>
    public void FindNewOponent()
    {
        WartingRegion.SetActive(false);
        Bottom1.SetActive(false);
        Bottom2.SetActive(false);
        Bottom3.SetActive(true);
    }

    public void AcceptReMatch()
    {
        ClientManager.Instance.sendAccept();
    }
    public void SendDeclineReMatch()
    {
        ClientManager.Instance.sendDecline();
    }

    public void startNewGame()
    {
        // The find request is sent before switching to scene 7, the same scene that quick match on
        // the fight home screen loads; analytics tags this start as coming from "Result".
        ClientManager.Instance.sendFindNewOponent();
        if (PlayerUtil.IsLogined() == true)
        {
            StatisticAnalysis.QuickMatchStart("FB", "Result");
        }
        else
        {
            StatisticAnalysis.QuickMatchStart("Guest", "Result");
        }
        CUtils.LoadScene(7,false);

        // As in OnBack, the analytics event is skipped when the match had an AI player.
        if (ClientManager.Instance.aiPlayer == null)
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_NEXT, "Next", "Find New");
        }
    }
   
}
