/*
 * Reveals a comic page's panels one tap at a time, during the intro only. Show resets the page,
 * hides every panel and fades the page in, then reveals the first panel. Each later tap reveals
 * the next panel, and a tap after the last one asks ComicPanel for the next page. Each reveal
 * plays the panel's tweens and fades it in, and after minShowDuration it asks the panel to show
 * the tap hint. ComicPanel.audioClipIndex is shared across pages and numbers the comic sounds in
 * order.
 */
using DG.Tweening;
using UnityEngine;

public class ComicPage : MonoBehaviour {

    [SerializeField] ComicPanel panel;
    [SerializeField] CanvasGroup canvasGrp;
    [SerializeField] ComicPagePanel[] pageElements;

    int elementIndex;

    public void ScreenTapped() {
        if (Singleton<GameManager>.Instance.GameUIState != ActualUIState.Intro) {
            return;
        }
        // Taps are ignored while the page fades in, before its first panel is revealed.
        if (elementIndex == 0 && pageElements.Length > 0) {
            return;
        }
        panel.HideTapEffect();
        Singleton<AudioManager>.Instance.StopCategory("Comic", 0.25f);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.COMIC_TAP);
        // Once every panel is shown, a tap turns the page instead of revealing one.
        if(elementIndex >= pageElements.Length) {
            panel.GoToNextPage();
            return;
        }
        ShowNext();
    }

    public void Show(bool delay = true) {
        gameObject.SetActive(true);
        elementIndex = 0;
        for(int i = 0; i < pageElements.Length; i++) {
            pageElements[i].cnvGrp.alpha = 0.0f;
        }
        if (delay) {
            canvasGrp.DOFade(1.0f, 0.3f).SetDelay(0.2f).OnComplete(ShowNext);
        }
        else {
            canvasGrp.DOFade(1.0f, 0.3f).OnComplete(ShowNext);
        }
    }

    void ShowNext () {
        for (int i = 0; i < pageElements[elementIndex].elements.Length; i++) {
            pageElements[elementIndex].elements[i].DOPlay();
        }
        DOVirtual.DelayedCall(pageElements[elementIndex].minShowDuration, () => ReadyForTaps());
        // The first panel fades in with the page; later panels wait an extra 0.5 s.
        if (elementIndex == 0) {
            pageElements[elementIndex].cnvGrp.DOFade(1.0f, 0.5f);
        }
        else {
            pageElements[elementIndex].cnvGrp.DOFade(1.0f, 0.5f).SetDelay(0.5f);
        }        
        elementIndex++;
        // With the shared counter at 3, this plays "Comic_3" and the next reveal on any page plays
        // "Comic_4".
        Singleton<AudioManager>.Instance.PlaySFX("Comic_" + ComicPanel.audioClipIndex);
        ComicPanel.audioClipIndex++;
    }

    public void Hide () {
        // Only the panel revealed last still has running tweens to stop.
        if(elementIndex > 0) {
            for (int i = 0; i < pageElements[elementIndex-1].elements.Length; i++) {
                pageElements[elementIndex - 1].elements[i].DOKill();
            }
        }
        canvasGrp.DOKill();
        // The page is deactivated only after the fade, so Show can bring it back.
        canvasGrp.DOFade(0.0f, 0.2f).OnComplete(Disable);
    }

    void Disable () {
        gameObject.SetActive(false);
    }

    void ReadyForTaps() {
        panel.ShowTapEffect();
    }
}

public class ComicPagePanel : MonoBehaviour {
    public CanvasGroup cnvGrp;
    public DG.Tweening.DOTweenAnimation[] elements;
    /// <summary>
    /// Seconds a panel stays before the tap hint appears.
    /// </summary>
    public float minShowDuration = 2.0f;
}
