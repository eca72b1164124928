/*
 * Connects the leaderboard event data to its windows and to the top-panel leaderboard icon. Load
 * passes the tier rewards to both windows and decides whether the icon shows. If the player has
 * neither reached the activation level nor any research level, it waits on the level and research
 * change events. OnLevelChanged shows the icon once either condition passes and then detaches
 * itself from both events. LeaderboardButtonCallback routes a press to the name popup, the
 * leaderboard or the event details, and a PlayerPrefs key records that the pointer hint was
 * dismissed.
 */
using UnityEngine;
using TMPro;
using Sirenix.OdinInspector;
using SimpleJSON;

public class EventUIManager : MonoBehaviour
{   
    //References
    public EventDetailsWindow eventDetailsWindow;
    public LeaderboardWindow leaderboardWindow;

    public LateRewardPopup lastRewardPopup;
    public UIWindow eventCompletePopup;
    [SerializeField] private GameObject buttonPointer;


    //readonly params
    [SerializeField] private Color _rankStrip_Color1;
    [SerializeField] private Color _rankStrip_Color2;

    [SerializeField] private Color _leaderboardStripColor1;
    [SerializeField] private Color _leaderboardStripColor2;

    [SerializeField] private Color _myStripColor;

    //general variables
    private bool registeredNameCallback;
    public Color rankStrip_Color1 { get { return _rankStrip_Color1; } }
    public Color rankStrip_Color2 { get { return _rankStrip_Color2; } }

    public Color leaderboardStripColor1 { get { return _leaderboardStripColor1; } }
    public Color leaderboardStripColor2 { get { return _leaderboardStripColor2; } }

    public Color myStripColor { get { return _myStripColor; } }

    #region General
    public void Load()
    {
        eventDetailsWindow.SetRanks(EventManager.Instance.HalloweenEventData.TierRewards);
        leaderboardWindow.SetRanks(EventManager.Instance.HalloweenEventData.TierRewards);

        // When the dates are not default and the event is past its hide time, the icon stays
        // hidden and no level listeners are attached.
        if (EventManager.Instance.IsTimeToHideEvent && !EventManager.Instance.HalloweenEventData.Dates.isDefault)
        {
            UIManager.Instance.topPanel.HideLeaderboardIcon();
        }
        else
        {
            // Activation uses >=, so a level equal to LeaderboardActivationDistance already shows
            // the icon. Any research level above zero also counts.
            if (EnemyShipManager.Instance.LevelData.CurrentLevel >= EventManager.Instance.HalloweenEventData.LeaderboardActivationDistance || ResearchHandler.Instance.ResearchLevel>0)
            {
                UIManager.Instance.topPanel.ShowLeaderboardIcon(EventManager.Instance.IsRegisteredForCurrentLeaderboard);

                // Once the pointer key exists, the hint stays off. Otherwise the hint shows until
                // a button press records the key.
                if (PlayerPrefs.HasKey("event_pointer_shown"))
                    return;
                else
                    buttonPointer.SetActive(true);
            }
            else
            {
                // Both events call the same handler, which removes both subscriptions together
                // once the condition holds.
                EnemyShipManager.Instance.LevelData.LevelChangedEvent += OnLevelChanged;
                ResearchHandler.Instance.OnResearchLevelChangedEvent += OnLevelChanged;
                UIManager.Instance.topPanel.HideLeaderboardIcon();
            }
        }
    }

    public void LeaderboardButtonCallback()
    {
        if (EventManager.Instance.HasEventFinished && !EventManager.Instance.HalloweenEventData.Dates.isDefault)
        {
            eventCompletePopup.Show();
            UIManager.Instance.topPanel.HideLeaderboardIcon();
        }

        // Without a name, the name popup is shown, and OnNameEntry opens the details window after
        // a successful entry. The return skips the pointer handling below, so the hint stays until
        // a press is made with a name set.
        if (!LoginHandler.Instance.HasName)
        {
            UIManager.Instance.namePopup.nameEntrySuccessEvent += OnNameEntry;
            UIManager.Instance.namePopup.Show();
            return;
        }
        else
        {
            if (EventManager.Instance.HasParticipated)
                ShowLeaderboardWindow();
            else
                ShowEventDetailsWindow();
        }

        if (buttonPointer.activeInHierarchy)
        {
            PlayerPrefs.SetInt("event_pointer_shown", 1);
            buttonPointer.SetActive(false);
        }
    }

    #endregion

    #region Leaderboard
    private void OnNameEntry()
    {
        UIManager.Instance.namePopup.nameEntrySuccessEvent -= OnNameEntry;
        registeredNameCallback = false;
        ShowEventDetailsWindow();
    }

    public void ShowEventDetailsWindow()
    {
        // The countdown needs an active event plus either research or a level strictly above
        // EventParticipationDistance. With a participation distance of 10, level 10 gives no
        // countdown and level 11 does.
        var showCountdown = EventManager.Instance.IsEventActive && (EnemyShipManager.Instance.LevelData.CurrentLevel > EventManager.Instance.HalloweenEventData.EventParticipationDistance 
            || ResearchHandler.Instance.ResearchLevel > 0);

        eventDetailsWindow.Show(showCountdown);
    }

    public void ShowLeaderboardWindow()
    {
        EventManager.Instance.leaderboardManager.CompareLeaderboardVersions();
    }
    private void OnLevelChanged()
    {
        if (EnemyShipManager.Instance.LevelData.CurrentLevel >= EventManager.Instance.HalloweenEventData.LeaderboardActivationDistance || ResearchHandler.Instance.ResearchLevel > 0)
        {
            UIManager.Instance.topPanel.ShowLeaderboardIcon(EventManager.Instance.IsRegisteredForCurrentLeaderboard);

            if (!PlayerPrefs.HasKey("event_pointer_shown"))
                buttonPointer.SetActive(true);

            EnemyShipManager.Instance.LevelData.LevelChangedEvent -= OnLevelChanged;
            ResearchHandler.Instance.OnResearchLevelChangedEvent -= OnLevelChanged;
        }
    }
    #endregion
}
