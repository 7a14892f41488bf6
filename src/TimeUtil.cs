/*
 * Turns seconds into minutes:seconds text, cutting the fraction and clamping negatives. For
 * example, 59.9 gives "00:59" and -3 gives "00:00".
 */
using UnityEngine;

public static class TimeUtil
{
    // 125 seconds gives "02:05".
    public static string FormatTimeToMMSS(float seconds)
    {
        int s = Mathf.Max(0, (int)seconds);
        return (s / 60).ToString("00") + ":" + (s % 60).ToString("00");
    }

    // 125 seconds gives "2:05".
    public static string FormatTimeToMSS(float seconds)
    {
        int s = Mathf.Max(0, (int)seconds);
        return s / 60 + ":" + (s % 60).ToString("00");
    }
}
