/*
 * Animates one piece of a multi-part boss joining its parent. GetIn resets the part to its rest
 * position, transparent and inactive. After a delay staggered by part index, it fades the part in,
 * reactivates it and moves it to the parent's origin. It ends with a pooled spark burst at
 * sparkPosition and a short shake of the parent. ForceShow skips all of this and places the part
 * at the origin, visible.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class MegaBossPart : MonoBehaviour
{
	public enum SparkType
	{
        Up = 0,
		Down = 1
	}

	[SerializeField]
	float _bossScale;
	[SerializeField]
	Vector3 _bossPosition;
	Vector3 _defaultPosition;

	public float bossScale{get{return _bossScale;}}
	public Vector3 bossPosition{get{return _bossPosition;}}
	public Vector3 defaultPosition{get{return _defaultPosition;}}
	[SerializeField]
	tk2dSprite sprRenderer;
	[SerializeField]
	Vector3 sparkPosition;
	[SerializeField]
	SparkType sparkType;

	Sequence tweener;

    public void GetIn(int partIndex, float extraDelay)
    {
		// The rest position is captured on the first call and reused, so repeated calls restart
		// from the same place. If the rest position is the origin, it is captured again on each
		// call.
		if(_defaultPosition == Vector3.zero)
		{
			_defaultPosition = transform.localPosition;
		}
		transform.localPosition = _defaultPosition;
        sprRenderer.color = new Color(255, 255, 255, 0);
        gameObject.SetActive(false);

        // Example: part 2 with no extra delay starts at 0.2 + 0.3 = 0.5 s.
        var delay = (partIndex * 0.1f) + 0.3f + extraDelay;
        tweener = DOTween.Sequence();
        Color sprColor = sprRenderer.color;
        tweener.Append(DOVirtual.Float(sprColor.a, 1, 0.5f,
            (float f) =>
            {
                sprColor.a = f;
                sprRenderer.color = sprColor;
            })
        );

        tweener.Insert(0.3f, transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(UIManager.Instance.feedbackHandler.upgradePanel.Curve));
        tweener.InsertCallback(0.05f, () =>
        {
            gameObject.SetActive(true);
        });
        tweener.SetDelay(delay);


		tweener.OnComplete(() =>
			{
				Transform pSystem = PoolManager.Pools["Particles"].Spawn(sparkType == SparkType.Up ? EnemyShipManager.Instance.joiningSpark_up : EnemyShipManager.Instance.joiningSpark_down);
				pSystem.SetParent(transform.parent);
				pSystem.localPosition = sparkPosition;
				pSystem.GetComponent<ParticleSystem>().Play();
				PoolManager.Pools["Particles"].Despawn(pSystem, pSystem.GetComponent<ParticleSystem>().main.duration + 0.25f);
				transform.parent.DOShakePosition(0.1f, 0.25f, 40, 90, false, true);
			});
    }

	public void ForceShow()
	{
		transform.localPosition = Vector3.zero;
		sprRenderer.color = new Color(255, 255, 255, 1);
		gameObject.SetActive(true);
	}

}
