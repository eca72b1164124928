/*
 * Holds the images and texts of one perk or promotion strip; FleetShipPanel fills them, and it has
 * no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FleetInfoStrip : MonoBehaviour
{
    public Image TabBg;
    public Image BG;
    public Image Icon;
    public Image Border;
    public Image Tint;
    public TextMeshProUGUI MilestoneName;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI UnlockLvl;
    public TextMeshProUGUI PerkLevel;
}
