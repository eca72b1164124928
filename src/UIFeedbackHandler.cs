/*
 * Central entry point for in-game UI feedback. Many methods spawn a prefab from the "UIPool" or
 * "FeedbackPool" pools of PoolManager and hand text or data to the spawned component. Others drive
 * fixed scene objects such as the boss banner, the upgrade panel and the captured-ship notice.
 * Init must run first: it hides the banner, caches the main camera used by the damage text methods
 * and records the button feedback scale. Fleet and expedition feedback wait in coroutines until
 * the previous showing has finished.
 */
using System.Collections;
using PathologicalGames;
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using AudioSystem;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UIFeedbackHandler : MonoBehaviour
{
    public UpgradePanel upgradePanel;

    public PayloadPanel payloadPanel;

    public BuffPanel buffPanel;

    [SerializeField] GameObject FloatingTextPrefab;
    [SerializeField] GameObject AbilityDamageTextPrefab;

    [SerializeField] RectTransform bossBanner;
    [SerializeField] TMPro.TextMeshProUGUI bannerTxt;

    [SerializeField] Transform feedbackObjPrefab;
    [SerializeField] Transform boosterFeedbackPrefab;

    [SerializeField] FleetShipFeedbackObj feedbackObj;

    [SerializeField] Transform abilityFeedbackObj;
    [SerializeField] RectTransform abilityFeedbackHolder;

    [SerializeField] ExpeditionFeedbackObj expedetionFeedbackObj;
    [SerializeField] ExpedetionRewardFeedbackObj expedetionRewardObj;

    [SerializeField] FeedbackBox feedbackBoxPrefab;
    [SerializeField] FeedbackBoxData initiationBox;
    [SerializeField] FeedbackBoxData successBox;
    [SerializeField] ShieldFeedback shieldFeedbackBox;
    [SerializeField] Vector2 shieldFeedbackPosition;

    [SerializeField] ShipCapturedFeedback shipCapturedFeedback;

    [SerializeField] public RectTransform buttonFeedbackPrefab;

    Camera mainCam;

    Vector3 _defaultScale = Vector3.one;
    /// <summary>
    /// The button feedback prefab's local scale as read in Init; it is one until Init runs.
    /// </summary>
    public Vector3 defaultScale => _defaultScale;

    public void Init()
    {
        bossBanner.gameObject.SetActive(false);

        mainCam = Camera.main;
        _defaultScale = buttonFeedbackPrefab.localScale;
    }

    public void ShowUpgradeAnim(int upgradeNumber, string stateName)
    {
        // The panel is activated before ShowUpgrade runs on it.
        upgradePanel.gameObject.SetActive(true);
        upgradePanel.ShowUpgrade(upgradeNumber, stateName);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_UPGRADE);
    }

    public void ShowBossBanner(bool isMegaBoss)
    {
        // Restores the banner to y 450 and full alpha and deactivates it, so a new showing starts
        // from there.
        DisableBanner();
        bossBanner.gameObject.SetActive(true);
        // The banner slides in over 0.5 s, then HideBanner fades it out after a 1 s delay and
        // DisableBanner resets it again. The boss banner stops at y -390 and the fled banner at
        // -450.
        bossBanner.DOAnchorPosY(-390, 0.5f).OnComplete(HideBanner);
        bannerTxt.text = isMegaBoss ? Language.Get("GAME_NOTIF_MEGABOSS") : Language.Get("GAME_NOTIF_BOSS");
    }
    public void ShowFleeingBanner()
    {
        DisableBanner();
        bossBanner.gameObject.SetActive(true);
        bossBanner.DOAnchorPosY(-450, 0.5f).OnComplete(HideBanner);
        bannerTxt.text = Language.Get("GAME_NOTIF_FLED");
    }

    void HideBanner()
    {
        bossBanner.GetComponent<CanvasGroup>().DOFade(0, 1f).SetDelay(1.0f).OnComplete(DisableBanner);
    }

    void DisableBanner()
    {
        bossBanner.DOKill();
        bossBanner.anchoredPosition = new Vector2(bossBanner.anchoredPosition.x, 450);
        bossBanner.GetComponent<CanvasGroup>().alpha = 1;
        bossBanner.gameObject.SetActive(false);
    }
    public void SpawnDamageText(string s, Vector3 pos, bool isCrit, float targetScale = 0f)
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(FloatingTextPrefab.transform);
        // The world position is turned into viewport coordinates, from 0 to 1 across the screen,
        // before the label plays.
        t.GetComponent<FloatingTextLabel>().Play(s, mainCam.WorldToViewportPoint(pos), isCrit, targetScale);
    }

    public void SpawnAbilityDamageText(string s, Vector3 pos)
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(AbilityDamageTextPrefab.transform);
        t.GetComponent<FloatingTextLabel>().Play(s, mainCam.WorldToViewportPoint(pos), false, 0f);
    }

    public void ShowButtonFeedback(Transform parent)
    {
        Transform feedback = PoolManager.Pools["FeedbackPool"].Spawn(buttonFeedbackPrefab.transform);
        // The feedback is placed at the parent's position and then parented, so it follows the
        // button. It goes back to the pool 0.25 s after its particle system's main duration.
        feedback.position = parent.position;
        feedback.parent = parent;
        PoolManager.Pools["FeedbackPool"].Despawn(feedback, feedback.GetComponent<ParticleSystem>().main.duration + 0.25f);
    }

    public void ShowFeedback(FeedbackType feedback, string msg = "")
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(feedbackObjPrefab);
        t.GetComponent<FeedbackObj>().ShowFeedback(feedback, msg);
    }

    public void ShowBoosterFeedback(ShopItemType feedback, string msg = "")
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(boosterFeedbackPrefab);
        t.GetComponent<BoosterFeedbackObj>().ShowFeedback(feedback, msg);
    }

    public void ShowSectorLoadFeedback(Transform parent)
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(feedbackObjPrefab);
        t.GetComponent<FeedbackObj>().ShowFeedback(FeedbackType.SectorLoading, string.Empty);
        // The feedback is parented only after it starts, so it keeps its world position under the
        // new parent.
        t.SetParent(parent);
    }

    public void ShowAbilityFeedback(string txt, Color color, Color txtColor)
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(abilityFeedbackObj);
        t.GetComponent<AbilityFeedbackObj>().ShowFeedback(txt, color, txtColor);
        // Copies the prefab's rotation onto the spawned instance before parenting it under the
        // holder, which keeps that world rotation.
        t.transform.rotation = abilityFeedbackObj.transform.rotation;
        t.SetParent(abilityFeedbackHolder);
    }

    public void ShowFleetFeedback(Sprite icon, string shipName, Color color)
    {
        StartCoroutine(ShowDelayedFleetFeedback(icon, shipName, color));
    }

    IEnumerator ShowDelayedFleetFeedback(Sprite icon, string shipName, Color color)
    {
        // Checks every frame until the fleet feedback object has finished, so a new ship notice
        // does not cut off one that is still playing.
        WaitUntil wait = new WaitUntil(() => { return !feedbackObj.isPlaying; });
        yield return wait;

        feedbackObj.GetComponent<FleetShipFeedbackObj>().Show(icon, shipName, color);
    }

    public void ShowExpedetionFeedback()
    {
        StartCoroutine(ShowDelayedExpedetionFeedback());
    }

    IEnumerator ShowDelayedExpedetionFeedback()
    {
        WaitUntil wait = new WaitUntil(() =>
        {
            // Also waits until the player ship has spawned.
            return Singleton<GameManager>.Instance.PlayerShipObject.HasSpawned && !expedetionFeedbackObj.isPlaying;
        });
        yield return wait;
        expedetionFeedbackObj.Show();
    }

    public void ShowExpedetionRewardFeedback(string gold, string crystals)
    {
        expedetionRewardObj.ShowFeedback(gold, crystals);
    }

    public void ShowShipCaptured(Sprite icon, string name, double dpsLost)
    {
        shipCapturedFeedback.Show(icon, name, dpsLost);
    }

    #region FeedbackBox

    public void ShowFeedbackBox(FeedbackBoxType type)
    {
        Transform t = PoolManager.Pools["FeedbackPool"].Spawn(feedbackBoxPrefab.transform);
        // Retreat initiation and retreat success each use their own serialized box data.
        switch (type)
        {
            case FeedbackBoxType.RetreatInitiation:
                t.GetComponent<FeedbackBox>().Show(initiationBox);
                break;
            case FeedbackBoxType.RetreatSuccess:
                t.GetComponent<FeedbackBox>().Show(successBox);
                break;
        }
    }

    public void ShowShieldFeedback(FeedbackBoxType type)
    {
        Transform t = PoolManager.Pools["FeedbackPool"].Spawn(shieldFeedbackBox.transform);
        // The box is parented under this handler, then placed at shieldFeedbackPosition in local
        // space.
        t.SetParent(transform);
        t.GetComponent<RectTransform>().localPosition = shieldFeedbackPosition;
        switch (type)
        {
            case FeedbackBoxType.ShieldCritical:
                t.GetComponent<ShieldFeedback>().Show("SHIELDS CRITICAL");
                break;
            case FeedbackBoxType.ShieldDown:
                t.GetComponent<ShieldFeedback>().Show("SHIELDS DOWN");
                break;
        }
    }

    /// <summary>
    /// Odin's Button attribute draws this in the inspector so a shield message can be triggered by
    /// hand.
    /// </summary>
    [Button]
    public void ShowShieldCritical()
    {
        ShowShieldFeedback(FeedbackBoxType.ShieldCritical);
    }

    [Button]
    public void ShowShieldDown()
    {
        ShowShieldFeedback(FeedbackBoxType.ShieldDown);
    }

    #endregion
}
