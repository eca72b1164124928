/*
 * Asset of notification header and body texts, one entry per custom notification type.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationConfig : ScriptableObject
{
    public List<NotificationConfigData> Notifications;
}

[System.Serializable]
public class NotificationConfigData
{
    public CustomNotificationTypes Type;
    public string Header;
    public string Body;
}
