/*
 * A pause dialog that shows the current category's icon. When the player confirms, it logs quit
 * statistics for the Main or Endless scene before loading scene 1; either button closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseDialog : Dialog
{
    public Image image;
    protected override void Start()
    {
        base.Start();
        // Needs an entry in catagoryList whose name equals GameState.category; with none, Find
        // returns null and reading icon throws.
        image.sprite = CUtils.GetSprite(CategoryContorller.instance.catagoryList.Find(data => data.name.Equals(GameState.category)).icon);
    }

    /// <summary>
    /// type = 1,确认,AD领取金币结束界面;type=0,取消，AD领取金币结束界面
    /// </summary>
    /// <param name="type"></param>
    public void OnButtonClick(int type)
    {
        // Any type other than 1 only closes the dialog.
        if (type == 1)
        {
            //当前是否是非限时模式
            if (SceneManager.GetActiveScene().name.Equals("Main"))
            {
                //退出游戏时统计
                StatisticAnalysis.GameQuit(Hint.instance.HintOneNumber, Hint.instance.HintTwoNumber, MainController.instance.GetPlayTime(), Questionbg.instance.GetAnswerNumber(),Hint.instance.HintReWard);
            }
            else if (SceneManager.GetActiveScene().name.Equals("Endless"))
            {
                StatisticAnalysis.GameQuit(Hint.instance.HintOneNumber, Hint.instance.HintTwoNumber, EndlessController.instance.GetPlayTime(), EndlessQuestionBg.instance.GetAnswerNumber(), Hint.instance.HintReWard);
            }
            CUtils.LoadScene(1);
        }

        this.Close();
    }
}
