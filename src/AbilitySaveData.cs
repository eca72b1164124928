/*
 * Per-ability save record; level and cooldown start at zero, and the trigger time starts as
 * DateTime.MinValue text.
 */
using System;

[Serializable]
public class AbilitySaveData
{
    public int lvl;
    public float Cooldown;
    public string TriggerTime;

    public AbilitySaveData()
    {
        this.lvl = 0;
        Cooldown = 0;
        TriggerTime = DateTime.MinValue.ToString();
    }
}
