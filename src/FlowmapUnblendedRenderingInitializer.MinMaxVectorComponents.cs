/*
 * Hands the UV min and max lookup to the blended initializer's shared helper.
 */
using UnityEngine;

public partial class FlowmapUnblendedRenderingInitializer
{
    private static void GetMinMaxVectorComponents(Vector2[] uvs, out Vector2 min, out Vector2 max)
    {
        FlowmapBlendedRenderingInitializer.GetMinMaxVectorComponents(uvs, out min, out max);
    }
}
