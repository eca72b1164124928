/// <summary>
/// One ship's own bonuses from its perks; each starts at 0 and is added to the global multiplier.
/// </summary>
public class ShipSpecificBonuses
{
	public ModifiableStat AttackSpeed = new ModifiableStat();

	public ModifiableStat CriticalRate = new ModifiableStat();

	public ModifiableStat CriticalDamageMultiplier = new ModifiableStat();

	public ModifiableStat DamageMultiplier = new ModifiableStat();
}
