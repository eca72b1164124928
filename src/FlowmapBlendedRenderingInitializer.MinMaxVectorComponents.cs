using UnityEngine;

public partial class FlowmapBlendedRenderingInitializer
{
    /// <summary>
    /// The rectangle a sprite covers in its atlas: the smallest and the largest u and v of its UVs.
    /// </summary>
    internal static void GetMinMaxVectorComponents(Vector2[] uvs, out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        for (int i = 0; i < uvs.Length; i++)
        {
            min = new Vector2(Mathf.Min(min.x, uvs[i].x), Mathf.Min(min.y, uvs[i].y));
            max = new Vector2(Mathf.Max(max.x, uvs[i].x), Mathf.Max(max.y, uvs[i].y));
        }
    }
}
