using UnityEngine;

public static partial class Scenes
{
    // The services that live across scenes, made once and kept with DontDestroyOnLoad.
    public static void Services()
    {
    }

    // The scene's canvas with its DialogController (and overlay) holding the shared dialog prefabs:
    // Settings, Shop, RewardAd, RewardAdExplain, Loading. A scene adds its own to baseDialogs.
    public static DialogController Canvas(out Transform canvas)
    {
        canvas = Kit.Obj("Canvas").transform;
        return Kit.Add<DialogController>("Dialogs", canvas);
    }

    // The coin header: the balance, where flying coins land, and the free-coins button.
    public static void Header(Transform parent)
    {
    }
}
