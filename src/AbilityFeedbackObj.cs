/*
 * Plays a pooled ability-name popup. ShowFeedback resets and tints the label and particles, then
 * starts the effect. It chains tweens that slide the text right while it fades in and out. When
 * the fade-out completes, any remaining label tweens are killed and the object goes back to the
 * "UIPool" pool after 0.75 seconds.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using DG.Tweening;
using UiParticles;

public class AbilityFeedbackObj : MonoBehaviour {
    [SerializeField] private ParticleSystem mainEffect;
    [SerializeField] private ParticleSystem box;
    [SerializeField] private ParticleSystem line;
    [SerializeField] private ParticleSystem triangles;
    [SerializeField] private TextMeshProUGUI abilityName;



    public void ShowFeedback(string msg, Color color, Color txtColor)
    {
        abilityName.text = msg;
        abilityName.color = txtColor;
        abilityName.rectTransform.anchoredPosition = Vector2.zero;
        abilityName.rectTransform.anchoredPosition = new Vector2(abilityName.rectTransform.anchoredPosition.x - 40, abilityName.rectTransform.anchoredPosition.y);
        abilityName.alpha = 0;
        line.startColor = color;
        triangles.startColor = color;

        box.GetComponent<UiParticles.UiParticles>().RenderMode = UiParticleRenderMode.Billboard;
        triangles.GetComponent<UiParticles.UiParticles>().RenderMode = UiParticleRenderMode.Billboard;

        mainEffect.Play(true);
        // The label starts at x = -40 and moves 50 units relative over one second, ending at x =
        // 10. The fade-out delay follows the triangles' duration: with a 2-second duration, fading
        // starts at 1.55 s and finishes at 1.75 s.
        abilityName.rectTransform.DOAnchorPosX(50, 1).SetEase(Ease.Linear).SetRelative(true);
        abilityName.DOFade(1, 0.25f);
        abilityName.DOFade(0, 0.2f).SetDelay(triangles.main.duration-0.45f).OnComplete(onComplete);
    }

    private void onComplete()
    {
        DOTween.Kill(abilityName);
        PoolManager.Pools["UIPool"].Despawn(transform, 0.75f);
    }
}
