// Stand-in for the Simple Android Notifications plugin: records (NotificationManager.Pending) and prints what it is asked to schedule or cancel.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Message }

    public static class NotificationManager
    {
        public static readonly List<(DateTime due, string title, string message)> Pending = new List<(DateTime, string, string)>();

        public static int SendWithAppIcon(long delayMillis, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            DateTime due = DateTime.Now.AddMilliseconds(delayMillis);
            Pending.Add((due, title, message));
            Console.WriteLine("[notification] \"" + title + "\" at " + due.ToString("yyyy-MM-dd HH:mm") + ": " + message);
            return Pending.Count;
        }

        public static void CancelAll()
        {
            Pending.Clear();
            Console.WriteLine("[notification] all cancelled");
        }
    }
}
