/*
 * Schedules a daily reward reminder on Android whenever the app leaves the foreground or quits,
 * and cancels every pending notification when the app comes back. The ingame flag stops InGame
 * from cancelling twice in a row. OutGame picks a delay up to today's or tomorrow's notification
 * time, and moves a time that has already passed one day later.
 */
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;
using Bravivio;

public class NotificationController : MonoBehaviour
{
    public static int NOTI_TIME = 20;
    public static NotificationController instance;
    private const double NOTI_DELAY_1 = 24;
    private const double NOTI_DELAY_2 = 48;
    private const double NOTI_DELAY_3 = 96;
    private const double NOTI_DELAY_4 = 168;
    private const double NOTI_DELAY_5 = 240;
    private const double NOTI_DELAY_6 = 360;
    private const double NOTI_DELAY_7 = 720;

    private bool ingame = false;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        InGame();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OutGame(false);
        }
        else
        {
            InGame();
        }
    }

    void OnApplicationQuit()
    {
        OutGame(false);
    }


    void InGame()
    {
        // Start and a resume can both call InGame; the flag makes the second call do nothing until
        // OutGame clears it.
        if (ingame) return;
        ingame = true;
        NotificationManager.CancelAll();
    }

    public void OutGame(bool isPrepareForTomorrow)
    {
        ingame = false;

        // Both branches work the same way. For example, if the target time is one hour ahead, the
        // delay is 1 hour. If it passed one hour ago, the delay is 24 − 1 = 23 hours, because
        // NOTI_DELAY_1 adds a day.
        if (isPrepareForTomorrow) {
            if (CUtils.GetCurrentTimeInMills() < CUtils.GetTomorrowNotiTimeInMills())
            {

                PushFreeRuby((long)(CUtils.GetTomorrowNotiTimeInMills() - CUtils.GetCurrentTimeInMills()));
            }
            else {
                PushFreeRuby((long)(CUtils.GetTomorrowNotiTimeInMills() + TimeSpan.FromHours(NOTI_DELAY_1).TotalMilliseconds - CUtils.GetCurrentTimeInMills()));
            }
        }
        else  {
            if (CUtils.GetCurrentTimeInMills() < CUtils.GetNotiTimeInMills())
            {
                PushFreeRuby((long)(CUtils.GetNotiTimeInMills() - CUtils.GetCurrentTimeInMills()));
            }
            else {
                PushFreeRuby((long)(CUtils.GetNotiTimeInMills() + TimeSpan.FromHours(NOTI_DELAY_1).TotalMilliseconds - CUtils.GetCurrentTimeInMills()));
            }
        }
        // The leave time is recorded as "out_game" after the reminder is scheduled.
        CUtils.SetActionTime("out_game");
    }
   

    private int PushFreeRuby(long delay)
    {
        int gems = UnityEngine.Random.Range(40,70);

        string content = "Today's free gold coins are about to expire. Tap to get them now!";
        NotificationManager.SendWithAppIcon(delay, "Daily Reward", content, new Color(0f, 0.6f, 1f),
                NotificationIcon.Message);

        return gems;
    }
}
