/*
 * Holds a ship part's sprite, turret shooting positions and exhaust particle systems; the two
 * flags report whether either array has any entries.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerShipPart : MonoBehaviour
{
    public SpriteRenderer sprRenderer;
    public GameObject[] shootingPositions;
    public ParticleSystem[] exhausts;

    public bool hasTurrets
    {
        get { return shootingPositions.Length > 0 ? true : false; }
    }

    public bool hasExhausts
    {
        get { return exhausts.Length > 0 ? true : false; }
    }
}
