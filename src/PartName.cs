/*
 * Part names Head, Body, Wing and Turret, stored as 0 to 3.
 */
using System;

[Serializable]
public enum PartName
{
    Head,
    Body,
    Wing,
    Turret
}
