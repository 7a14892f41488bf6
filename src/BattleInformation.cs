/*
 * Shows the stored win and loss totals: the win ratio fills the progress image and, as a whole
 * percent, the text beside it, next to the streak and the raw counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInformation : MonoBehaviour
{
    //KDA的图片
    public Image progress;

    public Text progressBarText;
    public Text winCount;
    public Text losesCount;

    //连续胜利局数
    public Text streak;

    private void Start()
    {
        ReFreshData();
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void ReFreshData()
    {
        int victory = CUtils.GetVictoryCount();
        int fail = CUtils.GetFailCount();
        int allCount = victory + fail;
        float progressBarNum = 0;
        // With no games played the ratio stays 0, which avoids dividing by zero; 2 wins and 1 loss
        // give 0.667 and the text "66%", since the cast truncates.
        if (allCount != 0)
        {
            progressBarNum = (float)victory / allCount;
        }

        progress.fillAmount = progressBarNum;
        progressBarNum *= 100;
        progressBarText.text = string.Empty + (int)progressBarNum + "%";

        streak.text = string.Empty + CUtils.GetStreakCount();
        winCount.text = string.Empty + victory;
        losesCount.text = string.Empty + fail;

    }

}
