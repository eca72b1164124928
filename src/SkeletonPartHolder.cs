/*
 * Marks a skeleton slot with the part type that Skeleton spawns there.
 */
using UnityEngine;

public class SkeletonPartHolder : MonoBehaviour
{

    public PartName partName;

}
