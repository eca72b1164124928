// Stand-in for UTNotifications' local notifications: the manager keeps what is scheduled and cancelled (readable by tests); nothing is shown on a screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public int id;
        public IDictionary<string, string> userData;
    }

    public class ScheduledNotification
    {
        public int TriggerInSeconds, Id, BadgeNumber;
        public string Title, Text, Profile;
        public Dictionary<string, string> UserData;
    }

    // A plain class, not a component, so a scene field of this type stays empty until Manager.Instance is read.
    public class Manager
    {
        static Manager instance;

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        public readonly List<int> Cancelled = new List<int>();
        public int Badge;
        bool initialized;

        /// <summary>
        /// These events are never raised in this stub, whereas UTNotifications raises them when
        /// notifications are clicked or received.
        /// </summary>
        public event Action<ReceivedNotification> OnNotificationClicked;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

        public static Manager Instance
        {
            get { return instance ??= new Manager(); }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () => instance = null;
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            initialized = true;
            return true;
        }

        public bool NotificationsEnabled()
        {
            // This is true once Initialize has run, whereas UTNotifications reports whether
            // notifications are allowed for the app on the device.
            return initialized;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add(new ScheduledNotification
            {
                TriggerInSeconds = triggerInSeconds,
                Title = title,
                Text = text,
                Id = id,
                UserData = userData == null ? null : new Dictionary<string, string>(userData),
                Profile = notificationProfile,
                BadgeNumber = badgeNumber,
            });
        }

        public void CancelNotification(int id)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Cancelled.Add(id);
        }

        public void CancelAllNotifications()
        {
            Scheduled.ForEach(n => Cancelled.Add(n.Id));
            Scheduled.Clear();
        }

        public void HideAllNotifications()
        {
        }

        public void SetBadge(int badgeNumber)
        {
            Badge = badgeNumber;
        }
    }
}
