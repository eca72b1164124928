/*
 * Serializable pair of maximum and current health, stored as obscured doubles.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class HealthInfo
{
	public ObscuredDouble MaximumHealth;
	public ObscuredDouble CurrentHealth;
}
