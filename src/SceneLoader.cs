/*
 * Runs the startup flow. It sets the canvas match mode from the aspect ratio, fades two splash
 * screens, then loads the Base scene or, if no quality level is stored, benchmarks the device
 * first. The benchmark creates 40 loading-screen copies, enables them one every 0.05 seconds while
 * measuring frame rate, and stops early if the rate falls below 25. It then saves a quality tier
 * from how many copies were shown. LanguageSelected is a second way into StartTesting, after
 * revealing the screen parent.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using BankdroidPack;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using UnityEngine.UI.Extensions;

public class SceneLoader : MonoBehaviour
{
    public int screensForHigh = 40;
    public int screensForMedium = 20;
    public CanvasGroup splashScreen, splashScreen_2;
    public CanvasGroup loadingPanel;
    int NumberOfLoadingScreens = 1;
    public GameObject LoadingScreen;
    public Transform LoadingScreenParent;
    List<GameObject> screens = new List<GameObject>();
    public LanguagePanel LanguageSelectPanel;
    public TextMeshProUGUI LoadingScreenTexts;
    public TextMeshProUGUI fpsText;
    public Button debugBtn;
    public GameObject debugScreen;
    public Material mat;

    private void Awake()
    {
        //To adjust devices with different aspect ratio use this logic
        float aspectRatio = 0;
        RectTransform r = this.GetComponent<RectTransform>();

        // Divides the longer side by the shorter, so the ratio is at least 1 in either
        // orientation: a 1080 by 2340 rect gives about 2.17, which selects match width.
        if (r.rect.width > r.rect.height)// Screen rotated
        {
            aspectRatio = (r.rect.width / r.rect.height);
        }
        else
        {
            aspectRatio = r.rect.height / r.rect.width;
        }

        //If the aspect ratio of the device is greater than 1.8, then go for the match width mode else it is match height mode
        this.GetComponent<CanvasScaler>().matchWidthOrHeight = aspectRatio > 1.8f ? 0 : 1;
    }

    void Start()
    {
        debugBtn.interactable = false;
        debugScreen.SetActive(false);
        Application.targetFrameRate = 60;

        Screen.fullScreen = true;

        DOVirtual.DelayedCall(1f, ShowSpash);

        Debug.Log("System Mem. : " + SystemInfo.systemMemorySize + "\nGraphics Mem. : " + SystemInfo.graphicsMemorySize);
        // Devices reporting 512 MB or less of graphics memory are set to quality level 1 before
        // any benchmark runs.
        if (SystemInfo.graphicsMemorySize <= 512)
        {
            Debug.Log("Changing quality from level: " + QualitySettings.GetQualityLevel());
            QualitySettings.SetQualityLevel(1);
        }
    }

    void Update()
    {
    }

    public void LanguageSelected()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FirstLangugagePanelCompleted");

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FirstLangugageSelected:" + LanguageSelectPanel.GetSelectedLangugage);

        LanguageSelectPanel.Hide();
        DOVirtual.DelayedCall(0.5f, () =>
        {
            LoadingScreenParent.gameObject.SetActive(true);
        });
        DOVirtual.DelayedCall(1, StartTesting);
    }

    /// <summary>
    /// Timeline: the first splash fades in over 0 to 0.75 s and out over 2.75 to 3.25 s. The second
    /// fades in over 3.25 to 4 s and out over 6 to 6.5 s. The loading panel then fades in at 6.5 s,
    /// and StartTesting runs at 7 s.
    /// </summary>
    void ShowSpash()
    {
        loadingPanel.alpha = 0;
        splashScreen.alpha = 0;
        splashScreen.DOFade(1, 0.75f).OnComplete(() =>
        {
            splashScreen.DOFade(0, 0.5f).SetDelay(2f);
        });

        splashScreen_2.DOFade(1, 0.75f).SetDelay(3.25f).OnComplete(() =>
        {
            splashScreen_2.DOFade(0, 0.5f).SetDelay(2f);
        });

        loadingPanel.DOFade(1, 0.25f).SetDelay(6.5f);
        DOVirtual.DelayedCall(7, StartTesting);
    }

    /// <summary>
    /// A stored Quality of 0 means no benchmark result has been saved, so the test runs; any other
    /// value goes straight to the Base scene.
    /// </summary>
    void StartTesting()
    {
        ObscuredPrefs.SetBool("HasSelectedLanguage", true);
        QualityMode quality = (QualityMode)ObscuredPrefs.GetInt("Quality", 0);
        Debug.Log("Current Quality : " + quality);
        if (quality == 0)
            StartCoroutine(FirstTest());
        else NextScene();
    }

    /// <summary>
    /// Each copy gets a new Material built from mat rather than sharing one, starts inactive and is
    /// tracked in screens for the benchmark.
    /// </summary>
    public void AddScreen()
    {
        Transform screen = (Instantiate(LoadingScreen).GetComponent<Transform>() as Transform);
        screen.position = Vector3.zero;
        screen.SetParent(LoadingScreenParent);
        screen.localScale = Vector3.one;
        SpriteRenderer spriteR = screen.GetComponent<SpriteRenderer>();

        spriteR.sharedMaterial = new Material(mat);
        screens.Add(screen.gameObject);

        screen.gameObject.SetActive(false);
    }

    public void NextScene()
    {
        SceneManager.LoadScene("Base");
    }

    IEnumerator FirstTest()
    {
        for (int i = 0; i < 40; i++)
        {
            AddScreen();
        }

        yield return new WaitForSeconds(1);

        // NumberOfLoadingScreens serves both as the index of the next screen to enable and as the
        // count enabled so far.
        NumberOfLoadingScreens = 0;

        // Frame rate is estimated from the last frame's delta time.
        float fps = 1 / Time.deltaTime;
        fpsText.text = "FPS: " + fps;

        for (int i = 0; i < screens.Count; i++)
        {
            screens[NumberOfLoadingScreens].SetActive(true);
            NumberOfLoadingScreens++;
            LoadingScreenTexts.text = NumberOfLoadingScreens.ToString() + " screens";
            fps = 1 / Time.deltaTime;
            fpsText.text = "FPS: " + fps;
            yield return new WaitForSeconds(0.05f);
            // The count is already incremented when the rate falls below 25, so the screen enabled
            // on that step is included in the tier.
            if (fps < 25)
                break;
        }

        // Tiers with the default thresholds: 40 or more screens saves 1, 20 to 39 saves 2, fewer
        // saves 3; stopping at 27 screens stores 2.
        if (NumberOfLoadingScreens >= screensForHigh)
            ObscuredPrefs.SetInt("Quality", 1);
        else if (NumberOfLoadingScreens >= screensForMedium)
            ObscuredPrefs.SetInt("Quality", 2);
        else
            ObscuredPrefs.SetInt("Quality", 3);

        Debug.Log("Device can handle " + NumberOfLoadingScreens + " screens");

        NextScene();
    }
}
