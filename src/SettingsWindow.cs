/*
 * Drives the settings window: toggle buttons for sound, music, three notification kinds, graphics
 * quality, a battery saver and social logins, each showing its state through a sprite or color
 * swap. Start paints every control once from the managers. Each toggle then changes the state in
 * its manager and repaints its own group. The battery saver is kept in ObscuredPrefs under
 * "SaveBattery" and also sets the target frame rate. Closing the window asks the save manager to
 * save.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class SettingsWindow : UIWindow
{
    [SerializeField] private Image sfxBtn;
    [SerializeField] private Image musicBtn;
    [SerializeField] private Image notifBtn;
    [SerializeField] private Image dailyBossNotifBtn;
    [SerializeField] private Image expedetionNotifBtn;
    [SerializeField] private Image highQBtn;
    [SerializeField] private Image mediumQBtn;
    [SerializeField] private Image lowQBtn;
    [SerializeField] TextMeshProUGUI highTxt;
    [SerializeField] TextMeshProUGUI mediumTxt;
    [SerializeField] TextMeshProUGUI lowTxt;
    [SerializeField] private Image batteryButtonBG;
    [SerializeField] private RectTransform batteryButtonKnob;
    [SerializeField] private TextMeshProUGUI batteryStateTxt;
    [SerializeField] private TextMeshProUGUI playFabIDTxt;
    [SerializeField] private TextMeshProUGUI buildVersionTxt;
    [SerializeField] private Button socialConnectBtn;
    [SerializeField] private TextMeshProUGUI socialBtnTxt;
    [SerializeField] private Image socialConnectImg;
    [SerializeField] private Sprite gpgBtn;
    [SerializeField] private Sprite iosBtn;
    [SerializeField] private Button fbConnectBtn;
    [SerializeField] private TextMeshProUGUI fbBtnTxt;
    [SerializeField] private TextMeshProUGUI fbRewardTxt;
    [SerializeField] private Sprite sfxOn_Texture;
    [SerializeField] private Sprite sfxOff_Texture;
    [SerializeField] private Sprite musicOn_Texture;
    [SerializeField] private Sprite musicOff_Texture;
    [SerializeField] private Sprite notificationsOn_Texture;
    [SerializeField] private Sprite notificationsOff_Texture;
    [SerializeField] private Sprite bossNotifOn_Texture;
    [SerializeField] private Sprite bossNotifOff_Texture;
    [SerializeField] private Sprite expeditionNotifOn_Texture;
    [SerializeField] private Sprite expeditionNotifOff_Texture;
    [SerializeField] private Sprite batteryOn_Texture;
    [SerializeField] private Sprite batteryOff_Texture;
    [SerializeField] Color activeColor;
    [SerializeField] Color disabledColor;

    private void Start()
    {
        // Application.version is the version string set in the build's player settings.
        buildVersionTxt.text = Application.version;
        UpdateMusicData();
        UpdateNotifData();
        UpdateQualityData();
        UpdateSocialData();
        UpdateBatteryData();
        // The native social button always gets the gpgBtn sprite here.
        socialConnectImg.sprite = gpgBtn;
    }

    public override void Show()
    {
        base.Show();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SETTINGS_OPEN);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Settings");
    }

    public override void Hide()
    {
        base.Hide();

        // Save settings
        Singleton<SaveManager>.Instance.SaveData(false);


        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SETTINGS_CLOSE);
    }

    /// <summary>
    /// Public entry points for the three notification buttons; each one forwards its type to the
    /// shared private toggle.
    /// </summary>
    public void ToggleNotifications()
    {
        ToggleNotifications(CustomNotificationTypes.NextFleetShipUnlock);
    }

    public void ToggleDailyBossNotifications()
    {
        ToggleNotifications(CustomNotificationTypes.DailyBoss);
    }

    public void ToggleExpedetionNotifications()
    {
        ToggleNotifications(CustomNotificationTypes.Expedetions);
    }

    private void ToggleNotifications(CustomNotificationTypes notifType)
    {
        // The current showing state is passed on, and the analytics suffix names the state after
        // the toggle: if notifications were showing, the event ends in "_Disabled".
        bool enabled = Singleton<NotificationHandler>.Instance.IsNotificationShowing(notifType);
        Singleton<NotificationHandler>.Instance.ToggleSpecificNotifications(notifType, enabled);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:" + notifType + (!enabled ? "_Enabled" : "_Disabled"));
        // Repaints all three notification buttons, not only the one that was toggled.
        UpdateNotifData();
    }

    private void UpdateNotifData()
    {
        notifBtn.sprite = (Singleton<NotificationHandler>.Instance.IsNotificationShowing(CustomNotificationTypes.NextFleetShipUnlock)) ? notificationsOn_Texture : notificationsOff_Texture;
        dailyBossNotifBtn.sprite = Singleton<NotificationHandler>.Instance.IsNotificationShowing(CustomNotificationTypes.DailyBoss) ? bossNotifOn_Texture : bossNotifOff_Texture;
        expedetionNotifBtn.sprite = Singleton<NotificationHandler>.Instance.IsNotificationShowing(CustomNotificationTypes.Expedetions) ? expeditionNotifOn_Texture : expeditionNotifOff_Texture;
    }

    public void ToggleMusic()
    {
        Singleton<AudioManager>.Instance.ToggleMusic();
        // Music and SFX share one repaint, so both buttons refresh after either toggle.
        UpdateMusicData();
    }

    public void ToggleSFX()
    {
        Singleton<AudioManager>.Instance.ToggleSFX();
        UpdateMusicData();
    }

    private void UpdateMusicData()
    {
        sfxBtn.sprite = Singleton<AudioManager>.Instance.isSFXOn ? sfxOn_Texture : sfxOff_Texture;
        musicBtn.sprite = Singleton<AudioManager>.Instance.isMusicOn ? musicOn_Texture : musicOff_Texture;
    }

    public void SetQuality(int newQuality)
    {
        // The button index is shifted by one before the enum cast, so index 0 selects the
        // QualityMode whose value is 1. The buttons aren't repainted here; UpdateQualityData must
        // be called for that.
        Singleton<GameManager>.Instance.ChangeQuality((QualityMode)(newQuality + 1));
    }

    public void UpdateQualityData()
    {
        // Only the button matching the current quality is white and only its label uses
        // activeColor. The other two buttons are grey and their labels use disabledColor.
        highQBtn.color = Singleton<GameManager>.Instance.gameQuality == QualityMode.High ? Color.white : Color.gray;
        mediumQBtn.color = Singleton<GameManager>.Instance.gameQuality == QualityMode.Medium ? Color.white : Color.grey;
        lowQBtn.color = Singleton<GameManager>.Instance.gameQuality == QualityMode.Low ? Color.white : Color.grey;
        highTxt.color = Singleton<GameManager>.Instance.gameQuality == QualityMode.High ? activeColor : disabledColor;
        mediumTxt.color = Singleton<GameManager>.Instance.gameQuality == QualityMode.Medium ? activeColor : disabledColor;
        lowTxt.color = Singleton<GameManager>.Instance.gameQuality == QualityMode.Low ? activeColor : disabledColor;

    }

    public void SetBatterySetting()
    {
        // Reads the flag, flips it and writes it back, then reads it again for the frame rate and
        // the event. On gives 30 fps; off gives 60 fps.
        bool val = ObscuredPrefs.GetBool("SaveBattery");
        ObscuredPrefs.SetBool("SaveBattery", !val);

        Application.targetFrameRate = ObscuredPrefs.GetBool("SaveBattery") ? 30 : 60;
        UpdateBatteryData();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(ObscuredPrefs.GetBool("SaveBattery") ? "UIEvent:BatterySaver_Enabled" : "UIEvent:BatterySaver_Disabled");
    }

    /// <summary>
    /// Only refreshes the visuals; the analytics event for a toggle is raised by SetBatterySetting.
    /// </summary>
    private void UpdateBatteryData()
    {
        // The knob sits at x -21 when the saver is on and at 21 when it is off, matching the on or
        // off sprite and label.
        if (ObscuredPrefs.GetBool("SaveBattery"))
        {
            batteryButtonBG.sprite = batteryOn_Texture;
            batteryButtonKnob.anchoredPosition = new Vector2(-21, 0);
            batteryStateTxt.text = "ON";
        }
        else
        {
            batteryButtonBG.sprite = batteryOff_Texture;
            batteryButtonKnob.anchoredPosition = new Vector2(21, 0);
            batteryStateTxt.text = "OFF";
        }
    }

    public void UpdateSocialData()
    {
        // Facebook and native social states are handled independently. A connected login disables
        // its button so it can't be pressed again.
        if (Singleton<LoginHandler>.Instance.isLoggedInToFacebook)
        {
            fbBtnTxt.text = Language.Get("SETTINGS_CONNECTED");
            fbConnectBtn.interactable = false;
            fbRewardTxt.gameObject.SetActive(false);
        }
        else
        {
            fbBtnTxt.text = Language.Get("SETTINGS_CONNECT");
            // The reward label shows the free text, a sprite tag and the Facebook login reward
            // amount, and it is visible only while Facebook isn't connected.
            fbRewardTxt.text = Language.Get("INFO_FREE").ToUpper() + "  <sprite=0>" + Singleton<LoginHandler>.Instance.facebookLoginReward;
            fbRewardTxt.gameObject.SetActive(true);
            fbConnectBtn.interactable = true;
        }

        if (Singleton<LoginHandler>.Instance.isLoggedInToNativeSocial)
        {
            socialBtnTxt.text = Language.Get("SETTINGS_CONNECTED");
            socialConnectBtn.interactable = false;
        }
        else
        {
            socialBtnTxt.text = Language.Get("SETTINGS_CONNECT");
            socialConnectBtn.interactable = true;
        }
    }

    public void SetPlayfabID(string id)
    {
        // Shows the given id after an "ID: " prefix.
        playFabIDTxt.text = "ID: " + id;
    }
}
