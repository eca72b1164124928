/*
 * Models a player ability that is levelled with gold and used through a timed cycle of states:
 * Locked, Available, Effect, Cooldown, then back to Available. ProcessLevels recomputes the
 * upgrade cost and stat from base values, and Evaluate redraws the upgrade strip and info box
 * whenever gold, balance or player level changes. Each timer keeps a stored trigger time and a
 * length and is compared with TimeManager's server time every frame in Update, so a timer is never
 * decremented directly. Subclasses fill in the base values and override the trigger hooks to apply
 * their actual effect.
 */
using Sirenix.OdinInspector;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class AbilityBase : MonoBehaviour
{
    [HideInInspector]
    public ObscuredInt AbilityIndex;
    [HideInInspector]
    public ObscuredString AbilityName;
    [HideInInspector]
    public ObscuredString AbilityDescription;
    [HideInInspector]
    public ObscuredInt CurrentLevel;
    /// <summary>
    /// A value of zero or less counts as not met in both Evaluate and OnActionButtonPressed, so
    /// such an ability can never be bought through the action button.
    /// </summary>
    [HideInInspector]
    // THE LEVEL OF THE PLAYER THAT WILL DETERMINE IF AN ABILITY IS AVAILABLE TO BE SPAWNED OR NOT
    public ObscuredInt UnlockLevel;

    [HideInInspector]
    public ObscuredBool IsUnlocked;

    /// <summary>
    /// Recomputed by ProcessLevels; it is compared with the displayed gold to decide whether the
    /// action button does anything.
    /// </summary>
    [HideInInspector]
    public ObscuredDouble UpgradeCost;
    /// <summary>
    /// Cost at level 0; each level multiplies it by UnlockCostMultiplier.
    /// </summary>
    protected ObscuredDouble BaseUnlockCost;
    protected ObscuredInt UnlockCostMultiplier;

    /// <summary>
    /// Stat at level 0; CurrentStatValue grows linearly from it by StatIncreasePerLevel per level.
    /// </summary>
    protected ObscuredFloat BaseStat;
    protected ObscuredFloat StatIncreasePerLevel;

    [HideInInspector]
    public ObscuredFloat CurrentStatValue;
    protected ObscuredFloat NextStatValue;

    protected ObscuredFloat AffectedValue;

    /// <summary>
    /// A fraction copied from the game variables; for example, 0.25 adds a quarter to the base
    /// effect time.
    /// </summary>
    [HideInInspector]
    public ObscuredFloat PercentageEffectTimeIncrease;

    // duration of the ability's effect
    [HideInInspector]
    public ObscuredFloat CurrentEffectTime;
    protected ObscuredFloat EffectiveEffectTime;
    protected ObscuredFloat MaximumEffectTime
    {
        get {
            // Negative increases are floored at zero, so the result never drops below the base.
            // For example, a 10 s base with 0.5 gives 15 s.
            return _maximumEffectTime + (_maximumEffectTime * Mathf.Max(0f, PercentageEffectTimeIncrease));
        }
    }
    protected ObscuredFloat _maximumEffectTime;


    /// <summary>
    /// Clamped to 0..1 when it is used, so a reduction of 1 or more gives a cooldown of zero.
    /// </summary>
    [HideInInspector]
    public ObscuredFloat PercentageCooldownReduction;

    // time before an ability can be used again
    [HideInInspector]
    public ObscuredFloat CurrentCooldownTime;
    [HideInInspector]
    public ObscuredFloat EffectiveCooldownTime
    {
        get
        {
            // For example, a 60 s cooldown with a 0.25 reduction gives 45 s.
            return _maximumCooldownTime * (1f - Mathf.Clamp(PercentageCooldownReduction, 0, 1f));
        }
    }
    protected ObscuredFloat _maximumCooldownTime;

    /// <summary>
    /// Reads return the saved earlier trigger time while _useLast is set, which happens when an
    /// effect started before the previous cooldown had run out. Writes always go to _triggerTime.
    /// </summary>
    public DateTime triggerTime
    {
        get
        {
            return _useLast ? _lastTriggerTime : _triggerTime;
        }
        set
        {
            _triggerTime = value;
        }
    }
    /// <summary>
    /// Set by TriggerEffect and cleared by TriggerCooldown, which copies _lastTriggerTime back so
    /// an interrupted cooldown resumes from its original start.
    /// </summary>
    private bool _useLast;
    private DateTime _lastTriggerTime;
    private DateTime _triggerTime;

    // Current state of the ability manager
    private AbilityState _currentAbilityState = AbilityState.None;

    public AbilityState CurrentAbilityState
    {
        get
        {
            return (_currentAbilityState);
        }
        set
        {
            // verify if the state is not the same, we don't want to change the current state.
            if (_currentAbilityState == value)
                return;

            // During the switch the old state is still in _currentAbilityState, which lets
            // Available raise the counter only when it is entered from Cooldown. None has no case
            // and only updates the field.
            switch (value)
            {
                case AbilityState.Locked:
                    this.ButtonPanel.ChangeState(false, Singleton<AbilityManager>.Instance.disabledColor, Singleton<AbilityManager>.Instance.IconDisabledColor);
                    break;
                case AbilityState.Available:
                    if (_currentAbilityState == AbilityState.Cooldown)
                        Singleton<UIManager>.Instance.alertNotifHandler.UpdateAvailableAbilityCounter();

                    this.ButtonPanel.ChangeState(true, Singleton<AbilityManager>.Instance.availableColor, Singleton<AbilityManager>.Instance.IconAvailableColor, true);
                    break;
                case AbilityState.Effect:
                    this.ButtonPanel.Deactivate();
                    this.ButtonPanel.ChangeState(false, Singleton<AbilityManager>.Instance.activeColor, Singleton<AbilityManager>.Instance.IconUnavailableColor);
                    break;
                case AbilityState.Cooldown:
                    this.ButtonPanel.ChangeState(false, Singleton<AbilityManager>.Instance.cooldownColor, Singleton<AbilityManager>.Instance.IconUnavailableColor);

                    // Leaving the effect despawns the buff strip spawned by TriggerEffect(true).
                    // The reference is cleared so the strip is not despawned twice.
                    if (this.buffStrip != null)
                    {
                        Singleton<UIManager>.Instance.feedbackHandler.buffPanel.Despawn(this.buffStrip);
                        this.buffStrip = null;
                    }
                    break;

            }

            // setup the new state
            _currentAbilityState = value;
        }
    }
    protected Sprite AbilityIconSprite;

    [SerializeField]
    protected Color AbilityColor;
    [SerializeField]
    protected Color AbilityTxtColor;

    public AbilityIcon ButtonPanel;
    public AbilityUpgradeStrip UpgradeStrip;
    public AbilityContextualInfoBox infoBox;

    /// <summary>
    /// Whole seconds of effect left, rounded, shown as mm:ss on the button and buff strip.
    /// </summary>
    private ObscuredInt remainingSeconds;
    private TimedBuffElement buffStrip;

    public delegate void OnAbilityUpgradeAvailable();
    public delegate void OnAbilityUpgrade();
    public delegate void OnAbilityUsed();
    public delegate void OnAbilityRefreshed();

    /// <summary>
    /// Raised on every Evaluate in which the level threshold is met, not only when that changes.
    /// </summary>
    public OnAbilityUpgradeAvailable OnAbilityUpgradeAvailableEvent;
    public OnAbilityUpgrade OnAbilityUpgradeEvent;
    public OnAbilityUsed OnAbilityUsedEvent;
    public OnAbilityRefreshed OnAbilityRefreshedEvent;

    // used to adjust the trigger time when resuming.
    private float _ingamePauseDuration;

    /// <summary>
    /// Mirrors GameManager.IsPaused. Update changes it through PauseStateChanged only when the two
    /// differ.
    /// </summary>
    [ReadOnly]
    public bool IsAbilityPaused;
    /// <summary>
    /// Records which Use or refresh method last drove the ability.
    /// </summary>
    AbilityUsageType CurrentUsageType;

    /// <summary>
    /// Subscribes to singleton events, so CurrencyManager, GameManager and its player ship must
    /// already exist when this component wakes. Forcing Locked at the end also paints the button in
    /// disabled colours, because the starting state is None and the setter ignores same-state
    /// assignments.
    /// </summary>
    private void Awake()
    {
        // let's sign up for when the player's gold changes, so we can re-check the state of the abilities.
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += Evaluate;
        // also sign up for the balance changes, it can potentially make an ability affordable
        Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += Evaluate;

        Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent += Evaluate;

        // Register to the cooldown change signal
        Singleton<GameManager>.Instance.Variables.AbilityCooldownReductionMultiplier.OnValueChanged += AbilityCooldownChanged;
        // Register to the effectiveness change signal
        Singleton<GameManager>.Instance.Variables.AbilityEffectivenessMultiplier.OnValueChanged += AbilityEffectivenessChanged;

        infoBox.Init();
        infoBox.SetCallback(OnActionButtonPressed);
        infoBox.SetInfoCallback(InfoPressed);

        UpgradeStrip.AttachedAbility = this;

        CurrentAbilityState = AbilityState.Locked;
    }

    #region Evaluations

    /// <summary>
    /// Performs an init of the data, so on the second time of the resarch, the data will be reset to 0.
    /// </summary>
    public void PerformResearch()
    {
        // Clears the level and unlock flag. Because Unlock returns early while IsUnlocked is true,
        // clearing it lets a later purchase unlock the ability again. ProcessLevels then
        // recomputes the level-0 cost.
        this.CurrentLevel = 0;
        this.IsUnlocked = false;

        ProcessLevels();

        // A running effect is ended first so that TriggerCooldown restores any interrupted trigger
        // time and despawns the buff strip. TriggerRefresh then zeroes the timers and, at level 0,
        // puts the state back to Locked.
        if (this.CurrentAbilityState == AbilityState.Effect)
            TriggerCooldown();

        TriggerRefresh();
    }

    /// <summary>
    /// Check if the information displayed on the ability needs to be updated
    /// </summary>
    void Evaluate(int amount)
    {
        // Adapter that lets currency and level events, which pass an amount, reuse the
        // parameterless Evaluate. The amount is ignored.
        Evaluate();
    }

    protected void Evaluate()
    {
        // Player level, displayed gold and state are read fresh on each call, so Evaluate can run
        // from any event in any order.
        bool playerMeetsLevelThreshold = Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= UnlockLevel;
        BottomPanel panel = Singleton<UIManager>.Instance.bottomPanel;
        double coinAmount = Singleton<CurrencyManager>.Instance.Gold.Visual;

        // trigger the visuals if the player meets the level threshold and has the cash to unlock/upgrade it;
        if (UnlockLevel <= 0)
            playerMeetsLevelThreshold = false;

        // For example, player level 5, UnlockLevel 3, gold 120 and UpgradeCost 100 give true.
        // UnlockLevel 0 gives false whatever the gold.
        bool canUnlock = playerMeetsLevelThreshold && coinAmount >= UpgradeCost;

        // Background and icon tint show only whether any level is owned, independent of whether
        // the next level is affordable.
        this.UpgradeStrip.bg.sprite = CurrentLevel > 0 ? panel.activeTab : panel.disabledTab;
        this.UpgradeStrip.icon.color = CurrentLevel > 0 ? Color.white : panel.disabledColor;

        this.UpgradeStrip.ActionButtonImage.sprite = canUnlock ? panel.activeButton : panel.disabledButton;

        // Captured before Show so that the static OnNotifChanged fires only when the strip's alert
        // actually changes.
        var currentNotifState = UpgradeStrip.currentNotifState;

        if (canUnlock)
        {
            // Green marks an affordable first unlock; red marks an affordable upgrade of an owned
            // ability.
            if (CurrentLevel == 0)
            {
                this.UpgradeStrip.notif.Show(Notif.AlretType.Green);
                this.infoBox.notif.Show(Notif.AlretType.Green);
            }
            else
            {
                this.infoBox.notif.Show(Notif.AlretType.Red);
                this.UpgradeStrip.notif.Show(Notif.AlretType.Red);
            }
        }
        else
        {
            this.UpgradeStrip.notif.Show(Notif.AlretType.None);
            this.infoBox.notif.Show(Notif.AlretType.None);
        }

        if (UpgradeStrip.notif.currentState != currentNotifState)
        {
            if (AbilityUpgradeStrip.OnNotifChanged != null)
                AbilityUpgradeStrip.OnNotifChanged();
        }

        if (playerMeetsLevelThreshold)
        {
            if (OnAbilityUpgradeAvailableEvent != null)
                OnAbilityUpgradeAvailableEvent();
        }

        // The unlock message and the level-up texts are mutually exclusive, switched by the level
        // threshold alone.
        this.UpgradeStrip.upgradeMsgTxt.gameObject.SetActive(!playerMeetsLevelThreshold);

        this.UpgradeStrip.LevelUpText.gameObject.SetActive(playerMeetsLevelThreshold);
        this.UpgradeStrip.LevelUpInformationText.gameObject.SetActive(playerMeetsLevelThreshold);

        // Uses the state as it stood before this call; Locked shows the lock image and hides the
        // level text.
        this.infoBox.lvlHolder.color = _currentAbilityState == AbilityState.Locked ? panel.contextualLevelLock : panel.contextualLevelOpen;
        this.infoBox.lvlTxt.gameObject.SetActive(_currentAbilityState != AbilityState.Locked);

        this.infoBox.lockImg.SetActive(_currentAbilityState == AbilityState.Locked);

        this.infoBox.btnTexture.sprite = canUnlock ? panel.contextualPanel.activeButton : panel.contextualPanel.disabledButton;
        this.infoBox.icon.color = canUnlock ? Color.white : panel.contextualPanel.disabledColor_darker;
        this.infoBox.unlockMsg.gameObject.SetActive(CurrentLevel == 0 && !playerMeetsLevelThreshold);

        this.infoBox.UpdatePanelText(CurrentLevel, UpgradeCost, UnlockLevel, playerMeetsLevelThreshold);
    }

    /// <summary>
    /// Restores a saved level, cooldown length and trigger time. Everything is zeroed first, and
    /// SetNumberOfLevels then unlocks the ability and recomputes its cost. The state is Cooldown
    /// while trigger time plus cooldown is still ahead of server time: for example, triggered 100 s
    /// ago with a 300 s cooldown leaves 200 s, so Cooldown. An effect is never restored here; a
    /// saved use resumes as Cooldown.
    /// </summary>
    public virtual void Load(int level, float cooldown, DateTime triggerTime)
    {
        CurrentLevel = 0;
        CurrentCooldownTime = 0;
        CurrentEffectTime = 0;

        if (level > 0)
        {
            SetNumberOfLevels(level);

            this._triggerTime = triggerTime;
            CurrentCooldownTime = cooldown;
            float currentCooldown = (float)(this._triggerTime.AddSeconds(CurrentCooldownTime) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;

            if (currentCooldown <= 0)
                CurrentAbilityState = AbilityState.Available;
            else
                CurrentAbilityState = AbilityState.Cooldown;
        }
        else
        {
            // Usually already Locked from Awake, in which case the setter does nothing;
            // ProcessLevels still computes the level-0 cost.
            CurrentAbilityState = AbilityState.Locked;
            ProcessLevels();
        }
    }
    #endregion

    public void OnActionButtonPressed()
    {
        // Repeats Evaluate's threshold and gold checks rather than relying on the button's
        // visuals.
        bool playerMeetsLevelThreshold = Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= UnlockLevel;

        if (UnlockLevel <= 0)
            playerMeetsLevelThreshold = false;

        if (playerMeetsLevelThreshold && Singleton<CurrencyManager>.Instance.Gold.Visual >= UpgradeCost)
        {
            if (CurrentLevel == 0)
            {
                // Analytics are sent only for the first unlock, at level 0.
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AbilityEvent:Timeline_" + Singleton<ResearchHandler>.Instance.ResearchLevel + ":Ability_" + AbilityIndex + ":Unlocked");
            }

            // Upgrade is passed to Gold.Decrement as a callback instead of being called here.
            Singleton<CurrencyManager>.Instance.Gold.Decrement(UpgradeCost, Upgrade);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
        }
    }

    public void InfoPressed()
    {
        Singleton<AbilityManager>.Instance.ShowInfoWindow(this);
    }

    #region Unlock & Upgrade
    /// <summary>
    /// Based on the appropriate level, it will unlock the ability
    /// </summary>
    public virtual void Unlock()
    {
        // Runs only once per unlock. It moves only Locked to Available, so an ability that is
        // already in another state keeps it.
        if (IsUnlocked)
            return;

        this.ButtonPanel.Unlock();

        if (CurrentAbilityState == AbilityState.Locked)
            CurrentAbilityState = AbilityState.Available;

        IsUnlocked = true;
    }

    /// <summary>
    /// Levels up the ability
    /// </summary>
    public virtual void Upgrade()
    {
        // For example, level 2 becomes 3. From level 0 the call also unlocks the ability, through
        // SetNumberOfLevels.
        SetNumberOfLevels((CurrentLevel + 1));

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_ABILITY_LVL_UP);

        if (OnAbilityUpgradeEvent != null)
            OnAbilityUpgradeEvent();
    }
    /// <summary>
    /// Sets the number of levels for the upgrade
    /// </summary>
    /// <param name="numberOfLevels"></param>
    void SetNumberOfLevels(int numberOfLevels)
    {
        // Unlock runs before the level is set, so the state leaves Locked before ProcessLevels
        // calls Evaluate.
        Unlock();

        this.CurrentLevel = numberOfLevels;
        ProcessLevels();
    }

    //Recalculate the upgrade and unlock stats.
    public virtual void ProcessLevels()
    {
        // For example, base cost 100, multiplier 2, level 3 and discount 0.1 give 100 × 8 × 0.9 =
        // 720. The discount factor is floored at 0.02, so the cost never falls below 2% of the
        // undiscounted value.
        UpgradeCost = BaseUnlockCost * Math.Pow(UnlockCostMultiplier, CurrentLevel) * Mathf.Max(0.02f, (1f - Singleton<GameManager>.Instance.Variables.UpgradeDiscount.Value));
        // For example, BaseStat 10, an increase of 2 and level 3 give 16, and NextStatValue
        // becomes 18.
        CurrentStatValue = BaseStat + StatIncreasePerLevel * CurrentLevel;

        NextStatValue = CurrentStatValue + StatIncreasePerLevel;

        Evaluate();
    }
    #endregion

    /// <summary>
    /// Manages an ability
    /// </summary>
    public virtual void Update()
    {
        // The pause flag is compared with the ability's own flag, so PauseStateChanged fires only
        // on transitions.
        if (Singleton<GameManager>.Instance.IsPaused)
        {
            if (!IsAbilityPaused)
                PauseStateChanged(true);
        }
        else
        {
            if (IsAbilityPaused)
                PauseStateChanged(false);
        }

        if (IsAbilityPaused)
        {
            // Pause time is accumulated only during Effect. A cooldown therefore keeps running
            // against server time while the game is paused.
            if (_currentAbilityState == AbilityState.Effect)
                _ingamePauseDuration += Time.deltaTime;
            
            return;
        }

        switch (CurrentAbilityState)
        {
            case AbilityState.Effect:
                // Remaining time is trigger time plus effect length minus now. For example,
                // triggered 18 s ago with a 30 s effect gives 12 s, a fill of 0.4 and the text
                // "00:12".
                float currentEffectDuration = (float)(_triggerTime.AddSeconds(CurrentEffectTime) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;
                if (currentEffectDuration > 0f)
                {
                    this.ButtonPanel.abilityTimer.fillAmount = currentEffectDuration / (float)CurrentEffectTime;
                    remainingSeconds = Mathf.RoundToInt(currentEffectDuration);

                    if(this.ButtonPanel != null)
                        this.ButtonPanel.TimerText.text = string.Format("{0:00}:{1:00}", (int)remainingSeconds / 60, (int)remainingSeconds % 60);

                    if(this.buffStrip != null)
                        this.buffStrip.message.text = string.Format("{0:00}:{1:00}", (int)remainingSeconds / 60, (int)remainingSeconds % 60);
                }
                else
                {
                    // Cooldown is measured from the same trigger time as the effect, so the
                    // cooldown counts from the moment of use and includes the effect's duration.
                    CurrentEffectTime = 0;
                    TriggerCooldown();
                }
                break;
            case AbilityState.Cooldown:
                float currentCooldown = (float)(_triggerTime.AddSeconds(CurrentCooldownTime) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;
                if (currentCooldown > 0f)
                {
                    // Holds rounded seconds, split into mm:ss; for example, 125 gives "02:05".
                    int minutes = Mathf.RoundToInt(currentCooldown);

                    this.ButtonPanel.abilityTimer.fillAmount = currentCooldown / (float)CurrentCooldownTime;

                    if (this.ButtonPanel != null)
                        this.ButtonPanel.TimerText.text = string.Format("{0:00}:{1:00}", (int)minutes / 60, (int)minutes % 60);
                }
                else
                {
                    // TriggerRefresh zeroes the timers and returns the ability to Available, or to
                    // Locked at level 0.
                    TriggerRefresh();
                }
                break;
        }
    }

    #region Life Signals
    /// <summary>
    /// On resume, the trigger time moves forward by the pause time accumulated during the effect.
    /// For example, 5 s of pause ends the effect 5 s later, and pushes the cooldown end back by the
    /// same amount because both timers share the trigger time.
    /// </summary>
    protected virtual void PauseStateChanged(bool newState)
    {
        this.IsAbilityPaused = newState;

        if (newState == true)
            this._ingamePauseDuration = 0;
        else
            this._triggerTime = this._triggerTime.AddSeconds(this._ingamePauseDuration);

        return;
    }
    #endregion

    #region State Changers
    /// <summary>
    /// Triggers the visible state of the tap strip, so if the ability is currently in Cooldown the player will not see the time without activating it.
    /// </summary>
    protected virtual void TriggerCooldown()
    {
        // If the effect started while an earlier cooldown was still running, that cooldown's
        // trigger time is put back so it continues instead of a new one starting from this use.
        // Setting Cooldown also despawns the buff strip.
        if (this._useLast)
            this._triggerTime = this._lastTriggerTime;

        this._useLast = false;
        CurrentAbilityState = AbilityState.Cooldown;
    }

    /// <summary>
    /// Triggers the visible state of the tap strip.
    /// </summary>
    protected virtual void TriggerEffect(bool showStrip = false)
    {
        // Uses the CurrentCooldownTime stored at call time; UseAbility sets it first, while the
        // other Use methods leave it as it was. Any remaining time means a cooldown is being
        // interrupted, so its trigger time is saved.
        float currentCooldown = (float)(this._triggerTime.AddSeconds(CurrentCooldownTime) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;
        if (currentCooldown > 0f)
        {
            this._lastTriggerTime = this._triggerTime;
            _useLast = true;
        }
        else
        {
            _useLast = false;
        }

        // Using the ability again during an effect only restarts the timer from now if the new
        // duration beats the time left. For example, 4 s left with a new 10 s restarts at 10 s; 12
        // s left changes nothing. Either way it returns without a strip or OnAbilityUsedEvent.
        if (CurrentAbilityState == AbilityState.Effect)
        {
            float currentDuration = (float)(_triggerTime.AddSeconds(CurrentEffectTime) - Singleton<TimeManager>.Instance.ServerTime).TotalSeconds;
            if (currentDuration < EffectiveEffectTime)
            {
                CurrentEffectTime = EffectiveEffectTime;

                _triggerTime = Singleton<TimeManager>.Instance.ServerTime;
                _ingamePauseDuration = 0f;
            }
            return;
        }

        // The state is set before the trigger time and duration, so the Effect case in the state
        // setter deactivates the button first.
        CurrentAbilityState = AbilityState.Effect;
        CurrentEffectTime = EffectiveEffectTime;

        _triggerTime = Singleton<TimeManager>.Instance.ServerTime;

        // The buff strip is spawned only on request and removed again when the state moves to
        // Cooldown.
        if (showStrip)
        {
            this.remainingSeconds = Mathf.RoundToInt((float)CurrentEffectTime);
            this.buffStrip = Singleton<UIManager>.Instance.feedbackHandler.buffPanel.SpawnTimedBuffElement();
            this.buffStrip.icon.sprite = this.AbilityIconSprite;
            this.buffStrip.message.text = string.Format("{0:00}:{1:00}", (int)remainingSeconds / 60, (int)remainingSeconds % 60);
        }

        if (OnAbilityUsedEvent != null)
            OnAbilityUsedEvent();
    }

    public virtual void TriggerRefresh()
    {
        // Zeroes all timers and the pause accumulator, but leaves _triggerTime and _useLast
        // untouched.
        this.CurrentCooldownTime = 0f;
        this.CurrentEffectTime = 0f;
        this.EffectiveEffectTime = 0f;
        this._ingamePauseDuration = 0;

        if (CurrentLevel > 0)
            CurrentAbilityState = AbilityState.Available;
        else
            CurrentAbilityState = AbilityState.Locked;

        if (OnAbilityRefreshedEvent != null)
            OnAbilityRefreshedEvent();
    }

    /// <summary>
    /// Refreshes the cooldown, so the ability will move to Available state.
    /// </summary>
    public void RefreshCooldown()
    {
        // Skips any remaining cooldown and makes the ability usable again at once.
        this.CurrentUsageType = AbilityUsageType.Premium;

        TriggerRefresh();
    }

    /// <summary>
    /// Forces the ability to cooldown.
    /// </summary>
    public void SetIntoCooldown()
    {
        // Starts a full effective cooldown from now without any effect; for example, 60 s with a
        // 0.25 reduction gives 45 s.
        this._triggerTime = Singleton<TimeManager>.Instance.ServerTime;
        this.CurrentCooldownTime = this.EffectiveCooldownTime;

        CurrentAbilityState = AbilityState.Cooldown;
    }

    /// <summary>
    /// Sets the current cooldown time of the ability.
    /// </summary>
    public void ForceCooldownTime(float newTime)
    {
        // Changes only the length. Remaining time becomes trigger time plus newTime minus the
        // current server time.
        this.CurrentCooldownTime = newTime;
    }
    #endregion

    private void AbilityCooldownChanged()
    {
        // Copied only when the game variable signals a change; later uses read this copy.
        this.PercentageCooldownReduction = Singleton<GameManager>.Instance.Variables.AbilityCooldownReductionMultiplier.Value;
    }

    private void AbilityEffectivenessChanged()
    {
        this.PercentageEffectTimeIncrease = Singleton<GameManager>.Instance.Variables.AbilityEffectivenessMultiplier.Value;
    }

    public void UseAbility()
    {
        CurrentUsageType = AbilityUsageType.Normal;
        // Effect and cooldown lengths are fixed at the moment of use from the current multipliers,
        // so later multiplier changes do not alter a running timer.
        EffectiveEffectTime = MaximumEffectTime;
        CurrentCooldownTime = EffectiveCooldownTime;

        TriggerEffect();
    }

    public void UseSastaAbility(float duration)
    {
        CurrentUsageType = AbilityUsageType.Sasta;
        // Uses the caller's duration and shows the buff strip. CurrentCooldownTime is left as
        // previously stored.
        EffectiveEffectTime = duration;
        TriggerEffect(true);
    }

    public void UsePremiumAbility()
    {
        CurrentUsageType = AbilityUsageType.Premium;
        // Full effect length, with the stored cooldown length left unchanged.
        EffectiveEffectTime = MaximumEffectTime;

        TriggerEffect();
    }

    /// <summary>
    /// Each subclass supplies its own estimate of the ability's impact.
    /// </summary>
    public abstract double GetPotentialDPSIncrease();

    public abstract double GetPotentialEnemyHealthReduction();
}
