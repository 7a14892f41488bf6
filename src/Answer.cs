/*
 * Keeps the on-screen answer slots for a search level. Load creates at most SHOW_NUMBER Text slots
 * from the keys of gameLevel.Answers and stores each key's mapped value in answers at the same
 * index. Any further keys are queued in overAnswers. AnswerTheQuestion refills a solved slot from
 * the front of that queue, and only once the queue is empty does it mark slots in has and dim
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Answer : MonoBehaviour {
    public Text prefabText;
    public int SHOW_NUMBER;
    
    /// <summary>
    /// 当前显示的答案
    /// </summary>
    [HideInInspector]
    public string[] answers;
    /// <summary>
    /// 余下未显示的答案
    /// </summary>
    [HideInInspector]
    public List<string> overAnswers;
    public static Answer instance = null;
    /// <summary>
    /// Parallel to answers and has: index i of each array describes the same slot.
    /// </summary>
    private Text[] textChar;

    [HideInInspector]
    public bool[] has;
    void Awake() 
    {
        instance = this;
    }

    internal void Load(GameSearchLevel gameLevel)
    {
        this.gameLevel = gameLevel;
        int i = 0;
        // Example: with SHOW_NUMBER 6 and 9 keys, the else branch fills slots 0 to 5 and queues
        // the other 3 keys in dictionary enumeration order.
        if (gameLevel.Answers.Count <= SHOW_NUMBER)
        {
            textChar = new Text[gameLevel.Answers.Count];
            answers = new string[gameLevel.Answers.Count];
            has = new bool[gameLevel.Answers.Count];
            foreach (string s in gameLevel.Answers.Keys)
            {
                // i is incremented first, so slot indices are i - 1, starting at 0.
                i++;
                Text text = Instantiate(prefabText);

                text.rectTransform.SetParent(gameObject.transform, false);
                text.text = s;
                textChar[i - 1] = text;
                has[i-1] = false;
               
                answers[i-1] = gameLevel.Answers[s];

            }
        }
        else
        {
            textChar = new Text[SHOW_NUMBER];
            has = new bool[SHOW_NUMBER];
            answers = new string[SHOW_NUMBER];
            overAnswers = new List<string>();
            foreach (string s in gameLevel.Answers.Keys)
            {
                i++;
                if (i <= SHOW_NUMBER)
                {
                    Text text = Instantiate(prefabText);
                    text.rectTransform.SetParent(gameObject.transform, false);
                    text.text = s;
                    textChar[i - 1] = text;
                    has[i-1] = false;
                    answers[i-1] = gameLevel.Answers[s];
                }
                else
                {
                    overAnswers.Add(s);
                }
            }
        }
    }

    /// <summary>
    /// index is a slot position from 0. A refill reuses the slot's Text and leaves has[index]
    /// false.
    /// </summary>
    internal void AnswerTheQuestion(int index)
    {
        
        if (overAnswers.Count > 0)
        {
            string s = overAnswers[0];
            overAnswers.RemoveAt(0);
            textChar[index].text = s;
            answers[index] =gameLevel.Answers[s];

        }
        else
        {
            has[index] = true;
            // Dimmed to 30% alpha rather than removed, so the Text stays in its place.
            textChar[index].color = new Color(1f,1f,1f,0.3f);
        }
    }

    private static bool resetAnswer;
    private GameSearchLevel gameLevel;

    /// <summary>
    /// A slot counts as answered only after the queue is empty, because until then a solved slot is
    /// refilled with a new answer.
    /// </summary>
    internal bool IsAnswered(int index)
    {
        if (overAnswers.Count >0)
        {
            return false;
        }
        return has[index];
    }
}
