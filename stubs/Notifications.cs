// Stand-in for the phone's local notifications device (namespace Notifications) that
// NotificationManager uses. A plain stand-in written for this project: Schedule keeps and prints a
// notification and returns its id, Cancel drops one, Pending lists what is scheduled (in scheduling
// order). Clear() empties it and restarts the ids for tests.
using System;
using System.Collections.Generic;

namespace Notifications
{
    public sealed record ScheduledNotification(int Id, string Title, string Text, DateTime Time);

    public static class LocalNotifications
    {
        static readonly List<ScheduledNotification> s_pending = new List<ScheduledNotification>();
        static int s_nextId = 1;

        public static IReadOnlyList<ScheduledNotification> Pending { get; } = s_pending.AsReadOnly();

        public static int Schedule(string title, string text, DateTime fireTime)
        {
            var notification = new ScheduledNotification(s_nextId++, title, text, fireTime);
            s_pending.Add(notification);
            Console.WriteLine("[notification] #" + notification.Id + " scheduled for " +
                              fireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + text);
            return notification.Id;
        }

        public static void Cancel(int id)
        {
            if (s_pending.RemoveAll(n => n.Id == id) > 0)
                Console.WriteLine("[notification] #" + id + " cancelled");
        }

        public static void Clear()
        {
            s_pending.Clear();
            s_nextId = 1;
        }
    }
}
