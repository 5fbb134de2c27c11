// Stand-in for the Easy Local Android Notifications plug-in (ELAN): ELANManager and the stand-in's own records
// (ELANStandIn, not plug-in API). Nothing reaches a device: sending and cancelling are logged and kept in lists.
// Not the plug-in's code.
using System.Collections.Generic;
using UnityEngine;

namespace ELAN
{
    public static class ELANManager
    {
        /// <summary>Schedules a notification in delaySeconds and answers its id (1, 2, 3, ...).</summary>
        public static int SendNotification(string title, string message, long delaySeconds)
        {
            return ELANStandIn.Send(title, message, delaySeconds);
        }

        public static void CancelLocalNotification(int id)
        {
            ELANStandIn.Cancel(id);
        }

        public static void CancelAllNotifications()
        {
            ELANStandIn.CancelAll();
        }
    }

    /// <summary>Records of the ELAN stand-in (stand-in only, cleared by EngineHost.Reset).</summary>
    public static class ELANStandIn
    {
        public class Notification
        {
            public int Id;
            public string Title;
            public string Message;
            public long DelaySeconds;

            public override string ToString()
            {
                return "#" + Id + " \"" + Title + "\" \"" + Message + "\" in " + DelaySeconds + " s";
            }
        }

        /// <summary>Every id cancelled one by one, in order.</summary>
        public static readonly List<int> Cancelled = new List<int>();
        /// <summary>Notifications sent and not cancelled since.</summary>
        public static readonly List<Notification> Pending = new List<Notification>();

        private static int lastId;

        static ELANStandIn()
        {
            EngineHost.OnReset += Reset;
        }

        public static void Reset()
        {
            Cancelled.Clear();
            Pending.Clear();
            lastId = 0;
        }

        internal static int Send(string title, string message, long delaySeconds)
        {
            Notification n = new Notification();
            n.Id = ++lastId;
            n.Title = title;
            n.Message = message;
            n.DelaySeconds = delaySeconds;
            Pending.Add(n);
            Debug.Log("[ELAN stand-in] send notification " + n);
            return n.Id;
        }

        internal static void Cancel(int id)
        {
            Pending.RemoveAll(p => p.Id == id);
            Cancelled.Add(id);
            Debug.Log("[ELAN stand-in] cancel notification #" + id);
        }

        internal static void CancelAll()
        {
            Pending.Clear();
            Debug.Log("[ELAN stand-in] cancel all notifications");
        }
    }
}
