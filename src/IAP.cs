using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Purchasing;

/// <summary>
/// Struct to hold IAP information
/// </summary>
[Serializable]
public class IAP
{
	public string Name;
	public string Description;
	/// <summary>
	/// Game-side category; productType is the Unity IAP store kind.
	/// </summary>
	public IAPType Type;
	public string ProductID;
	/// <summary>
	/// Price shown to the player, kept as text.
	/// </summary>
	public string Cost;
	public ProductType productType;
	/// <summary>
	/// Obscured amount granted on purchase.
	/// </summary>
	public ObscuredInt Reward;
}
