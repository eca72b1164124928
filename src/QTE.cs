/*
 * Drives one tappable bonus object. StartQTE subscribes it to screen taps, registers it with the
 * QTE manager, picks a premium or ad variant and sends it along a randomly mirrored spline. A tap
 * within CollectionDistance collects it: the variant's popup is shown, then DestroyQTE runs, gold
 * is awarded and a sound plays. Reaching the end of the path also calls DestroyQTE, which
 * unsubscribes the handler, clears the per-spawn state, hides both effects and raises
 * OnQTEDestroyedEvent.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public class QTE : MonoBehaviour
{
    public float CollectionDistance;
    public List<Vector3> SplinePoints;

    public delegate void QTEState(QTE qte);
    public static QTEState OnQTESpawnedEvent;
    public static QTEState OnQTEDestroyedEvent;

    public Transform PremiumFX;
    public Transform FreeFX;

    private bool _isPremium;
    private bool _isDoubled;

    private bool _canCollect;

    private bool _isPredefined;

    private PremiumQTEType PremiumType;
    private AdQTEType AdType;

	private float AliveTimer;

    #region QTE Behaviour
    /// <summary>
    /// Taps only count between StartQTE and DestroyQTE, while _canCollect is true, and only within
    /// CollectionDistance of the world position.
    /// </summary>
    private void ScreenTapped(Vector3 tapPos)
    {
        if (!_canCollect)
            return;

        if (Vector3.Distance(transform.position, tapPos) <= CollectionDistance)
        {
            CollectQTE();    
        }
    }

    /// <summary>
    /// Resets the per-spawn fields before use, so any type set through SetPremiumType or SetAdType
    /// before this call is replaced by the type the manager picks at the end.
    /// </summary>
    public void StartQTE(bool isPremium)
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
        PremiumType = PremiumQTEType.None;
        AdType = AdQTEType.None;
        _isDoubled = false;
		AliveTimer = 0.0f;

        _isPredefined = false;

        _canCollect = true;
        _isPremium = isPremium;
        PremiumFX.gameObject.SetActive(_isPremium);
        FreeFX.gameObject.SetActive(!_isPremium);

        SetPath();
        Singleton<QTEManager>.Instance.ActiveQTES.Add(this);

        if(isPremium)
        {
            PremiumType = Singleton<QTEManager>.Instance.GetPremiumQTEType();

             Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("CrystalSpendEvent:BlueQTE:Spawned");
        }
        else
        {
            AdType = Singleton<QTEManager>.Instance.GetAdQTEType();
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:GoldQTE:Spawned");
        }
    }

    /// <summary>
    /// Mirrors the spline horizontally about half the time: with value -1 a point (3, 2, 0) becomes
    /// (-3, 2, 0), so the object crosses from the other side.
    /// </summary>
    private void SetPath()
    {
        bool randomBool = UnityEngine.Random.Range(0f, 100f) >= 50 ? true : false;
        int value = randomBool ? 1 : -1;

        Vector3[] vectorArray = SplinePoints.ToArray();

        for (var i = 0; i < vectorArray.Length; i++)
        {
            vectorArray[i] = new Vector3(vectorArray[i].x * value, vectorArray[i].y, vectorArray[i].z);
        }

        // Placing the object on the first point makes the path tween start there instead of at its
        // previous position.
        transform.localPosition = vectorArray[0];

        // Follows the path for 30 seconds at constant speed while facing slightly ahead along it;
        // an uncollected object is destroyed when the path completes.
        transform.DOLocalPath(vectorArray, 30, PathType.CatmullRom, PathMode.TopDown2D, 10).SetLookAt(0.01f, Vector3.back, Vector3.right).SetEase(Ease.Linear).OnComplete(DestroyQTE);
    }
    
    void Update()
    {
		AliveTimer += Time.deltaTime;
    }

    /// <summary>
    /// The popups read PremiumType and AdType, so they must be shown before DestroyQTE resets both
    /// to None.
    /// </summary>
    public void CollectQTE()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;

        if (_isPremium)
        {
            ShowPremiumQTEPopup();
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("CrystalSpendEvent:BlueQTE:Tapped");
        }
        else
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:GoldQTE:Tapped");
            ShowAdQTEPopup();
        }

        DestroyQTE();

        RewardTapGold();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_QTE_TAP);

        if (Singleton<QTEManager>.Instance.OnQTECollectedEvent != null)
            Singleton<QTEManager>.Instance.OnQTECollectedEvent();
    }

    public void DestroyQTE()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;

        PremiumType = PremiumQTEType.None;
        AdType = AdQTEType.None;
        _isPremium = false;
        _isDoubled = false;
        _canCollect = false;
        _isPredefined = false;

		AliveTimer = 0.0f;

        // Killing the tween without completing it keeps its OnComplete from calling DestroyQTE a
        // second time.
        transform.DOKill();

        PremiumFX.gameObject.SetActive(false);
        FreeFX.gameObject.SetActive(false);

        if (OnQTEDestroyedEvent != null)
            OnQTEDestroyedEvent(this);
    }

    #endregion

    #region QTE Rewarding

    private void ShowPremiumQTEPopup()
    {
        // Only the surprise shipment passes a formatted gold amount as extra text; every other
        // premium type passes null.
        string premiumInfoString =  PremiumType == PremiumQTEType.SurpriseShipment ? Singleton<ShopManager>.Instance.GoldenShipmentGoldAmount.DoubleToFormattedString() : null;
        Singleton<PopUpManager>.Instance.ShowPremiumQTEPopup(PremiumType, Singleton<QTEManager>.Instance.GetPremiumQTECost(PremiumType), premiumInfoString);
    }

    private void ShowAdQTEPopup()
    {
        string[] msgArray = Singleton<QTEManager>.Instance.GetAdQTEMessages(AdType, false);
        // Uses the first two messages returned, so the manager must supply at least two.
        Singleton<PopUpManager>.Instance.ShowAdQTEPopup(AdType, msgArray[0], msgArray[1]);
    }

    private void RewardTapGold()
    {
        // The reward equals the current enemy ship's gold value, shown as exploding coins and as a
        // buff panel entry.
        double totalReward = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue();

        Singleton<CoinSpawner>.Instance.Explode(totalReward);

        var buffPanel = Singleton<UIManager>.Instance.feedbackHandler.buffPanel;
        var buffIcon = buffPanel.SpawnBuffElement();

        buffIcon.Show(Singleton<QTEManager>.Instance.goldIcon, "Gold rewarded", totalReward.DoubleToFormattedString());
    }

    #endregion

    public void SetPremiumType(PremiumQTEType type)
    {
        PremiumType = type;
    }

    public void SetAdType(AdQTEType type, bool isPredefined)
    {
        AdType = type;
        _isPredefined = isPredefined;
    }

}
