/*
 * Writes four UV channels into the sprite's shared mesh so a shader can sample a separate color
 * sprite and a flowmap sprite across the current sprite's rectangle. UpdateMesh runs once in Start
 * and runs again whenever the tk2dSprite raises SpriteChanged, which OnEnable subscribes to and
 * OnDisable unsubscribes from. Each vertex position is normalized against the current sprite's
 * untrimmed bounds and then remapped into the color and flowmap sprites' UV rectangles, and the
 * scroll speed goes into channel 3. Because sharedMesh is edited, every renderer using that mesh
 * sees the result.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public partial class FlowmapBlendedRenderingInitializer : MonoBehaviour
{
    [SerializeField]
    private float speed;

    [HideInInspector][SerializeField]
    private tk2dSpriteCollectionData colorSpriteCollectionData;

    [HideInInspector][SerializeField]
    private int colorSpriteIndex;

    [HideInInspector][SerializeField]
    private tk2dSpriteCollectionData flowmapSpriteCollectionData;

    [HideInInspector][SerializeField]
    private int flowmapSpriteIndex;

    void Start()
    {
        UpdateMesh(GetComponent<MeshFilter>().sharedMesh);
    }

    void OnEnable()
    {
        var sprite = GetComponent<tk2dSprite>();
        // Removing before adding keeps a single subscription even if OnEnable runs twice without
        // OnDisable in between.
        sprite.SpriteChanged -= OnSpriteChanged;
        sprite.SpriteChanged += OnSpriteChanged;
    }

    void OnDisable()
    {
        var sprite = GetComponent<tk2dSprite>();
        sprite.SpriteChanged -= OnSpriteChanged;
    }

    private void OnSpriteChanged(tk2dBaseSprite newSprite)
    {
        UpdateMesh(GetComponent<MeshFilter>().sharedMesh);
    }

    private void UpdateMesh(Mesh mesh)
    {
        var sprite = GetComponent<tk2dSprite>();
        // positions and uvs come from the sprite currently shown and are indexed up to the mesh's
        // vertex count, so that definition needs at least as many entries as the mesh has
        // vertices.
        var flowmapSpriteDefinition = sprite.Collection.spriteDefinitions[sprite.spriteId];
        var colorSpriteDefinition = colorSpriteCollectionData.spriteDefinitions[colorSpriteIndex];
        var defaultSpriteDefinition = flowmapSpriteCollectionData.spriteDefinitions[flowmapSpriteIndex];

        var positions = flowmapSpriteDefinition.positions;
        var uvs = flowmapSpriteDefinition.uvs;
        var bounds = flowmapSpriteDefinition.GetUntrimmedBounds();
        var vertexCount = mesh.vertexCount;
        
        var tangents = new List<Vector4>(vertexCount);

        Vector2 colorUVBottomLeft, colorUVTopRight;
        GetMinMaxVectorComponents(colorSpriteDefinition.uvs, out colorUVBottomLeft, out colorUVTopRight);

        tangents.Clear();
        for (int i = 0; i < vertexCount; ++i)
        {
            // Remaps the vertex from the untrimmed bounds into the color sprite's UV range. With
            // bounds x from -1 to 1, a vertex at x 0 and color UVs from 0.25 to 0.75,
            // (0+1)*0.5/2+0.25 gives 0.5. The flowmap values below use the same ratio, kept in
            // 0..1. A zero-width bounds makes these float divisions give infinity or NaN.
            var xInterpolator = (positions[i].x - bounds.min.x) * (colorUVTopRight.x - colorUVBottomLeft.x) / (bounds.max.x - bounds.min.x) + colorUVBottomLeft.x;
            var yInterpolator = (positions[i].y - bounds.min.y) * (colorUVTopRight.y - colorUVBottomLeft.y) / (bounds.max.y - bounds.min.y) + colorUVBottomLeft.y;

            var xFlowmapInterpolator = (positions[i].x - bounds.min.x) / (bounds.max.x - bounds.min.x);
            var yFlowmapInterpolator = (positions[i].y - bounds.min.y) / (bounds.max.y - bounds.min.y);
            tangents.Add(new Vector4(xInterpolator, yInterpolator, xFlowmapInterpolator, yFlowmapInterpolator));
        }
        mesh.SetUVs(0, tangents);

        tangents.Clear();
        for (int i = 0; i < vertexCount; ++i)
        {
            // Every vertex carries the same color UV rectangle, with its corners packed as
            // x,y,x,y.
            tangents.Add(new Vector4(colorUVBottomLeft.x, colorUVBottomLeft.y, colorUVTopRight.x, colorUVTopRight.y));
        }
        mesh.SetUVs(1, tangents);

        Vector2 flowmapUVBottomLeft, flowmapUVTopRight;
        GetMinMaxVectorComponents(defaultSpriteDefinition.uvs, out flowmapUVBottomLeft, out flowmapUVTopRight);

        tangents.Clear();
        for (int i = 0; i < vertexCount; i++)
        {
            var xInterpolator =  (positions[i].x - bounds.min.x) * (flowmapUVTopRight.x - flowmapUVBottomLeft.x) / (bounds.max.x - bounds.min.x) + flowmapUVBottomLeft.x;
            var yInterpolator = (positions[i].y - bounds.min.y) * (flowmapUVTopRight.y - flowmapUVBottomLeft.y) / (bounds.max.y - bounds.min.y) + flowmapUVBottomLeft.y;
            // Channel 2 pairs the flowmap UV remapped from the position with the current sprite's
            // own UV for the same vertex.
            tangents.Add(new Vector4(xInterpolator, yInterpolator, uvs[i].x, uvs[i].y));
        }
        mesh.SetUVs(2, tangents);

        tangents.Clear();
        for (var i = 0; i < vertexCount; ++i)
        {
            // Only x carries the speed; z and w are zero.
            tangents.Add(new Vector4(speed, 0));
        }
        mesh.SetUVs(3, tangents);
    }
}
