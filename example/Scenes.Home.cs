using UnityEngine;

public static partial class Scenes
{
    static void Home()
    {
    }
    static void Category()
    {
    }
}
