using System;
using UnityEngine;

/// <summary>
/// Perk icon backgrounds for the perk levels 1 to 4.
/// </summary>
[Serializable]
public class PerkBackgroundLevelIcons
{
	public Sprite LevelOne;
	public Sprite LevelTwo;
	public Sprite LevelThree;
	public Sprite LevelFour;
}
