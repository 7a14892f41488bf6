using UnityEngine;

public static partial class Scenes
{
    static void MainScene()
    {
    }
    static void Endless()
    {
    }
}
