/*
 * Runs a time-limited purchase offer whose button is shown or hidden from a saved start time
 * compared with server time. Init either claims the offer or restores the start time, then chooses
 * one of three states: still running (show, schedule hide), cooling down (hide, schedule show) or
 * due (show now). The offer is gated on research level above zero or reaching offerMinDistance;
 * until then OnLevelChanged listens for level changes. ShowOffer stamps a new start time that Save
 * writes back.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

public class OfferHandler : MonoBehaviour
{
    public OfferPopup offerPopup;
    [SerializeField] OfferButton offerBtn;
    bool _isOfferActive;

    DateTime lastOfferStartTime;

    /// <summary>
    /// Zero whenever the offer is inactive; otherwise start plus offerForHours minus server time,
    /// which can go negative before the hide coroutine fires.
    /// </summary>
    public TimeSpan remainingOfferTime => _isOfferActive ? lastOfferStartTime.AddHours(PurchaseManager.Instance.Config.offerForHours) - TimeManager.Instance.ServerTime : new TimeSpan();
    public void Init(bool isClaimed)
    {
        if (isClaimed)
        {
            ClaimOffer();
        }
        else
        {
            // A failed parse leaves DateTime.MinValue, so both spans below come out negative and
            // the offer shows at once.
            DateTime.TryParse(SaveManager.Instance.WorkingGameData.GameSave.LastOfferTime, out lastOfferStartTime);
            if (ResearchHandler.Instance.ResearchLevel > 0 ||
                EnemyShipManager.Instance.LevelData.CurrentLevel >= PurchaseManager.Instance.Config.offerMinDistance)
            {
                TimeSpan timeLeft = (lastOfferStartTime.AddHours(PurchaseManager.Instance.Config.offerForHours) - TimeManager.Instance.ServerTime);
                Debug.Log("Seconds since current offer shown: " + timeLeft.TotalSeconds);
                if (timeLeft.TotalSeconds > 0)
                {
                    offerBtn.gameObject.SetActive(true);
                    _isOfferActive = true;
                    StartCoroutine(DelayedHideOffer(timeLeft.TotalSeconds));
                }
                else
                {
                    // The cooldown counts from the offer start, not its end: with offerForHours
                    // 24, offerAfterDays 3 and now 30h after start, timeLeft is -6h and this span
                    // is 42h, so the next offer shows in 42h.
                    TimeSpan timeSinceLastOffer =(lastOfferStartTime.AddDays(PurchaseManager.Instance.Config.offerAfterDays) - TimeManager.Instance.ServerTime);
                    Debug.Log("Seconds since current offer shown: " + timeSinceLastOffer.TotalSeconds);
                    if (timeSinceLastOffer.TotalSeconds > 0)
                    {
                        HideOffer();
                        StartCoroutine(DelayedShowOffer(timeSinceLastOffer.TotalSeconds));
                    }
                    else
                    {
                        ShowOffer();
                    }
                }
            }
            else
            {
                HideOffer();
                EnemyShipManager.Instance.LevelData.LevelChangedEvent += OnLevelChanged;
            }
        }
    }

    public void Save()
    {
        SaveManager.Instance.WorkingGameData.GameSave.LastOfferTime = lastOfferStartTime.ToString("s");
    }


    public void ClaimOffer()
    {
        offerPopup.Hide();
        FleetManager.Instance.drones[0].Spawn();
        offerBtn.gameObject.SetActive(false);
    }

    private void OnLevelChanged()
    {
        if (ResearchHandler.Instance.ResearchLevel > 0 ||
            EnemyShipManager.Instance.LevelData.CurrentLevel >= PurchaseManager.Instance.Config.offerMinDistance)
        {
            ShowOffer();
        }
    }

    void ShowOffer()
    {
        // Offline, the button hides but the start time and handler stay, so a later level change
        // can retry.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            offerBtn.gameObject.SetActive(false);
        }
        else
        {
            offerBtn.gameObject.SetActive(true);
            EnemyShipManager.Instance.LevelData.LevelChangedEvent -= OnLevelChanged;
            lastOfferStartTime = TimeManager.Instance.ServerTime;
            _isOfferActive = true;
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("PurchaseEvent:HyperDrone:Icon_Shown");
        }
    }

    void HideOffer()
    {
        _isOfferActive = false;
        offerBtn.gameObject.SetActive(false);
    }

    IEnumerator DelayedHideOffer(double afterSeconds)
    {
        Debug.Log("Offer will hide after seconds: " + afterSeconds);
        // The double is cast to float for Unity's wait.
        yield return new WaitForSeconds((float) afterSeconds);
        HideOffer();
    }

    IEnumerator DelayedShowOffer(double afterSeconds)
    {
        Debug.Log("Offer will show after seconds: " + afterSeconds);
        yield return new WaitForSeconds((float) afterSeconds);
        ShowOffer();
    }

    /// <summary>
    /// Odin's attribute adds an inspector button for this method.
    /// </summary>
    [Button(ButtonSizes.Small)]
    public void ShowOfferPopup()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            PopUpManager.Instance.ShowNoInternet();
        else
            offerPopup.Show();
    }
}
