using System;

/// <summary>
/// Asset names of one skeleton and its parts inside a bundle, and the pools they go to.
/// </summary>
[Serializable]
public class SkeletonBundleData
{
	public string skeleton;
	public string[] heads;
	public string[] wings;
	public string[] turrets;
	public string poolName;
	public string mixedPoolName;
}
