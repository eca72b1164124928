/*
 * Slides a UI panel horizontally with DOTween: Animate tweens its anchored X to targetX over
 * duration after delay, and Stop ends any tween on that RectTransform.
 */
using DG.Tweening;
using UnityEngine;

public class ComicPanelElement : MonoBehaviour
{
    [SerializeField] float targetX;
    [SerializeField] float duration;
    [SerializeField] float delay;
    [SerializeField] RectTransform thisTransform;

    DOTweenAnimation dAnim;

    private void Awake()
    {
        dAnim = GetComponent<DOTweenAnimation>();
    }

    public void Animate()
    {
        if (dAnim == null) dAnim = GetComponent<DOTweenAnimation>();
        thisTransform.DOAnchorPosX(targetX, duration).SetDelay(delay);
    }

    public void Stop()
    {
        // Kills without completing, so the panel stays wherever the tween had reached.
        thisTransform.DOKill();
    }
}
