/*
 * Bundles a position, rotation and scale so a transform's placement travels as one value.
 */
using UnityEngine;

public class AllyPosition
{
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;

	public AllyPosition(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		this.position = position;
		this.rotation = rotation;
		this.scale = scale;
	}
}
