/*
 * Drives the missions window: a pooled list of quest strips split into scripted and common
 * sections, plus a daily boss panel with day tabs and a countdown to the next server day. Init
 * fills the day tabs and refills them whenever the language changes. SetStates colors the tabs
 * from the current streak each time the window is enabled. A one-second tween held in TimerTween
 * refreshes the countdown and re-arms itself only while the fight button is interactable, so
 * OnEnable, SetFightButtonState and UpdateTimer all start or kill that same tween. Content stays
 * invisible until the open animation ends and the layout is rebuilt.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.UI;

public class MissionsWindow : UIWindow
{
    [SerializeField] private ScrollRect scroller;
    [SerializeField] private CanvasGroup contentHolder;

    [Header("Quests")]
    [SerializeField] private Transform scriptedQuestStripPrefab;
    [SerializeField] private RectTransform scriptedQuestHolder;
    [SerializeField] private Transform commonQuestStripPrefab;
    [SerializeField] private RectTransform commonQuestHolder;
    public Sprite claimSprite;
    public Sprite goToSprite;
    public Sprite activeStar;
    public Sprite disabledStar;

    [Header("DailyBoss")]
    [SerializeField] private GameObject dailyBossElement;
    [SerializeField] private TextMeshProUGUI timerTxt;
    [SerializeField] private Button fightBtn;
    [SerializeField] private TextMeshProUGUI fightBtnTxt;
    [SerializeField] private DayTab[] dayTabs;
    [SerializeField] private CanvasGroup dayTabHolder;
    [SerializeField] private RectTransform currentDayIndicator;
    [SerializeField] private GameObject lockedOverlay;
    [SerializeField] private TextMeshProUGUI lockTxt;
    [SerializeField] private Image dailyBossBG;
    [SerializeField] Color defaultColor;
    [SerializeField] Color currentColor;
    [SerializeField] Color completeColor;

    /// <summary>
    /// Read from the enemy ship manager's config in Init.
    /// </summary>
    private int dailyBossUnlockDistance;

    private System.TimeSpan timeTillReset;
    private Tween TimerTween;

    protected override void OnEnable()
    {
        // Same rule as in SetFightButtonState: the countdown runs only while fighting is allowed.
        if (fightBtn.interactable)
            TimerTween = DOVirtual.DelayedCall(1f, UpdateTimer);
        else
            TimerTween.Kill();

        SetStates();
    }

    protected override void OnDisable()
    {
        TimerTween.Kill();
    }

    public override void Hide()
    {
        base.Hide();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);
    }

    public override void Show()
    {
        // Hidden here and revealed in OnOpenComplete after the layout rebuild, so the strips are
        // never seen mid-layout.
        contentHolder.alpha = 0f;
        base.Show();
    }

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();

        RefreshLayout();
        contentHolder.alpha = 1f;
    }

    protected override void TweenUpdate()
    {
        // Keeps the list scrolled to the top (1 is the top in normalized position) on every tween
        // update.
        scroller.verticalNormalizedPosition = 1f;
    }

    public void Init()
    {
        SetDays();

        fightBtn.interactable = false;

        // Each Init call adds another subscription, so Init is meant to run once.
        Language.LanguageChangeEvent += SetDays;

        dailyBossUnlockDistance = Singleton<EnemyShipManager>.Instance.Config.DailyBeastMinimumDistanceRequirement;
    }

    public void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(scroller.content);
    }

    public void SetDays()
    {
        // Precondition: dayTabs holds at least as many entries as dailyRewards. Tab labels are
        // 1-based, so index 0 shows day 1.
        int count = Singleton<EnemyShipManager>.Instance.Config.dailyRewards.Count;
        for (int i = 0; i < count; i++)
        {
            dayTabs[i].SetParams(i + 1, (double)Singleton<EnemyShipManager>.Instance.Config.dailyRewards[i].val);
        }
    }

    public void SetStates()
    {
        int daysInRow = (int)Singleton<EnemyShipManager>.Instance.NumberOfDaysInARow;
        int count = dayTabs.Length;
        for (int i = 0; i < count; i++)
        {
            // With daysInRow 2, tabs 0 and 1 get the complete color with false, tab 2 gets the
            // current color and the indicator slides to its x over 0.1 s, and later tabs get the
            // default color. If the streak reaches dayTabs.Length, no tab is current and the
            // indicator stays where it was.
            if (i == daysInRow)
            {
                dayTabs[i].SetState(currentColor, true);
                currentDayIndicator.DOMoveX(dayTabs[i].transform.position.x, 0.1f);
            }
            else if (i < daysInRow)
            {
                dayTabs[i].SetState(completeColor, false);
            }
            else
            {
                dayTabs[i].SetState(defaultColor, true);
            }
        }

        dailyBossElement.SetActive(false);
    }


    public void SetFightButtonState(bool activate)
    {
        fightBtn.interactable = activate;

        if (fightBtn.interactable)
            TimerTween = DOVirtual.DelayedCall(1f, UpdateTimer);
        else
            TimerTween.Kill();
    }

    private void UpdateTimer()
    {
        // Time left until the next midnight of server time. At 21:15:30 this gives 02:44:30, shown
        // as hours, minutes and seconds with two digits each.
        timeTillReset = Singleton<TimeManager>.Instance.ServerTime.Date.AddDays(1).Subtract(Singleton<TimeManager>.Instance.ServerTime);

        timerTxt.text = "<size=20><color=#222222>" + Language.Get("DAILYBOSS_TIME") + "\n</size></color><b><color=white>" + string.Format("{0:00}:{1:00}:{2:00}", timeTillReset.Hours, timeTillReset.Minutes, timeTillReset.Seconds);

        if (fightBtn.interactable)
            TimerTween = DOVirtual.DelayedCall(1f, UpdateTimer);
        else
            TimerTween.Kill();
    }

    public void AddQuest(QuestBase quest)
    {
        Transform t;
        if (quest.questData.questType == QuestType.SCRIPTED)
        {
            t = PoolManager.Pools["UIPool"].Spawn(scriptedQuestStripPrefab, Vector3.zero, Quaternion.identity);
            // SetParent keeps the world transform by default, so local scale and rotation are
            // reset below to undo any change from reparenting.
            t.SetParent(scriptedQuestHolder);
            ScriptedQuestStrip strip = t.GetComponent<ScriptedQuestStrip>();
            strip.SetParams(quest);
        }
        else
        {
            t = PoolManager.Pools["UIPool"].Spawn(commonQuestStripPrefab, Vector3.zero, Quaternion.identity);
            t.SetParent(commonQuestHolder);
            QuestStrip strip = t.GetComponent<QuestStrip>();
            strip.SetParams(quest);
        }
        // Moving the strip to the last sibling puts the newest quest at the end of its section.
        t.SetAsLastSibling();
        t.localScale = Vector3.one;
        t.localRotation = Quaternion.identity;
    }

    public void RemoveQuest(QuestBase quest)
    {
        // Clearing UIComponent after the despawn makes a repeated call for the same quest do
        // nothing.
        if (quest.UIComponent != null)
        {
            PoolManager.Pools["UIPool"].Despawn(quest.UIComponent.transform);
            quest.UIComponent = null;
        }
    }
}
