/*
 * Builds and drives the list of player abilities for the ability panel. Init configures eight
 * ability components from Config but puts only six of them, in a fixed order, into Abilities.
 * Load, Save, RefreshAll and PerformResearch then walk that list, pairing the ability at position
 * i with save slot Ability[i]. Two read-only properties summarize the list for the UI, and the
 * scroll methods move the panel's content with short DOTween animations. Init has to run before
 * Load or Save so that the list and the save slots line up.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
#pragma warning disable 0618
using UnityEngine;
#pragma warning restore 0618
using UnityEngine.UI;

public class AbilityManager : Singleton<AbilityManager>, ISaveable
{
    public AbilityConfig Config;
    /// <summary>
    /// Returns one past the position of the last unlocked ability, so locked abilities before it
    /// still count. With six abilities and only positions 0, 1 and 3 unlocked, the scan from the
    /// end stops at 3 and returns 4. An empty list, or one with nothing unlocked, gives 0.
    /// </summary>
    public int VisibleAbilities
    {
        get
        {
            for (int index = Abilities.Count - 1; index >= 0; index--)
            {
                if (Abilities[index].IsUnlocked)
                    return index + 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Green from any strip takes priority: the loop returns at the first Green even if a Red came
    /// earlier. Otherwise the result is Red if any strip showed Red, else None; other states are
    /// ignored.
    /// </summary>
    public Notif.AlretType NotifState
    {
        get
        {
            Notif.AlretType retType = Notif.AlretType.None;
            int count = Abilities.Count;
            for (int index = 0; index < count; index++)
            {
                Notif.AlretType stripState = Abilities[index].UpgradeStrip.currentNotifState;
                if (stripState == Notif.AlretType.Green)
                    return Notif.AlretType.Green;

                if (stripState == Notif.AlretType.Red)
                    retType = stripState;
            }

            return retType;
        }
    }

    public ScrollRect abilityScroller;
    public float stripOffset;
    public Laser LaserAbility;
    public MissileSalvo MissileSalvoAbility;
    public Buff BuffAbility;
    public Debuff DebuffAbility;
    public DoubleAttack DoubleAttackAbility;
    public SpiritBomb SpiritBombAbility;
    public GoldenEnemy GoldenEnemyAbility;
    public AutoTapper AutoTapperAbility;
    [ReadOnly] public List<AbilityBase> Abilities;

    [SerializeField] private AbilityInfoPanel infoWindow;
    public Color activeColor;
    public Color cooldownColor;
    public Color availableColor;
    public Color disabledColor;
    public Color IconAvailableColor;
    public Color IconUnavailableColor;
    public Color IconDisabledColor;

    /// <summary>
    /// The order of the Add calls is the save slot order used by Load and Save, so inserting or
    /// reordering abilities here shifts which saved level and cooldown each one receives.
    /// GoldenEnemy and AutoTapper are initialized but not added, so the list-driven methods never
    /// reach them.
    /// </summary>
    public void Init()
    {
        Abilities = new List<AbilityBase>();

        LaserAbility.Init(Config.laser);
        Abilities.Add(LaserAbility);

        MissileSalvoAbility.Init(Config.salvo);
        Abilities.Add(MissileSalvoAbility);

        BuffAbility.Init(Config.buff);
        Abilities.Add(BuffAbility);

        DebuffAbility.Init(Config.debuff);
        Abilities.Add(DebuffAbility);

        DoubleAttackAbility.Init(Config.doubleAttack);
        Abilities.Add(DoubleAttackAbility);

        SpiritBombAbility.Init(Config.spiritBomb);
        Abilities.Add(SpiritBombAbility);

        GoldenEnemyAbility.Init(Config.GoldenEnemy);
        AutoTapperAbility.Init(Config.AutoTapper);
    }

    public void Load()
    {
        for (int i = 0; i < Abilities.Count; i++)
        {
            int level = Singleton<SaveManager>.Instance.WorkingGameData.Ability[i].lvl;
            float cooldownTime = Singleton<SaveManager>.Instance.WorkingGameData.Ability[i].Cooldown;
            // DateTime.TryParse reads back the sortable form written by Save under any culture, and an
            // older string in the current culture. A string it cannot parse, such as an older one
            // saved under another culture, gives DateTime.MinValue.
            System.DateTime triggerTime;
            System.DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.Ability[i].TriggerTime, out triggerTime);
            Abilities[i].Load(level, cooldownTime, triggerTime);

        }
    }

    public void Save()
    {
        // Each ability is written to the slot with the same index it was read from in Load, so the
        // save data must already hold an entry for every ability in the list.
        for (int i = 0; i < Abilities.Count; i++)
        {
            Singleton<SaveManager>.Instance.WorkingGameData.Ability[i].lvl = Abilities[i].CurrentLevel;
            Singleton<SaveManager>.Instance.WorkingGameData.Ability[i].Cooldown = (float)Abilities[i].CurrentCooldownTime;
            Singleton<SaveManager>.Instance.WorkingGameData.Ability[i].TriggerTime = Abilities[i].triggerTime.ToString("s");
        }
    }

    [Button(ButtonSizes.Small)]
    public void RefreshAll()
    {
        for (int i = 0; i < Abilities.Count; i++)
        {
            Abilities[i].RefreshCooldown();
        }
    }

    public void PerformResearch()
    {
        for (int i = 0; i < Abilities.Count; i++)
        {
            Abilities[i].PerformResearch();
        }
    }

    public void ScrollTo(AbilityUpgradeStrip uiComponent)
    {
        // Forcing a canvas update first makes the layout, and so the strip's position, current
        // before the offset is measured.
        Canvas.ForceUpdateCanvases();
        RectTransform target = uiComponent.GetComponent<RectTransform>();
        // Both positions are converted into the scroller's local space. Their difference is how
        // far the content must move for the strip to reach the content's origin, and stripOffset
        // then shifts that target.
        Vector2 offset = (Vector2)abilityScroller.transform.InverseTransformPoint(abilityScroller.content.position) - (Vector2)abilityScroller.transform.InverseTransformPoint(target.position);
        // Completing any running tween first snaps the content to its last target, so a new scroll
        // does not start from a half-finished position.
        if (DOTween.IsTweening(abilityScroller.content)) DOTween.Complete(abilityScroller.content);
        abilityScroller.content.DOAnchorPosY(offset.y + stripOffset, 0.15f);
    }

    public void ScrollToStart()
    {
        Canvas.ForceUpdateCanvases();
        if (DOTween.IsTweening(abilityScroller.content)) DOTween.Complete(abilityScroller.content);
        abilityScroller.content.DOAnchorPosY(0, 0.15f);
    }

    public void ShowInfoWindow(AbilityBase ability)
    {
        infoWindow.Show(ability);
    }
}
