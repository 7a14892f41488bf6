/*
 * Names each dialog kind; members number from zero, so inserting one shifts every later value.
 */
using CommonSdk;
using UnityEngine;

public enum DialogType
{
    Settings,
    Shop,
    Win,
    DailyReward,
    RemoveAd,
    RewardAd,
    Difficulty,
    UnlockCatagory,
    Pause,
    TimeUp,
    GameMode,
    RewardAdExplain,
    EndlessWin,


    FBLogin,
    SaveConflict,
    PauseMatchGame,
    Loading
}
