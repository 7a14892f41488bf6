/*
 * Builds and drives the letter grid of a word-search level. Load sizes a square array from the
 * level's rows. AddText then fills it with one Text per letter, reusing the 121 children of
 * Question1 when exactly that many exist, and starts a row-by-row fade-in. During a drag,
 * OnDragText turns a start and end cell into the list of crossed cells and asks Questionbg to draw
 * a line between their canvas positions. AnswerSuccess moves that list into the kept answers,
 * which ResetAndKeepAnswers repaints; textChar is indexed [column, row] throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Question : MonoBehaviour
{

	public static Question instance;

    [HideInInspector]
    public  GameSearchLevel gameLevel;
    public Text prefabText;
    public Text answerText;
    public Text animalText;
    public Transform Question1;
    public Canvas cvs;
    /// <summary>
    /// Sized n by n, where n is the number of map rows, so every row string needs at least n
    /// characters or AddText's map[j] throws.
    /// </summary>
    Text[,] textChar;

    /// <summary>
    /// Cells of the current drag as (column, row), rebuilt by every OnDragText call.
    /// </summary>
    List<Vector2> tempPositions = new List<Vector2>();
    /// <summary>
    /// Stored as (column, row) like tempPositions, and read back by ResetAndKeepAnswers.
    /// </summary>
    List<Vector2> answerPositions = new List<Vector2>();
        

    void Awake()
    {
        instance = this;
    }

	public void Load(GameSearchLevel gameLevel)
    {
        // Both dimensions use the row count, so the level is taken as square; an 11-row map gives
        // an 11 by 11 array.
        textChar = new Text[gameLevel.map.Length, gameLevel.map.Length];
        this.gameLevel = gameLevel;
        answerPositions.Clear();

        string[] chars = gameLevel.map;

        AddText(chars);
    }

    private void AddText(string[] maps)
    {
        int code = 0;
        for (int i = 0; i < maps.Length; i++)
        {
            for (int j = 0; j < maps.Length; j++)
            {

                code++;
                Text obj;
                // Reuse needs exactly 121 children in row-major order, so row 2, column 4 is child
                // 2*11+4 = 26.
                if (Question1.childCount == 11*11)
                {
                    obj = Question1.GetChild((i*11) + j).GetComponent<Text>();
                }
                else
                {
                    obj = GameObject.Instantiate(prefabText);
                    obj.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), false);
                    // A newly made Text starts white with zero alpha.
                    obj.color = new Color(1,1,1,0);
                }
                string map = maps[i];
                var c = map[j];
                obj.name = "Char" + code;
                obj.text = c.ToString();
                // code - 1 equals i*n + j, so the modulo gives column j and the division gives row
                // i; with n = 11, code 26 lands at [3, 2].
                textChar[(code - 1) % maps.Length, (code - 1) / maps.Length] = obj;

            }
        }
      
        FadeInRows(0);

    }
    /// <summary>
    /// Coroutine that raises the alpha of the 11 children in row num through 0.25, 0.5, 0.75 and 1,
    /// waiting 0.05 s between steps, so one row takes about 0.2 s.
    /// </summary>
    public  IEnumerator updateText(int num){

       
		for (int i = 1; i <= 4; i++)
        {
            for (int j = 0; j < 11; j++) {
                if (Question1.GetChild(num * 11  +j) != null) {
					Question1.GetChild(num * 11 + j).gameObject.GetComponent<Text>().color = new Color(1, 1, 1, 0.25f * i);

                }
            }
            yield return new WaitForSeconds(0.05f);

        }

    }
    /// <summary>
    /// Each scheduled callback starts the fade of row y and then schedules the next row, stopping
    /// after row 10; the coroutine runs on instance, so Awake must have set it first.
    /// </summary>
    public void FadeInRows(int y) {
        Timer.Schedule(instance, 0.05f, () => {
            instance.StartCoroutine(updateText(y));
            y++;
            if (y < 11)
            {
                instance.FadeInRows(y);
            }
        });
    }
    /// <summary>
    /// Collects every cell from start to end inclusive into tempPositions, in drag order, then
    /// moves the live line to the two end cells. The caller must pass a straight or 45 degree path;
    /// any other path stops at whichever axis reaches its end first.
    /// </summary>
    internal void OnDragText(int startX, int startY, int endX, int endY)
    {
        // Cleared first so a shorter or reversed drag replaces the previous path instead of
        // extending it.
        tempPositions.Clear();
        if (endX == startX)
        {
            //x 不变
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
            //y不变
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
                // Both counters step together, one cell per step, so (5,5) to (2,2) gives (5,5),
                // (4,4), (3,3), (2,2).
                for (int i = startX, j = startY; i >= endX && j >= endY; i--, j--)
                {
                    AddTempPosition(i, j);
                }
            }
            else { 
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
        Vector2 startPoint;
        // The cell's world position is mapped into the canvas rect with the canvas's Camera
        // component, giving the canvas-local points passed to DrawLine.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[startX, startY].transform.position, cvs.GetComponent<Camera>(), out startPoint);
        Vector2 endPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[endX, endY].transform.position, cvs.GetComponent<Camera>(), out endPoint);
        Questionbg.instance.DrawLine(startPoint, endPoint);
    }

    /// <summary>
    /// Converts the two end cells to canvas-local points the same way as OnDragText and hands them,
    /// with type, to Hint.DoHint.
    /// </summary>
    public void DoHitAnim(int startX, int startY, int endX, int endY, int type) {
        Vector2 startPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[startX, startY].transform.position, cvs.GetComponent<Camera>(), out startPoint);
        Vector2 endPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cvs.transform as RectTransform, textChar[endX, endY].transform.position, cvs.GetComponent<Camera>(), out endPoint);
        Hint.instance.DoHint(startPoint, endPoint, type);
    }

	private void AddTempPosition(int i, int j)
	{
        tempPositions.Add(new Vector2(i, j));
	}

    /// <summary>
    /// Found cells are added to answerPositions and kept until the next Load, so a finished word
    /// stays highlighted after resets.
    /// </summary>
    internal void AnswerSuccess()
    {
        //保存当前
        answerPositions.AddRange(tempPositions);

        // Cleared so a second call before the next drag cannot add the same cells again.
        tempPositions.Clear();

    }
    internal void ResetAndKeepAnswers()
    {
        //重置所有未选中
        foreach (var text in textChar)
        {
            // All letters go black first; the loop below must run after this one so that found
            // cells end up white.
            text.color = Color.black;
        }
        //重置选中
        foreach (var item in answerPositions)
        {
            textChar[(int)item.x,(int)item.y].color = Color.white;
        }
    }



}
