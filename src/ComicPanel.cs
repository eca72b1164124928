/*
 * Plays an intro comic page by page and then hands over to the home screen. StartComic hides the
 * intro and every page, subscribes to screen taps and shows the first page. Each tap is forwarded
 * to the current page, and GoToNextPage hides that page and shows the next one. Once the pages run
 * out, EndComic hides everything, restores the intro and home screen state, unsubscribes from taps
 * and marks the comic as done in the save data.
 */
using UnityEngine;

public class ComicPanel : MonoBehaviour
{
    // Fields
    [SerializeField] bool forceSkip;
    [SerializeField] ComicPage[] pages;
    [SerializeField] ParticleSystem tapEffect;

    public static int audioClipIndex = 1; //1 is the first index

    int comicIndex;

    //Screen tap - pass it on to the current page
    void ScreenTapped(Vector3 tapPos) { pages[comicIndex].ScreenTapped(); }

    //Begin the comic
    public void StartComic()
    {
        // Skipping still goes through EndComic, so the save flag is set and the intro is shown as
        // if the comic had been watched.
        if (forceSkip)
        {
            EndComic();
            return;
        }
        Singleton<UIManager>.Instance.introManager.Hide();
        gameObject.SetActive(true);
        for (int i = 0; i < pages.Length; i++) pages[i].gameObject.SetActive(false);//Hide the pages first
        audioClipIndex = 1;
        // Starting at -1 lets GoToNextPage's first increment land on page 0 without hiding a page.
        comicIndex = -1;
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent:Comic_Started");
        GoToNextPage();
    }

    //Go to the next page
    public void GoToNextPage()
    {
        if (comicIndex >= 0) pages[comicIndex].Hide();
        comicIndex++;
        // The event also fires for the index one past the end. For example, with 3 pages the last
        // call reports page 3 and then ends the comic.
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent:Comic_Page_" + comicIndex + "_Watched");
        // Show receives false only for the first page.
        if (comicIndex >= pages.Length) EndComic();
        else pages[comicIndex].Show(comicIndex != 0 ? true : false);
    }

    //Comic is complete - hide everything
    public void EndComic()
    {
        //Hide the pages
        for (int i = 0; i < pages.Length; i++) pages[i].Hide();

        Singleton<UIManager>.Instance.introManager.Show();

        gameObject.SetActive(false);
        HideTapEffect();

        Singleton<GameManager>.Instance.GameUIState = ActualUIState.HomeScreen;
        // When forceSkip took the early path, no handler was added, and removing an unsubscribed
        // handler from a C# event does nothing.
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.comicDone = true;
    }

    public void ShowTapEffect()
    {
        tapEffect.gameObject.SetActive(true);
        tapEffect.Play();
    }

    public void HideTapEffect()
    {
        tapEffect.Stop();
        tapEffect.gameObject.SetActive(false);
    }
}
