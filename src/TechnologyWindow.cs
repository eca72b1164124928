using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// TechnologyWindow contains technology information. It informs about the
/// current damage bonus, as well as all available technologies to buy 
/// (and their upgrades). Also contains an access to the research tree
/// </summary>
public class TechnologyWindow : UIWindow
{
    #region Serialized props
    /// <summary>
    /// References the research tree that holds all the technologies
    /// </summary>
    [SerializeField]
    private ScrollRect scrollView;

    /// <summary>
    /// The prefab that represents technology UI container
    /// </summary>
    [SerializeField]
    private GameObject TechnologyPrefab;

    [SerializeField]
    private float scrollOffset;

    /// <summary>
    /// Research button linked to the UI window
    /// </summary>
    public Button researchBtn;

    /// <summary>
    /// Research button text
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI researchBtnTxt;

    /// <summary>
    /// Research reward counter
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI dataRewardTxt;

    /// <summary>
    /// Research unlock count
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI researchUnlockTxt;

    /// <summary>
    /// Color when button is disabled
    /// </summary>
    [SerializeField]
    private Color disabledColor;

    /// <summary>
    /// Color when button is active
    /// </summary>
    [SerializeField]
    private Color activeColor;

    /// <summary>
    /// The window that contains research information
    /// </summary>
    public ResearchWindow researchWindow;

    /// <summary>
    /// The window that contains technology information
    /// </summary>
    public TechnologyInfoWindow infoWindow;

    public TechHelpWindow techHelp;

    public ImplodingEmitter dataExplosion;
    #endregion

    #region Private props
    [SerializeField]
    private TextMeshProUGUI creditsTxt;

    [SerializeField]
    private LayoutGroup layoutGrp;

    [SerializeField]
    private CanvasGroup contentHider;

    /// <summary>
    /// The set of technologies that have been bought by player
    /// </summary>
    public TechnologySet ResearchedTechSet;

    /// <summary>
    /// The set of technologies that are available to be bought by player
    /// </summary>
    public TechnologySet UnlockedTechSet;

    /// <summary>
    /// The set of technologies that are not available yet (because change of galaxy is necessary)
    /// </summary>
    public TechnologySet LockedTechSet;

    public Button cancelButton;
    #endregion

    #region Events
    public delegate void OnTechClicked();

    public static OnTechClicked OnTechClickedEvent;
    public Color disabled_tech_color;
    #endregion
    [SerializeField]
    private Notif notif;
    public Sprite blueBtn;
    public Sprite greenBtn;

    #region Methods Init( )
    /// <summary>
    /// Subscribes once per call, so a second Init stacks duplicate handlers on each event; nothing
    /// shown unsubscribes them.
    /// </summary>
    public void Init()
    {
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += EvaluateButton;
        Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += EvaluateButton;
        Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += EvaluateButton;
        Technology.TechUnlockedEvent += OnTechUnlocked;
    }
    #endregion


    /// <summary>
    /// Runs on every crystal, data or galaxy change, so it also refreshes the data counter even
    /// while the window is hidden.
    /// </summary>
    public void EvaluateButton()
    {
        int requirement = Singleton<ResearchHandler>.Instance.Config.MinimumResearchGalaxyLevel;
        int galaxy = Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel;

        // The research button unlocks only once the current galaxy reaches the configured minimum;
        // equal counts as reached.
        researchBtn.interactable = galaxy >= requirement;
        researchBtnTxt.color = researchBtn.interactable ? activeColor : disabledColor;
        // The hint text is cleared when the button is usable, so the label never shows a stale
        // requirement.
        researchUnlockTxt.text = researchBtn.interactable ? string.Empty : "Reach <color=#FFFFFF><b>Galaxy </color><color=#FFAE00>" + requirement + "</color></b> to unlock.";

        creditsTxt.text = "<sprite=2>" + ((double)Singleton<CurrencyManager>.Instance.Data.Visual).DoubleToFormattedString();
    }

    public void AddTechTrigger()
    {
        // Index 0 must exist in the unlocked set, or the strip lookup in ScrollTo throws.
        ScrollTo(UnlockedTechSet, 0);

        //Play sound effect
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_RESEARCH_UNLOCKED);

