/*
 * Offline-gold collection window. Show refuses to open without internet and resets state left from
 * an earlier opening. It then reads the uncollected gold, shows it already doubled when ads are
 * removed, formats the offline time, and stores a slider fill for OnOpenComplete to animate. The
 * double button plays a rewarded ad, or doubles anyway when no ad is ready. Collecting plays a
 * pooled effect, hides the window and, a second later, credits the gold with the doubled flag.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IdleGoldWindow : UIWindow
{
    [SerializeField]
    private GameObject doubleButton;

    [SerializeField]
    private TextMeshProUGUI rewardTxt;

    [SerializeField]
    private ParticleSystem idleGoldEffect;

    [SerializeField]
    private Slider goldSlider;

    [SerializeField]
    private CanvasGroup timeHolder;

    [SerializeField]
    private TextMeshProUGUI timeTxt;

    [SerializeField]
    private TextMeshProUGUI maxTimeTxt;

    [SerializeField]
    private GameObject adsRemovedMessage;

    /// <summary>
    /// The base amount as read in Show. The doubled figure is only displayed here; the actual
    /// doubling happens in CollectOfflineGold through _doubled.
    /// </summary>
    private double _reawrdAmt;
    private bool _doubled;

    private Tweener sliderTweener;
    /// <summary>
    /// Computed in Show and kept until OnOpenComplete, so the slider fills only after the window
    /// has opened.
    /// </summary>
    private float sliderPercent;

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
        AnimateSlider(sliderPercent);
    }

    public void Show(double offlineTime, double maxTime)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopUpManager.Instance.ShowNoInternet();
            return;
        }

        base.Show();
        AnalyticsHandler.Instance.RaiseAnalyticsEvent("AdEvent:IdleGold:Seen");
        // The reset must come before the ads-removed branch, or it would undo the doubled state
        // and the hidden button that OnDoubleSuccessful sets.
        ResetContetnts();
        _reawrdAmt = CurrencyManager.Instance.UncollectedOfflineGold;
        if (ShopManager.Instance.adsRemoved)
        {
            OnDoubleSuccessful();
        }
        else
        {
            rewardTxt.text = _reawrdAmt.DoubleToFormattedString();
        }

        adsRemovedMessage.SetActive(ShopManager.Instance.adsRemoved);
        maxTimeTxt.text = "Max: " + maxTime + " hrs";
        var timespan = System.TimeSpan.FromSeconds(offlineTime);
        // Hours is the 0 to 23 part of the span, not the total. For example, 2700 s gives "45
        // mins" and 5400 s gives "01:30 hrs".
        if (timespan.Hours <= 0)
        {
            timeTxt.text = string.Format("{0:00}", timespan.Minutes) + " mins";
        }
        else
        {
            timeTxt.text = string.Format("{0:00}:{1:00}", timespan.Hours, timespan.Minutes) + " hrs";
        }

        // maxTime is in hours. For example, 3600 s against 4 hrs gives 0.25. The clamp keeps the
        // bar between 20% and full.
        sliderPercent = Mathf.Clamp((float) (offlineTime / (maxTime * 60 * 60)), 0.2f, 1f);
        Debug.Log("Uncollected offline gold : " + rewardTxt.text);
    }

    public void CollectTrigger()
    {
        CreditIdleGold();
        Hide();
        AudioManager.Instance.PlaySFX(AudioConstants.UI_IDLEGOLD_COLLECT);
    }

    public void DoubleTrigger()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopUpManager.Instance.ShowNoInternet();
            return;
        }

        if (AdsManager.Instance.isAdReady)
        {
            // Doubling happens only if the ads manager invokes this reward callback.
            AdsManager.Instance.ShowRewardedAd(() => OnDoubleSuccessful(), "idle_gold");
        }
        else
        {
            PopUpManager.Instance.ShowNoAds(true);
            // With no ad ready the player is still doubled, logged under a separate analytics
            // event.
            OnDoubleSuccessful(false);
        }
    }

    private void OnDoubleSuccessful(bool adSeen = true)
    {
        rewardTxt.text = (_reawrdAmt * 2d).DoubleToFormattedString();
        doubleButton.SetActive(false);
        _doubled = true;
        if (adSeen)
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("AdEvent:IdleGold:Doubled");
        else
        {
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("AdEvent:IdleGold:Doubled_withoutAd");
        }
    }

    private void CreditIdleGold()
    {
        Transform effectSpawn = PoolManager.Pools["Particles"].Spawn(idleGoldEffect.transform);
        var particleSystem = effectSpawn.GetComponent<ParticleSystem>();
        particleSystem.Play(true);
        // The effect goes back to the pool half a second after its main duration.
        PoolManager.Pools["Particles"].Despawn(effectSpawn, particleSystem.main.duration + 0.5f);
        // The gold is credited one second later, after Hide has run, using _doubled as it stands
        // at that moment.
        DOVirtual.DelayedCall(1f, () =>
        {
            CurrencyManager.Instance.CollectOfflineGold(_doubled);
        });
    }

    private void AnimateSlider(float target)
    {
        sliderTweener = DOVirtual.Float(goldSlider.value, target, 0.6f, f => { goldSlider.value = f; })
            .SetEase(Ease.OutExpo).OnComplete(
                () =>
                {
                    timeHolder.transform.DOScale(Vector3.one, 0.2f);
                    timeHolder.DOFade(1, 0.2f);
                    timeTxt.DOFade(1, 0.25f).SetDelay(0.25f);
                });
    }

    private void ResetContetnts()
    {
        _doubled = false;
        doubleButton.SetActive(true);
        // Running scale and fade tweens from an earlier opening are killed first, so they cannot
        // overwrite the zeroed values below.
        timeHolder.transform.DOKill();
        timeHolder.DOKill();
        timeTxt.DOKill();
        timeHolder.transform.localScale = Vector3.zero;
        timeHolder.alpha = 0f;
        timeTxt.alpha = 0f;
        if (sliderTweener != null)
            sliderTweener.Kill();
        goldSlider.value = 0;
    }
}
