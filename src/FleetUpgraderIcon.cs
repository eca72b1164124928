/*
 * Bundles an iconName string with its icon, bg, glow and border sprites.
 */
using UnityEngine;
using System;

[Serializable]
public struct FleetUpgraderIcon
{
    public string iconName;
    public Sprite icon, bg, glow, border;
}
