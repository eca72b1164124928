/*
 * Timed ability that forces a golden enemy. While the effect runs, the enemy manager's
 * ForcedGoldenEnemySpawn flag is set and a golden enemy is shown; the flag is cleared when
 * cooldown begins. It takes a generic AbilityData and has no level-scaled stat.
 */
using UnityEngine;

public class GoldenEnemy : AbilityBase
{
    public void Init(AbilityData data)
    {
        //Essentials
        AbilityIndex = data.index;
        AbilityName = data.Name;
        AbilityDescription = data.Description;
        UnlockLevel = data.unlockLevel;
        _maximumCooldownTime = data.CooldownTime;
        _maximumEffectTime = data.EffectTime;
        BaseUnlockCost = data.BaseCost;
        UnlockCostMultiplier = data.UpgradeCostCoefficient;
        AbilityIconSprite = data.AbilityIcon;
        ButtonPanel.Icon.sprite = data.AbilityIcon;

        //Specific
        StatIncreasePerLevel = 0;

        ButtonPanel.Init(this);

        ProcessLevels();
    }
    
    protected override void TriggerEffect(bool showStrip = false)
    {
        // Always passes true, whatever showStrip value the caller gave.
        base.TriggerEffect(true);

        Singleton<EnemyShipManager>.Instance.ForcedGoldenEnemySpawn = true;
        Singleton<EnemyShipManager>.Instance.ShowGoldenEnemy();
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        Singleton<EnemyShipManager>.Instance.ForcedGoldenEnemySpawn = false;
    }

    public override double GetPotentialDPSIncrease()
    {
        return 0;
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        return 0;
    }
}
