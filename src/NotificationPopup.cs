using System;

/// <summary>
/// Two-button popup announcing a push notification type, with a "don't show again" choice.
/// </summary>
public class NotificationPopup : TwoButtonPopup
{
	public void Show(PopupData data, CustomNotificationTypes notifType, Action action, Action secondaryAction)
	{
		this._notifType = notifType;
		this.Show(data, action, secondaryAction);
	}

	/// <summary>
	/// Clears the PopUpManager flag for this type, which PopUpManager.Save keeps.
	/// </summary>
	public void DontShowAgainTrigger()
	{
		PopUpManager manager = Singleton<PopUpManager>.Instance;
		switch (this._notifType)
		{
		case CustomNotificationTypes.DailyBoss:
			manager.ShowDailyBossNotifPopup = false;
			break;
		case CustomNotificationTypes.NextFleetShipUnlock:
			manager.ShowFleetShipNotifPopup = false;
			break;
		case CustomNotificationTypes.Expedetions:
			manager.ShowExpedetionsNotifPopup = false;
			break;
		}
		this.Hide();
	}

	private CustomNotificationTypes _notifType;
}
