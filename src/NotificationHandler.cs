/*
 * Schedules and cancels local notifications through the UTNotifications Manager for idle gold, the
 * next fleet ship unlock and in-progress expeditions, and turns the notification that opened the
 * game into an analytics event. Init builds one CustomNotificationData per configured
 * notification, all starting as skipped, and subscribes to the manager and to server-time events.
 * Load restores the skip flags and the initialized flag, and setting that flag to true starts a
 * coroutine that initializes the manager and clears shown, badged and scheduled notifications.
 * Nothing is scheduled until the flag is true. Every schedule call reuses one userdata dictionary,
 * overwriting its "notificationType" entry first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UTNotifications;

public class NotificationHandler : Singleton<NotificationHandler>, ISaveable
{
    [ReadOnly] public Manager NotificationManager;

    public NotificationConfig Config;
    /// <summary>
    /// Entry i mirrors Config.Notifications[i] and is saved to and loaded from DisabledNotifs[i],
    /// so order matters.
    /// </summary>
    [ReadOnly] public List<CustomNotificationData> Notifications;
    /// <summary>
    /// Stays null when the config has no IdleGold entry; SetIdleGoldNotif then does nothing. With
    /// several IdleGold entries the last one wins.
    /// </summary>
    private CustomNotificationData idleGoldNotif;
    private bool _areNotificationsInitialized;

    /// <summary>
    /// Shared by all schedule calls. The key is added once in Init, and Init's early return keeps
    /// that Add from running a second time.
    /// </summary>
    private Dictionary<string, string> userdata = new Dictionary<string, string>();

    /// <summary>
    /// True only when no entry is skipped; an empty list also gives true.
    /// </summary>
    public bool IsShowingNotifications
    {
        get
        {
            for (int i = 0; i < Notifications.Count; i++)
            {
                if (Notifications[i].IsSkipped) return false;
            }

            return true;
        }
    }

    public bool AreNotificationsInitialized
    {
        get => _areNotificationsInitialized;

        // Every assignment of true starts another InitializeNotifications coroutine; false only
        // stores the value.
        set
        {
            _areNotificationsInitialized = value;
            if (value) StartCoroutine(InitializeNotifications());
        }
    }

    public void Init()
    {
        // Init runs its body once: after the first call the manager is set.
        if (NotificationManager != null) return;
        Notifications = new List<CustomNotificationData>();
        for (int i = 0; i < Config.Notifications.Count; i++)
        {
            CustomNotificationData data = new CustomNotificationData {Data = Config.Notifications[i], IsSkipped = true};
            Notifications.Add(data);
            if (data.Data.Type == CustomNotificationTypes.IdleGold) idleGoldNotif = data;
        }

        NotificationManager = Manager.Instance;
        NotificationManager.OnNotificationClicked += NotificationClicked;
        NotificationManager.OnNotificationsReceived +=
            receivedNotifications => { Debug.Log("Received Notification"); };
        userdata.Add("notificationType", string.Empty);
        // Does nothing unless the initialized flag is already true; the server-time subscription
        // below reschedules later.
        SetIdleGoldNotif();
        TimeManager.Instance.OnServerTimeReceivedEvent += SetIdleGoldNotif;
    }

    private void NotificationClicked(ReceivedNotification notification)
    {
        // A missing key or an unlisted type raises no event.
        if (notification.userData.ContainsKey("notificationType"))
        {
            switch (notification.userData["notificationType"])
            {
                case "DailyBoss":
                    AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:Loaded_from_DailyBoss_notif");
                    break;
                case "NextFleetShipUnlock":
                    AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:Loaded_from_fleet_notif");
                    break;
                case "Expedetions":
                    // The event carries the last decimal digit of the id; for id 23 the name ends
                    // in "expedition3_notif".
                    string id = notification.id.ToString();
                    var lastDigit = id[id.Length - 1];
                    AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:Loaded_from_expedition" + lastDigit +
                                                                  "_notif");
                    break;
                case "IdleGold":
                    AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:Loaded_from_IdleGold_notif");
                    break;
            }
        }
    }

    private IEnumerator InitializeNotifications()
    {
        while (NotificationManager == null) yield return null;

        // Only on successful initialization are displayed notifications hidden, the badge reset
        // and every scheduled notification cancelled.
        if (NotificationManager.Initialize(true, 0, false))
        {
            Debug.Log("UT Notification Initialized");
            NotificationManager.HideAllNotifications();
            NotificationManager.SetBadge(0);
            NotificationManager.CancelAllNotifications();
        }
    }

    public void OnApplicationPause(bool state)
    {
        // On both pause and resume, displayed notifications are hidden and the badge is cleared;
        // only pausing (state true) schedules the fleet and expedition reminders.
        if (NotificationManager != null && NotificationManager.NotificationsEnabled())
        {
            NotificationManager.HideAllNotifications();
            NotificationManager.SetBadge(0);
            if (state)
            {
                SetNotificationForNextFleetShipUnlock();
                SetNotificationsForExpeditionReturn();
            }
        }
    }

    public void Load()
    {
        // Setting true here starts manager initialization. Init must already have built
        // Notifications, and DisabledNotifs must have at least Notifications.Count entries.
        AreNotificationsInitialized = SaveManager.Instance.WorkingGameData.Settings.notifsInited;
        for (int i = 0; i < Notifications.Count; i++)
        {
            // A stored 1 means the notification is turned off.
            Notifications[i].IsSkipped = SaveManager.Instance.WorkingGameData.Settings.DisabledNotifs[i] == 1;
        }
    }

    public void Save()
    {
        SaveManager.Instance.WorkingGameData.Settings.notifsInited = AreNotificationsInitialized;
        for (int i = 0; i < Notifications.Count; i++)
        {
            SaveManager.Instance.WorkingGameData.Settings.DisabledNotifs[i] = Notifications[i].IsSkipped ? 1 : 0;
        }
    }

    /// <summary>
    /// Expects an entry of this type in the list. The id is the enum value, so cancelling before
    /// scheduling replaces any earlier notification of the same type.
    /// </summary>
    public void SetNotification(CustomNotificationTypes type, int triggerInSeconds)
    {
        CustomNotificationData notification =
            Notifications.Find(new Predicate<CustomNotificationData>(item => item.Data.Type == type));

        if (notification.IsSkipped || !AreNotificationsInitialized) return;

        var id = (int) notification.Data.Type;
        userdata["notificationType"] = type.ToString();
        NotificationManager.CancelNotification(id);
        NotificationManager.ScheduleNotification(triggerInSeconds, Language.Get(notification.Data.Header),
            Language.Get(notification.Data.Body), id,
            userdata, "spacetitans", 1);
    }

    public void CancelNotification(CustomNotificationTypes type)
    {
        if (!AreNotificationsInitialized) return;
        CustomNotificationData notification =
            Notifications.Find(new Predicate<CustomNotificationData>(item => item.Data.Type == type));
        NotificationManager.CancelNotification((int) notification.Data.Type);
    }

    /// <summary>
    /// newState true disables the type. Already scheduled notifications are not cancelled here.
    /// </summary>
    public void ToggleSpecificNotifications(CustomNotificationTypes type, bool newState)
    {
        Notifications.Find(new Predicate<CustomNotificationData>(item => item.Data.Type == type)).IsSkipped = newState;
    }

    public bool IsNotificationShowing(CustomNotificationTypes type)
    {
        return !Notifications.Find(new Predicate<CustomNotificationData>(item => item.Data.Type == type)).IsSkipped;
    }

    /// <summary>
    /// Divides the gold still missing by enemyGoldValue to get the delay in seconds. For example,
    /// 1200 missing and a value of 10 give 120, plus 60 makes 180. A zero quotient schedules
    /// nothing.
    /// </summary>
    public void SetNotificationForNextFleetShipUnlock()
    {
        double enemyGoldValue =
            EnemyShipManager.Instance.GetEnemyShipGoldValue() * CurrencyManager.Instance.Config.IdleGoldModifier;
        double remainingGold = FleetManager.Instance.GetGoldRequiredToUnlockNextShip() -
                               (double) CurrencyManager.Instance.Gold.Visual;
        if (enemyGoldValue <= 0 || remainingGold < 1)
            return;
        try
        {
            // checked makes a quotient beyond int range throw; the catch only logs it, and nothing
            // is scheduled.
            int time = checked((int) (remainingGold / enemyGoldValue));
            if (time > 0)
            {
                time += 60; // Buffer
                SetNotification(CustomNotificationTypes.NextFleetShipUnlock, time);
            }
        }
        catch (OverflowException e)
        {
            Console.WriteLine(@"CHECKED and CAUGHT:  " + e);
        }
    }

    public void SetNotificationsForExpeditionReturn()
    {
        // Only expeditions whose state is InProgress get a reminder.
        var expeditions =
            ExpeditionManager.Instance.ExpeditionList.FindAll(item =>
                item.CurrentState == ExpeditionState.InProgress);
        for (int i = 0; i < expeditions.Count; i++)
        {
            SetExpeditionNotification(expeditions[i]);
        }
    }

    public void SetExpeditionNotification(Expedition expedition)
    {
        CustomNotificationData notification =
            Notifications.Find(item => item.Data.Type == CustomNotificationTypes.Expedetions);

        if (notification.IsSkipped || !AreNotificationsInitialized) return;
        userdata["notificationType"] = CustomNotificationTypes.Expedetions.ToString();
        // Each expedition index gets its own id, Expedetions + Index * Total, so expeditions do
        // not cancel each other. Index 0 uses the plain type id.
        var id = (int) CustomNotificationTypes.Expedetions + expedition.Data.Index * (int) CustomNotificationTypes.Total;
        var title = Language.Get(notification.Data.Header);
        var body = Language.Get(notification.Data.Body);
        TimeSpan time = TimeSpan.FromSeconds(expedition.TimeLeft);
        // Hours and minutes appear only when nonzero, and seconds only when the hour part is zero.
        // 3725 s gives "1 <hours> 2 <minutes> " with seconds dropped, and 45 s gives "45 <seconds>
        // ".
        var extractedTime = (time.Hours > 0 ? time.Hours + " " + Language.Get("TIME_HOURS") + " " : string.Empty) +
                            (time.Minutes > 0 ? time.Minutes + " " + Language.Get("TIME_MINUTES") + " " : string.Empty) +
                            (time.Seconds > 0 && time.Hours <= 0 ? time.Seconds + " " + Language.Get("TIME_SECONDS") + " " : string.Empty);

        Debug.Log("Setting expedition for " + expedition.LinkedCaptain.Data.Name + " of time " + extractedTime);
        
        AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:notification_scheduled_expedition" + expedition.Data.Index);
        // Every capital Y and then every capital X in the localized body is replaced, so Y must be
        // handled before X is inserted.
        body = body.Replace("Y", extractedTime);
        body = body.Replace("X", expedition.LinkedCaptain.Data.Name);
        NotificationManager.CancelNotification(id);
        // Fires 60 seconds after the expedition's remaining time.
        NotificationManager.ScheduleNotification((int) expedition.TimeLeft + 60, title, body, id, userdata,
            "spacetitans", 1);
    }

    private void SetIdleGoldNotif()
    {
        if (!AreNotificationsInitialized || idleGoldNotif == null) return;

        var id = (int) idleGoldNotif.Data.Type;
        userdata["notificationType"] = CustomNotificationTypes.IdleGold.ToString();
        NotificationManager.CancelNotification(id);
        // Converts the offline hour limit to seconds; a limit of 8 hours schedules at 28800 s.
        // Each server-time event cancels and reschedules it.
        NotificationManager.ScheduleNotification((int) (CurrencyManager.Instance.Config.IdleGoldOfflineHoursMaxLimit * 3600f),
            Language.Get(idleGoldNotif.Data.Header), Language.Get(idleGoldNotif.Data.Body), id,
            userdata, "spacetitans", 1);
    }
}
