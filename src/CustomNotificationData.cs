/*
 * Pairs a notification's config with a skip flag whose setter reaches the notification handler:
 * skipping cancels the scheduled notification, and unskipping marks notifications as initialized.
 */
using System;

[Serializable]
public class CustomNotificationData
{
	public NotificationConfigData Data;
	private bool _isSkipped = false;

	public bool IsSkipped
	{
		get
		{
			return _isSkipped;
		}
		set
		{
			_isSkipped = value;
			if (_isSkipped)
			{
				if (Singleton<NotificationHandler>.Instance.AreNotificationsInitialized)
				{
					// The notification id is the config type cast to int, so each type maps to one
					// id.
					Singleton<NotificationHandler>.Instance.NotificationManager.CancelNotification((int)Data.Type);
				}
			}
			else
			{
				if (Singleton<NotificationHandler>.Instance.AreNotificationsInitialized == false)
				{
					Singleton<NotificationHandler>.Instance.AreNotificationsInitialized = true;
				}
			}
		}
	}
}
