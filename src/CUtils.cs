/*
 * Keeps the player's account, win and loss records, per-category bests and day markers in
 * CPlayerPrefs under fixed string keys, alongside scene-loading, resource and vector helpers. Most
 * getters return a default (0, an empty string, or 1 for the reward-region flag) when their key
 * was never written, so callers read those as unset. LoadScene and OnSceneLoaded share the loading
 * flag and loadFrame, which isSceneLoading reads. The install-day and daily-reward setters write
 * the same day string to BuildUtil as well as to CPlayerPrefs, so the two stores change together.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZKWCryptoPlayerPrefs;

/// <summary>
/// Scene loading, sprites, levels, and the player's data kept with CPlayerPrefs. Days are stored
/// as "yyyy-MM-dd" strings, moments as DateTime ticks.
/// </summary>
public static class CUtils
{
    /// <summary>
    /// Always formatted with the invariant culture, so the stored day text does not follow the
    /// device's calendar setting.
    /// </summary>
    private const string DAY_FORMAT = "yyyy-MM-dd";
    /// <summary>
    /// Mills subtracts raw tick counts and ignores DateTime.Kind, so results from DateTime.Now are
    /// counted from 1970-01-01 on the local clock.
    /// </summary>
    private static readonly DateTime EPOCH = new DateTime(1970, 1, 1);
    /// <summary>
    /// Set by LoadScene and cleared by OnSceneLoaded.
    /// </summary>
    private static bool loading;
    private static int loadFrame;

    // A load asked for in a frame ends with that frame, or with the next one when asked between
    // frames; the frame check also forgets a load that an engine reset cut short.
    public static bool isSceneLoading
    {
        // Example: LoadScene at frame 100 reads true during frames 100 and 101 while loading is
        // set, and false from frame 102 even if sceneLoaded never fired.
        get { return loading && Time.frameCount >= loadFrame && Time.frameCount <= loadFrame + 1; }
    }

    public static void LoadScene(int index, bool useScreenFader = false)
    {
        // Marked before the load starts, so isSceneLoading is already true for the rest of the
        // caller's frame.
        loading = true;
        loadFrame = Time.frameCount;
        // Removing before adding leaves a single subscription when LoadScene runs twice before a
        // scene arrives, so OnSceneLoaded runs once.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(index);
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        loading = false;
        // Unsubscribing here means scenes loaded later by other calls do not touch the flag.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public static Sprite GetSprite(string path)
    {
        // Gives null when no sprite exists at that path under a Resources folder.
        return Resources.Load<Sprite>(path);
    }

    // The same JSON as the level files: {"map":[...],"kes":[...],"values":[...]}.
    public static GameSearchLevel parseGameLevel(string json)
    {
        // JsonUtility cannot construct a ScriptableObject itself, so the instance is created first
        // and its fields are filled in place; fields missing from the JSON keep their defaults.
        GameSearchLevel level = ScriptableObject.CreateInstance<GameSearchLevel>();
        JsonUtility.FromJsonOverwrite(json, level);
        return level;
    }

    // The middle of begin and end, pushed sideways by offset times their distance.
    public static Vector3 GetMiddlePoint(Vector3 begin, Vector3 end, float offset)
    {
        Vector3 line = end - begin;
        // The offset vector is the line turned a quarter turn in the XY plane. Example: begin
        // (0,0,0), end (2,0,0), offset 0.5 gives line (2,0,0), turned (0,2,0) times 0.5 is
        // (0,1,0), so the result is (1,0,0) + (0,1,0) = (1,1,0); z is always the average of the
        // two ends.
        return (begin + end) / 2 + new Vector3(-line.y, line.x, 0) * offset;
    }

    public static void SetText(this GameObject gameObject, string text)
    {
        // Needs a UI Text component on the object; without one this line throws.
        gameObject.GetComponent<Text>().text = text;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 p = transform.localPosition;
        // localPosition returns a copy, so z is changed by assigning a whole new vector.
        transform.localPosition = new Vector3(p.x, p.y, z);
    }

    #region user
    public static void SaveUserNameAndId(string name, string id)
    {
        CPlayerPrefs.SetString("user_name", name);
        CPlayerPrefs.SetString("user_id", id);
    }

    public static string GetUserId()
    {
        return CPlayerPrefs.GetString("user_id", "");
    }

    public static string GetUserName()
    {
        return CPlayerPrefs.GetString("user_name", "");
    }

    public static bool IsLogin()
    {
        // Any stored value other than 1 reads as logged out.
        return CPlayerPrefs.GetInt("user_login", 0) == 1;
    }

    public static void SetLogin(bool login)
    {
        CPlayerPrefs.SetInt("user_login", login ? 1 : 0);
    }

    // The unlock string last taken from the server.
    public static string GetServerUnlock()
    {
        return CPlayerPrefs.GetString("server_unlock", "");
    }

    public static void SaveServerUnlock(string unlock)
    {
        CPlayerPrefs.SetString("server_unlock", unlock);
    }
    #endregion

    #region records
    public static int GetVictoryCount()
    {
        return CPlayerPrefs.GetInt("victory_count", 0);
    }

    public static void SetVictoryCount(int count)
    {
        CPlayerPrefs.SetInt("victory_count", count);
    }

    public static int GetFailCount()
    {
        return CPlayerPrefs.GetInt("fail_count", 0);
    }

    public static void SetFailCount(int count)
    {
        CPlayerPrefs.SetInt("fail_count", count);
    }

    public static int GetStreakCount()
    {
        return CPlayerPrefs.GetInt("streak_count", 0);
    }

    public static void SetStreakCount(int count)
    {
        CPlayerPrefs.SetInt("streak_count", count);
    }

    // A win adds a victory and lengthens the streak; a loss adds a fail and ends the streak.
    public static void CountingWinsAndLosses(bool isWin)
    {
        // Example: streak 3, victories 10; a win gives 4 and 11, while a loss sets the streak to 0
        // and adds one fail.
        if (isWin)
        {
            SetVictoryCount(GetVictoryCount() + 1);
            SetStreakCount(GetStreakCount() + 1);
        }
        else
        {
            SetFailCount(GetFailCount() + 1);
            SetStreakCount(0);
        }
    }

    // Best solo time in seconds; 0 when there is none yet.
    public static float GetBestRecord(string category, int difficulty)
    {
        // Example key: category "animals" and difficulty 2 read "best_record_animals_2", the same
        // key SetBestRecord writes.
        return CPlayerPrefs.GetFloat("best_record_" + category + "_" + difficulty, 0);
    }

    public static void SetBestRecord(string category, int difficulty, float time)
    {
        CPlayerPrefs.SetFloat("best_record_" + category + "_" + difficulty, time);
    }

    // Counts the cleared solo games.
    public static void SetCrossTime(string category, int difficulty)
    {
        string key = "cross_times_" + category + "_" + difficulty;
        // Read, add one, write back; the first call stores 1.
        CPlayerPrefs.SetInt(key, CPlayerPrefs.GetInt(key, 0) + 1);
    }

    public static int GetEndlessMaxWord(string category, int difficulty)
    {
        return CPlayerPrefs.GetInt("endless_max_word_" + category + "_" + difficulty, 0);
    }

    public static void SetEndlessMaxWord(string category, int difficulty, int count)
    {
        CPlayerPrefs.SetInt("endless_max_word_" + category + "_" + difficulty, count);
    }
    #endregion

    #region days
    public static string GetCurrentFormatTime()
    {
        // DateTime.Now is local time, so the stored day changes at local midnight.
        return DateTime.Now.ToString(DAY_FORMAT, CultureInfo.InvariantCulture);
    }

    public static string GetInstallTimeInDays()
    {
        return CPlayerPrefs.GetString("install_day", "");
    }

    public static void SetInstallTime()
    {
        // One day string goes to both stores, so they cannot disagree by a midnight crossing
        // between two reads of the clock.
        string today = GetCurrentFormatTime();
        CPlayerPrefs.SetString("install_day", today);
        BuildUtil.GetInstance().SetInstallTime(today);
    }

    public static bool IsGameInitialized()
    {
        return CPlayerPrefs.GetInt("game_initialized", 0) == 1;
    }

    public static void SetInitGame()
    {
        CPlayerPrefs.SetInt("game_initialized", 1);
    }

    public static string getLastDailyRewardTime()
    {
        return CPlayerPrefs.GetString("daily_reward_day", "");
    }

    public static void SetCurrentDailyRewardTime()
    {
        string today = GetCurrentFormatTime();
        CPlayerPrefs.SetString("daily_reward_day", today);
        BuildUtil.GetInstance().SetDailyRewardTime(today);
    }

    public static void SetDailyRewardEd()
    {
        BuildUtil.GetInstance().SetDailyRewardEd(true);
    }

    public static void SetActionTime(string action)
    {
        // Ticks are 100-nanosecond units counted from year 1, written as decimal text.
        CPlayerPrefs.SetString("action_time_" + action, DateTime.Now.Ticks.ToString());
    }

    // Unset is later than any now.
    public static DateTime GetFirstShowInterstitialAdTime()
    {
        long ticks;
        // Empty or non-numeric text fails TryParse; text written by SetFirstShowInterstitialAdTime
        // parses back to the same local moment.
        return long.TryParse(CPlayerPrefs.GetString("first_inter_ad_time", ""), out ticks) ? new DateTime(ticks) : DateTime.MaxValue;
    }

    public static void SetFirstShowInterstitialAdTime()
    {
        CPlayerPrefs.SetString("first_inter_ad_time", DateTime.Now.Ticks.ToString());
    }

    public static long GetCurrentTimeInMills()
    {
        return Mills(DateTime.Now);
    }

    // Today at NotificationController.NOTI_TIME o'clock.
    public static long GetNotiTimeInMills()
    {
        // DateTime.Today is local midnight, and NOTI_TIME hours are added to it.
        return Mills(DateTime.Today.AddHours(NotificationController.NOTI_TIME));
    }

    public static long GetTomorrowNotiTimeInMills()
    {
        return Mills(DateTime.Today.AddDays(1).AddHours(NotificationController.NOTI_TIME));
    }

    private static long Mills(DateTime time)
    {
        // Example: one second after the epoch is 10,000,000 ticks, which divided by 10,000 ticks
        // per millisecond gives 1000.
        return (time.Ticks - EPOCH.Ticks) / TimeSpan.TicksPerMillisecond;
    }
    #endregion

    public static bool IsFirstClickRewardAdRegion()
    {
        // Defaults to 1, so this is true until SetFirstClickRewardAdRegion(false) is called.
        return CPlayerPrefs.GetInt("first_click_reward_region", 1) == 1;
    }

    public static void SetFirstClickRewardAdRegion(bool first)
    {
        CPlayerPrefs.SetInt("first_click_reward_region", first ? 1 : 0);
    }

    public static void SetAndroidVersion(string version)
    {
        CPlayerPrefs.SetString("android_version", version);
    }

    public static void SetIOSVersion(string version)
    {
        CPlayerPrefs.SetString("ios_version", version);
    }

    public static void SetWindowsPhoneVersion(string version)
    {
        CPlayerPrefs.SetString("windows_phone_version", version);
    }

    public static void RateGame()
    {
        // Builds a market: link from this app's own identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static void LikeFacebookPage(string pageId)
    {
        Application.OpenURL("https://www.facebook.com/" + pageId);
    }
}
