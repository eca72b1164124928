/// <summary>
/// Holds achievement ID strings as compile-time constants, one per achievement tier. There are
/// twelve achievement families, from deathly_precision to time_orb_collector, and each has tiers i
/// to v, which gives sixty constants declared in no fixed order. Because they are const, each value
/// is copied into the calling code at compile time, so changing a string requires rebuilding every
/// assembly that uses it. The class offers no array or method to index them, so a lookup by family
/// and tier has to name the field directly.
/// </summary>
public static class GPGSIds
{
    public const string achievement_deathly_precision_v = "YOUR_ACHIEVEMENT_ID_DEATHLY_PRECISION_V";
    public const string achievement_titan_killer_iv = "YOUR_ACHIEVEMENT_ID_TITAN_KILLER_IV";
    public const string achievement_collector_i = "YOUR_ACHIEVEMENT_ID_COLLECTOR_I";
    public const string achievement_galactic_mogul_ii = "YOUR_ACHIEVEMENT_ID_GALACTIC_MOGUL_II";
    public const string achievement_galactic_mogul_v = "YOUR_ACHIEVEMENT_ID_GALACTIC_MOGUL_V";
    public const string achievement_deathly_precision_ii = "YOUR_ACHIEVEMENT_ID_DEATHLY_PRECISION_II";
    public const string achievement_galactic_ambassador_ii = "YOUR_ACHIEVEMENT_ID_GALACTIC_AMBASSADOR_II";
    public const string achievement_collector_v = "YOUR_ACHIEVEMENT_ID_COLLECTOR_V";
    public const string achievement_relentless_ii = "YOUR_ACHIEVEMENT_ID_RELENTLESS_II";
    public const string achievement_galactic_mogul_iv = "YOUR_ACHIEVEMENT_ID_GALACTIC_MOGUL_IV";
    public const string achievement_relentless_v = "YOUR_ACHIEVEMENT_ID_RELENTLESS_V";
    public const string achievement_titan_killer_i = "YOUR_ACHIEVEMENT_ID_TITAN_KILLER_I";
    public const string achievement_conqueror_i = "YOUR_ACHIEVEMENT_ID_CONQUEROR_I";
    public const string achievement_deathly_precision_iii = "YOUR_ACHIEVEMENT_ID_DEATHLY_PRECISION_III";
    public const string achievement_conqueror_ii = "YOUR_ACHIEVEMENT_ID_CONQUEROR_II";
    public const string achievement_galactic_ambassador_iv = "YOUR_ACHIEVEMENT_ID_GALACTIC_AMBASSADOR_IV";
    public const string achievement_collector_ii = "YOUR_ACHIEVEMENT_ID_COLLECTOR_II";
    public const string achievement_relentless_iv = "YOUR_ACHIEVEMENT_ID_RELENTLESS_IV";
    public const string achievement_time_traveller_iii = "YOUR_ACHIEVEMENT_ID_TIME_TRAVELLER_III";
    public const string achievement_galactic_ambassador_iii = "YOUR_ACHIEVEMENT_ID_GALACTIC_AMBASSADOR_III";
    public const string achievement_titan_killer_v = "YOUR_ACHIEVEMENT_ID_TITAN_KILLER_V";
    public const string achievement_enlightened_armaments_iii = "YOUR_ACHIEVEMENT_ID_ENLIGHTENED_ARMAMENTS_III";
    public const string achievement_conqueror_iv = "YOUR_ACHIEVEMENT_ID_CONQUEROR_IV";
    public const string achievement_enlightened_armaments_ii = "YOUR_ACHIEVEMENT_ID_ENLIGHTENED_ARMAMENTS_II";
    public const string achievement_tech_specialist_iii = "YOUR_ACHIEVEMENT_ID_TECH_SPECIALIST_III";
    public const string achievement_titan_killer_iii = "YOUR_ACHIEVEMENT_ID_TITAN_KILLER_III";
    public const string achievement_collector_iv = "YOUR_ACHIEVEMENT_ID_COLLECTOR_IV";
    public const string achievement_galactic_ambassador_i = "YOUR_ACHIEVEMENT_ID_GALACTIC_AMBASSADOR_I";
    public const string achievement_enlightened_armaments_i = "YOUR_ACHIEVEMENT_ID_ENLIGHTENED_ARMAMENTS_I";
    public const string achievement_midas_touch_iii = "YOUR_ACHIEVEMENT_ID_MIDAS_TOUCH_III";
    public const string achievement_deathly_precision_iv = "YOUR_ACHIEVEMENT_ID_DEATHLY_PRECISION_IV";
    public const string achievement_conqueror_iii = "YOUR_ACHIEVEMENT_ID_CONQUEROR_III";
    public const string achievement_enlightened_armaments_iv = "YOUR_ACHIEVEMENT_ID_ENLIGHTENED_ARMAMENTS_IV";
    public const string achievement_midas_touch_i = "YOUR_ACHIEVEMENT_ID_MIDAS_TOUCH_I";
    public const string achievement_galactic_ambassador_v = "YOUR_ACHIEVEMENT_ID_GALACTIC_AMBASSADOR_V";
    public const string achievement_enlightened_armaments_v = "YOUR_ACHIEVEMENT_ID_ENLIGHTENED_ARMAMENTS_V";
    public const string achievement_relentless_i = "YOUR_ACHIEVEMENT_ID_RELENTLESS_I";
    public const string achievement_conqueror_v = "YOUR_ACHIEVEMENT_ID_CONQUEROR_V";
    public const string achievement_time_traveller_i = "YOUR_ACHIEVEMENT_ID_TIME_TRAVELLER_I";
    public const string achievement_time_orb_collector_ii = "YOUR_ACHIEVEMENT_ID_TIME_ORB_COLLECTOR_II";
    public const string achievement_midas_touch_v = "YOUR_ACHIEVEMENT_ID_MIDAS_TOUCH_V";
    public const string achievement_tech_specialist_ii = "YOUR_ACHIEVEMENT_ID_TECH_SPECIALIST_II";
    public const string achievement_time_orb_collector_iv = "YOUR_ACHIEVEMENT_ID_TIME_ORB_COLLECTOR_IV";
    public const string achievement_galactic_mogul_iii = "YOUR_ACHIEVEMENT_ID_GALACTIC_MOGUL_III";
    public const string achievement_time_traveller_v = "YOUR_ACHIEVEMENT_ID_TIME_TRAVELLER_V";
    public const string achievement_relentless_iii = "YOUR_ACHIEVEMENT_ID_RELENTLESS_III";
    public const string achievement_time_traveller_iv = "YOUR_ACHIEVEMENT_ID_TIME_TRAVELLER_IV";
    public const string achievement_tech_specialist_iv = "YOUR_ACHIEVEMENT_ID_TECH_SPECIALIST_IV";
    public const string achievement_tech_specialist_i = "YOUR_ACHIEVEMENT_ID_TECH_SPECIALIST_I";
    public const string achievement_time_orb_collector_i = "YOUR_ACHIEVEMENT_ID_TIME_ORB_COLLECTOR_I";
    public const string achievement_time_traveller_ii = "YOUR_ACHIEVEMENT_ID_TIME_TRAVELLER_II";
    public const string achievement_collector_iii = "YOUR_ACHIEVEMENT_ID_COLLECTOR_III";
    public const string achievement_midas_touch_iv = "YOUR_ACHIEVEMENT_ID_MIDAS_TOUCH_IV";
    public const string achievement_deathly_precision_i = "YOUR_ACHIEVEMENT_ID_DEATHLY_PRECISION_I";
    public const string achievement_tech_specialist_v = "YOUR_ACHIEVEMENT_ID_TECH_SPECIALIST_V";
    public const string achievement_time_orb_collector_v = "YOUR_ACHIEVEMENT_ID_TIME_ORB_COLLECTOR_V";
    public const string achievement_titan_killer_ii = "YOUR_ACHIEVEMENT_ID_TITAN_KILLER_II";
    public const string achievement_midas_touch_ii = "YOUR_ACHIEVEMENT_ID_MIDAS_TOUCH_II";
    public const string achievement_time_orb_collector_iii = "YOUR_ACHIEVEMENT_ID_TIME_ORB_COLLECTOR_III";
    public const string achievement_galactic_mogul_i = "YOUR_ACHIEVEMENT_ID_GALACTIC_MOGUL_I";
}
