/*
 * Asset grouping an event's enemy, golden enemy and background bundles with transition object
 * names.
 */
using UnityEngine;

public class EventConfig : ScriptableObject
{
	public SectorSkeletonBundle eventEnemy;
	public SkeletonBundleData eventGoldenEnemy;
	public BGBundleConfig eventBGBundle;
	public string[] transitionObjects;
}
