/*
 * Tells which side a module sits on, Left 0 or Right 1, like AllySide.
 */
using System;
using UnityEngine;

[Serializable]
public enum ModulePosition
{
    Left,
    Right
}
