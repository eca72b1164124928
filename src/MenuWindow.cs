/*
 * Drives the main menu window: opening it refreshes the rating and follow reward labels, plays a
 * sound and logs an analytics event. Its button handlers open the sub-windows it references.
 * Closing plays a sound, and once the close animation finishes an interstitial is requested for
 * the "menu" placement. The reward labels are decided from the working save data each time the
 * window opens, so they reflect whatever was saved since the last open.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class MenuWindow : UIWindow
{
    public AchievementPanel achievementsWindow;
    public SettingsWindow settingsWindow;
    public HelpPanel helpWindow;
    public StatsWindow statsWindow;
    public LanguagePanel languagePanel;
    public UIWindow creditsScreen;
    [SerializeField] private MenuScreenBtn achievementBtn;
    [SerializeField] private TextMeshProUGUI rateRewardTxt;
    [SerializeField] private TextMeshProUGUI followRewardTxt;

    public override void Show()
    {
        base.Show();

        if (Singleton<SaveManager>.Instance.WorkingGameData.Settings.RatingDone)
        {
            rateRewardTxt.gameObject.SetActive(false);
        }
        else
        {
            // While the rating isn't done, the label shows the localized free text, a TextMeshPro
            // sprite tag and the reward amount. Nothing in this class reactivates the label, so
            // once it is hidden it stays hidden.
            rateRewardTxt.text = Language.Get("INFO_FREE").ToUpper() + "  <sprite=0>" + Singleton<PopUpManager>.Instance.RatingReward;
        }
        followRewardTxt.text = Language.Get("INFO_FREE").ToUpper() + "<sprite=0>";
        // The follow label's text is rewritten on every open, but whether it is visible is decided
        // separately by UpdateFollowReward.
        UpdateFollowReward();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_OPEN);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Menu_Window");
    }

    public override void Hide()
    {
        base.Hide();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
    }

    public override void OnCloseComplete()
    {
        base.OnCloseComplete();

        Singleton<EvmeVanManager>.Instance.ShowInterstetial("menu");
    }

    public void Init()
    {
        languagePanel.Init();
    }

    /// <summary>
    /// Mirrors the achievement manager's notification state onto the achievement button and returns
    /// the same value so the caller can react to it.
    /// </summary>
    public Notif.AlretType CheckForUpgrade()
    {
        Notif.AlretType state = Singleton<AchievementManager>.Instance.NotifState;
        achievementBtn.SetNotifState(state);
        return state;
    }

    public void UpdateFollowReward()
    {
        // The label is shown as soon as any followDone entry is 0. For {1, 0, 1} it appears; for
        // {1, 1} or an empty array it is hidden.
        for(int i = 0; i <Singleton<SaveManager>.Instance.WorkingGameData.Settings.followDone.Length; i++)
        {
            if(Singleton<SaveManager>.Instance.WorkingGameData.Settings.followDone[i] == 0)
            {
                followRewardTxt.gameObject.SetActive(true);
                return;
            }
        }
        followRewardTxt.gameObject.SetActive(false);
    }

    public void ShowAchievements()
    {
        achievementsWindow.Show();
    }

    public void ShowSettings()
    {
        settingsWindow.Show();
    }

    public void ShowStats()
    {
        statsWindow.Show();
    }

    public void ShowHelp()
    {
        helpWindow.Show();
    }

    public void UpdatefollowState()
    {
        helpWindow.Show();
    }

    public void ShowCredits()
    {
        creditsScreen.Show();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Credits_Window");
    }

    public void RateUsPressed()
    {
        Singleton<PopUpManager>.Instance.OpenAppStoreLinks();
        Singleton<PopUpManager>.Instance.RatingDone();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:RateUsPressed");
        // Hidden right away because Show only hides it on the next open, once the rating flag is
        // set.
        rateRewardTxt.gameObject.SetActive(false);
    }
}
