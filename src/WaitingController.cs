/*
 * Runs the quick-match waiting screen. Awake clears the rival fields in PlayerUtil, picks a
 * timeout, requests a matchmaking ticket and loads the player's Facebook name and icon.
 * OnMatchmaking stores the ticket and starts polling through OnCheckResult, which polls again
 * until the ticket is COMPLETED or the timeout passes. OnMatchSuccess then shows the rival, falls
 * back to an AI player on any nonzero code, and loads scene 4 four seconds later. OnDestroy stops
 * a ticket that never matched, and Update shows Retry if the network drops after the intro.
 */
using Engine;
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WaitingController : BaseController
{

    public GameObject userMatch, matchDescibe, matchInfo;
    private string ticketId;
    private bool isMatchSuccess;
    private bool checkMatch;
    private DateTime startMatchTime;
    private float checkTimer;
    /// <summary>
    /// Gates the disconnect check in Update. It is set one second after the intro or a retry, and
    /// cleared once Retry is shown.
    /// </summary>
    private bool outAnimTime;

    // Use this for initialization
    void Awake()
    {
        base.Awake();
        outAnimTime = false;
        PlayerUtil.rivalName = null;
        PlayerUtil.rivalType = "Guest";
        PlayerUtil.rivalIcon = null;
        PlayerUtil.rivalId = string.Empty;
        PlayerUtil.winNum = 0;
        PlayerUtil.loseNum = 0;
        // Range(int, int) excludes its upper bound, so the timeout is a whole number from 20 to 29
        // seconds.
        this.checkTimer = UnityEngine.Random.Range(10, 20) + 10;
        isMatchSuccess = false;
        ClientManager.Instance.DestroyAIPlayer();
        StartMatchmaking();
        FacebookController.instance.LoadUserIcon(this.OnUserIconLoaded);
        FacebookController.instance.LoadUserIdAndName(this.OnUserIdAndNameLoaded);

        DoAnimation();
    }


    void Update()
    {
        // Escape is ignored while a dialog is up or a scene is loading; otherwise the back event
        // is logged and scene 6 loads.
        if (Input.GetKeyDown(KeyCode.Escape) && !DialogController.instance.IsDialogShowing() && !CUtils.isSceneLoading)
        {
            OnBackPressed();
            CUtils.LoadScene(6);
        }
        if (Application.internetReachability == NetworkReachability.NotReachable && outAnimTime)
        {
            GameObject retry = matchInfo.transform.Find("Retry").gameObject;
            // Checking Retry's active flag keeps this from logging and resetting the UI on every
            // frame while offline.
            if (!retry.active)
            {
                StatisticAnalysis.QuickMatchFailResult("Disconnected");
                matchDescibe.GetComponent<Text>().text = "You have disconnected. Please check your network.";
                matchDescibe.GetComponent<Typewriter>().Stop();
                matchInfo.transform.Find("PrograssBar").gameObject.SetActive(false);
                retry.SetActive(true);
                outAnimTime = false;
            }
        }
    }
    public void OnBackPressed()
    {
        StatisticAnalysis.QuickMatchFailResult("Back");
    }

    public void OnRetryClick()
    {
        matchDescibe.GetComponent<Text>().text = "Finding Opponent…";
        matchDescibe.GetComponent<Typewriter>().StartType();

        matchInfo.transform.Find("PrograssBar").gameObject.SetActive(true);
        matchInfo.transform.Find("Retry").gameObject.SetActive(false);
        StartMatchmaking();
        if (PlayerUtil.IsLogined())
        {
            StatisticAnalysis.QuickMatchStart("FB", "Retry");
        }
        else
        {
            StatisticAnalysis.QuickMatchStart("Guest", "Retry");
        }
        // Re-arms outAnimTime one second later, since it was cleared when Retry appeared.
        this.ComputeAnimTime();

    }

    private void StartMatchmaking()
    {
        // Reset on each call, so a retry gets a full new timeout.
        this.startMatchTime = DateTime.Now;
        NetWorkHallManager.Instance.StartMatchmaking(OnMatchmaking);
    }

    private void OnMatchmaking(string result)
    {
        Debug.Log(result);
        JSONNode json = JSON.Parse(result);
        // The ticket id is read before the check below, so StopMatchmaking has it even when the
        // screen is gone.
        this.ticketId = json["data"]["MatchmakingTicket"]["TicketId"];
        // A ticket that comes after the screen was left is stopped at once.
        if (this == null)
        {
            NetWorkHallManager.Instance.StopMatchmaking(this.ticketId);
            return;
        }
        // OnDestroy sets this false, and a check result arriving after that is dropped instead of
        // polling again.
        checkMatch = true;
        NetWorkHallManager.Instance.CheckMatchmaking(this.ticketId, OnCheckResult);
    }

    private void OnCheckResult(string result)
    {
        Debug.Log(result);
        JSONNode json = JSON.Parse(result);
        string status = json["data"]["TicketList"][0]["Status"];
        // Only the first ticket in TicketList is read. Its connection details fill ClientManager
        // before gameStart.
        if ("COMPLETED".Equals(status))
        {
            ClientManager.Instance.host = json["data"]["TicketList"][0]["GameSessionConnectionInfo"]["IpAddress"];
            ClientManager.Instance.port = int.Parse(json["data"]["TicketList"][0]["GameSessionConnectionInfo"]["Port"]);
            ClientManager.Instance.playerSessionId = json["data"]["TicketList"][0]["GameSessionConnectionInfo"]["MatchedPlayerSessions"][0]["PlayerSessionId"];
            ClientManager.Instance.gameSessionId = json["data"]["TicketList"][0]["GameSessionConnectionInfo"]["GameSessionArn"];
            // gameStart reports through OnMatchSuccess, where 0 means success.
            ClientManager.Instance.gameStart(this.OnMatchSuccess);
        }
        else
        {
            if (checkMatch)
            {
                // Example: with a 25 s timeout, a result 12 s after startMatchTime polls again;
                // one at 25 s or later stops the ticket and reports code 2.
                if (checkTimer > (float)(DateTime.Now - startMatchTime).TotalSeconds)
                {
                    NetWorkHallManager.Instance.CheckMatchmaking(this.ticketId, OnCheckResult);
                }
                else
                {
                    NetWorkHallManager.Instance.StopMatchmaking(this.ticketId);
                    this.OnMatchSuccess(2);
                }
            }
        }
    }

    private void DoAnimation()
    {
        // After 0.4 s the player card and VS animations are triggered, and ComputeAnimTime starts
        // its one-second count.
        Timer.Schedule(this, 0.4f, () =>
        {
            Animator animator = this.userMatch.GetComponent<Animator>();
            animator.SetTrigger("doMyInfo");
            animator.SetTrigger("doVs");

            this.ComputeAnimTime();
        });
    }

    private void ComputeAnimTime()
    {
        Timer.Schedule(this, 1f, () =>
        {
            outAnimTime = true;
        });
    }

    void OnUserIdAndNameLoaded(string userId, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            this.userMatch.transform.Find("MyInfo").transform.Find("Name").GetComponent<Text>().text = name;
        }
    }

    void OnUserIconLoaded(Texture texture)
    {
        if (texture != null)
        {
            CircleImage image = this.userMatch.transform.Find("MyInfo").transform.Find("DefaultIcon").transform.Find("Icon").GetComponent<CircleImage>();
            image.enabled = true;
            // Sprite.Create needs a Texture2D, so the loaded Texture is converted through
            // PlayerUtil first; the rect covers the whole texture.
            image.sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height),
                                                     new Vector2(0, 0));
        }
    }

    /// <summary>
    /// Code 0 means matched and 2 means timed out; any other nonzero value is logged as Failure.
    /// Every nonzero code leads to an AI opponent.
    /// </summary>
    private void OnMatchSuccess(int code)
    {
        string matchResult = "Failure";
        string time = "-1";
        matchDescibe.GetComponent<Text>().text = "Opponent Found!";
        matchDescibe.GetComponent<Typewriter>().Stop();
        Animator animator = this.userMatch.GetComponent<Animator>();
        animator.SetTrigger("doRivalInfo");
        if (code == 0)
        {
            matchResult = "Success";
            time = ((float)(DateTime.Now - startMatchTime).TotalSeconds).ToString();
            // A rival id starting with "fb" is treated as a Facebook rival, whose name and icon
            // are then fetched.
            if (!string.IsNullOrEmpty(PlayerUtil.rivalId) && PlayerUtil.rivalId.StartsWith("fb"))
            {
                PlayerUtil.rivalType = "FB";
                FacebookController.instance.LoadUserIconById(OnUserIconLoadedById);
                FacebookController.instance.LoadUserIdAndNameById(OnUserIdAndNameLoadedById);
            }
            isMatchSuccess = true;
        }
        else
        {
            if (code == 2)
            {
                matchResult = "TimeUp";
            }
            ClientManager.Instance.CreateAIPlayer();
            // In test mode, an AI rival's name is written onto the rival card directly.
            if (BuildUtil.GetInstance().GetTestMode() && ClientManager.AI_PLAYER_NAME.Equals(PlayerUtil.rivalName))
            {
                OnUserIdAndNameLoadedById(PlayerUtil.rivalName);
            }
        }
        // Scene 4 loads four seconds later, whatever the result.
        Timer.Schedule(this, 4f, () =>
        {
            CUtils.LoadScene(4);
        });
        StatisticAnalysis.QuickMatchSuccessResult(PlayerUtil.rivalType, matchResult, time);
    }

    void OnUserIdAndNameLoadedById(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            this.userMatch.transform.Find("RivalInfo").transform.Find("Name").GetComponent<Text>().text = name;
        }
    }

    void OnUserIconLoadedById(Texture texture)
    {
        if (texture != null)
        {
            CircleImage image = this.userMatch.transform.Find("RivalInfo").transform.Find("DefaultIcon").transform.Find("Icon").GetComponent<CircleImage>();
            image.enabled = true;
            image.sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height),
                                                     new Vector2(0, 0));
        }
    }

    void OnDestroy()
    {
        checkMatch = false;

        // Only an issued, unmatched ticket is stopped; a matched ticket or a missing one is left
        // alone.
        if (!isMatchSuccess && ticketId != null)
        {
            NetWorkHallManager.Instance.StopMatchmaking(ticketId);
        }
    }
}
