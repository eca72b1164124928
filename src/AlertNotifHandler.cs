/*
 * Drives the notification badges on the menu and its tabs. Load caches the UIManager, zeroes the
 * ability counter and syncs each badge once from its manager's current state. It then subscribes
 * each badge check to its strip's change event, so it has to run before those events fire. A
 * separate counter, abilitiesOutOfCD, is raised by UpdateAvailableAbilityCounter and cleared
 * through a temporary subscription to tab-menu state changes.
 */
using UnityEngine;

public class AlertNotifHandler : MonoBehaviour
{
    [SerializeField] private Notif dockNotif;
    [SerializeField] private Notif menuNotif;
    [SerializeField] private Notif techNotif;

    //Menu Notifs
    [SerializeField] private Notif shipTabNotif;
    [SerializeField] private Notif abilityTabNotif;
    [SerializeField] private Notif expeditionTabNotif;

    private UIManager uiMgr;

    private int abilitiesOutOfCD;

    private bool listeningToDockState;
    public void Load()
    {
        uiMgr = UIManager.Instance;

        abilitiesOutOfCD = 0;

        CheckMenuNotifAlert();
        CheckShipTabNotif();
        CheckAbilityTabNotif();
        CheckExpeditionTabNotif();

        AchievementStrip.OnNotifChanged += CheckMenuNotifAlert;
        FleetUpgradeStrip.OnNotifChanged += CheckShipTabNotif;
        AbilityUpgradeStrip.OnNotifChanged += CheckAbilityTabNotif;
        CaptainStrip.OnNotifChanged += CheckExpeditionTabNotif;
    }

    public void CheckMenuNotifAlert()
    {
        menuNotif.Show(uiMgr.menuWindow.CheckForUpgrade());
    }

    public void CheckTechNotifAlert()
    {
    }

    private void CheckShipTabNotif()
    {
        shipTabNotif.Show(FleetManager.Instance.NotifState);
    }

    private void CheckExpeditionTabNotif()
    {
        expeditionTabNotif.Show(ExpeditionManager.Instance.NotifState);
    }

    private void CheckAbilityTabNotif()
    {
        abilityTabNotif.Show(AbilityManager.Instance.NotifState);
    }


    /// <summary>
    /// While the bottom panel is open, the dock badge shows the counter as a number, or nothing
    /// when it is zero. While the panel is closed, it shows the state passed in.
    /// </summary>
    private void CheckDockNotif(Notif.AlretType abilityState)
    {
        if (BottomPanel.IsOpen)
        {
            if (abilitiesOutOfCD > 0)
            {
                dockNotif.SetCounter(abilitiesOutOfCD);
                dockNotif.Show(Notif.AlretType.Numbered);
            }
            else
                dockNotif.Show(Notif.AlretType.None);
        }
        else
            dockNotif.Show(abilityState);
    }
#region Available Ability State
    public void UpdateAvailableAbilityCounter()
    {
        // Subscribing only on the step from 0 to 1 keeps a single ResetAbilityCounter handler
        // attached, however many increments come before a reset.
        if (abilitiesOutOfCD == 0)
        {
            TabMenu.OnMenuStateChangedEvent += ResetAbilityCounter;
        }

        abilitiesOutOfCD++;
        CheckAbilityTabNotif();
    }

    public void ResetAbilityCounter()
    {
        // Clears only when the counter is above zero, the bottom panel is closed and the Abilities
        // tab is selected. The unsubscribe pairs with the subscription made when the counter left
        // zero, so the next increment from zero subscribes again.
        if (abilitiesOutOfCD > 0 && !BottomPanel.IsOpen && (UIManager.Instance.bottomPanel.tabMenu.selectedTab == TabType.Abilities))
        {
            abilitiesOutOfCD = 0;
            CheckAbilityTabNotif();

            TabMenu.OnMenuStateChangedEvent -= ResetAbilityCounter;
        }
    }
    #endregion
}
