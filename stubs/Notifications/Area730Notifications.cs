// Stand-in for Area730's Android Local Notifications plug-in (Area730.Notifications): NotificationBuilder,
// AndroidNotifications and the stand-in's own records (Area730StandIn, not plug-in API). Nothing reaches a device:
// scheduling and cancelling are logged and kept in lists. Not Area730's code.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    /// <summary>A built notification.</summary>
    public class Notification
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Body { get; internal set; }
        /// <summary>Delay in milliseconds.</summary>
        public long Delay { get; internal set; }
        public bool Repeating { get; internal set; }

        public override string ToString()
        {
            return "#" + Id + " \"" + Title + "\" \"" + Body + "\" in " + Delay + " ms" + (Repeating ? " repeating" : "");
        }
    }

    public class NotificationBuilder
    {
        private readonly Notification n = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            n.Id = id;
            n.Title = title;
            n.Body = body;
        }

        public NotificationBuilder setTicker(string ticker) { return this; }
        public NotificationBuilder setDefaults(int defaults) { return this; }
        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce) { return this; }
        /// <summary>Delay in milliseconds.</summary>
        public NotificationBuilder setDelay(long delay) { n.Delay = delay; return this; }
        public NotificationBuilder setRepeating(bool repeating) { n.Repeating = repeating; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { return this; }

        public Notification build()
        {
            Notification copy = new Notification();
            copy.Id = n.Id;
            copy.Title = n.Title;
            copy.Body = n.Body;
            copy.Delay = n.Delay;
            copy.Repeating = n.Repeating;
            return copy;
        }
    }

    public static class AndroidNotifications
    {
        /// <summary>Schedules the notification; one already pending with the same id is replaced.</summary>
        public static void scheduleNotification(Notification notification)
        {
            Area730StandIn.Schedule(notification);
        }

        public static void cancelNotification(int id)
        {
            Area730StandIn.Cancel(id);
        }
    }

    /// <summary>Records of the Area730 stand-in (stand-in only, cleared by EngineHost.Reset).</summary>
    public static class Area730StandIn
    {
        /// <summary>Every notification scheduled, in order.</summary>
        public static readonly List<Notification> Scheduled = new List<Notification>();
        /// <summary>Every id cancelled, in order.</summary>
        public static readonly List<int> Cancelled = new List<int>();
        /// <summary>Notifications scheduled and not cancelled since.</summary>
        public static readonly List<Notification> Pending = new List<Notification>();

        static Area730StandIn()
        {
            EngineHost.OnReset += Reset;
        }

        public static void Reset()
        {
            Scheduled.Clear();
            Cancelled.Clear();
            Pending.Clear();
        }

        internal static void Schedule(Notification notification)
        {
            Pending.RemoveAll(p => p.Id == notification.Id);
            Pending.Add(notification);
            Scheduled.Add(notification);
            Debug.Log("[Area730 stand-in] schedule notification " + notification);
        }

        internal static void Cancel(int id)
        {
            Pending.RemoveAll(p => p.Id == id);
            Cancelled.Add(id);
            Debug.Log("[Area730 stand-in] cancel notification #" + id);
        }
    }
}
