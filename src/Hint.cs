/*
 * Runs the two paid hints and the free hint in both normal and endless play. A click takes the
 * price shown on the button's label, or opens the shop when the balance is short. It then takes
 * the first unfound answer, parses its four coordinates and asks the question view to animate
 * them. DoHint stores the endpoints and switches on drawing, which Update repeats every frame with
 * a LineRenderer shaped by hintValue. CancelHintAnswer stops the drawing once the hinted word is
 * found.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour {

    public static Hint instance;
    public LineRenderer lineHint;
    public Button hintButton1;
    public Button hintButton2;
    public Text hintNumber1;
    public Text hintNumber2;

    public GameObject questionBg;

    /// <summary>
    /// 0 draws a line between the two points and 1 draws a fading dot at the first point.
    /// </summary>
    int hintType;

    [Range(0, 1)]
    [HideInInspector]
    public float hintValue;

    /// <summary>
    /// The last hinted answer as (h[1], h[0], h[3], h[2]). CancelHintAnswer compares it with a
    /// found word in either direction.
    /// </summary>
    Vector4 hintPosition = new Vector4();
    //花费count1 每题使用一次
    [HideInInspector]
    public int HintOneNumber;
    //花费count2 场景使用时清零
    [HideInInspector]
    public int HintTwoNumber;
    //职能使用一次
    [HideInInspector]
    public int HintReWard;

    /// <summary>
    /// Gates HintAnim, so Update draws nothing until DoHint sets it.
    /// </summary>
    bool doHintAnim;
    Vector2 pos = new Vector2();
    Vector2 pos2 = new Vector2();
   

    // Use this for initialization
    void Awake () {

        instance = this;
        
	}

    void Start()
    {
        HintOneNumber = 0;
        HintTwoNumber = 0;
        HintReWard = 0;
    }
	
	// Update is called once per frame
	void Update () {

        HintAnim(pos, pos2, hintType);

    }
    
    /// <summary>
    /// Type 2 is free and only counts the reward use. Type 0 charges the hintNumber1 label and
    /// disables both buttons. Any other type charges hintNumber2 and disables only button 2. A
    /// short balance opens the shop and returns before anything is charged or hinted.
    /// </summary>
    public void HightLightText(int type)
    {
        Sound.instance.PlayButton(Sound.Button.Default);

        int hintNum = 0;
        if (type == 2)
        {
            HintReWard += 1;
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.CLICK_FREE_COINS);
        }
        else if (type == 0)
        {
            hintNum = Convert.ToInt32(hintNumber1.text);
            if (CurrencyController.GetBalance() >= hintNum)
            {
                HintOneNumber += 1;
                // Charges in about five steps of one fifth each (see DebitBalance).
                DebitBalance(hintNum, hintNum / 5);
                StatisticAnalysis.LogEvent(StatisticAnalysisConfig.USE_HINT_1);
            }
            else
            {

                DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT);
                return;
            }
            hintButton1.enabled = false;

            hintButton2.enabled = false;

           
        }
        else
        {
            hintNum = Convert.ToInt32(hintNumber2.text);
            if (CurrencyController.GetBalance() >= hintNum)
            {
                HintTwoNumber += 1;
                DebitBalance(hintNum, hintNum / 5);
                StatisticAnalysis.LogEvent(StatisticAnalysisConfig.USE_HINT_2);
            }
            else
            {

                DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT);
                return;
            }
           

            hintButton2.enabled = false;

          

        }
        


        // Falls back to the first answer when every answer is already found. answers must not be
        // empty, or First throws.
        string answer = Answer.instance.answers.First();
        for (int i = 0; i < Answer.instance.has.Length; i++)
        {
            if (!Answer.instance.has[i])
            {
                answer = Answer.instance.answers[i];
                break;
            }
        }

        // The answer is four comma-separated integers taken in swapped pairs: "2,5,3,9" gives pos0
        // 5, pos1 2, pos2 9, pos3 3.
        var h = answer.Split(',');
        int pos0 = int.Parse(h[1]);
        int pos1 = int.Parse(h[0]);
        int pos2 = int.Parse(h[3]);
        int pos3 = int.Parse(h[2]);

        Question.instance.DoHitAnim(pos0, pos1, pos2, pos3, type);
        hintPosition.x = pos0;
        hintPosition.y = pos1;
        hintPosition.z = pos2;
        hintPosition.w = pos3;
    }

    /// <summary>
    /// Same steps as HightLightText, but on the endless Answer and Question objects. Type 2 sets
    /// HintReWard to 1 rather than adding 1.
    /// </summary>
    public void HightLightTextEndless(int type)
    {
        Sound.instance.PlayButton(Sound.Button.Default);

        int hintNum = 0;
        if (type == 2)
        {
            HintReWard = 1;
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.CLICK_FREE_COINS);
        }
        else if (type == 0)
        {
            hintNum = Convert.ToInt32(hintNumber1.text);
            if (CurrencyController.GetBalance() >= hintNum)
            {
                HintOneNumber += 1;

                DebitBalance(hintNum, hintNum / 5);
                StatisticAnalysis.LogEvent(StatisticAnalysisConfig.USE_HINT_1);

            }
            else
            {

                DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT);
                return;
            }
            hintButton1.enabled = false;

            hintButton2.enabled = false;
        }
        else
        {
            hintNum = Convert.ToInt32(hintNumber2.text);
            if (CurrencyController.GetBalance() >= hintNum)
            {
                HintTwoNumber += 1;

                DebitBalance(hintNum, hintNum / 5);
                StatisticAnalysis.LogEvent(StatisticAnalysisConfig.USE_HINT_2);
            }
            else
            {

                DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT);
                return;
            }

            hintButton2.enabled = false;



        }


        string answer = EndlessAnswer.instance.answers.First();
        for (int i = 0; i < EndlessAnswer.instance.has.Length; i++)
        {
            if (!EndlessAnswer.instance.has[i])
            {
                answer = EndlessAnswer.instance.answers[i];
                break;
            }
        }

        var h = answer.Split(',');
        int pos0 = int.Parse(h[1]);
        int pos1 = int.Parse(h[0]);
        int pos2 = int.Parse(h[3]);
        int pos3 = int.Parse(h[2]);

        EndlessQuestion.instance.DoHitAnim(pos0, pos1, pos2, pos3, type);
        hintPosition.x = pos0;
        hintPosition.y = pos1;
        hintPosition.z = pos2;
        hintPosition.w = pos3;
    }

    /// <summary>
    /// Spreads a charge over several calls 0.1 s apart. coins 50 with debit 10 charges 10, 10, 10,
    /// 10, then the last 10 once coins is no longer above debit. A debit of 0 (price under 5)
    /// charges it all at once.
    /// </summary>
    void DebitBalance(int coins,int debit)
    {


        if (coins> debit && debit > 0)
        {
            coins -= debit;
            CurrencyController.DebitBalance(debit);
            Timer.Schedule(this, 0.1f, () => {
                DebitBalance(coins, debit);

            });
        }
        else
        {
            CurrencyController.DebitBalance(coins);
        }
     

    }

   

    /// <summary>
    /// A find in either direction clears the line, stops the hint animation and gives both buttons
    /// back.
    /// </summary>
    internal void CancelHintAnswer(Vector4 answer, Vector4 reverseAnswer)
    {
        if (hintPosition == answer || hintPosition == reverseAnswer)
        {
            lineHint.positionCount = 0;
            doHintAnim = false;
            gameObject.GetComponent<Animator>().SetBool("doHint", false);
            hintButton1.enabled = true;
            hintButton2.enabled = true;


        }
    }

    /// <summary>
    /// Stores the points for Update and draws once right away, so the hint appears on this frame.
    /// </summary>
    internal void DoHint(Vector2 pos, Vector2 pos2, int type)
    {
        this.pos = pos;
        this.pos2 = pos2;
        this.hintType = type;

        doHintAnim = true;
        gameObject.GetComponent<Animator>().SetBool("doHint", true);

        HintAnim(pos, pos2, type);
    }

    void HintAnim(Vector2 pos, Vector2 pos2, int type)
    {
        if (doHintAnim)
        {
            LineRenderer line = lineHint;
            Vector2 contentSize = questionBg.GetComponent<RectTransform>().sizeDelta;
            RectTransform rectTransform = questionBg.GetComponent<RectTransform>();
            // Both points are moved down by half of questionBg's height plus its bottom offset.
            // pos and pos2 are copies, so the stored fields stay unshifted and the shift does not
            // build up frame by frame.
            pos.y -= contentSize.y / 2 + rectTransform.offsetMin.y;
            pos2.y -= contentSize.y / 2 + rectTransform.offsetMin.y;
            if (type == 0)
            {
                // A hintValue of 0 hides the line. Otherwise the width is 0.35 to 0.40 and the
                // alpha 0.7 down to 0.3: at 0.5 the width is 0.375 and the alpha 0.5.
                if (hintValue !=0)
                {

                    float line_Width = 0.35f + 0.05f*hintValue;
                   
                    Color color = line.material.color;
                    line.SetWidth(line_Width, line_Width);
                    line.material.color = new Color(color.r, color.g, color.b, 0.3f + 0.4f * (1 - hintValue));
                    line.positionCount = 2;
                    line.SetPosition(0, pos);
                    line.SetPosition(1, pos2);
                }
                else
                {
                    line.positionCount = 0;
                }
            }
            else if (type == 1)
            {
                // Both ends sit at the first point, so only a dot shows. It grows from width 0.4
                // to 1.0 as its alpha falls from 0.7 to 0: at 0.5 the width is 0.7 and the alpha
                // 0.35.
                line.positionCount = 2;
                line.SetPosition(0, pos);
                line.SetPosition(1, pos);
                float line_Width = 0.4f + 0.6f * hintValue;
                
                Color color = line.material.color;
                line.SetWidth(line_Width, line_Width);
                line.material.color = new Color(color.r, color.g, color.b, 0.7f * (1 - hintValue));

            }
        }
    }


  
}
