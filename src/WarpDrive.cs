/*
 * Plays three warp cinematics: the player and fleet warping forward, the player leaving in
 * reverse, and the enemy leaving. All three pause the game and end by calling StartFade, which
 * fades a panel in, then WhiteOut resets the ships and fades the panel out, and FadeComplete ends
 * the pause. isReverse and showLoading are set by the Begin methods and change how the fade
 * behaves. Callbacks registered through the two Register methods run once, at whiteout and at fade
 * completion, and are then removed. isWarping is true from any Begin call until FadeComplete.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class WarpDrive : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem warpDrive;
    [SerializeField]
    private ParticleSystem warpHole;
    [SerializeField]
    private ParticleSystem warpDrive_bot;
    [SerializeField]
    private ParticleSystem researchWarpDrive;
    [SerializeField]
    private PlayerShip playerShip;
    [SerializeField]
    private FleetManager fleetShips;

    public GameObject stars;

    /// <summary>
    /// Target heights and timings for the forward and reverse warps, in world units and seconds.
    /// The delays are offsets inside the player's tween sequence.
    /// </summary>
    [SerializeField]
    private float playerTargetY = -0.18f;
    [SerializeField]
    private float fleetTargetY = 9f;
    [SerializeField]
    private float playerBoostTargetY = 10f;
    [SerializeField]
    private float playerReverseBoostTargetY = 10f;
    [SerializeField]
    private float fleetBoostTargetY = 9f;

    [SerializeField]
    private float shipMoveTime = 3f;
    [SerializeField]
    private float fleetMoveTime = 2f;
    [SerializeField]
    private float shipBoostTime = 0.25f;
    [SerializeField]
    private float fleetBoostTime = 0.2f;
    [SerializeField]
    private float scaleDelay = 3.33f;
    [SerializeField]
    private float fleetScaleDelay = 2f;
    [SerializeField]
    private float warpHoleDelay = 3.2f;
    [SerializeField]
    private float fadeDelay = 3.4f;

    [SerializeField]
    private Image fadePanel;
    [SerializeField]
    private Image loadingImg;
    [SerializeField]
    private SectorFeedbackObj sectorFeedbackObj;

    /// <summary>
    /// Fade timings can be overridden for one fade through StartFade(float, float, float).
    /// FadeComplete restores them from the defaults captured in Awake.
    /// </summary>
    [SerializeField]
    private float fadeInDuration = 0.65f;
    [SerializeField]
    private float fadeHoldDuration = 0.15f;
    [SerializeField]
    private float fadeOutDuration = 0.45f;

    [SerializeField]
    private float sectorClrMsgDelay = 3.5f;

    /// <summary>
    /// isReverse makes the fade-out four times longer. showLoading adds the loading image and
    /// advances the star map sector during the fade.
    /// </summary>
    private bool isReverse = false;
    private bool showLoading = false;

    private Vector3 defaultShipPos;
    private Vector3 defaultShipScale;
    private Vector3 defaultFleetPos;
    private Vector3 defaultFleetScale;
    private Vector3 defaultExhaustScale;

    private float defaultFadeInDuration;
    private float defaultFadeHoldDuration;
    private float defaultFadeOutDuration;

    private Sequence playerTweener;
    private Sequence enemyTweener;

    /// <summary>
    /// Each callback type has a multicast delegate that is invoked and a list of what was added to
    /// it. The list lets WhiteOut and FadeComplete remove exactly the registered handlers after one
    /// run.
    /// </summary>
    public delegate void WhiteScreenCallback();
    private WhiteScreenCallback whiteoutEvent;
    private List<WhiteScreenCallback> whiteOutEvents;

    public delegate void FadeCompleteCallback();
    private FadeCompleteCallback fadeCompleteEvent;
    private List<FadeCompleteCallback> fadeCompleteEvents;

    [SerializeField]
    private float enemyMidTargetY = 4f;
    [SerializeField]
    private float enemyBoostTargetY = 10f;

    [SerializeField]
    private float enemyMoveTime = 2f;
    [SerializeField]
    private float enemyBoostTime = 0.25f;
    [SerializeField]
    private float enemyScaleDelay = 2f;
    [SerializeField]
    private float enemyWarpDelay = 2f;
    [SerializeField]
    private float enemyFadeDelay = 2f;

    private bool _isWarping;
    public bool isWarping
    {
        get { return _isWarping; }
    }

    /// <summary>
    /// Records the positions, scales and exhaust scale that ResetShips restores. It reads
    /// EnemyShipManager.Instance, so that instance must exist before this Awake runs.
    /// </summary>
    private void Awake()
    {
        defaultShipPos = playerShip.transform.position;
        defaultShipScale = playerShip.transform.localScale;
        defaultFleetPos = fleetShips.transform.position;
        defaultFleetScale = fleetShips.transform.localScale;

        defaultFadeInDuration = fadeInDuration;
        defaultFadeHoldDuration = fadeHoldDuration;
        defaultFadeOutDuration = fadeOutDuration;

        defaultExhaustScale = EnemyShipManager.Instance.EnemyShipObject.exhaust.transform.localScale;

        fadeCompleteEvents = new List<FadeCompleteCallback>();
        whiteOutEvents = new List<WhiteScreenCallback>();
    }

    #region Normal Warp
    /// <summary>
    /// With default values, the player reaches playerTargetY at 3 s, waits 0.25 s and boosts for
    /// 0.25 s. It stretches at 3.33 s, the warp hole opens at 3.2 s, the fade starts at 3.4 s and
    /// the sector-clear message shows at 3.5 s. The fleet moves over 2 s and then starts its own
    /// warp.
    /// </summary>
    public void BeginWarp(bool sectorCleared = true)
    {
        //Hide hud
        UIManager.Instance.HideInGameUI();

        BGManager.Instance.StartIntroScroll();
        BGManager.Instance.BeginBlackOut();
        QTEManager.Instance.DestroyQTEs();

        // The pause is requested with this as the owner; FadeComplete releases it with
        // StopPausing(this).
        GameManager.Instance.RequestPause(this);

        stars.SetActive(false);

        //Deactivate PlayerShip
        playerShip.DeActivateShip();
        fleetShips.DisableShips();

        fleetShips.FireAllExhausts();

        EnemyShipManager.Instance.ForceDestroySwarm();

        // Clears both projectile pools so no shots carry over into the next sector.
        PathologicalGames.PoolManager.Pools["Projectiles_Player"].DespawnAll();
        PathologicalGames.PoolManager.Pools["Projectiles_Enemy"].DespawnAll();

        //Play sequences
        playerTweener = DOTween.Sequence();
        playerTweener.Append(playerShip.transform.DOMoveY(playerTargetY, shipMoveTime));
        playerTweener.Append(playerShip.transform.DOMoveY(playerBoostTargetY, shipBoostTime).SetDelay(.25f));
        playerTweener.Insert(scaleDelay, playerShip.transform.DOScaleY(1.5f, .167f));

        playerTweener.InsertCallback(warpHoleDelay, OpenWarpHole);
        playerTweener.InsertCallback(fadeDelay, StartFade);
        if (sectorCleared)
        {
            playerTweener.InsertCallback(sectorClrMsgDelay, ShowSectorClearMsg);
        }

        fleetShips.transform.DOMoveY(fleetTargetY, fleetMoveTime).OnComplete(StartFleetWarp);
		AudioManager.Instance.PlaySFX (AudioConstants.SFX_WARPDRIVE, 2f);
        _isWarping = true;

        // The sequence callbacks fire later, so setting these flags after building the tweens
        // still takes effect before StartFade reads them.
        isReverse = false;
        showLoading = sectorCleared;

    }

    #endregion

    #region Reverse Warp
    /// <summary>
    /// The reverse timeline runs on fixed delays rather than one sequence. The ship reaches y 0 at
    /// 2.25 s (shipMoveTime 3 × 0.75) and shakes from 2.725 s to 5.875 s. It rotates 180° between
    /// 4.5 s and 5.75 s, the research warp hole opens at 6 s, and the fade starts at 8.725 s.
    /// </summary>
    public void BeginReverseWarp()
    {
        //Hide Hud
        UIManager.Instance.HideInGameUI(false);
        UIManager.Instance.topPanel.BossButtonExit();

        BGManager.Instance.BeginBlackOut();

        stars.SetActive(false);

        GameManager.Instance.RequestPause(this);

        playerShip.DeActivateShip();

        fleetShips.DisableShips();
        fleetShips.Disappear();

        EnemyShipManager.Instance.ForceDestroySwarm();

        PathologicalGames.PoolManager.Pools["Projectiles_Player"].DespawnAll();
        PathologicalGames.PoolManager.Pools["Projectiles_Enemy"].DespawnAll();

        DOVirtual.DelayedCall(6f, OpenResearchWarpHole);

        DOVirtual.DelayedCall(8.725f, StartFade);

        playerShip.transform.DOMoveY(0, shipMoveTime * 0.75f).OnComplete(() =>
        {
            GameManager.Instance.PlayerShipObject.ShowResearchEffect();
            playerShip.HideExhausts();
        });

        playerShip.transform.DORotate(new Vector3(0, 0, 180), 1.25f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(4.5f);

        //Shake up
        playerShip.transform.DOShakePosition(3.15f, 0.05f, 75, 90, false, false).SetEase(Ease.OutExpo).SetDelay(2.725f).OnComplete(() =>
        {
            CameraShake.Instance.ShakeCamera(0.2f, 0.75f);
            playerShip.ShowExhausts();

            playerTweener = DOTween.Sequence();
            playerTweener.Append(playerShip.transform.DOMoveY(playerReverseBoostTargetY * .42f, shipBoostTime * 5f).SetEase(Ease.Linear));
            playerTweener.Append(playerShip.transform.DOMoveY(playerReverseBoostTargetY, shipBoostTime * .5f).SetEase(Ease.Linear));
            playerTweener.Insert(2.4f, playerShip.transform.DOScaleY(1.5f, .167f));
            playerShip.partsParent.transform.DOShakePosition(3.15f, 0.125f, 75, 90, false, false);
        });

        _isWarping = true;

        isReverse = true;
        // No loading image here, and the fade-out is four times as long.
        showLoading = false;
    }



    #endregion

    #region Enemy Reverse Warp

    /// <summary>
    /// The enemy leaves instead of the player; the fade shows no loading image.
    /// </summary>
    public void BeginEnemyWarp()
    {
        //Hide Hud
        UIManager.Instance.HideInGameUI();

        GameManager.Instance.RequestPause(this);

        EnemyShipManager.Instance.EnemyShipObject.FireExhaust();

        DOVirtual.DelayedCall(enemyWarpDelay, OpenReverseWarpHole);
        DOVirtual.DelayedCall(enemyFadeDelay, StartFade);

        CameraShake.Instance.ShakeCamera(0.02f, enemyMoveTime * .8f);

        enemyTweener = DOTween.Sequence();
        enemyTweener.Append(EnemyShipManager.Instance.EnemyShipObject.transform.DOMoveY(enemyMidTargetY, enemyMoveTime).OnComplete(()=>{
            CameraShake.Instance.ShakeCamera(0.5f, .6f);
            EnemyShipManager.Instance.EnemyShipObject.exhaust.transform.DOScaleZ(20, .1f);
        }));
        enemyTweener.Append(EnemyShipManager.Instance.EnemyShipObject.transform.DOMoveY(enemyBoostTargetY, enemyBoostTime).SetEase(Ease.InOutExpo));
        // Stretching Y to 2 while squeezing X to 0.1 makes the ship look pulled into the warp.
        // ResetShips later restores the exhaust scale, but this call does not reset the enemy's
        // own transform.
        enemyTweener.Insert(enemyScaleDelay,EnemyShipManager.Instance.EnemyShipObject.transform.DOScaleY(2, .167f));
        enemyTweener.Insert(enemyScaleDelay,EnemyShipManager.Instance.EnemyShipObject.transform.DOScaleX(.1f, .167f));

        _isWarping = true;
        isReverse = true;
        showLoading = false;
    }
    #endregion

    private void StartFleetWarp()
    {
        fleetShips.DoWarp(fleetBoostTargetY, fleetBoostTime, fleetScaleDelay);
    }

    #region Warp Hole
    private void OpenWarpHole()
    {
        warpHole.gameObject.SetActive(true);
        warpDrive.gameObject.SetActive(true);
        warpHole.Play(true);
        warpDrive.Play(true);


    }

    /// <summary>
    /// Stops the research effect; StartFade calls it for every warp type, not only the reverse one.
    /// </summary>
    private void HideWarpHole()
    {
        playerShip.ResearchEffect.Stop(true);
        playerShip.ResearchEffect.gameObject.SetActive(false);
    }

    private void OpenReverseWarpHole()
    {
        warpDrive_bot.gameObject.SetActive(true);
        warpDrive_bot.Play(true);

		AudioManager.Instance.PlaySFX (AudioConstants.SFX_CINEMATIC_EXIT);
    }

    private void OpenResearchWarpHole()
    {
        researchWarpDrive.gameObject.SetActive(true);
        researchWarpDrive.Play(true);

		AudioManager.Instance.PlaySFX (AudioConstants.SFX_WARPDRIVE, 2f);

        BGManager.Instance.EndBlackOut();
        BGManager.Instance.ReverseBoost();
    }
    #endregion

    /// <summary>
    /// With loading shown, WhiteOut runs when the loading image finishes fading in: 0.35 s delay +
    /// 0.65 s = 1.0 s with defaults. Otherwise it runs when the panel finishes, after 0.65 s.
    /// AdvanceSector is called on each loading fade, and its feedback is shown only if it returns
    /// data.
    /// </summary>
    public void StartFade()
    {
        if (showLoading)
        {
            fadePanel.gameObject.SetActive(true);
            fadePanel.DOFade(1, fadeInDuration).SetEase(Ease.InQuad);

            SectorData data = UIManager.Instance.starMapHandler.AdvanceSector();
            if (data != null)
            {
                sectorFeedbackObj.ShowFeedback(data.location, data.sectorName, data.sectorDescription);
            }

            loadingImg.gameObject.SetActive(true);
            loadingImg.DOFade(1, fadeInDuration).SetEase(Ease.InQuad).SetDelay(.35f).OnComplete(WhiteOut);
        }
        else
        {
            fadePanel.gameObject.SetActive(true);
            fadePanel.DOFade(1, fadeInDuration).SetEase(Ease.InQuad).OnComplete(WhiteOut);
        }

        HideWarpHole();

    }

    /// <summary>
    /// Sets one-off durations and forces a fade without loading. The defaults return in
    /// FadeComplete.
    /// </summary>
    public void StartFade(float fadeIn, float fadeHold, float fadeOut)
    {
        fadeInDuration = fadeIn;
        fadeHoldDuration = fadeHold;
        fadeOutDuration = fadeOut;

        showLoading = false;
        StartFade();
    }

    /// <summary>
    /// Runs while the screen is fully covered: ships are reset, stars and background return, and
    /// whiteout callbacks run once. A reverse fade-out lasts 1.8 s (0.45 × 4) after the 0.15 s hold
    /// with default values, versus 0.45 s for a forward warp.
    /// </summary>
    private void WhiteOut()
    {
        ResetShips();
        stars.SetActive(true);

        BGManager.Instance.EndBlackOut();

        #region Execute WhiteOut Events & Clear
        if (whiteoutEvent != null)
        {
            whiteoutEvent();
        }
        // Removes each registered handler from the delegate, so the next warp starts without them.
        for (int ii = 0; ii < whiteOutEvents.Count; ++ii)
        {
            whiteoutEvent -= whiteOutEvents[ii];
        }
        whiteOutEvents.Clear();
        #endregion

        fadePanel.DOFade(0, isReverse ? fadeOutDuration * 4 : fadeOutDuration).SetDelay(fadeHoldDuration).SetEase(Ease.OutQuad).OnComplete(FadeComplete);

        // Kills any loading-image tween still running before fading the image out.
        loadingImg.DOKill();
        loadingImg.DOFade(0, fadeOutDuration).SetDelay(fadeHoldDuration).SetEase(Ease.OutQuad);



    }

    /// <summary>
    /// Ends the pause first, then runs the one-shot callbacks and hides all fade and warp-hole
    /// objects. It then restores the default fade durations and clears isWarping.
    /// </summary>
    private void FadeComplete()
    {
        #region Execute FadeComplete Events & Clear
        GameManager.Instance.StopPausing(this);

        if (fadeCompleteEvent != null)
        {
            fadeCompleteEvent();
        }
        for (int ii = 0; ii < fadeCompleteEvents.Count; ++ii)
        {
            fadeCompleteEvent -= fadeCompleteEvents[ii];
        }
        fadeCompleteEvents.Clear();
        #endregion

        fadePanel.gameObject.SetActive(false);
        loadingImg.gameObject.SetActive(false);
        sectorFeedbackObj.FadeOut();

        warpHole.gameObject.SetActive(false);
        warpDrive.gameObject.SetActive(false);
        warpDrive_bot.gameObject.SetActive(false);
        researchWarpDrive.gameObject.SetActive(false);

        fadeInDuration = defaultFadeInDuration;
        fadeHoldDuration = defaultFadeHoldDuration;
        fadeOutDuration = defaultFadeOutDuration;

        _isWarping = false;
    }

    #region Misc
    private void ShowSectorClearMsg()
    {
        UIManager.Instance.feedbackHandler.ShowFeedback(FeedbackType.SectorClear, string.Empty);
    }

    private void ShowSectorLoadFeedback()
    {
    }
    #endregion

    /// <summary>
    /// Kills the player sequence so no tween still running moves the ship after it is put back at
    /// its recorded position, scale and zero rotation.
    /// </summary>
    private void ResetShips()
    {
        playerTweener.Kill();

        playerShip.transform.position = defaultShipPos;
        playerShip.transform.localScale = defaultShipScale;
        playerShip.transform.rotation = Quaternion.identity;

        fleetShips.transform.position = defaultFleetPos;
        fleetShips.transform.localScale = defaultFleetScale;
        fleetShips.ResetAfterWarp();

        EnemyShipManager.Instance.EnemyShipObject.exhaust.transform.localScale = defaultExhaustScale;
        EnemyShipManager.Instance.EnemyShipObject.HideExhaust();
    }


    /// <summary>
    /// Callbacks are added to both the delegate and the list. Registering the same callback twice
    /// runs it twice, and both copies are removed after one fade.
    /// </summary>
    public void RegisterFadeCompleteEvents(params FadeCompleteCallback[] events)
    {

        for (int ii = 0; ii < events.Length; ++ii)
        {
            fadeCompleteEvent += events[ii];
            fadeCompleteEvents.Add(events[ii]);
        }
    }

    public void RegisterWhiteOutEvents(params WhiteScreenCallback[] events)
    {
        for (int ii = 0; ii < events.Length; ++ii)
        {
            whiteoutEvent += events[ii];
            whiteOutEvents.Add(events[ii]);
        }
    }
}
