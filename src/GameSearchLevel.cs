/*
 * Level asset holding a string map plus answer pairs. Unity cannot serialize a Dictionary, so the
 * pairs are kept as two parallel lists. Answers builds the dictionary from those lists on first
 * read, and its setter writes them back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameSearchLevel : ScriptableObject {

    public string[] map;

    [SerializeField]
    List<string> kes;
    [SerializeField]
    List<string> values;

    Dictionary<string, string> answers;

    public Dictionary<string, string> Answers
    {
        get
        {
            if (answers == null)
            {
                answers = new Dictionary<string, string>();
                if (kes != null)
                    for (int i = 0; i < kes.Count; i++)
                    {
                        // values must be at least as long as kes, and a repeated key makes Add
                        // throw.
                        answers.Add(kes[i], values[i]);
                    }
            }

            return answers;
        }

        set
        {
            answers = value;
            // Reads Answers after assigning the field, so the lists come from the new dictionary.
            kes = new List<string>(Answers.Keys);
            values = new List<string>(Answers.Values);
        }
    }
}
