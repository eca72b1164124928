/*
 * Fills three UV channels of the sprite's shared mesh so a shader can read a flowmap sprite
 * aligned to the current sprite, with no separate color sprite. Start turns off the
 * EDITOR_PREVIEW_ON keyword on the shared material and builds the channels. SpriteChanged,
 * subscribed in OnEnable and removed in OnDisable, rebuilds them when the sprite changes.
 * Positions are normalized against the current sprite's untrimmed bounds and remapped into the
 * flowmap sprite's UV rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public partial class FlowmapUnblendedRenderingInitializer : MonoBehaviour
{
    [SerializeField]
    private float speed;

    [HideInInspector][SerializeField]
    private tk2dSpriteCollectionData flowmapSpriteCollectionData;

    [HideInInspector][SerializeField]
    private int flowmapSpriteIndex;

    void Start()
    {
        // sharedMaterial is edited, so the keyword change reaches every renderer using this
        // material.
        GetComponent<Renderer>().sharedMaterial.DisableKeyword("EDITOR_PREVIEW_ON");
        UpdateMesh(GetComponent<MeshFilter>().sharedMesh);
    }

    void OnEnable()
    {
        var sprite = GetComponent<tk2dSprite>();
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
        var spriteDefinition = sprite.Collection.spriteDefinitions[sprite.spriteId];
        var defaultSpriteDefinition = flowmapSpriteCollectionData.spriteDefinitions[flowmapSpriteIndex];

        var positions = spriteDefinition.positions;
        var uvs = spriteDefinition.uvs;
        var bounds = spriteDefinition.GetUntrimmedBounds();
        // The loops index positions and uvs up to the mesh's vertex count, so the sprite
        // definition needs at least that many entries.
        var vertexCount = mesh.vertexCount;

        var tangents = new List<Vector4>(vertexCount);
        tangents.Clear();
        for (int i = 0; i < vertexCount; ++i)
        {
            var xFlowmapInterpolator = (positions[i].x - bounds.min.x) / (bounds.max.x - bounds.min.x);
            var yFlowmapInterpolator = (positions[i].y - bounds.min.y) / (bounds.max.y - bounds.min.y);
            // Channel 0 keeps the sprite's own UV in xy and the 0..1 position within the untrimmed
            // bounds in zw, so a vertex halfway across gets 0.5, while zero-width bounds give
            // infinity or NaN.
            tangents.Add(new Vector4(uvs[i].x, uvs[i].y, xFlowmapInterpolator, yFlowmapInterpolator));
        }
        mesh.SetUVs(0, tangents);

        Vector2 uvBottomLeft, uvTopRight;
        // The current sprite's UV rectangle, not the flowmap's, fills channel 1 the same way on
        // every vertex.
        GetMinMaxVectorComponents(spriteDefinition.uvs, out uvBottomLeft, out uvTopRight);

        tangents.Clear();
        for (int i = 0; i < vertexCount; ++i)
        {
            tangents.Add(new Vector4(uvBottomLeft.x, uvBottomLeft.y, uvTopRight.x, uvTopRight.y));
        }
        mesh.SetUVs(1, tangents);

        Vector2 flowmapUVBottomLeft, flowmapUVTopRight;
        GetMinMaxVectorComponents(defaultSpriteDefinition.uvs, out flowmapUVBottomLeft, out flowmapUVTopRight);
        

        tangents.Clear();
        for (int i = 0; i < vertexCount; ++i)
        {
            var xInterpolator = (positions[i].x - bounds.min.x) * (flowmapUVTopRight.x - flowmapUVBottomLeft.x) / (bounds.max.x - bounds.min.x) + flowmapUVBottomLeft.x;
            var yInterpolator = (positions[i].y - bounds.min.y) * (flowmapUVTopRight.y - flowmapUVBottomLeft.y) / (bounds.max.y - bounds.min.y) + flowmapUVBottomLeft.y;
            // The Vector3 converts to a Vector4 with w 0, so channel 2 holds the remapped flowmap
            // UV in xy and the speed in z.
            tangents.Add(new Vector3(xInterpolator, yInterpolator, speed));
        }
        mesh.SetUVs(2, tangents);
    }
}
