/*
 * Builds and animates the letter grid and tracks which cells a drag selects and which belong to
 * found words. Load fills textChar, indexed [column, row], from the level's map rows, then fades
 * the grid in one row at a time; clear fades it out the same way and then asks EndlessController
 * for the next question. While dragging, OnDragText lists the selected cells in tempPositions and
 * has EndlessQuestionBg draw a line between the end cells; AnswerSuccess moves that list into
 * answerPositions, which ResetAndKeepAnswers uses to repaint found letters white over black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndlessQuestion : MonoBehaviour
{
    public static EndlessQuestion instance;

    [HideInInspector] public GameSearchLevel gameLevel;

    public Text prefabText;
    public Text answerText;
    public Text animalText;
    public Canvas cvs;

    List<Vector2> tempPositions = new List<Vector2>();
    List<Vector2> answerPositions = new List<Vector2>();

    public Transform Question;

    private Text[,] textChar;

    public bool disAni, showAni;

    [HideInInspector]
    private void Awake()
    {
        instance = this;
    }

    public void Load(GameSearchLevel gameLevel)
    {
        // The grid is square: the map's row count sets both dimensions, so every row string must
        // be at least that long.
        textChar = new Text[gameLevel.map.Length, gameLevel.map.Length];
        this.gameLevel = gameLevel;
        answerPositions.Clear();
        string[] maps = gameLevel.map;
        AddText(maps);
    }

    private void AddText(string[] maps)
    {
        int num = 0;
        for (int i = 0; i < maps.Length; i++)
        {
            for (int j = 0; j < maps.Length; j++)
            {
                num++;
                Text text;
                // Exactly 121 children means an 11 by 11 grid already exists, so its labels are
                // reused by row-major index i * 11 + j; otherwise new labels start fully
                // transparent so the fade-in can reveal them.
                if (Question.childCount == 121)
                {
                    text = Question.GetChild(i * 11 + j).GetComponent<Text>();
                }
                else
                {
                    text = Instantiate(prefabText);
                    text.GetComponent<RectTransform>().SetParent(gameObject.GetComponent<RectTransform>(), false);
                    text.color = new Color(1, 1, 1, 0);
                }
                string item = maps[i];
                text.name = "Char" + num;
                text.text = item[j].ToString();
                // num - 1 equals i * n + j, so the first index is the column j and the second the
                // row i; with n = 11, i = 2 and j = 5 the value is 27, stored at [5, 2].
                textChar[(num - 1) % maps.Length, (num - 1) / maps.Length] = text;
            }
        }
        showAni = true;
        FadeInRows(0);
    }

    //顺序动画
    public IEnumerator updateText(int num)
    {

        // Raises the alpha of the row's 11 labels to 0.25, 0.5, 0.75 and 1, waiting 0.05 s between
        // steps; finishing row 10 ends showAni.
        for (int z = 1; z <= 4; z++)
        {
            for (int i = 0; i < 11; i++)
            {
                if(Question.GetChild(num * 11 + i) != null)
                    Question.GetChild(num * 11 + i).gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 0.25f*z);
            }
            yield return new WaitForSeconds(0.05f);
        }
        
        if(num == 10)
            showAni = false;
    }

    public void FadeInRows(int y)
    {
        // Each callback starts the fade of row y and then schedules row y + 1, so rows 0 to 10
        // begin 0.05 s apart and their fades overlap.
        Timer.Schedule(instance, 0.05f, () => {
            instance.StartCoroutine(updateText(y));
            y++;
            if(y < 11)
            {
                instance.FadeInRows(y);
            }
        });
    }

    internal void OnDragText(int startX, int startY, int endX, int endY)
    {
        tempPositions.Clear();
        // Cells are added from start toward end, so the list keeps the drag direction; the
        // diagonal loops stop as soon as either coordinate passes its end.
        if (endX == startX)
        {
            if (startY == endY)
            {
                AddTempPosition(endX, endY);
            }
            else if (startY > endY)
            {
                for (int i = startY; i >= endY; i--)
                {
                    AddTempPosition(startX, i);
                }
            }
            else
            {
                for (int i = startY; i <= endY; i++)
                {
                    AddTempPosition(startX, i);
                }
            }
        }
        else if (endY == startY)
        {
            if (startX > endX)
            {
                for (int i = startX; i >= endX; i--)
                {
                    AddTempPosition(i, startY);
                }
            }
            else
            {
                for (int i = startX; i <= endX; i++)
                {
                    AddTempPosition(i, startY);
                }
            }
        }
        else if (startX > endX)
        {
            if (startY > endY)
            {
                for (int i = startX, j = startY; i >= endX && j >= endY; i--, j--)
                {
                    AddTempPosition(i, j);
                }
            }
            else
            {
                for (int i = startX, j = startY; i >= endX && j <= endY; i--, j++)
                {
                    AddTempPosition(i, j);
                }
            }
        }
        else if (startY > endY)
        {
            for (int i = startX, j = startY; i <= endX && j >= endY; i++, j--)
            {
                AddTempPosition(i, j);
            }
        }
        else
        {
            for (int i = startX, j = startY; i <= endX && j <= endY; i++, j++)
            {
                AddTempPosition(i, j);
            }
        }

        Vector2 pos;
        // Cell world positions are converted into the canvas rectangle's local space, which is
        // what DrawLine receives.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[startX, startY].transform.position, cvs.GetComponent<Camera>(), out pos);

        Vector2 pos2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[endX, endY].transform.position, cvs.GetComponent<Camera>(), out pos2);

        EndlessQuestionBg.instance.DrawLine(pos, pos2);
    }

    //找出按点动画
    public void DoHitAnim(int startX,int startY,int endX,int endY, int type)
    {
        Vector2 pos;
        // Uses the same conversion as OnDragText, so the hint shares the drag line's coordinate
        // space; type is passed through unchanged.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[startX,startY].transform.position, cvs.GetComponent<Camera>(), out pos);

        Vector2 pos2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[endX, endY].transform.position, cvs.GetComponent<Camera>(), out pos2);

        Hint.instance.DoHint(pos, pos2,type);
    }

    private void AddTempPosition(int i, int j)
    {
        tempPositions.Add(new Vector2(i,j));

    }

    internal void AnswerSuccess()
    {
        // Called for every matching drag, even one for a word already answered, so positions can
        // repeat; painting a cell white twice does no harm.
        answerPositions.AddRange(tempPositions);
        tempPositions.Clear();
    }

    internal void ResetAndKeepAnswers()
    {
        // Every letter goes black first, then every cell of every found word is set white, so
        // found words stay marked after a reset.
        foreach (var text in textChar)
        {
            text.color = Color.black;
        }
        foreach (var item in answerPositions)
        {
            textChar[(int)item.x, (int)item.y].color = Color.white;
        }
    }

    /// <summary>
    /// Mirrors FadeInRows for the fade-out, one row every 0.05 s. The next grid is loaded from the
    /// last callback, which runs before the last rows have finished fading.
    /// </summary>
    public void clear(int j)
    {
        Timer.Schedule(instance, 0.05f, () => {
            instance.StartCoroutine(doAni(j));
            j++;
            if (j < 11)
            {
                instance.clear(j);
            }
            else
                EndlessController.instance.loadQuestion();
        });
    }
    public IEnumerator doAni(int num)
    {
        // Steps alpha down through 0.75, 0.5, 0.25 and 0, mirroring updateText; finishing row 10
        // clears disAni, which EndlessQuestionBg sets just before starting the fade-out.
        for (int z = 3; z >= 0; z--)
        {
            for (int i = 0; i < 11; i++)
            {
                if (Question.GetChild(num * 11 + i) != null)
                    Question.GetChild(num * 11 + i).gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 0.25f * z);
            }
            yield return new WaitForSeconds(0.05f);
        }
        if (num == 10)
        disAni = false;
    }
}
