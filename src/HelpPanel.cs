/*
 * Paged help window that slides a panel sideways by one page width per step. currentPage runs from
 * 0 to totalPages - 1 and changes only when a slide finishes. CheckButtonStates then sets which
 * navigation buttons show for the new page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : UIWindow
{
    [SerializeField]
    private Button nextBtn;

    [SerializeField]
    private Button previousBtn;

    [SerializeField]
    private Button wikiBtn;

    [SerializeField]
    private RectTransform scrollingPanel;

    [SerializeField]
    private float singlePageWidth = 620f;

    [SerializeField]
    private int totalPages;

    private int currentPage;

    public override void Show()
    {
        base.Show();
        CheckButtonStates();
        AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:HelpPanelOpened");
        AudioManager.Instance.PlaySFX(AudioConstants.UI_HELP_OPEN);
    }

    public override void Hide()
    {
        base.Hide();
        AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:HelpPanelClosed");
        AudioManager.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
    }

    public void GoToWiki()
    {
        Application.OpenURL("http://spacetitans.wikia.com/wiki/SpaceTitans_Wiki");
    }

    public void MoveToNext()
    {
        // Presses are ignored while a slide is running, so quick taps cannot move past a page
        // before the counter catches up.
        if (DOTween.IsTweening(scrollingPanel)) return;

        if (currentPage == totalPages - 1)
            return;

        // SetRelative moves the panel by this amount from its current x. With the default width of
        // 620, each step shifts it 620 to the left, so page 2 sits 1240 left of page 0.
        scrollingPanel.DOAnchorPosX(-singlePageWidth, 0.1f).SetRelative(true).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            currentPage++;
            CheckButtonStates();
        });
    }

    public void MoveToPrevious()
    {
        if (DOTween.IsTweening(scrollingPanel)) return;

        if (currentPage == 0)
            return;

        scrollingPanel.DOAnchorPosX(singlePageWidth, 0.1f).SetRelative(true).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            currentPage--;
            CheckButtonStates();
        });
    }

    private void CheckButtonStates()
    {
        // The wiki button shows only on the first page, in place of the previous button.
        if (currentPage == 0)
        {
            wikiBtn.gameObject.SetActive(true);
            previousBtn.gameObject.SetActive(false);
        }
        else
        {
            previousBtn.gameObject.SetActive(true);
            wikiBtn.gameObject.SetActive(false);
        }

        // On the last page the next button is hidden, which with the guard in MoveToNext keeps
        // currentPage inside the range.
        if (currentPage == totalPages - 1)
        {
            nextBtn.gameObject.SetActive(false);
        }
        else
        {
            nextBtn.gameObject.SetActive(true);
        }
    }
}
