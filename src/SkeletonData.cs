using System;
using UnityEngine;

/// <summary>
/// A loaded enemy skeleton with the part prefabs that fill its holders and their pool names.
/// </summary>
[Serializable]
public class SkeletonData
{
	public Skeleton skeleton;
	public GameObject[] heads;
	public GameObject[] wings;
	public GameObject[] turrets;
	public string poolName;
	public string mixedPoolName;
}
