/*
 * Drives an enemy health bar with two fills. SetMaxHP fixes the divisor and fills both bars.
 * UpdateEnemyHP sets the front fill and the text from each new HP value, and Update lets the
 * delayed fill trail down to it. Show and Hide slide the bar along x, while Appear and Disappear
 * fade its canvas group; each first kills the running tween on its target.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class EnemyHPBar : MonoBehaviour {

    [SerializeField] RectTransform selfRect;
    [SerializeField] CanvasGroup canvasGroup;

    [SerializeField] Image HPSlider;
    [SerializeField] Image DelayedHPSlider;
    [SerializeField] TextMeshProUGUI HPText;
    ObscuredDouble maxHp_Rounded;
    [SerializeField] float inTarget = 185;

    private void Update()
    {
        if(HPSlider.fillAmount < DelayedHPSlider.fillAmount)
        {
            // The step is five times the gap per second, so the trail slows as it closes: a gap of
            // 0.5 moves at 2.5 per second. It only moves down and does not follow a rising front
            // fill.
            DelayedHPSlider.fillAmount = Mathf.MoveTowards(DelayedHPSlider.fillAmount, HPSlider.fillAmount, Time.deltaTime * (DelayedHPSlider.fillAmount - HPSlider.fillAmount) * 5);
        }
    }
    public void SetMaxHP(double maxHp)
    {
        maxHp_Rounded = (ObscuredDouble)maxHp;
        HPText.text = maxHp.DoubleToFormattedString() + " HP";
        HPSlider.fillAmount = 1;
        DelayedHPSlider.fillAmount = 1;
    }

    public void UpdateEnemyHP(double currentHP)
    {

        // A value between 0 and 1 shows as 1, so 0.4 reads "1 HP"; negatives become 0.
        currentHP = (currentHP > 0 && currentHP < 1) ? 1 : currentHP;
        currentHP = (currentHP < 0) ? 0 : currentHP;
       
        HPText.text = currentHP.DoubleToFormattedString() + " HP";

        if (currentHP <= 0) HPSlider.fillAmount = 0;
        // The fill is the share of the stored maximum, so 250 of 1000 gives 0.25.
        HPSlider.fillAmount = (float)(currentHP / maxHp_Rounded);
        
    }

    public void Show()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosX(inTarget, 0.15f);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosX(730, 0.2f);
        gameObject.SetActive(false);
    }

    public void Appear()
    {
        canvasGroup.DOKill();
        canvasGroup.DOFade(1, 0.2f);
        gameObject.SetActive(true);
    }

    public void Disappear()
    {
        canvasGroup.DOKill();
        canvasGroup.DOFade(0, 0.2f);
        gameObject.SetActive(false);
    }
}
