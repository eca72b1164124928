using System;

/// <summary>
/// Where a sector's enemy skeletons live: the bundle, its collections, the destroy material and
/// the two skeleton descriptions.
/// </summary>
[Serializable]
public class SectorSkeletonBundle
{
	public int SectorID;
	public string bundleName;
	public string[] collections;
	public string destroyMaterial;
	public SkeletonBundleData normalSkeleton;
	public SkeletonBundleData miniBossSkeleton;
}
