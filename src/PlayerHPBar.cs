/*
 * Shows the player's health as a fraction, with a fast front fill and a slower trailing fill.
 * PlayerHealthInfo.HealthChangedEvent drives both fills through ReduceHP. Show resets both fills
 * to full and slides the bar in, Hide slides it out, and both stop any fill tween.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerHPBar : MonoBehaviour
{
    [SerializeField] RectTransform selfRect;
    [SerializeField] Image fillBar;
    [SerializeField] Image delayedFillBar;
    [SerializeField] TextMeshProUGUI hpTxt;

    float remainingTicks;

    [SerializeField] float inTarget = -185;

    Tween fillTween;
    Tween delayedFillTween;

    private void Awake()
    {
        // Subscribed in Awake and unsubscribed in OnDestroy.
        PlayerHealthInfo.HealthChangedEvent += ReduceHP;
    }

    private void OnDestroy()
    {
        PlayerHealthInfo.HealthChangedEvent -= ReduceHP;
    }

    public void Show()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosX(inTarget, 0.15f);
        fillBar.fillAmount = 1;
        delayedFillBar.fillAmount = 1;

        // These tweens are killed without completing, so their callbacks cannot overwrite the full
        // values just set.
        if (fillTween != null && fillTween.IsPlaying())
        {
            fillTween.Kill();
        }

        if (delayedFillTween != null && delayedFillTween.IsPlaying())
        {
            delayedFillTween.Kill();
        }

        hpTxt.text = "100%";

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosX(-730, 0.2f);

        if (fillTween != null && fillTween.IsPlaying())
        {
            fillTween.Kill();
        }

        if (delayedFillTween != null && delayedFillTween.IsPlaying())
        {
            delayedFillTween.Kill();
        }

        gameObject.SetActive(false);
    }

    public void ReduceHP(float newAmount)
    {
        // Completing the previous tweens first snaps both fills to the last target, so the new
        // tweens start from a settled value.
        if (fillTween != null && fillTween.IsPlaying())
        {
            fillTween.Kill(true);
        }

        if (delayedFillTween != null && delayedFillTween.IsPlaying())
        {
            delayedFillTween.Kill(true);
        }

        // The front fill takes 0.25 s and the trailing fill 0.5 s, so the trailing bar briefly
        // shows the lost chunk. The text shows the target as a truncated percent, so 0.456 gives
        // "45%".
        fillTween = DOVirtual.Float(fillBar.fillAmount, newAmount, 0.25f, (float f) =>
        {
            fillBar.fillAmount = f;
        }).OnUpdate(() =>
        {
            hpTxt.text = ((int)(newAmount * 100)) + "%";
        }).OnComplete(() =>
        {
            hpTxt.text = ((int)(newAmount * 100)) + "%";
            fillBar.fillAmount = newAmount;
        });

        delayedFillTween = DOVirtual.Float(delayedFillBar.fillAmount, newAmount, 0.5f, (float f) =>
        {
            delayedFillBar.fillAmount = f;
        }).OnComplete(() =>
        {
            delayedFillBar.fillAmount = newAmount;
        });
    }
}
