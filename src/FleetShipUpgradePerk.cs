/*
 * Applies one fleet-ship perk as an additive bonus on the game-wide variables held by GameManager,
 * scaled by how many levels the perk has. Activate first calls Deactivate to subtract whatever it
 * last added. It then stores the new level, computes AffectedAmount and adds it to the stat picked
 * by statType. Deactivate subtracts AffectedAmount and zeroes it. Because the add and the subtract
 * use the same stored amount, repeated calls leave the shared bonus holding only the current
 * level's contribution.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Struct to handle upgrades to Fleet Ships
/// </summary>
[Serializable]
public class FleetShipUpgradePerk
{
	public string name;
	public FleetShip FleetShipObject;
	public FleetShipUpgradeStats statType;

	/// <summary>
	/// Bonus per level; Activate multiplies it by Level to get AffectedAmount.
	/// </summary>
	public ObscuredFloat Amount;
	public ObscuredFloat AffectedAmount;

	public int Level;

	public FleetShipUpgradePerk(FleetShip owner)
	{
		FleetShipObject = owner;

		Level = 0;
	}

	/// <summary>
	/// Sets the perk to an absolute level, not an increment. Example: with Amount 0.1, Activate(3)
	/// adds 0.3. A later Activate(5) first removes that 0.3 and then adds 0.5, so the shared bonus
	/// rises by a net 0.2.
	/// </summary>
	public void Activate(int numberOfLevels)
	{
		Deactivate();
		Level = numberOfLevels;

		// Computed after Deactivate has zeroed the old value, so the stored amount always matches
		// what this call adds below.
		AffectedAmount = Level * Amount;

		switch (statType)
		{
			case FleetShipUpgradeStats.None:
				Debug.Log("No stat provided!");

				break;
			case FleetShipUpgradeStats.SelfDamageMultiplier:
				// Self stats are looked up in the FleetShipBonus map by the owning ship passed to
				// the constructor.
				Singleton<GameManager>.Instance.Variables.FleetShipBonus[FleetShipObject].DamageMultiplier.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.SelfASMultiplier:
				Singleton<GameManager>.Instance.Variables.FleetShipBonus[FleetShipObject].AttackSpeed.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllDamageMultiplier:
				Singleton<GameManager>.Instance.Variables.AllDamageMultiplier.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllCritRate:
				Singleton<GameManager>.Instance.Variables.AllCriticalRate.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllCritDamageMultiplier:
				Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllASMultiplier:
				Singleton<GameManager>.Instance.Variables.AllASMultiplier.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.GoldDroppedMultiplier:
				Singleton<GameManager>.Instance.Variables.GoldDropMultiplier.bonus += AffectedAmount;
				break;
			case FleetShipUpgradeStats.DamageToBossMultiplier:
				Singleton<GameManager>.Instance.Variables.DamageToBossMultiplier.bonus += AffectedAmount;
				break;
			default:
				break;
		}
	}

	public void Deactivate()
	{
		switch (statType)
		{
			case FleetShipUpgradeStats.None:
				Debug.Log("No stat provided!");

				break;
			case FleetShipUpgradeStats.SelfDamageMultiplier:
				Singleton<GameManager>.Instance.Variables.FleetShipBonus[FleetShipObject].DamageMultiplier.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.SelfASMultiplier:
				Singleton<GameManager>.Instance.Variables.FleetShipBonus[FleetShipObject].AttackSpeed.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllDamageMultiplier:
				Singleton<GameManager>.Instance.Variables.AllDamageMultiplier.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllCritRate:
				Singleton<GameManager>.Instance.Variables.AllCriticalRate.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllCritDamageMultiplier:
				Singleton<GameManager>.Instance.Variables.AllCriticalDamageMultiplier.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.AllASMultiplier:
				Singleton<GameManager>.Instance.Variables.AllASMultiplier.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.GoldDroppedMultiplier:
				Singleton<GameManager>.Instance.Variables.GoldDropMultiplier.bonus -= AffectedAmount;
				break;
			case FleetShipUpgradeStats.DamageToBossMultiplier:
				Singleton<GameManager>.Instance.Variables.DamageToBossMultiplier.bonus -= AffectedAmount;
				break;
			default:
				break;
		}

		// Zeroing means a second Deactivate subtracts nothing instead of removing the bonus twice.
		AffectedAmount = 0;
	}
}
