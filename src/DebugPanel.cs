/*
 * Debug controls wired to UI buttons and toggles: each public method reads one text field or
 * toggle and pushes that value into a game singleton, such as currency, level, quests,
 * achievements, expeditions, frame rate or time scale. Text fields are parsed on every call, so
 * the current typed value is used. OnEnable fills the achievement dropdown once, and Update
 * rewrites the server time label every frame.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : Singleton<DebugPanel>
{
    [SerializeField] Text goldTxt;
    [SerializeField] Text crystalsTxt;
    [SerializeField] Text creditsTxt;
    [SerializeField] Text distanceTxt;
    [SerializeField] Toggle goldToggle;
    [SerializeField] Toggle PremiumQTEToggle;
    [SerializeField] Toggle autoSaveToggle;
    [SerializeField] Toggle researchToggle;
    [SerializeField] Toggle FPSToggle;
    [SerializeField] Toggle ShowFPSToggle;
    [SerializeField] Toggle DockToggle;
    [SerializeField] Toggle TopBarToggle;
    [SerializeField] Toggle UIToggle;
    [SerializeField] Toggle BGToggle;
    [SerializeField] Toggle FleetToggle;
    [SerializeField] GameObject fpsTxt;
    [SerializeField] Button researchBtn;
    [SerializeField] Text LeaderboardTimer;
    [SerializeField] Text ServerTimer;

    [SerializeField] Toggle ClearGoldToggle;
    [SerializeField] Toggle ClearCrystalsToggle;
    [SerializeField] Toggle ClearDataToggle;

    [SerializeField] Toggle AutoTapToggle;
    [SerializeField] Text AutoTapTimesPerSecondText;

    [SerializeField] Slider resolutionSlider;
    [SerializeField] ResolutionDownScaler downscaler;

    [SerializeField] TMP_Dropdown AchievementDropDown;
    [SerializeField] Text AchievementCounterText;

    [SerializeField] Text timeScaleTxt;

    private void OnEnable()
    {
        // Runs on every enable, but RetrieveAchievements returns early once options exist, so the
        // list is built only the first time.
        RetrieveAchievements();
    }

    private void Update()
    {
        ServerTimer.text = Singleton<TimeManager>.Instance.ServerTime.ToString();
    }

    public void AddGold()
    {
        // The same parsed amount goes to both the visual and the hidden counter, then Sync runs;
        // AddCrystals and AddCredits repeat these three steps for their own currency.
        double value = HNExtensions.StringToDouble(goldTxt.text);
        Singleton<CurrencyManager>.Instance.Gold.IncrementVisual(value);
        Singleton<CurrencyManager>.Instance.Gold.IncrementHidden(value);
        Singleton<CurrencyManager>.Instance.Gold.Sync();
    }

    public void AddCrystals()
    {
        double value = HNExtensions.StringToDouble(crystalsTxt.text);
        Singleton<CurrencyManager>.Instance.Crystals.IncrementVisual(value);
        Singleton<CurrencyManager>.Instance.Crystals.IncrementHidden(value);
        Singleton<CurrencyManager>.Instance.Crystals.Sync();
    }

    public void AddCredits()
    {
        double value = HNExtensions.StringToDouble(creditsTxt.text);
        Singleton<CurrencyManager>.Instance.Data.IncrementVisual(value);
        Singleton<CurrencyManager>.Instance.Data.IncrementHidden(value);
        Singleton<CurrencyManager>.Instance.Data.Sync();
    }

    public void GoToLevel()
    {
        // int.Parse throws FormatException on non-numeric text, so no jump happens; the gold
        // toggle's state is passed as the second argument.
        Singleton<EnemyShipManager>.Instance.JumpToLevel(int.Parse(distanceTxt.text), goldToggle.isOn);
    }

    public void ClearData()
    {
        Singleton<SaveManager>.Instance.DeleteData();
    }

    public void SpawnQTE()
    {
        // Random.Range with int bounds excludes the maximum, so premium types 0 to 2 and ad types
        // 0 to 8 can be picked, each cast straight to its enum.
        if (PremiumQTEToggle.isOn) Singleton<QTEManager>.Instance.CreatePremiumQTE((PremiumQTEType)Random.Range(0, 3));
        else Singleton<QTEManager>.Instance.CreateAdQTE((AdQTEType)Random.Range(0, 9), false);
    }

    public void AutoSAveChamged()
    {
        Singleton<SaveManager>.Instance.autoSave = autoSaveToggle.isOn;
    }

    public void FPSToggled()
    {
        // On gives a 60 fps target, off gives 30.
        if (FPSToggle.isOn) Application.targetFrameRate = 60;
        else { Application.targetFrameRate = 30; }
    }

    public void ResearchToggled()
    {
        researchBtn.interactable = researchToggle.isOn;
    }

    public void ShowFPSToggled()
    {
        fpsTxt.SetActive(ShowFPSToggle.isOn);
    }

    public void AutoTapToggled()
    {
        int times = 1;
        // TryParse writes 0 on failure, replacing the 1 above; the check below turns that, or any
        // negative, back into 1, so "abc" and "-3" both give 1 tap per second.
        int.TryParse(AutoTapTimesPerSecondText.text, out times);
        if (times <= 0) times = 1;
        Singleton<InputHandler>.Instance.AutoTapTimesPerSecond = times;
        // The rate is stored and CalculateFrameAutoTap is called before AutoTap is switched, so
        // the flag changes only after the new rate is in place.
        Singleton<InputHandler>.Instance.CalculateFrameAutoTap();
        Singleton<InputHandler>.Instance.AutoTap = AutoTapToggle.isOn;
    }

    public void ClearCurrency()
    {
        // Each currency is cleared only if its own toggle is on; only the hidden value is zeroed,
        // then Sync runs.
        if (ClearGoldToggle.isOn)
        {
            Singleton<CurrencyManager>.Instance.Gold.SetHidden(0);
            Singleton<CurrencyManager>.Instance.Gold.Sync();
        }

        if (ClearDataToggle.isOn)
        {
            Singleton<CurrencyManager>.Instance.Data.SetHidden(0);
            Singleton<CurrencyManager>.Instance.Data.Sync();
        }

        if (ClearCrystalsToggle.isOn)
        {
            Singleton<CurrencyManager>.Instance.Crystals.SetHidden(0);
            Singleton<CurrencyManager>.Instance.Crystals.Sync();
        }
    }

    public void OnResolutionChanged()
    {
        // The cast truncates, so a slider value of 2.7 gives 2.
        downscaler.ChangeResolution((int)resolutionSlider.value);
    }

    public void RefreshCommonQuests()
    {
        Singleton<QuestManager>.Instance.AssignCommonQuests();
    }

    public void ClearActiveQuests()
    {
        Singleton<QuestManager>.Instance.ClearActiveQuests();
    }

    private void RetrieveAchievements()
    {
        // Options are added only once, so the dropdown keeps the achievement list it had on the
        // first enable.
        if (AchievementDropDown.options.Count > 0) return;

        List<string> list = new List<string>();
        // Index 0 holds the repeatable achievement and Achievements[k] lands at dropdown index k +
        // 1, which SetAchievementCounter relies on.
        list.Add(Language.Get(Singleton<AchievementManager>.Instance.RepeatableAchievement.Name));
        for (int i = 0; i < Singleton<AchievementManager>.Instance.Achievements.Count; i++)
        {
            list.Add(Language.Get(Singleton<AchievementManager>.Instance.Achievements[i].Name));
        }
        AchievementDropDown.AddOptions(list);
    }

    public void SetAchievementCounter()
    {
        // double.Parse below throws on non-numeric counter text, leaving progress unchanged.
        int answer = AchievementDropDown.value;

        //repeatable achievement
        if (answer == 0) Singleton<AchievementManager>.Instance.RepeatableAchievement.Progress = double.Parse(AchievementCounterText.text);

        //common achievement
        else
        {
            // Undoes the one-slot shift from RetrieveAchievements, e.g. option 3 sets
            // Achievements[2].
            answer -= 1;
            Singleton<AchievementManager>.Instance.Achievements[answer].Progress = double.Parse(AchievementCounterText.text);
        }
    }

    public void FinishAllExpeditions()
    {
        // FindAll builds a new list of in-progress expeditions, so the loop runs over that list
        // rather than over ExpeditionList itself.
        List<Expedition> expedList = Singleton<ExpeditionManager>.Instance.ExpeditionList.FindAll(item => item.CurrentState == ExpeditionState.InProgress);
        foreach (Expedition expedition in expedList) expedition.FinishExpedition();
    }

    public void AlmostFinishAllExpeditions()
    {
        List<Expedition> expedList = Singleton<ExpeditionManager>.Instance.ExpeditionList.FindAll(item => item.CurrentState == ExpeditionState.InProgress);
        // Same filter as FinishAllExpeditions; only the call made on each expedition differs.
        foreach (Expedition expedition in expedList) expedition.AlmostFinishExpedition();
    }

    public void PrintPaused()
    {
        Singleton<GameManager>.Instance.PrintPausingObjects();
    }

    public void ToggleTopBar()
    {
        // The top panel's active state follows the toggle; ToggleDock does the same for the bottom
        // panel.
        Singleton<UIManager>.Instance.topPanel.gameObject.SetActive(TopBarToggle.isOn);
    }

    public void ToggleDock()
    {
        Singleton<UIManager>.Instance.bottomPanel.gameObject.SetActive(DockToggle.isOn);
    }

    public void ToggleUI()
    {
        Singleton<UIManager>.Instance.SetInGameCanvas(UIToggle.isOn);
    }

    public void ToggleBG()
    {
        // Deactivating the manager's GameObject also deactivates its children and stops its Update
        // calls.
        Singleton<BGManager>.Instance.gameObject.SetActive(BGToggle.isOn);
    }

    public void ToggleFleet()
    {
        Singleton<FleetManager>.Instance.gameObject.SetActive(FleetToggle.isOn);
    }

    public void SetTimeScale()
    {
        // float.Parse throws on bad text; 0 freezes scaled time and 1 is normal speed.
        Time.timeScale = float.Parse(timeScaleTxt.text);
    }
}
