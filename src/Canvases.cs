/*
 * Picks one of two canvases, InGame as 0 or Windows as 1, and keeps it as an integer when
 * serialised.
 */
using System;
using UnityEngine;

[Serializable]
public enum Canvases
{
    InGame,
    Windows
}
