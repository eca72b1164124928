/// <summary>
/// One live multiplier of GameManager.Variables or ShipSpecificBonuses: a base value plus the bonus
/// that technologies, fleet perks and abilities add and remove. Value is base + bonus, so a base
/// of 1 with a bonus of 0.25 reads 1.25.
/// </summary>
public class ModifiableStat
{
    public delegate void ValueChanged();

    /// <summary>
    /// Raised on every change of the base or the bonus.
    /// </summary>
    public ValueChanged OnValueChanged;

    private float _base;
    private float _bonus;

    public float Value
    {
        get { return _base + _bonus; }
    }

    public float bonus
    {
        get { return _bonus; }
        set
        {
            _bonus = value;
            Changed();
        }
    }

    /// <summary>
    /// Replaces the base and keeps the bonus, so bonuses added before seeding survive it.
    /// </summary>
    public void SetBase(float baseValue)
    {
        _base = baseValue;
        Changed();
    }

    private void Changed()
    {
        if (OnValueChanged != null)
            OnValueChanged();
    }
}
