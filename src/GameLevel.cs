/*
 * Asset holding one level's data as three strings: a word, its answers and its valid words.
 */
using System;
using UnityEngine;

[Serializable]
public class GameLevel : ScriptableObject {
    public string word;
    public string answers;
    public string validWords;
}
