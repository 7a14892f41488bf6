using UnityEngine;

public static partial class Scenes
{
    static void Match()
    {
    }
    static void MatchResult()
    {
    }
    static void FightHome()
    {
    }
    static void Waiting()
    {
    }
}
