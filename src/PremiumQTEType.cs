using System;

/// <summary>
/// Like AdQTEType, None is -1; the three types QTEManager rewards come first (DebugPanel picks
/// 0 to 2), SurpriseShipment last.
/// </summary>
[Serializable]
public enum PremiumQTEType
{
	None = -1,
	GoldBurst,
	AbilityUse,
	AutoTapper,
	SurpriseShipment
}
