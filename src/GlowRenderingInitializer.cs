/*
 * Packs per-vertex glow data into the sprite mesh's first three UV channels for a shader to read.
 * On Start, and whenever the tk2dSprite reports a sprite change, UpdateMesh rebuilds all three
 * channels on the shared mesh. It uses the current sprite definition, the UV rectangle of a mask
 * sprite, and the serialized tiling, offset and speed. The mask collection and index are hidden
 * from the Inspector and read without checks, so they must be assigned before the mesh is built.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class GlowRenderingInitializer : MonoBehaviour
{
	[Header("Glow data")]
	[SerializeField] private Vector2 glowTiling;
	[SerializeField] private Vector2 glowOffset;
	[SerializeField] private Vector2 glowSpeed;

	[SerializeField, HideInInspector] private tk2dSpriteCollectionData maskSpriteCollectionData;
	[SerializeField, HideInInspector] private int maskSpriteIndex;
		
	private void Start()
	{
		UpdateMesh(GetComponent<MeshFilter>().sharedMesh);
	}

	private void OnEnable()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		// Removing before adding keeps a single subscription even if OnEnable runs twice.
		sprite.SpriteChanged -= OnSpriteChanged;
		sprite.SpriteChanged += OnSpriteChanged;
	}

	private void OnDisable()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.SpriteChanged -= OnSpriteChanged;
	}

	private void OnSpriteChanged(tk2dBaseSprite newSprite)
	{
		UpdateMesh(GetComponent<MeshFilter>().sharedMesh);
	}

	private void UpdateMesh (Mesh mesh)
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();

		tk2dSpriteDefinition spriteDefinition = sprite.Collection.spriteDefinitions[sprite.spriteId];
		tk2dSpriteDefinition maskSpriteDefinition = maskSpriteCollectionData.spriteDefinitions[maskSpriteIndex];
		
		// The loops index the definition's positions and uvs by mesh vertex, so those arrays need
		// at least this many entries.
		int numVertices = mesh.vertexCount;
		List<Vector4> data = new List<Vector4>(numVertices);

		// UV0 - x, y = u, v, z, w = uv mask
		Vector2[] uvs = spriteDefinition.uvs;
		Vector3[] positions = spriteDefinition.positions;
		Bounds bounds = spriteDefinition.GetUntrimmedBounds();

		// Finds the mask's UV bounding box; mask uvs spanning u 0.25 to 0.5 give min 0.25 and max
		// 0.5.
		float uvMaskUMin = float.MaxValue;
		float uvMaskUMax = float.MinValue;
		float uvMaskVMin = float.MaxValue;
		float uvMaskVMax = float.MinValue;
		Vector2[] maskUvs = maskSpriteDefinition.uvs;
		for (int maskIndex = 0; maskIndex < maskUvs.Length; maskIndex++)
		{
			uvMaskUMin = Mathf.Min(uvMaskUMin, maskUvs[maskIndex].x);
			uvMaskUMax = Mathf.Max(uvMaskUMax, maskUvs[maskIndex].x);
			uvMaskVMin = Mathf.Min(uvMaskVMin, maskUvs[maskIndex].y);
			uvMaskVMax = Mathf.Max(uvMaskVMax, maskUvs[maskIndex].y);
		}

		for (int index = 0; index < numVertices; index++)
		{
			// Maps the vertex linearly from the untrimmed bounds onto the mask rectangle; a vertex
			// halfway across, with mask u from 0.25 to 0.5, gets 0.375.
			float maskU = ((positions[index].x - bounds.min.x) * (uvMaskUMax - uvMaskUMin)) / (bounds.max.x - bounds.min.x) + uvMaskUMin;
			float maskV = ((positions[index].y - bounds.min.y) * (uvMaskVMax - uvMaskVMin)) / (bounds.max.y - bounds.min.y) + uvMaskVMin;
			data.Add(new Vector4(uvs[index].x, uvs[index].y, maskU, maskV));
		}

		mesh.SetUVs(0, data);
		// Lets the same list be refilled for the next channel.
		data.Clear();

		// UV1 - x, y = normalized uv, z, w = glow speed
		for (int dataIndex = 0; dataIndex < numVertices; dataIndex++)
		{
			// Gives 0 at the untrimmed left or bottom edge and 1 at the right or top.
			float normalizedU = (positions[dataIndex].x - bounds.min.x) / (bounds.max.x - bounds.min.x);
			float normalizedV = (positions[dataIndex].y - bounds.min.y) / (bounds.max.y - bounds.min.y);

			data.Add(new Vector4(normalizedU, normalizedV, glowSpeed.x, glowSpeed.y));
		}

		mesh.SetUVs(1, data);
		data.Clear();

		// UV2 - x, y = tile, z, w = offset
		for (int dataIndex = 0; dataIndex < numVertices; dataIndex++)
		{
			data.Add(new Vector4(glowTiling.x, glowTiling.y, glowOffset.x, glowOffset.y));
		}

		mesh.SetUVs(2, data);
	}
}
