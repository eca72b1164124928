/*
 * Implements a missile salvo ability. While the effect phase lasts, a coroutine spawns pooled
 * homing missiles from the ability's position in rounds a quarter second apart. Each missile
 * carries SalvoDPS as its damage, so the stat scales every missile, and GetPotentialDPSIncrease
 * reports that per-missile value. The coroutine ends by itself once the state leaves Effect, and
 * it holds between rounds while the ability is paused.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class MissileSalvo : AbilityBase
{
    SalvoData data;

    public Transform SalvoProjectilePrefab;

    public void Init(SalvoData data)
    {
        this.data = data;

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

        BaseStat = data.BaseDamagePercentage;
        StatIncreasePerLevel = data.PercentageIncreasePerLevel;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels; //adding EL
        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        float temp = CurrentStatValue;

        if (CurrentLevel < 1)
            temp += StatIncreasePerLevel;

        UpgradeStrip.UpdatePanelText(AbilityName, Language.Get(data.Description).Replace("X", temp.ToString()), CurrentLevel, (double)UpgradeCost, UnlockLevel, "+" + ((float)NextStatValue - CurrentStatValue) + "% DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        StartCoroutine(SalvoEffect());

        Singleton<UIManager>.Instance.feedbackHandler.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        StopCoroutine(SalvoEffect());
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        if (CurrentAbilityState != AbilityState.Effect)
            return;
    }

    IEnumerator SalvoEffect()
    {
        // Checked once per round, so a round that has already started finishes spawning.
        while (CurrentAbilityState == AbilityState.Effect)
        {
            // Integer Range excludes the upper bound, so each round fires 1 or 2 missiles.
            int missilesPerRound = UnityEngine.Random.Range(1, 3);

            for (int i = 0; i < missilesPerRound; i++)
            {
                Transform projectile = PoolManager.Pools["Projectiles_Player"].Spawn(SalvoProjectilePrefab);
                projectile.position = transform.position;
                projectile.GetComponent<PlayerProjectile>().Spawn(SalvoDPS(), false);

                HomingMovement projectileMove = projectile.GetComponent<HomingMovement>();

                Vector3 dir = Vector3.zero;

                // Values 51 to 99 send the missile right, and 0 to 50 send it left.
                if (UnityEngine.Random.Range(0, 100) > 50)
                    dir.x = 1;
                else
                    dir.x = -1;

                // The upward component lies in [0,1]; for example, (1, 0.5) normalizes to about
                // (0.894, 0.447).
                dir.y = UnityEngine.Random.Range(0f, 1f);
                dir.Normalize();

                projectileMove.Init(new object[] { dir });
            }

            yield return new WaitForSeconds(0.25f);
            // The pause wait comes after the round delay, so no new round starts while paused.
            yield return new WaitUntil(() => !IsAbilityPaused);
        }
    }

    public double SalvoDPS()
    {
        // Ship damage times the level-scaled stat times a fixed factor; for example, damage 200
        // and stat 50 give about 100.
        return Singleton<GameManager>.Instance.PlayerShipObject.GetCurrentLevelDamage() * CurrentStatValue * (0.0099999997764825821d);
    }

    public override double GetPotentialDPSIncrease()
    {
        return SalvoDPS();
    }

    public override double GetPotentialEnemyHealthReduction()
    {
        return 0;
    }

}
