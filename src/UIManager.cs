/*
 * Holds the UI panels and canvases and coordinates their setup and show/hide. On Awake the canvas
 * scalers of its children are matched to width or height by screen aspect. Init sets DOTween's
 * global options and prepares panels, and Load loads panels from saved state. ShowInGameUI and
 * HideInGameUI bring the in-game panels and the VFX canvas in and out.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MEC;
using UnityEngine.UI;
using TUIOsharp;

public class UIManager: Singleton<UIManager>
{
    [SerializeField] private Camera UICam;
    [SerializeField] private RectTransform inGameCanvas;
    [SerializeField] private RectTransform vfxCanvas;
    public WindowTracker windowTracker;
    public TopPanel topPanel;
    public BottomPanel bottomPanel;
    public MenuWindow menuWindow;
    public NamePopup namePopup;
    public IdleGoldWindow idleGoldWindow;
    public StarMapUIHandler starMapHandler;
    public IntroManager introManager;
    public ProcessingScreen AdTintPanel;
    public BossDistanceMeter distanceMeter;
    public UIPointerController pointerHandler;
    public UIFeedbackHandler feedbackHandler;
    public AlertNotifHandler alertNotifHandler;    

    #region DEBUG

    [SerializeField] private GameObject debugPanel;
    public Button DebugPanelTrigger;

    #endregion

    /// <summary>
    /// Long side over short side, whatever the orientation, so always at least 1. Example: 1080 by
    /// 2340 gives 2.17.
    /// </summary>
    public float screenAspect
    {
        get
        {
            if (_selfRect==null)
            {
                _selfRect = inGameCanvas.GetComponent<RectTransform>();
            }
            if (_selfRect.rect.width>_selfRect.rect.height)
            {
                return _selfRect.rect.width / _selfRect.rect.height;
            }
            else
            {
                return _selfRect.rect.height / _selfRect.rect.width;
            }
        }
    }

    private RectTransform _selfRect;

    void Awake()
    {
        var scaler = GetComponentsInChildren<UnityEngine.UI.CanvasScaler>();
        var aspect = screenAspect;
        for (int i = 0; i < scaler.Length; i++)
        {
             // Tall screens (above 1.8) match width, others match height. Example: 2.17 matches
             // width; 16:9, about 1.78, matches height.
             scaler[i].matchWidthOrHeight = (aspect > 1.8f)  ? 0 : 1;
        }
    }

    public Vector2 canvsSize
    {
        get { return inGameCanvas.sizeDelta; }
    }

    public bool RectContainsPoint(RectTransform rect, Vector3 point)
    {
        // Uses the UI camera to map the screen point onto the rect.
        return RectTransformUtility.RectangleContainsScreenPoint(rect, point, UICam);
    }

    public void Init()
    {
        // Recycles tweens by default, turns safe mode off and logs errors only.
        DOTween.Init(
            recycleAllByDefault: true,
            useSafeMode: false,
            logBehaviour: LogBehaviour.ErrorsOnly
        );

        bottomPanel.Init();
        menuWindow.Init();
        feedbackHandler.Init();
        namePopup.SetPotraits(Singleton<GameManager>.Instance.PlayerShipObject.Config.PlayerPortraits);
        introManager.Ready();
    }

    public void Load()
    {
        topPanel.Load();
        distanceMeter.Init();
        starMapHandler.Load();
        alertNotifHandler.Load();
    }
    
    public void SetInGameCanvas(bool state)
    {
        inGameCanvas.gameObject.SetActive(state);
        vfxCanvas.gameObject.SetActive(state);
    }

    public void ShowInGameUI()
    {
        // The bottom panel is shown only when the quest flow allows it or the game is simulated.
        if (Singleton<QuestManager>.Instance.AllowBottomPanel ||
            Singleton<SimulationManager>.Instance.IsSimulated)
        {
            bottomPanel.GetIn();
        }

        topPanel.GetIn();
        distanceMeter.GetIn();

        // The VFX canvas stays hidden while the star map is on screen.
        if (!starMapHandler.isOnScreen)
        {
            vfxCanvas.gameObject.SetActive(true);
        }
    }

    public void HideInGameUI(bool hideDistanceMeter = true)
    {
        windowTracker.CloseAll();
        topPanel.Remove();
        // bottomPanel.Remove is a coroutine and has to be started to run.
        StartCoroutine(bottomPanel.Remove());
        distanceMeter.Remove();
        vfxCanvas.gameObject.SetActive(false);
    }
    
    public void ShowDebugPanel()
    {
        if (debugPanel.activeInHierarchy)
        {
            debugPanel.SetActive(false);
        }
        else
        {
            debugPanel.SetActive(true);
        }
    }
}
