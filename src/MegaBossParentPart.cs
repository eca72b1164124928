/*
 * Hides the flow-map sprite at once by zeroing its alpha, or fades it back in over half a second.
 */
using UnityEngine;
using DG.Tweening;

public class MegaBossParentPart : MonoBehaviour
{ 
	public GameObject baseExhaust;
	[SerializeField]
	SpriteRenderer flowMap;

	public void HideFlowMap()
	{
		flowMap.color = new Color(255, 255, 255, 0);
	}

	public void ShowFlowMap()
	{
		flowMap.DOFade(1, 0.5f);
	}
}
