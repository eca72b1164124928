/// <summary>
/// The normal and mini-boss skeletons loaded for one sector.
/// </summary>
public class SectorSkeletons
{
	public int SectorID;
	public SkeletonData normalSkeleton;
	public SkeletonData miniBossSkeleton;
}
