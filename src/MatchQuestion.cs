/*
 * Builds the letter grid of a search level and turns snapped drag lines into cells, text and a
 * drawn line. Load must run before any other call, because it creates textChar from the level map.
 * OnDragText records the cells of the latest line in tempPositions, shows their letters in
 * answerText and asks MatchQuestionbg to draw the line. AnswerSuccess moves those cells into
 * answerPositions, and ResetAndKeepAnswers recolours the grid so only committed cells stay white.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchQuestion : MonoBehaviour
{
    [HideInInspector]
    public GameSearchLevel gameLevel;
    public Text prefabText;
    public Text answerText;
    public Text animalText;
    /// <summary>
    /// Letter cells indexed [column, row]. The array is square, with each side equal to the number
    /// of map rows.
    /// </summary>
    private Text[,] textChar;
    public Canvas cvs;
    private List<Vector2> tempPositions = new List<Vector2>();
    private List<Vector2> answerPositions = new List<Vector2>();

    public MatchQuestionbg bg;


    public void Load(GameSearchLevel gameLevel)
    {
        // Both sides use the row count, so every map string needs that many characters; a longer
        // row makes AddText index past the array and throw.
        textChar = new Text[gameLevel.map.Length, gameLevel.map.Length];
        this.gameLevel = gameLevel;
        string[] maps = gameLevel.map;
        AddText(maps);
    }

    private void AddText(string[] maps)
    {

        int index = 0;
        foreach (string s in maps)
        {
            foreach (char c in s)
            {
                index++;
                Text text = GameObject.Instantiate(prefabText);
                text.GetComponent<RectTransform>().SetParent(gameObject.GetComponent<RectTransform>(), false);
                text.name = "Char" + index;
                text.text = c.ToString();
                // index counts characters across all rows, so with 11 rows the 13th character
                // (index 13) goes to column 1, row 1.
                textChar[(index - 1) % maps.Length, (index - 1) / maps.Length] = text;
            }
        }

    }

    internal void OnDragText(int startX, int startY, int endX, int endY)
    {

        // The pending cell list is rebuilt on every drag event, so only the last snapped line is
        // kept for AnswerSuccess.
        tempPositions.Clear();
        string answer = string.Empty;
        // Each branch walks from the start cell to the end cell inclusive, so the answer text
        // reads in drag direction; a single-cell drag gives one letter.
        if (endX == startX)
        {
            if (startY == endY)
            {
                AddTempPosition(endX, endY);
                answer = textChar[endX, endY].text;
            }
            else if (startY > endY)
            {
                for (int i = startY; i >= endY; i--)
                {
                    AddTempPosition(startX, i);
                    answer += textChar[startX, i].text;
                }
            }

            else
            {
                for (int i = startY; i <= endY; i++)
                {
                    AddTempPosition(startX, i);
                    answer += textChar[startX, i].text;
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
                    answer += textChar[i, startY].text;
                }
            }
            else
            {
                for (int i = startX; i <= endX; i++)
                {
                    AddTempPosition(i, startY);
                    answer += textChar[i, startY].text;
                }
            }

        }
        else if (startX > endX)
        {
            if (startY > endY)
            {
                // The diagonal loops stop as soon as either axis passes its end, so they rely on
                // the caller having made both spans equal.
                for (int i = startX, j = startY; i >= endX && j >= endY; i--, j--)
                {
                    AddTempPosition(i, j);
                    answer += textChar[i, j].text;
                }
            }
            else
            {
                for (int i = startX, j = startY; i >= endX && j <= endY; i--, j++)
                {
                    AddTempPosition(i, j);
                    answer += textChar[i, j].text;
                }
            }
        }
        else if (startY > endY)
        {
            for (int i = startX, j = startY; i <= endX && j >= endY; i++, j--)
            {
                AddTempPosition(i, j);
                answer += textChar[i, j].text;
            }
        }
        else
        {
            for (int i = startX, j = startY; i <= endX && j <= endY; i++, j++)
            {
                AddTempPosition(i, j);
                answer += textChar[i, j].text;
            }
        }

        answerText.text = answer;

        Vector2 pos;
        // Both endpoint cells are converted from their transform positions to canvas-local points
        // before the line is drawn.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[startX, startY].transform.position, cvs.GetComponent<Camera>(), out pos);
        Vector2 pos2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[endX, endY].transform.position, cvs.GetComponent<Camera>(), out pos2);

        bg.DrawLine(pos, pos2);


    }


    /// <summary>
    /// Converts the start and end cells to canvas-local points the same way OnDragText does, and
    /// hands them with type to Hint.instance.
    /// </summary>
    public void DoHitAnim(int startX, int startY, int endX, int endY,int type)
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[startX, startY].transform.position, cvs.GetComponent<Camera>(), out pos);
        Vector2 pos2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[endX, endY].transform.position, cvs.GetComponent<Camera>(), out pos2);

        Hint.instance.DoHint(pos, pos2, type);
    }

    private void AddTempPosition(int i, int j)
    {
        tempPositions.Add(new Vector2(i, j));
    }

    internal void AnswerSuccess()
    {
        // Commits the most recent drag. Answer cells accumulate here and are not removed, so a
        // cell shared by two answers appears twice.
        answerPositions.AddRange(tempPositions);
        tempPositions.Clear();

    }

    internal void ResetAndKeepAnswers()
    {
        // Every cell is turned black first, then each committed answer cell is set white; pending
        // tempPositions are not shown.
        foreach (Text text in textChar)
        {
            text.color = Color.black;
        }

        foreach (Vector2 pos in answerPositions)
        {
            textChar[(int)pos.x, (int)pos.y].color = Color.white;
        }

    }





}
