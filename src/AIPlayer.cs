/*
 * Simulates an opponent: Start rolls a level and copies the level's answer strings into a private
 * pool, then StartAnswer runs a timed chain that takes random answers, reports each through
 * ClientManager.drawLineSuccess and reschedules itself. The player's answers leave the same pool
 * through ExcludeAnswer, so both sides drain shared state, and the two answer counts decide IsWin.
 * After a match, OnGameFinish and OnRequestReMatch reply with delayed random choices.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPlayer : MonoBehaviour
{
    /// <summary> 创建的AI等级</summary>
    public int level;

    /// <summary>已经回答的问题总数  </summary>
    private int aiAnswerNum;

    /// <summary> 玩家已经回答的问题总数</summary>
    private int playAnswerNum;

    /// <summary>所有的回答  </summary>
    private List<string> answers = new List<string>();

    private void Start()
    {
        //产生等级
        level = CreateLevel();

        //拷贝所有回答
        answers.AddRange(ClientManager.Instance.gameLevel.Answers.Values);

        StartAnswer();
    }

    private void Update()
    {
        //网络不可用时断开连接
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ClientManager.Instance.DisConnectServer();
        }
    }

    /// <summary>
    /// 开始一个回答  
    /// </summary>
    private void StartAnswer()
    {
        //根据等级 产生不一样的回答速度
        int sendAnswerTime;
        if (level == 1)
        {
            sendAnswerTime = Random.Range(10, 19);
        }
        else if (level == 2)
        {
            sendAnswerTime = Random.Range(13, 23);
        }
        else
        {
            sendAnswerTime = Random.Range(17, 27);
        }

        Timer.Schedule(this, sendAnswerTime, () =>
        {
            // Once the pool is empty, whichever side emptied it, nothing is sent and the chain
            // stops because StartAnswer is not called again.
            if (answers.Count > 0)
            {
                string select = answers[Random.Range(0, answers.Count)];
                answers.Remove(select);

                //回答问题
                aiAnswerNum++;
                // Each answer is a comma-separated string of at least four integers; fields 1, 0,
                // 3 and 2 become cs, ct, es and et, and int.Parse throws on a non-numeric field.
                string[] contents = select.Split(',');
                int cs = int.Parse(contents[1]);
                int ct = int.Parse(contents[0]);
                int es = int.Parse(contents[3]);
                int et = int.Parse(contents[2]);
                ClientManager.Instance.drawLineSuccess(false, cs, ct, es, et);

                StartAnswer();
            }
        });
    }




    /// <summary>
    ///随机产生一个等级
    /// </summary>
    /// <returns></returns>
    private int CreateLevel()
    {

        // Index 0 to 9: 0 and 1 give level 1 (20%), 2 and 3 give level 2 (20%), and 4 to 9 give
        // level 3 (60%).
        int index = Random.Range(0, 10);
        if (index < 2)
        {
            //初级
            return 1;
        }
        else if (index < 4)
        {
            //中级
            return 2;
        }
        else
        {
            //高级
            return 3;
        }
    }
    /// <summary>
    /// 从列表中做移除动作
    /// </summary>
    /// <param name="answer"></param>
    internal void ExcludeAnswer(string answer)
    {
        answers.Remove(answer);
        playAnswerNum++;
    }

    /// <summary>
    /// 回答已经全部完成
    /// </summary>
    /// <returns></returns>
    internal bool IsAnswerFinish()
    {
        return answers.Count == 0;
    }

    /// <summary>
    /// 比赛是否胜利
    /// </summary>
    /// <returns></returns>
    internal bool IsWin()
    {
        // A tie is not a win, because the AI count must be strictly greater.
        return aiAnswerNum > playAnswerNum;
    }

    /// <summary>
    /// 挑战代请求回调
    /// </summary>
    internal void OnRequestReMatch()
    {
        // The delay is 3 to 14 tenths, so 0.3 to 1.4; Random.Range(0, 2) returns 0 or 1.
        Timer.Schedule(this, Random.Range(3, 15) / 10.0f, () =>
        {
            //根据随机数决定是否同意决斗  50% 的概率
            int next = Random.Range(0, 2);
            if (next == 0)
            {
                ClientManager.Instance.sendAccept();
            }
            else
            {
                ClientManager.Instance.declineReplay(false);
            }
        });
    }

    /// <summary>
    /// 游戏结束的回调
    /// </summary>
    internal void OnGameFinish()
    {
        //70%概率退出
        Timer.Schedule(this, Random.Range(5, 15) / 10.0f, () =>
        {
            int next = Random.Range(0, 10);
            if (next < 7)
            {
                // The exit follows a second delay of 2 to 7, added to the first delay of 0.5 to
                // 1.4.
                Timer.Schedule(this, Random.Range(2, 8), () =>
                {
                    ClientManager.Instance.opponentExitGame();
                });
            }
            else
            {
                //30%概率发出挑战
                ClientManager.Instance.requestReMatchInvite();
            }
        });
    }
}
