/*
 * Tells which side an ally is on, with Left as 0 and Right as 1.
 */
using UnityEngine;
using UnityEngine.Audio;

public enum AllySide
{
    Left,
    Right
}
