/*
 * Runs one networked match against a remote rival or a local AIPlayer. Awake registers the
 * [RPCFun] methods, so messages from the server call them by name. gameStart reconnects and asks
 * for a match; matchSuccess and MatchFail then report 0 or 1 through the stored callback. While
 * aiPlayer is set, the draw, rematch, accept and decline calls are handled locally instead of
 * being sent. The result paths record isWin and MatchResultMode, count the win or loss, save user
 * info and load scene 5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Share;
using Net.Client;
using Bravivio;

public class ClientManager : NetClient
{

    //AI
    [HideInInspector]
    public const string AI_PLAYER_NAME = "AIPlayer";
    /// <summary>
    /// Assigned in Awake, so the last ClientManager to wake is the one other scripts and callbacks
    /// reach.
    /// </summary>
    public static ClientManager Instance;

    /// <summary>
    /// Level data for the current match. It is parsed from server JSON in matchSuccess and
    /// restartGamePlay, or loaded locally in CreateAIPlayer.
    /// </summary>
    public GameSearchLevel gameLevel;

    [HideInInspector]
    public bool isWin;

    /// <summary>
    /// Starts at 1. OponentExit sets it to 3 and DisConnectServer sets it to 4, each just before
    /// FinishGame. Nothing here resets it between matches.
    /// </summary>
    public int MatchResultMode = 1;
    /// <summary>
    /// A non-null value marks an AI match, and the send methods branch on it to avoid the server.
    /// </summary>
    public AIPlayer aiPlayer;
    /// <summary>
    /// Stored by gameStart. It receives 0 from matchSuccess, and 1 from a failed connect or from
    /// MatchFail.
    /// </summary>
    private Action<int> onMatchSuccess;
    private MatchQuestionbg matchQuestionbg;

    private void Awake()
    {
        Instance = this;
        // Without this registration, none of the [RPCFun] handlers below would be invoked by
        // server messages.
        AddRPCDelegate(this);
    }

    internal void CreateAIPlayer()
    {
        PlayerUtil.rivalName = AI_PLAYER_NAME;
        PlayerUtil.rivalType = "AI";


        // Any previous AI is removed first, so at most one AIPlayer child exists.
        DestroyAIPlayer();
        List<CategoryData> dataList = CategoryContorller.loadData();

        // Used only when loadData returns null; otherwise a random category is picked.
        string category = "ANIMALS";
        if (dataList != null)
        {
            // The integer Random.Range excludes its maximum, so with 5 categories the index is 0
            // to 4.
            category = dataList[UnityEngine.Random.Range(0, dataList.Count)].name;
        }
        // The AI match always uses level index 0 of the chosen category.
        gameLevel = Utils.Load(category, 0);
        aiPlayer = new GameObject(AI_PLAYER_NAME).AddComponent<AIPlayer>();

        // Parenting keeps the AI object under this manager, and DestroyAIPlayer removes it from
        // there.
        aiPlayer.transform.SetParent(gameObject.transform);
    }

    internal void DestroyAIPlayer()
    {
        if (aiPlayer != null)
        {
            // aiPlayer is nulled right after destruction, so callers can use the null check to
            // tell AI mode apart.
            Destroy(aiPlayer.gameObject);
            aiPlayer = null;
        }

    }

    public void gameStart(Action<int> onMatchSuccess)
    {
        this.onMatchSuccess = onMatchSuccess;
        // Any old connection is closed so that Connect always starts fresh.
        Close();
        Connect((connected) =>
        {
            if (connected)
            {
                Debug.Log("gameStart RequestGameStart...");
                Send("RequestGameStart", playerSessionId, gameSessionId, PlayerUtil.GetUserId(), PlayerUtil.GetUserName());
            }
            else
            {
                // A failed connect is reported with the same code 1 that MatchFail uses.
                onMatchSuccess(1);
            }
        });
    }

    public void sendExitGame()
    {
        if (aiPlayer != null)
        {
            DestroyAIPlayer();
        }
        Send("exitGame", playerSessionId);
    }
    internal void SetQuestionBg(MatchQuestionbg matchQuestionbg)
    {
        this.matchQuestionbg = matchQuestionbg;
    }

    [RPCFun]
    public void opponentExitGame()
    {
        if (aiPlayer != null)
        {
            DestroyAIPlayer();
        }
        if (MatchGameReultController.instance != null)
        {
            MatchGameReultController.instance.FindNewOponent();
        }
    }

    [RPCFun]
    public void matchSuccess(string json, string rivalId, string rivalName)
    {
        Debug.Log("mathSuccess....json:" + json);
        PlayerUtil.rivalId = rivalId;
        PlayerUtil.rivalName = rivalName;
        // The server's level JSON replaces any locally loaded level before the callback fires.
        gameLevel = CUtils.parseGameLevel(json);
        onMatchSuccess(0);
    }

    public void sendDrawLine(string answer, int startX, int startY, int endX, int endY)
    {
        if (aiPlayer == null)
        {
            Send("doDrawLine", answer, startX, startY, endX, endY);
        }
        else
        {
            // In AI mode the answer is taken out of the AI's pool, then the success is echoed
            // locally as a self draw.
            aiPlayer.ExcludeAnswer(answer);
            drawLineSuccess(true, startX, startY, endX, endY);
        }
    }

    [RPCFun]
    public void drawLineSuccess(bool isSelfDraw, int startX, int startY, int endX, int endY)
    {
        Debug.Log("drawLineSuccess...");
        if (matchQuestionbg != null)
        {
            // matchQuestionbg is set through SetQuestionBg, and without it the draw is not shown.
            matchQuestionbg.matchAnswer(isSelfDraw, startX, startY, endX, endY);
        }
        // Only in AI mode does this client decide the end itself; a server match waits for
        // gameFinish.
        if (aiPlayer != null && aiPlayer.IsAnswerFinish())
        {
            if (MatchController.instance != null)
            {
                StatisticAnalysis.MatchEndAI(aiPlayer.level, !aiPlayer.IsWin(), MatchController.instance.GetPlayTime().ToString());
            }
            // The player wins exactly when the AI did not.
            FinishGame(!aiPlayer.IsWin());
            aiPlayer.OnGameFinish();
        }
    }

    [RPCFun]
    public void gameFinish(bool isWin)
    {
        this.isWin = isWin;
        CUtils.CountingWinsAndLosses(isWin);
        NetWorkHallManager.Instance.SaveUserInfo();
        CUtils.LoadScene(5, false);
        if (MatchController.instance != null)
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END, "Time", MatchController.instance.GetPlayTime().ToString());
        }
    }

    /// <summary>
    /// Does the same as gameFinish, minus the MATCH_END log; it is used by the local AI and exit
    /// paths.
    /// </summary>
    public void FinishGame(bool isWin)
    {
        this.isWin = isWin;
        CUtils.CountingWinsAndLosses(isWin);
        NetWorkHallManager.Instance.SaveUserInfo();
        CUtils.LoadScene(5, false);
    }

    //对手退出
    [RPCFun]
    public void OponentExit()
    {
        Debug.Log("OponentExit....");
        DestroyAIPlayer();
        if (MatchController.instance != null)
        {
            // The match counts as won by forfeit only while the match screen is up.
            MatchResultMode = 3;
            FinishGame(true);
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_OF_HALFWAY, "Type", "Rival Left");
        }
        if (MatchGameReultController.instance != null)
        {
            MatchGameReultController.instance.FindNewOponent();
        }
        Close();
    }

    //断开连接
    [RPCFun]
    public void DisConnectServer()
    {
        Debug.Log("DisConnectServer....");
        Close();
        if (aiPlayer != null)
        {
            // This is logged before DestroyAIPlayer, because that call nulls aiPlayer and the
            // check would fail afterwards.
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_OF_AI_HALFWAY, "Result", "Disconnected");
        }
        DestroyAIPlayer();
        if (MatchController.instance != null)
        {
            MatchResultMode = 4;
            // A disconnect during the match is recorded as a loss with mode 4.
            Instance.FinishGame(false);
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_OF_HALFWAY, "Type", "Disconnected");
        }
        if (MatchGameReultController.instance != null)
        {
            MatchGameReultController.instance.DisConnectToServer();
        }
    }

    [RPCFun]
    public void MatchFail()
    {
        Close();
        onMatchSuccess(1);
    }

    public void requestReMatch()
    {
        if (aiPlayer == null)
        {
            Send("RequestReStart");
        }
        else
        {
            aiPlayer.OnRequestReMatch();
        }
    }

    [RPCFun]
    public void requestReMatchInvite()
    {
        if (MatchGameReultController.instance != null)
        {
            MatchGameReultController.instance.RequestReMatchInvite();
        }
    }

    public void sendAccept()
    {
        if (aiPlayer == null)
        {
            Send("AcceptReplay");
        }
        else
        {
            DestroyAIPlayer();
            // Recreating the AI picks a new random category, so the replay uses a fresh level.
            CreateAIPlayer();
            Timer.Schedule(this, 1f, () =>
            {
                CUtils.LoadScene(4, false);
            });
        }
    }

    [RPCFun]
    public void restartGamePlay(string json)
    {
        gameLevel = CUtils.parseGameLevel(json);
        // Scene 4 loads after one second, the same delay used on the AI accept path.
        Timer.Schedule(this, 1f, () =>
        {
            CUtils.LoadScene(4, false);
        });
        if (Instance.aiPlayer == null)
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_NEXT, "Next", "Match Again");
        }
    }

    public void sendDecline()
    {
        if (aiPlayer == null)
        {
            Send("DeclineReplay");
        }
        else
        {
            DestroyAIPlayer();
            declineReplay(true);
        }
    }

    [RPCFun]
    public void declineReplay(bool isSelf)
    {
        Close();
        // When the decline is the player's own, sendDecline has already removed the AI.
        if (!isSelf)
        {
            DestroyAIPlayer();
        }
        if (MatchGameReultController.instance != null)
        {
            MatchGameReultController.instance.DeclineReMatch(isSelf);
        }
    }

    public void sendEndingGameProcess()
    {
        Send("EndingGameProcess");
    }

    #region new
    public void sendFindNewOponent()
    {
        // Sends the session id so the server can requeue this player.
        Send("requestFindNewOponent", playerSessionId);
    }

    [RPCFun]
    public void FindNewOponent()
    {
        if (MatchGameReultController.instance != null)
        {
            MatchGameReultController.instance.FindNewOponent();
        }
    }
    #endregion
}
