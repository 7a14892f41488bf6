/*
 * Sends gameplay, ad and quick-match events to Firebase Analytics. StatisticAnalysisConfig holds
 * the event names as constants. Each StatisticAnalysis method builds one event from its arguments.
 * The game start, clear and quit events also take the current category and difficulty from
 * GameState. Events without a dedicated method go through the two generic LogEvent overloads with
 * a config name.
 */
using Firebase.Analytics;

public static class StatisticAnalysisConfig
{
    public const string CHOOSE_CATEGORY = "choose_category";
    public const string UNLOCK_CATEGORY = "unlock_category";
    public const string CLICK_FREE_COINS = "click_free_coins";
    public const string USE_HINT_1 = "use_hint_1";
    public const string USE_HINT_2 = "use_hint_2";
    public const string REWARD_AD_SHOW = "reward_ad_show";
    public const string GAME_START = "game_start";
    public const string GAME_CLEAR = "game_clear";
    public const string GAME_QUIT = "game_quit";
    public const string WIN_SHOW = "win_show";
    public const string WATCH_AD_DIALOG_SHOW = "watch_ad_dialog_show";
    public const string WATCH_AD_DIALOG_CLICK = "watch_ad_dialog_click";
    public const string QUICK_MATCH_START = "quick_match_start";
    public const string QUICK_MATCH_RESULT = "quick_match_result";
    public const string MATCH_END = "match_end";
    public const string MATCH_END_AI = "match_end_ai";
    public const string MATCH_END_NEXT = "match_end_next";
    public const string MATCH_END_OF_HALFWAY = "match_end_of_halfway";
    public const string MATCH_END_OF_AI_HALFWAY = "match_end_of_ai_halfway";
}

/// <summary>
/// Each call logs one analytics event with its parameters.
/// </summary>
public static class StatisticAnalysis
{
    public static void LogEvent(string name)
    {
        FirebaseAnalytics.LogEvent(name);
    }

    /// <summary>
    /// Carries one string parameter only. The named methods below pass Parameter objects when they
    /// need several values or numbers.
    /// </summary>
    public static void LogEvent(string name, string parameter, string value)
    {
        FirebaseAnalytics.LogEvent(name, parameter, value);
    }

    // from: "First" or "Play Again".
    public static void GameStart(string from)
    {
        // Category and difficulty are read from GameState at call time. Calling this before they
        // are set for the new game logs the previous game's values.
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.GAME_START, new Parameter("from", from),
            new Parameter("category", GameState.category), new Parameter("difficulty", GameState.difficulty));
    }

    /// <summary>
    /// Parameters carry only strings and numbers, so rewardAd goes as 1 or 0. playTime is sent as
    /// given, in the caller's unit.
    /// </summary>
    public static void GameClear(int hint1, int hint2, long playTime, int hintReward, int rewardMultiple, bool rewardAd)
    {
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.GAME_CLEAR, new Parameter("category", GameState.category),
            new Parameter("difficulty", GameState.difficulty), new Parameter("hint_1", hint1), new Parameter("hint_2", hint2),
            new Parameter("time", playTime), new Parameter("hint_reward", hintReward),
            new Parameter("reward_multiple", rewardMultiple), new Parameter("reward_ad", rewardAd ? 1 : 0));
    }

    /// <summary>
    /// Has the same shape as GameClear, with answers in place of the reward multiple, and no
    /// reward_ad.
    /// </summary>
    public static void GameQuit(int hint1, int hint2, long playTime, int answers, int hintReward)
    {
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.GAME_QUIT, new Parameter("category", GameState.category),
            new Parameter("difficulty", GameState.difficulty), new Parameter("hint_1", hint1), new Parameter("hint_2", hint2),
            new Parameter("time", playTime), new Parameter("answers", answers), new Parameter("hint_reward", hintReward));
    }

    public static void OnWinShow(string type)
    {
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.WIN_SHOW, "type", type);
    }

    public static void WatchAdDialogShow(string from)
    {
        // WatchAdDialogShow and WatchAdDialogClick log the same from value. This lets the two
        // events be paired per source.
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.WATCH_AD_DIALOG_SHOW, "from", from);
    }

    public static void WatchAdDialogClick(string from)
    {
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.WATCH_AD_DIALOG_CLICK, "from", from);
    }

    // user: "FB" or "Guest"; from: the screen it started on.
    public static void QuickMatchStart(string user, string from)
    {
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.QUICK_MATCH_START, new Parameter("user", user), new Parameter("from", from));
    }

    /// <summary>
    /// Failures and successes share the quick_match_result event. A failure carries only
    /// result=reason. A success also carries rival and time, and that is how the two can be told
    /// apart.
    /// </summary>
    public static void QuickMatchFailResult(string reason)
    {
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.QUICK_MATCH_RESULT, "result", reason);
    }

    public static void QuickMatchSuccessResult(string rivalType, string result, string time)
    {
        // time arrives as a string, so it is logged as text. It is not a number like GameClear's
        // playTime.
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.QUICK_MATCH_RESULT, new Parameter("rival", rivalType),
            new Parameter("result", result), new Parameter("time", time));
    }

    public static void MatchEndAI(int level, bool isWin, string time)
    {
        // isWin is sent as the text "Win" or "Lose", and level as a number.
        FirebaseAnalytics.LogEvent(StatisticAnalysisConfig.MATCH_END_AI, new Parameter("level", level),
            new Parameter("result", isWin ? "Win" : "Lose"), new Parameter("time", time));
    }
}
