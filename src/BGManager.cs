/*
 * Controls the sector background: one ScrollingLayer and a list of ScrollingObjects, which
 * InitSectorBG reparents under BGSetHolder, plus two overlay sprites faded with DOTween.
 * InitSectorBG stops and hides the previous set before taking the new one. It must be called
 * before the methods that use _bgLayer without a null check: GiveBoost, ReverseBoost, ResetBG,
 * StartBG and DestroyAll. Scrolling is driven by setting speeds and the isActive and reverse flags
 * on those components. After an intro or boost, the speed passed to the layer depends on whether
 * EnemyShipManager reports a swarm.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class BGManager : Singleton<BGManager>
{
    [SerializeField] private GameObject BGSetHolder;
    [SerializeField] private GameObject spaceElements;
    [SerializeField] private SpriteRenderer hideOverlay;
    [SerializeField] private SpriteRenderer superBlackOverlay;
    [SerializeField] private float introScrollSpeed = 0.75f;
    [SerializeField] private float boostScrollSpeed = 7f;
    [SerializeField] private float boostSlowDownSpeed = 7f;
    /// <summary>
    /// These are the second speed arguments after an intro or boost, chosen by
    /// EnemyShipManager.Instance.IsSwarm.
    /// </summary>
    [SerializeField] private float NormalEnemySpeed;
    [SerializeField] private float SwarmEnemySpeed;
    public AnimationCurve boostSlowCurve;
    private ScrollingLayer _bgLayer;
    /// <summary>
    /// Starts as an empty list in Awake. InitSectorBG replaces it with the caller's list itself, so
    /// the Clear in DestroyAll also empties that list.
    /// </summary>
    private List<ScrollingObject> _bgObjects;

    /// <summary>
    /// Gives read-only access to boostSlowDownSpeed; nothing in this class reads it.
    /// </summary>
    public float slowDownSpeed { get { return boostSlowDownSpeed; } }

    private void Awake()
    {
        _bgObjects = new List<ScrollingObject>();
    }

    public void InitSectorBG(ScrollingLayer bgLayer, List<ScrollingObject> bgObjects)
    {
        // Both act on the current fields, so they must run before the fields are replaced in order
        // to stop and hide the previous sector's set.
        StopAll();
        HideAll();

        _bgLayer = bgLayer;
        _bgLayer.transform.SetParent(BGSetHolder.transform);
        // Cleared because ReverseBoost leaves reverse set on the layer.
        _bgLayer.reverse = false;
        _bgObjects = bgObjects;
        for (var i = 0; i < _bgObjects.Count; i++)
        {
            _bgObjects[i].transform.SetParent(BGSetHolder.transform);
            _bgObjects[i].Reposition();
        }

        // On low quality the objects are still parented and repositioned but deactivated; a later
        // ShowAll enables them again.
        if (GameManager.Instance.gameQuality == QualityMode.Low)
        {
            DisableBGObjects();
        }
    }

    public void StartIntroScroll()
    {
        // Returns quietly until InitSectorBG has assigned a layer.
        if (_bgLayer == null)
        {
            return;
        }

        if (EnemyShipManager.Instance.IsSwarm)
        {
            _bgLayer.SetDecrementingSpeed(introScrollSpeed, SwarmEnemySpeed);
        }
        else
        {
            _bgLayer.SetDecrementingSpeed(introScrollSpeed, NormalEnemySpeed);
        }

        _bgLayer.isActive = true;
    }

    public void ReverseBoost()
    {
        // Uses five times the intro speed, 3.75 with the default 0.75. The objects are deactivated
        // rather than stopped.
        _bgLayer.SetSpeed(introScrollSpeed * 5);
        _bgLayer.isActive = true;
        _bgLayer.reverse = true;

        if (_bgObjects == null)
        {
            return;
        }

        for (var i = 0; i < _bgObjects.Count; i++)
        {
            _bgObjects[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This neither sets isActive nor clears reverse on the layer.
    /// </summary>
    public void GiveBoost()
    {
        if (EnemyShipManager.Instance.IsSwarm)
        {
            _bgLayer.SetDecrementingSpeed(boostScrollSpeed, SwarmEnemySpeed);
        }
        else
        {
            _bgLayer.SetDecrementingSpeed(boostScrollSpeed, NormalEnemySpeed);
        }
        
        for (var i = 0; i < _bgObjects.Count; i++)
        {
            // Objects get 1.5 times the boost speed, 10.5 with the default 7, and only that one
            // speed argument.
            _bgObjects[i].SetDecrementingSpeed(boostScrollSpeed * 1.5f);
        }
    }

    public void ShowAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.gameObject.SetActive(true);
        }

        // EnableBGObjects also calls StartAll, so showing resumes scrolling. HideAll only
        // deactivates and leaves the isActive flags as they are.
        EnableBGObjects();
        spaceElements.SetActive(true);
    }

    public void HideAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.gameObject.SetActive(false);
        }

        DisableBGObjects();
        
        spaceElements.SetActive(false);
    }

    /// <summary>
    /// Sets NormalEnemySpeed even in a swarm sector.
    /// </summary>
    public void ResetBG()
    {
        _bgLayer.SetSpeed(NormalEnemySpeed);
    }

    public void StartBG()
    {
        _bgLayer.isActive = true;
    }

    public void StartAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.isActive = true;
        }

        if (_bgObjects == null)
        {
            return;
        }

        for (var i = 0; i < _bgObjects.Count; i++)
        {
            _bgObjects[i].isActive = true;
        }
    }

    public void StopAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.isActive = false;
        }

        if (_bgObjects == null)
        {
            return;
        }

        for (var i = 0; i < _bgObjects.Count; i++)
        {
            _bgObjects[i].isActive = false;
        }
    }

    public void DestroyAll()
    {
        // DestroyImmediate removes the objects at once instead of at the end of the frame.
        DestroyImmediate(_bgLayer.gameObject);

        for (var i = 0; i < _bgObjects.Count; i++)
        {
            DestroyImmediate(_bgObjects[i].gameObject);
        }

        _bgObjects.Clear();
    }

    public void BeginBlackOut()
    {
        hideOverlay.gameObject.SetActive(true);
        // Fades to opaque over 2.25 seconds while the layer blacks out its hidden backgrounds.
        hideOverlay.DOFade(1, 2.25f);

        if (_bgLayer != null)
        {
            _bgLayer.BlackOutHiddenBGs();
        }
    }

    public void BeginSuperBlackOut()
    {
        // Works the same as BeginBlackOut, but on the separate superBlackOverlay.
        superBlackOverlay.gameObject.SetActive(true);
        superBlackOverlay.DOFade(1, 2.25f);

        if (_bgLayer != null)
        {
            _bgLayer.BlackOutHiddenBGs();
        }
    }

    public void EndBlackOut()
    {
        // Both overlays fade out over 0.2 seconds and are deactivated on completion, whichever
        // blackout was started.
        hideOverlay.DOFade(0, 0.2f).OnComplete(() => { hideOverlay.gameObject.SetActive(false); });
        superBlackOverlay.DOFade(0, 0.2f).OnComplete(() => { superBlackOverlay.gameObject.SetActive(false); });

        if (_bgLayer != null)
        {
            _bgLayer.RemoveBlackOut();
        }
    }

    public void FadeToBlack()
    {
        hideOverlay.gameObject.SetActive(true);
        // Two yoyo loops fade to 0.7 over 0.75 seconds and back to the starting alpha over another
        // 0.75 seconds, 1.5 seconds in total, before the overlay is deactivated.
        hideOverlay.DOFade(0.7f, 0.75f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { hideOverlay.gameObject.SetActive(false); });
    }

    public void EnableBGObjects()
    {
        if (_bgObjects == null)
        {
            return;
        }

        for (var i = 0; i < _bgObjects.Count; i++)
        {
            _bgObjects[i].gameObject.SetActive(true);
        }

        StartAll();
    }
    
    /// <summary>
    /// Deactivates the objects without changing their isActive flags.
    /// </summary>
    public void DisableBGObjects()
    {
        if (_bgObjects == null)
        {
            return;
        }

        for (var i = 0; i < _bgObjects.Count; i++)
        {
            _bgObjects[i].gameObject.SetActive(false);
        }
    }

    public void SwapToTempBG(ScrollingLayer bg, List<ScrollingObject> objs)
    {
    }

    public void SwapToOriginalBG(bool showTransition = true)
    {
    }
}
