/*
 * Lets the player pick an expedition for the selected captain. Show fills the captain header and
 * perk line, moves each expedition's strip under the available or locked parent, and hides the
 * content. OnOpenComplete then rebuilds the layout and reveals it, while TweenUpdate pins the
 * scroll to the top. ScrollTo brings a strip into view and contracts the others, and
 * ContractAllStrips schedules a layout rebuild after contracting.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class ExpeditionPanel : UIWindow
{
	#region Inspector Variables
	[SerializeField] private Image captainIcon;
	[SerializeField] private TextMeshProUGUI captainName;
	[SerializeField] private TextMeshProUGUI perkTxt;

	[SerializeField] private ExpeditionStrip expdStripPrefab;
	[SerializeField] private RectTransform lockedParent;
	[SerializeField] private RectTransform availableParent;
	[SerializeField] private ScrollRect scrollView;
	[SerializeField] private CanvasGroup contentHider;
	[SerializeField] private float stripOffset;
	[SerializeField] private float heightExtension;
	
	[SerializeField] private Color unselectedColor;
	[SerializeField] private Color selectedColor;

	[SerializeField] private GameObject NoExpeditionsMessage;
	[SerializeField] private GameObject PerkTextHolder;
	#endregion

	/// <summary>
	/// Strips spawned by AddStrip; ContractAllStrips and GetExpedetion work only on this list.
	/// </summary>
	private List<ExpeditionStrip> ExpeditionStrips = new List<ExpeditionStrip>();

	public ExpeditionStrip GetExpedetion(int index)
	{
		// An index outside the list throws ArgumentOutOfRangeException.
		return ExpeditionStrips[index];
	}

	protected void OnDisable()
	{
		// Contracts the strips when the panel is disabled; null excludes none of them.
		ContractAllStrips(null);
	}

	public ExpeditionStrip AddStrip(Expedition expeditionObject)
	{
		Transform strip_obj = PoolManager.Pools["UIPool"].Spawn(expdStripPrefab.transform, Vector3.zero, Quaternion.identity);

		strip_obj.SetParent(lockedParent);
		strip_obj.SetAsLastSibling();

		ExpeditionStrip ui_component = strip_obj.GetComponent<ExpeditionStrip>();
		ui_component.SetParams(expeditionObject);

		ExpeditionStrips.Add(ui_component);

		return ui_component;
	}

	public void RemoveStrip(ExpeditionStrip strip)
	{
		ExpeditionStrips.Remove(strip);
		PoolManager.Pools["UIPool"].Despawn(strip.transform);
	}

	public override void Show()
    {
		ExpeditionManager eManager = Singleton<ExpeditionManager>.Instance;

		// The no-expeditions message shows when no expedition is Available.
		NoExpeditionsMessage.SetActive(!eManager.ExpeditionList.Exists(item => item.CurrentState == ExpeditionState.Available));

		captainName.text = eManager.SelectedCaptain.Data.Name;
		captainIcon.sprite = eManager.SelectedCaptain.Data.CaptainIcon;

		switch (eManager.SelectedCaptain.Data.PerkType)
        {
			case CaptainPerkType.None:
				perkTxt.text = "NA";
				PerkTextHolder.gameObject.SetActive(false);
				break;

			case CaptainPerkType.ReduceExpeditionTime:
				// The "X" in the localized perk text is replaced with PercentageAmount.
				perkTxt.text = Language.Get("EXPEDETION_PERK_01").Replace("X", eManager.SelectedCaptain.Data.PercentageAmount.ToString());
				PerkTextHolder.gameObject.SetActive(true);
				break;

			case CaptainPerkType.IncreaseRewardAmount:
				perkTxt.text = Language.Get("EXPEDETION_PERK_02").Replace("X", eManager.SelectedCaptain.Data.PercentageAmount.ToString());
				PerkTextHolder.gameObject.SetActive(true);
				break;
		}
		

		for (int loop = 0; loop < eManager.ExpeditionList.Count; loop++)
		{
			Transform strip = eManager.ExpeditionList[loop].UIComponent.transform;

			if (eManager.ExpeditionList[loop].CurrentState == ExpeditionState.Available)
			{
				strip.SetParent(availableParent);
			}
			else
			{
				strip.SetParent(lockedParent);
			}
			
			// SetParent keeps world scale by default, which can alter localScale, so it is reset
			// to one.
			strip.localScale = Vector3.one;

			eManager.ExpeditionList[loop].UIComponent.CalculateTimeRequired();
		}

		// Kept hidden until OnOpenComplete has rebuilt the layout, so strips are not seen in their
		// old positions.
		contentHider.alpha = 0;

        base.Show();
    }

	public override void OnOpenComplete()
	{
		base.OnOpenComplete();
		RefreshLayout();
		contentHider.alpha = 1;
	}

    protected override void TweenUpdate()
    {
		// 1 is the top of a vertical scroll; holding it during the open tween keeps the list at
		// its start.
		scrollView.verticalNormalizedPosition = 1.0f;		
    }

    public override void Hide()
	{
		base.Hide();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_SETTINGS_CLOSE);
	}

	public void ContractAllStrips(ExpeditionStrip strip = null)
	{
		for (int i = 0; i < ExpeditionStrips.Count; i++)
		{
			if (ExpeditionStrips[i] == strip)
				continue;

			ExpeditionStrips[i].Contract();
		}

		// The layout is rebuilt 0.12 s after the contract calls rather than immediately.
		DOVirtual.DelayedCall(0.12f, RefreshLayout);
	}

	public void ScrollTo(ExpeditionStrip uiComponent)
	{
		Canvas.ForceUpdateCanvases();

		RectTransform rectTrans = uiComponent.GetComponent<RectTransform>();

		Vector2 target_position = scrollView.transform.InverseTransformPoint(scrollView.content.position) - scrollView.transform.InverseTransformPoint(rectTrans.position);

		if (DOTween.IsTweening(scrollView.content))
		{
			DOTween.Complete(scrollView.content);
		}

		Rect scrollRect = scrollView.GetComponent<RectTransform>().rect;

		// Clamps the target: at or above the top, the final anchor is 0; past the view height, it
		// is the content height minus the view height, so a content of 1000 and a view of 400 give
		// 600.
		if (target_position.y <= 0)
		{
			target_position = new Vector2(target_position.x, -stripOffset);
		}
		else if (target_position.y > scrollRect.height)
		{
			target_position = new Vector2(target_position.x, scrollView.content.rect.height - scrollRect.height - stripOffset);
		}

		scrollView.content.DOAnchorPosY(target_position.y + stripOffset, 0.2f);

		ContractAllStrips(uiComponent);
	}

	public void RefreshLayout()
	{
		// The child parents are rebuilt before the scroll content so that its size uses their new
		// sizes.
		LayoutRebuilder.ForceRebuildLayoutImmediate(availableParent);
		LayoutRebuilder.ForceRebuildLayoutImmediate(lockedParent);
		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollView.content);
	}
}
