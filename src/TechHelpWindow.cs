/*
 * Paged help panel that slides a strip of pages sideways by singlePageWidth per step and keeps the
 * page label and the next, previous and complete buttons in line with the current page; Show
 * always returns to the first page.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TechHelpWindow : UIWindow
{
	public override void Show()
	{
		base.Show();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_HELP_OPEN);
		this.currentPage = 0;
		// Returns the strip to x = 0, the first page's position; with the default width, the third
		// page sits at x = -1240.
		this.scrollingPanel.DOAnchorPosX(0f, 0.01f, false);
		this.CheckButtonStates();
	}

	public override void Hide()
	{
		base.Hide();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
	}

	public void MoveToNext()
	{
		// Ignores taps while a slide is running; currentPage changes only when the slide
		// completes, so without this guard a second tap could slide past the last page.
		if (DOTween.IsTweening(this.scrollingPanel))
		{
			return;
		}
		if (this.currentPage == this.totalPages - 1)
		{
			return;
		}
		this.scrollingPanel.DOAnchorPosX(-this.singlePageWidth, 0.1f, false).SetRelative(true).SetEase(Ease.InOutCubic).OnComplete(delegate
		{
			this.currentPage++;
			this.CheckButtonStates();
		});
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
	}

	public void MoveToPrevious()
	{
		if (DOTween.IsTweening(this.scrollingPanel))
		{
			return;
		}
		if (this.currentPage == 0)
		{
			return;
		}
		this.scrollingPanel.DOAnchorPosX(this.singlePageWidth, 0.1f, false).SetRelative(true).SetEase(Ease.InOutCubic).OnComplete(delegate
		{
			this.currentPage--;
			this.CheckButtonStates();
		});
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
	}

	private void CheckButtonStates()
	{
		// currentPage is zero-based, so index 1 of 3 pages reads Page 2 of 3; on the last page the
		// next button gives way to the complete button.
		this.pageCounter.text = "Page " + (this.currentPage + 1) + " of " + this.totalPages;
		if (this.currentPage == 0)
		{
			this.previousBtn.gameObject.SetActive(false);
		}
		else
		{
			this.previousBtn.gameObject.SetActive(true);
		}
		if (this.currentPage == this.totalPages - 1)
		{
			this.nextBtn.gameObject.SetActive(false);
			this.completeBtn.gameObject.SetActive(true);
			return;
		}
		this.nextBtn.gameObject.SetActive(true);
		this.completeBtn.gameObject.SetActive(false);
	}

	[SerializeField]
	private Button nextBtn;

	[SerializeField]
	private Button previousBtn;

	[SerializeField]
	private Button completeBtn;

	[SerializeField]
	private RectTransform scrollingPanel;

	[SerializeField]
	private TextMeshProUGUI pageCounter;

	[SerializeField]
	private int totalPages;

	private int currentPage;

	[SerializeField]
	private float singlePageWidth = 620f;
}
