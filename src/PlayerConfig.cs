/*
 * Player damage and cost asset with default growth coefficients, critical rate and multiplier, and
 * projectile speed. It has no methods and no server update.
 */
using UnityEngine;
using SimpleJSON;

public class PlayerConfig : ScriptableObject
{
    public double BaseDamage;
    public double BaseCost;

    public float DamageMultiplierLevelInterval;
    public float DamageMultiplierCoefficient;

    public float DamageIncrementCoefficient = 1.07f;
    public float UpgradeCostCoefficient = 1.02f;

    public float BaseCriticalRate = 0.01f;
    public float BaseCriticalDamageMultiplier = 2f;

    public float ProjectileSpeed = 10f;
}
