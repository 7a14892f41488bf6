/*
 * Keeps two settings in CPlayerPrefs: a list of level numbers for each category and difficulty,
 * stored as one comma-joined string, and a free-reward flag stored as 0 or 1. The flag is read
 * from storage once and then served from the static cache.
 */
using System.Collections.Generic;
using System.Linq;
using ZKWCryptoPlayerPrefs;

/// <summary>
/// Small game settings kept with CPlayerPrefs.
/// </summary>
public static class Prefs
{
    private static bool? showFreeReward;

    public static List<int> GetLastTenLevels(string category, int difficulty)
    {
        string levels = CPlayerPrefs.GetString("last_levels_" + category + "_" + difficulty, "");
        // A missing key reads as "", which gives an empty list. "3,7,12" gives [3, 7, 12].
        return levels.Length == 0 ? new List<int>() : levels.Split(',').Select(int.Parse).ToList();
    }

    public static void SetLastTenLevels(string category, int difficulty, List<int> levels)
    {
        // An empty list is saved as "", which GetLastTenLevels reads back as an empty list.
        CPlayerPrefs.SetString("last_levels_" + category + "_" + difficulty, string.Join(",", levels));
    }

    // Set every frame by RewardAdRegion, so it is cached and written only when it changes.
    public static bool isShowFreeReward
    {
        get
        {
            if (showFreeReward == null)
            {
                showFreeReward = CPlayerPrefs.GetInt("show_free_reward", 0) == 1;
            }
            return showFreeReward.Value;
        }
        set
        {
            // Reading through the getter loads the cache first, so the comparison is against the
            // saved value. An unchanged value then costs no write.
            if (isShowFreeReward != value)
            {
                showFreeReward = value;
                CPlayerPrefs.SetInt("show_free_reward", value ? 1 : 0);
            }
        }
    }
}
