/*
 * Drives the top HUD strip: currency texts, research level, player and enemy HP bars, the boss
 * fight/leave button with its net effect, and the event leaderboard icon. Awake hooks the text
 * updaters to currency, health, language and research events, and Load pushes the current values
 * once. CheckBossButtonState decides from the enemy type whether the button shows, and
 * SetFightButton styles it. The slide-in tween shows the net only when the button reads as fight.
 * Pressing the button slides it out, hides the net, toggles boss state in the enemy manager and
 * raises FightButtonPressEvent.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top Panel UI is used to show various quick actions and information
/// </summary>
public class TopPanel : MonoBehaviour
{
    #region Enemy
    /// <summary>
    /// Used for the Enemy's HP display
    /// </summary>
    [SerializeField]
    private DelayedFillMeter enemyHPBar;
    #endregion


    #region Player
    /// <summary>
    /// Used for the Player's HP display
    /// </summary>
    [SerializeField]
    private DelayedFillMeter playerHPBar;
    #endregion

    #region Currency
    /// <summary>
    /// Used to display Gold
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI goldDisplay;

    /// <summary>
    /// Used to display Crystals
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI crystalDisplay;

    /// <summary>
    /// Screen positions of the currency texts, read on each access so they follow the panel while
    /// it slides.
    /// </summary>
    public Vector3 goldCollectionPoint { get { return goldDisplay.transform.position; } }
    public Vector3 crystalCollectionPoint { get { return crystalDisplay.transform.position; } }
    #endregion

    #region Timeline
    /// <summary>
    /// Display research level achieved
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI ResearchLvlTxt;
    #endregion

    #region Fight Button
    [SerializeField]
    public Button BossButton;

    [SerializeField]
    private Image bossButtonImg;

    [SerializeField]
    private Sprite bossFightTexture;

    [SerializeField]
    private Sprite bossLeaveTexture;
    #endregion

    #region Boss Button
    [SerializeField]
    private TextMeshProUGUI BossButtonText;

    [SerializeField]
    private _2dxFX_Shiny_Reflect shineEffect;

    [SerializeField]
    private Transform net;

    [SerializeField]
    private GameObject net_UI;

    [SerializeField]
    private GameObject arrowPointer;
    #endregion

    private RectTransform selfRect;

    private RectTransform bossBtnRect;

    /// <summary>
    /// Resting Y captured in Awake; Remove slides the panel back to it.
    /// </summary>
    private float startY;

    /// <summary>
    /// Hidden position of the boss button; BossButtonExit slides back to this Y before deactivating
    /// the button.
    /// </summary>
    private Vector2 bossBtnStartPos;

    /// <summary>
    /// The localized labels are displayed, and they are also compared with the button text to tell
    /// the fight state from the leave state, so they are reloaded when the language changes.
    /// </summary>
    private string BOSS_FIGHT_TXT;
    private string BOSS_LEAVE_TXT;

    private StringBuilder coinTxt;
    private StringBuilder crystalTxt;
    /// <summary>
    /// Y that the boss button slides to when it enters.
    /// </summary>
    [SerializeField, SuffixLabel("anchored position Y")]
    private float fightBtnY = -95;

    public delegate void FightButtonPress();
    /// <summary>
    /// Raised after a boss button press, once the enemy manager has toggled the boss state.
    /// </summary>
    public FightButtonPress FightButtonPressEvent;

    public delegate void FirstFightButton();
    /// <summary>
    /// Raised only the first time the fight label is shown, as recorded by the saved quest flag.
    /// </summary>
    public FirstFightButton FirstFightButtonEvent;
    private void Awake()
    {
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += UpdateGold;
        Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += UpdateCrystals;
        PlayerHealthInfo.HealthChangedEvent += UpdatePlayerHP;
        Language.LanguageChangeEvent += RefreshButtonText;
        Singleton<ResearchHandler>.Instance.OnResearchLevelChangedEvent += UpdateResearchLevel;

        selfRect = GetComponent<RectTransform>();
        // Read in Awake before any tween has moved the panel, so it holds the starting position.
        startY = selfRect.anchoredPosition.y;

        bossBtnRect = BossButton.GetComponent<RectTransform>();
        bossBtnStartPos = bossBtnRect.anchoredPosition;

        // Stays hidden until UpdateResearchLevel sees a level above zero.
        ResearchLvlTxt.gameObject.SetActive(false);

        BOSS_FIGHT_TXT = Language.Get("BTN_FIGHT");
        BOSS_LEAVE_TXT = Language.Get("BTN_LEAVE");
        coinTxt = new StringBuilder("<sprite=1> ");
        // Starts the player bar full with a maximum of 100.
        playerHPBar.SetFull(100);
        float screenAspect = Singleton<UIManager>.Instance.screenAspect;
        // Narrower screens get a larger net. An aspect of 1.78 gives 1.25 times, 1.6 gives 1.5
        // times, and 1.33 falls through to 1.65 times. The factor multiplies the net's current
        // scale rather than replacing it.
        if (screenAspect >= 1.7f)
        {
            net.localScale = net.localScale * 1.25f;
        }
        else if (screenAspect >= 1.5f)
        {
            net.localScale = net.localScale * 1.5f;
        }
        else
        {
            net.localScale = net.localScale * 1.65f;
        }
    }

    private void OnDestroy()
    {
        PlayerHealthInfo.HealthChangedEvent -= UpdatePlayerHP;
        Language.LanguageChangeEvent -= RefreshButtonText;
    }

    /// <summary>
    /// Loads all information to the interface
    /// </summary>
    public void Load()
    {
        UpdateGold();
        UpdateCrystals();
        UpdateResearchLevel();
    }

    /// <summary>
    /// Updates the gold display
    /// </summary>
    public void UpdateGold()
    {
        double gold = Singleton<CurrencyManager>.Instance.Gold.Visual;
        // Values between zero and one show as zero, and negatives are clamped to zero. So 0.4 and
        // -3 both display 0, while 12.7 reaches the formatter unchanged.
        gold = (gold > 0 && gold < 1) ? 0 : gold;
        gold = gold < 0 ? 0 : gold;

        goldDisplay.text = "<sprite=1> " + gold.DoubleToFormattedString();
    }

    /// <summary>
    /// Updates the crystals display
    /// </summary>
    public void UpdateCrystals()
    {
        //Update Crystal text. No fraction if smaller than one
        double crystal = Singleton<CurrencyManager>.Instance.Crystals.Visual;
        crystal = (crystal > 0 && crystal < 1) ? 0 : crystal;
        crystal = crystal < 0 ? 0 : crystal;

        crystalDisplay.text = "<sprite=0>" + crystal.DoubleToFormattedString();
    }

    /// <summary>
    /// Updates (or clears) the research level achieved
    /// </summary>
    private void UpdateResearchLevel()
    {
        //research text should be hidden if current research level is 0 
        ResearchLvlTxt.gameObject.SetActive(Singleton<ResearchHandler>.Instance.ResearchLevel > 0);

        // The text is set even while hidden, so it is already correct once the level rises above
        // zero.
        ResearchLvlTxt.text = "Timeline " + Singleton<ResearchHandler>.Instance.ResearchLevel;
    }

    /// <summary>
    /// Updates the PLAYER's HP display - value is between [0-1]
    /// </summary>
    /// <param name="newAmount"></param>
    public void UpdatePlayerHP(float newAmount)
    {
        playerHPBar.FillByPercent(newAmount);
    }

    /// <summary>
    /// Sets the max HP of the ENEMY's HP DISPLAY and INSTANTLY SHOWS IT
    /// </summary>
    /// <param name="maxHp"></param>
    public void SetEnemyHP(double maxHp)
    {
        enemyHPBar.SetFull(maxHp);
    }

    /// <summary>
    /// Updates the ENEMY's HP DISPLAY
    /// </summary>
    public void UpdateEnemyHP(double currentHP)
    {
        enemyHPBar.SetFill(currentHP);
    }

    public void GetIn()
    {
        // Killing the running tween first stops a half-finished slide from fighting the new one.
        // GetIn moves the panel to -70, and Remove moves it back to the saved start Y.
        DG.Tweening.ShortcutExtensions.DOKill(selfRect, false);
        selfRect.DOAnchorPosY(-70, 0.25f);
    }

    public void Remove()
    {
        DG.Tweening.ShortcutExtensions.DOKill(selfRect, false);
        selfRect.DOAnchorPosY(startY, 0.25f);
    }

    public void SetBossButton(bool interactable)
    {
        BossButton.interactable = interactable;
    }

    public void BossButtonPressed()
    {
        // The button leaves before the boss state toggles, and listeners hear the event last.
        BossButtonExit();
        Singleton<EnemyShipManager>.Instance.ToggleBossState();
        if (FightButtonPressEvent != null) FightButtonPressEvent();
    }
    public void CheckBossButtonState()
    {
        // The button is hidden first, so any case not matched below leaves it off. One example is
        // a normal enemy while the boss is not being avoided.
        HideBossButton();
        switch (Singleton<EnemyShipManager>.Instance.CurrentEnemyType)
        {
            case EnemyType.Normal:
            case EnemyType.GoldenEnemy:
                if (Singleton<EnemyShipManager>.Instance.AvoidingBoss)
                {
                    SetFightButton(BOSS_FIGHT_TXT);
                }
                break;
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                SetFightButton(BOSS_LEAVE_TXT);
                break;

        }
    }

    private void SetFightButton(string txt)
    {
        BossButton.interactable = true;
        BossButtonText.text = txt;
        BossButtonEntry();
        // The label string picks the style. Fight uses the fight sprite at size 25; anything else
        // uses the leave sprite at size 23 and hides the arrow.
        if (txt == BOSS_FIGHT_TXT)
        {
            bossButtonImg.sprite = bossFightTexture;
            BossButtonText.fontSize = 25;

            // The saved flag is set before the popup, so the arrow, help popup and
            // FirstFightButtonEvent appear only once per save.
            if (!Singleton<SaveManager>.Instance.WorkingGameData.Quest.fightBtnShown)
            {
                Singleton<SaveManager>.Instance.WorkingGameData.Quest.fightBtnShown = true;
                arrowPointer.SetActive(true);

                Singleton<PopUpManager>.Instance.ShowFightHelp();

                if (FirstFightButtonEvent != null) FirstFightButtonEvent();
            }
        }
        else
        {
            bossButtonImg.sprite = bossLeaveTexture;
            BossButtonText.fontSize = 23;
            arrowPointer.SetActive(false);

        }
    }

    public void RefreshButtonText()
    {
        BOSS_FIGHT_TXT = Language.Get("BTN_FIGHT");
        BOSS_LEAVE_TXT = Language.Get("BTN_LEAVE");

        // Only a visible button is relabelled. Normal and golden enemies get the fight label;
        // every other enemy type gets leave.
        if (BossButton.gameObject.activeInHierarchy)
        {
            if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal ||
                Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy)
            {
                BossButtonText.text = BOSS_FIGHT_TXT;
            }
            else
            {
                BossButtonText.text = BOSS_LEAVE_TXT;
            }
        }
    }

    public void HideBossButton()
    {
        BossButton.gameObject.SetActive(false);
    }

    public void BossButtonEntry()
    {
        BossButton.gameObject.SetActive(true);

        DG.Tweening.ShortcutExtensions.DOKill(bossBtnRect, false);
        bossBtnRect.DOAnchorPosY(fightBtnY, 0.2f).OnComplete(() =>
        {
            // The label is checked when the slide finishes, so the net appears only in the fight
            // state.
            if (BossButtonText.text == BOSS_FIGHT_TXT)
            {
                ShowNet();
            }
        });
    }

    public void BossButtonExit()
    {
        // The net hides at once while the button slides out. The button object is deactivated only
        // when the slide completes.
        HideNet();

        DG.Tweening.ShortcutExtensions.DOKill(bossBtnRect, false);
        bossBtnRect.DOAnchorPosY(bossBtnStartPos.y, 0.2f).OnComplete(() =>
        {
            HideBossButton();

        });
    }

    private void ShowNet()
    {
        if (net.gameObject.activeSelf)
        {
            return;
        }

        // If the player ship has not spawned yet, a coroutine waits for it and calls ShowNet
        // again. That call passes the active check because the net is still inactive.
        if (!Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned)
        {
            StartCoroutine(DelayedShowNet());
            return;
        }

        net.DOKill();

        // The net starts at world Y 8 and drops to 5 over 0.2 seconds; HideNet raises it back to
        // 8.
        net.position = new Vector3(0, 8, 0);
        net.gameObject.SetActive(true);
        net_UI.gameObject.SetActive(true);

        net.DOMoveY(5, .2f);
        shineEffect.enabled = true;

    }

    private IEnumerator DelayedShowNet()
    {
        yield return new WaitUntil(() => Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned);
        ShowNet();
    }

    private void HideNet()
    {
        shineEffect.enabled = false;

        net.DOKill();
        // The net deactivates only after it has risen, while its UI part switches off immediately.
        net.DOMoveY(8, .3f).OnComplete(() =>
        {
            net.gameObject.SetActive(false);
        });

        net_UI.gameObject.SetActive(false);
    }

    #region Leaderboard functions
    /// <summary>
    /// The event's icon, its timer and its candy counter
    /// </summary>
    [SerializeField]
    private Button leaderboardButton;

    [SerializeField]
    private GameObject eventTimer;

    [SerializeField]
    private TextMeshProUGUI collectableCounterTxt;

    /// <summary>
    /// showTimer sets both the event timer and the collectable counter through SetTimerandCounter.
    /// </summary>
    public void ShowLeaderboardIcon(bool showTimer)
    {
        leaderboardButton.gameObject.SetActive(true);
        SetTimerandCounter(showTimer);
    }

    public void SetTimerandCounter(bool newState = true)
    {
        eventTimer.SetActive(newState);
        collectableCounterTxt.gameObject.SetActive(newState);
    }

    public void HideLeaderboardIcon()
    {
        leaderboardButton.gameObject.SetActive(false);
    }

    public void UpdateCollectableCounter()
    {
        // Uses EventCurrency's own ToString, not the formatter used by the other currency texts.
        collectableCounterTxt.text = Singleton<CurrencyManager>.Instance.EventCurrency.ToString();
    }

    public void DisableLeadboardButton()
    {
        leaderboardButton.interactable = false;
    }

    public void EnableLeadboardButton()
    {
        leaderboardButton.interactable = true;
    }

    #endregion
}
