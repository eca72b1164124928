/*
 * Drives one galaxy entry on a star map: SetParams fills in its name, number and level target and
 * may mirror its layout, SetState picks the locked, ongoing or complete visuals, and
 * UpdateProgress writes the bar and counter for whatever state is current. Each frame, Update
 * scales the strip by its vertical distance from the map handler's center. Unlocking either
 * happens at once through Unlock or plays as a DOTween sequence through ShowUnlockEffect, which
 * ClearPendingEffect can jump to its end. initDone, set only by SetParams, keeps OnEnable from
 * restarting the float before setup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class SectorStrip : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI locationName;
    [SerializeField]
    TextMeshProUGUI sectorNUmber;
    public TextMeshProUGUI progressCount;

    [SerializeField]
    RectTransform contentHolder;
    [SerializeField]
    RectTransform locationHolder;
    [SerializeField]
    RectTransform progressBarHolder;

    [SerializeField]
    Image progressBar;
    [SerializeField]
    Image locationImg;
    [SerializeField]
    Image bg;
    [SerializeField]
    Image border;
    [SerializeField]
    Image completeIcon;
    [SerializeField]
    RectTransform discoveredIcon;
    [SerializeField]
    CanvasGroup lockOverlay;
    [SerializeField]
    RectTransform lockHolder;
    [SerializeField]
    RectTransform lockTop;
    [SerializeField]
    ParticleSystem flash;
    [SerializeField]
    RectTransform flash_left;
    [SerializeField]
    RectTransform flash_right;
    [SerializeField]
    ParticleSystem unlockEffect;
    [SerializeField]
    UIFloat floater;


    public Transform entryPoint;
    public Transform exitPoint;

    SectorState currentState = SectorState.None;

    Sequence tweener;

    /// <summary>
    /// Cumulative target: this galaxy's level count plus levels completed in earlier galaxies.
    /// </summary>
    public int target;
    public int pastLevelCount;

    bool animationPending;
    bool initDone;
    public bool ForceUnlock;

    private void Update()
    {
        // Inspector toggle that marks the sector ongoing and reruns OnEnable to restart floating
        // and refresh progress, then clears itself so it fires once.
        if (ForceUnlock)
        {
            SetState(SectorState.OnGoing);
            OnEnable();
            ForceUnlock = false;
        }
        
        // Scale is clamp(scaleRanges.y - distance / steps, x, y); with ranges (0.8, 1), steps 1000
        // and distance 100 it is 1 - 0.1 = 0.9, and far strips bottom out at 0.8.
        float yDistance = Mathf.Abs(Singleton<UIManager>.Instance.starMapHandler.center - transform.position.y);
        Vector2 scaleRanges = Singleton<UIManager>.Instance.starMapHandler.scaleRanges;
        transform.localScale = Vector3.one * Mathf.Clamp(scaleRanges.y - (yDistance / Singleton<UIManager>.Instance.starMapHandler.steps), scaleRanges.x, scaleRanges.y);
    }

    private void OnEnable()
    {
        // SetParams starts the float itself the first time, so this only restarts it on later
        // enables once a state is set.
        if (initDone && currentState != SectorState.None)
        {
            floater.StartFloat();
        }
        
        UpdateProgress();
    }

    private void OnDisable()
    {
        floater.StopFloat();
    }

    public void SetParams(SectorData data, int id, int previouslyCompletedLevels)
    {
        locationName.text = data.sectorName;
        sectorNUmber.text = "Galaxy " + (id + 1);

        pastLevelCount = previouslyCompletedLevels;
        // With 10 levels done before and 5 in this galaxy, target is 15 and the counter starts at
        // "10 / 15".
        target = Singleton<EnemyShipManager>.Instance.Config.Galaxies[id].Levels + pastLevelCount;

        progressCount.text = pastLevelCount + " / " + target;

        locationImg.sprite = data.location;
        if (data.isFlipped)
        {
            Flip();
        }

        floater.StartFloat();
        initDone = true;
    }

    public void SetState(SectorState newState)
    {
        // Re-applying the same state is skipped, so setting Locked twice does not reset the
        // overlay alpha or colour.
        if (currentState == newState)
            return;

        switch (newState)
        {
            case SectorState.Locked:
                ShowLockState();
                break;

            case SectorState.OnGoing:
                completeIcon.gameObject.SetActive(false);
                discoveredIcon.gameObject.SetActive(true);
                break;

            case SectorState.Complete:
                completeIcon.gameObject.SetActive(true);
                discoveredIcon.gameObject.SetActive(true);
                break;
        }

        currentState = newState;
    }

    public void UpdateProgress()
    {
        // In the None state nothing is written, leaving the text SetParams set.
        switch (currentState)
        {
            case SectorState.Locked:
                progressBar.fillAmount = 0;
                progressCount.text = "?? / ??";
                break;

            case SectorState.OnGoing:
                float currentProgress = Singleton<EnemyShipManager>.Instance.LevelData.GalaxyPercentCompleted;
                // The bar and the counter come from separate values: fill from the galaxy
                // percentage, count from bosses destroyed plus earlier levels.
                int completedLevels = Singleton<EnemyShipManager>.Instance.LevelData.BossesDestroyedThisGalaxy + pastLevelCount;
              
                progressBar.fillAmount = currentProgress;
                progressCount.text = completedLevels + " / " + target;
                break;

            case SectorState.Complete:
                progressBar.fillAmount = 1;
                progressCount.text = target + " / " + target;
                break;
        }
    }

    /// <summary>
    /// Mirrors the strip horizontally: anchor 1 pins an element to the right edge, 0 to the left,
    /// the background and left flash are mirrored by negative x scale, and labels are
    /// right-aligned.
    /// </summary>
    void Flip()
    {
        ReAlign(bg.rectTransform, 1);
        ReAlign(border.rectTransform, 1);
        ReAlign(flash.GetComponent<RectTransform>(), 1);
        ReAlign(flash_left, 1);
        ReAlign(flash_right, 0);
        ReAlign(contentHolder, 1);
        ReAlign(locationHolder, 1);
        ReAlign(lockOverlay.GetComponent<RectTransform>(), 1);
        ReAlign(lockHolder, 0);
        ReAlign(locationImg.rectTransform, 1);
        ReAlign(progressBarHolder, 1);

        ReAlign(locationName.rectTransform,0);
        ReAlign(sectorNUmber.rectTransform,0);
        ReAlign(completeIcon.rectTransform, 0);
        ReAlign(discoveredIcon, 0);

        ReAlign(entryPoint.GetComponent<RectTransform>(), 0);

        locationName.alignment = TextAlignmentOptions.MidlineRight;
        sectorNUmber.alignment = TextAlignmentOptions.MidlineRight;

        Vector3 flip = new Vector3(-1, 1, 1);
        bg.rectTransform.localScale = flip;
        flash_left.localScale = flip;
        flash_right.localScale = Vector3.one;
    }

    /// <summary>
    /// Moves both anchors' x to the given edge, keeping y, and negates the x offset so a distance
    /// from one edge becomes the same distance from the other; an x of 20 becomes -20.
    /// </summary>
    void ReAlign(RectTransform rTransform, int anchor)
    {
        rTransform.anchorMin = new Vector2(anchor, rTransform.anchorMin.y);
        rTransform.anchorMax = new Vector2(anchor, rTransform.anchorMax.y);
        rTransform.anchoredPosition = 
            new Vector2(-rTransform.anchoredPosition.x, rTransform.anchoredPosition.y);
    }

    public void ClearPendingEffect()
    {
        // Kill(true) completes the sequence first, so its callbacks still run and leave the strip
        // in its unlocked look before the particles are scheduled off.
        if (tweener != null && tweener.IsPlaying())
        {
            tweener.Kill(true);
            StopEffects();
            lockOverlay.gameObject.SetActive(false);
        }
    }

    public void ShowUnlockEffect(float delay)
    {
        flash.gameObject.SetActive(true);

        // Timeline after the delay: 0.5s shake, 0.1s lock rotation, 0.25s fade; the colour tween
        // is inserted at 0.6s so it runs alongside the fade.
        tweener = DOTween.Sequence();
        tweener.SetDelay(delay);

        // When the shake ends, the unlock particles start and their shutdown is scheduled.
        tweener.Append(lockHolder.DOShakeAnchorPos(0.5f, 10).OnComplete(delegate ()
        {
            unlockEffect.gameObject.SetActive(true);
            StopEffects();
        }));

        tweener.Append(lockTop.DORotate(new Vector3(0, 0, 45), 0.1f));
        tweener.Append(lockOverlay.DOFade(0, 0.25f).OnComplete(delegate ()
        {
            lockOverlay.gameObject.SetActive(false);
            UpdateProgress();
        }));
        tweener.Insert(0.6f, locationImg.DOColor(Color.white, 0.25f));

        // The sound plays as soon as this is called, not after the sequence delay.
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_GALAXY_UNLOCK);
    }

    public void Unlock()
    {
        unlockEffect.gameObject.SetActive(true);
        lockOverlay.gameObject.SetActive(false);

        UpdateProgress();
        locationImg.color = Color.white;
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_GALAXY_UNLOCK);
    }

    public void SetDiscovery(bool state)
    {
        discoveredIcon.gameObject.SetActive(state);
    }

    private void ShowLockState()
    {
        locationImg.color = Singleton<UIManager>.Instance.starMapHandler.LockedColor;
        // Alpha is reset to 1 because the unlock sequence fades it to 0.
        lockOverlay.alpha = 1;
        lockOverlay.gameObject.SetActive(true);
        completeIcon.gameObject.SetActive(false);
    }

    private void StopEffects()
    {
        // Waits for the longer of the two particle durations so neither system is cut off before
        // both are stopped and hidden.
        DOVirtual.DelayedCall(unlockEffect.main.duration > flash.main.duration? 
            unlockEffect.main.duration : flash.main.duration,
            delegate () {
                unlockEffect.Stop(true);
                unlockEffect.gameObject.SetActive(false);

                flash.Stop(true);
                flash.gameObject.SetActive(false);
            }
        );
    }
}
