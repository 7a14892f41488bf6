/*
 * Shows a level's words in an answer panel, with at most SHOW_NUMBER visible at once. Load creates
 * one label per visible word and fills three parallel arrays by slot: the label, the word's
 * position string taken from the gameLevel.Answers value, and a found flag; words beyond the limit
 * wait in overAnswers. AnswerTheQuestion and IsAnswered work on those slot indices, which the drag
 * handler gets by walking answers in order, and clear destroys the labels under Answer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndlessAnswer : MonoBehaviour
{
    public static EndlessAnswer instance = null;
    public Text prefabText;
    public int SHOW_NUMBER;
    public Transform Answer;


    [HideInInspector] public string[] answers;
    [HideInInspector] public List<string> overAnswers;
    Text[] textChar;

    [HideInInspector] public bool[] has;

    static bool resetAnswer;

    private GameSearchLevel gameLevel;

    private void Awake()
    {
        instance = this;
    }

    internal void Load(GameSearchLevel gameLevel)
    {
        this.gameLevel = gameLevel;
        int num = 0;
        // When every word fits, each gets a slot; otherwise the first SHOW_NUMBER keys in the
        // dictionary's enumeration order take the slots and the rest queue up, so 12 words with
        // SHOW_NUMBER 8 give 8 labels and 4 queued words.
        if (gameLevel.Answers.Count <= SHOW_NUMBER)
        {
            textChar = new Text[gameLevel.Answers.Count];
            answers = new string[gameLevel.Answers.Count];
            has = new bool[gameLevel.Answers.Count];

            foreach (var item in gameLevel.Answers.Keys)
            {
                num++;

                Text text = Instantiate(prefabText);
                text.rectTransform.SetParent(gameObject.transform, false);
                text.text = item;
                textChar[num - 1] = text;
                has[num - 1] = false;
                answers[num - 1] = gameLevel.Answers[item];
            }
        }
        else
        {
            textChar = new Text[SHOW_NUMBER];
            has = new bool[SHOW_NUMBER];
            answers = new string[SHOW_NUMBER];
            overAnswers = new List<string>();
            foreach (var item in gameLevel.Answers.Keys)
            {
                num++;

                if (num <= SHOW_NUMBER)
                {
                    Text text = Instantiate(prefabText);
                    text.rectTransform.SetParent(gameObject.transform, false);
                    text.text = item;
                    textChar[num - 1] = text;
                    has[num - 1] = false;
                    answers[num - 1] = gameLevel.Answers[item];
                }
                else
                {
                    overAnswers.Add(item);
                }
            }
        }
    }

    internal void AnswerTheQuestion(int index)
    {
        // A solved slot is refilled from the front of the queue and stays open, with has still
        // false, until the queue is empty; only then is it flagged and dimmed to 30% alpha.
        if (overAnswers.Count > 0)
        {
            string item = overAnswers[0];
            overAnswers.RemoveAt(0);
            textChar[index].text = item;
            answers[index] = gameLevel.Answers[item];
        }
        else
        {
            has[index] = true;
            textChar[index].color = new Color(1, 1, 1, 0.3f);
        }
    }

    internal bool IsAnswered(int index)
    {
        if (overAnswers.Count > 0)
            return false;

        return has[index];
    }

    public void clear()
    {
        int size = Answer.childCount;
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while the loop runs.
        for (int i = 0; i < size; i++)
        {
            if (Answer.GetChild(i) != null)
            {
                Destroy(Answer.GetChild(i).gameObject);
            }
        }
    }

}
