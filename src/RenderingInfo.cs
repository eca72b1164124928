/*
 * Groups a ship's sprite renderers and exhaust particles. baseColor reads the first base
 * renderer's color and writes one color to every base and upgrade renderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RenderingInfo
{
	public List<SpriteRenderer> BaseRenderer;
	public List<SpriteRenderer> UpgradeRenderer;

	public List<ParticleSystem> exhausts;

	public Color baseColor
	{
		get
		{
			return BaseRenderer[0].color;
		}
		set
		{
			for (int i = 0; i < BaseRenderer.Count; i++)
			{
				BaseRenderer[i].color = value;
			}

			for (int i = 0; i < UpgradeRenderer.Count; i++)
			{
				UpgradeRenderer[i].color = value;
			}
		}
	}
}
