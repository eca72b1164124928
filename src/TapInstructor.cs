using DG.Tweening;
using UnityEngine;

/// <summary>
/// Tutorial hand that pulses to show where to tap; removed for good once tapping is learnt.
/// </summary>
public class TapInstructor : MonoBehaviour
{
	public void ShowInstruction()
	{
		base.gameObject.SetActive(true);
		base.transform.localScale = Vector3.one;
		base.transform.DOScale(Vector3.one * 0.8f, 0.4f).SetLoops(-1, LoopType.Yoyo);
	}

	public void Destroy()
	{
		base.transform.DOKill();
		Object.Destroy(base.gameObject);
	}
}
