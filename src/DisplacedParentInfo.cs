/*
 * Pairs a parent RectTransform with an int Index in one serialisable struct value.
 */
using System;
using UnityEngine;

[Serializable]
public struct DisplacedParentInfo
{
    public RectTransform ParentTransform;
    public int Index;
}
