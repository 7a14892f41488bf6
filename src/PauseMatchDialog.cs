/*
 * On exit from a match, passes false to the win/loss counter and logs whether the opponent was an
 * AI. It then saves user info, sends the exit to the server, closes and loads scene 6.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMatchDialog : Dialog
{

    protected override void  Start()
    {
          
    }

    public void OnExitGame()
    {
        //胜败统计
        CUtils.CountingWinsAndLosses(false);
        //统计对战另一方取消离开游戏
        if (ClientManager.Instance.aiPlayer != null)
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_OF_AI_HALFWAY, "Result", "Back");
        }
        else
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.MATCH_END_OF_HALFWAY, "Type", "Back");
        }
        //退出游戏保存金币数值
        NetWorkHallManager.Instance.SaveUserInfo();
        ClientManager.Instance.sendExitGame();
        Close();
        CUtils.LoadScene(6,true);
    }
}