        if (OnTechClickedEvent != null)
            OnTechClickedEvent();
    }

    public void OnResearchClicked()
    {
        //Show research window so that the player can click on it and learn new technologies
        researchWindow.Show();

        // The returned value is discarded here; it is computed again for the reward label when the
        // window is shown.
        Singleton<ResearchHandler>.Instance.CalculateDataPoints();

        //Play SE
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);
    }


    /// <summary>
    /// Shows info window with description of the selected technology
    /// </summary>
    /// <param name="tech"></param>
    public void ShowTechInfo(Technology tech)
    {
        infoWindow.UpdateValues(tech);
        infoWindow.Show();

        //SHow tech info SE
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_TECH_OPEN);
    }

    /// <summary>
    /// Creates a new technology item inside the UI
    /// </summary>
    public TechnologyElement CreateTechElement(TechnologyData techData)
    {
        GameObject techObj = Instantiate(TechnologyPrefab);
        return techObj.GetComponent<TechnologyElement>();
    }

    /// <summary>
    /// TechnologyIndex must be a valid index into the set's strips; there is no bounds check.
    /// </summary>
    public void ScrollTo(TechnologySet uiComponent, int TechnologyIndex = 0)
    {
        // Forces layout first so the target's position reflects the current content before the
        // offset is measured.
        Canvas.ForceUpdateCanvases();

        RectTransform target = uiComponent.techStrips[TechnologyIndex].GetComponent<RectTransform>();
        // Distance from the target to the content origin in the scroll view's local space; moving
        // the content by this brings the target to the top, then scrollOffset adjusts it.
        Vector2 localPoss = (Vector2)scrollView.transform.InverseTransformPoint(scrollView.content.position) - (Vector2)scrollView.transform.InverseTransformPoint(target.position);

        // Completing a running tween first keeps two scroll tweens from fighting over the
        // content's anchored position.
        if (DOTween.IsTweening(scrollView.content))
            DOTween.Complete(scrollView.content);

        scrollView.content.DOAnchorPosY(localPoss.y + scrollOffset, 0.25f);
    }

    /// <summary>
    /// Same as ScrollTo but aims at the first child of the content, which must have at least one
    /// child.
    /// </summary>
    public void ScrollToTop()
    {
        Canvas.ForceUpdateCanvases();

        RectTransform target = scrollView.content.GetChild(0).GetComponent<RectTransform>();
        Vector2 localPoss = (Vector2)scrollView.transform.InverseTransformPoint(scrollView.content.position) - (Vector2)scrollView.transform.InverseTransformPoint(target.position);

        if (DOTween.IsTweening(scrollView.content))
            DOTween.Complete(scrollView.content);

        scrollView.content.DOAnchorPosY(localPoss.y + scrollOffset, 0.25f);
    }

    /// <summary>
    /// Rebuills layout
    /// </summary>
    public void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollView.content);

        UpdateSetTexts();
    }

    /// <summary>
    /// Layout is rebuilt before the content is faded back in, so the player never sees the unsorted
    /// layout that Show hid with alpha 0.
    /// </summary>
    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
        RefreshLayout();
        contentHider.alpha = 1;
        EvaluateButton();
    }

    protected override void TweenUpdate()
    {
        // Holds the list at the top for every frame of the open tween.
        scrollView.verticalNormalizedPosition = 1f;
    }

    public override void Show()
    {
        // Content stays invisible until OnOpenComplete, after the layout is rebuilt.
        contentHider.alpha = 0;
        notif.Show(Notif.AlretType.None);

        double dataReward = Singleton<ResearchHandler>.Instance.CalculateDataPoints();
        dataRewardTxt.text = "<size=20>Get <sprite=2><b><color=yellow>" + dataReward.DoubleToFormattedString() + "</color></b>";

        base.Show();

        //Show the window and play open sound
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_DOCK_OPEN);
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Tech_Window");
    }

    public override void Hide()
    {
        base.Hide();

        //Play window close sound
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
    }
    public void UpdateSetTexts()
    {
        if (LockedTechSet.techStrips.Count > 0)
        {
            // The first locked strip's unlockLevel drives the header; a level of 0 or less gives a
            // negative value and the "all unlocked" text.
            int lockedGal = LockedTechSet.techStrips[0].unlockLevel - 1;

            if (lockedGal >= 0)
            {
                LockedTechSet.headerTxt.text = "Reach <color=#FFFFFF><b>Galaxy </color><color=#FFAE00>" + (lockedGal + 1) + "</color></b> to access new technologies";
            }
            else
            {
                LockedTechSet.headerTxt.text = "All technologies unlocked";
            }
        }
        else
        {
            LockedTechSet.headerTxt.text = "No technologies available";
        }

        if (UnlockedTechSet.techStrips.Count > 0)
        {
            UnlockedTechSet.headerTxt.text = "Select a technology to unlock";
        }

        else
            UnlockedTechSet.headerTxt.text = "All technologies available";

        if (ResearchedTechSet.techStrips.Count > 0)
        {
            // The multiplier is shown as a percentage over 1: a multiplier of 1.35 reads as a 35%
            // damage bonus.
            ResearchedTechSet.headerTxt.text = "<b>Technology Levels: <color=white>" + Singleton<TechnologyHandler>.Instance.totalTechLevels + "</color> => Damage Bonus: <color=white>" + ((Singleton<TechnologyHandler>.Instance.TechDamageMultiplier - 1) * 100) + "%";
        }

        else
            ResearchedTechSet.headerTxt.text = "No technologies researched";

        // All three sets re-check their state after the headers change, whether or not they have
        // strips.
        ResearchedTechSet.CheckState();
        LockedTechSet.CheckState();
        UnlockedTechSet.CheckState();
    }

    private void OnTechUnlocked()
    {
        // No notification appears before the player's ship has spawned.
        if (Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned)
        {
            notif.Show(Notif.AlretType.Green);
        }
    }
}
