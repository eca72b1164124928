/*
 * A strip that holds timed buff icons under holder. It slides in from the right on Show and fades
 * out on Hide, then returns to the BuffElements pool and raises OnDespawnEvent.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class TimedBuffHolder : MonoBehaviour {

	public delegate void OnDespawn();

	public RectTransform holder;
	
	[SerializeField] private CanvasGroup canvasGrp;

	public OnDespawn OnDespawnEvent;

	private RectTransform _rTransform;

	public RectTransform rTransform{
		get{
			if (_rTransform == null) {
				_rTransform = GetComponent<RectTransform>();
			}
			
			return _rTransform;
		}
	}

	public void Show(){
		canvasGrp.alpha = 0;

		holder.anchoredPosition = new Vector2 (600, holder.anchoredPosition.y);

		canvasGrp.DOFade (1, .15f);
		holder.DOAnchorPosX (0, .2f).SetEase (Ease.OutElastic);
	}

	public void Hide(){

		// Stops a running fade-in without completing it, so it cannot fight the fade-out.
		canvasGrp.DOKill (false);

		canvasGrp.DOFade (0, .15f).OnComplete (Despawn);
	}

	private void Despawn(){
		PoolManager.Pools ["BuffElements"].Despawn (transform);

		if (OnDespawnEvent != null) {
			OnDespawnEvent ();
		}
	}

}
