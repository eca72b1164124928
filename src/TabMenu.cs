using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dock's tabs; panels and tabButtons are ordered as TabType, and the lists slide so the
/// selected one shows.
/// </summary>
public class TabMenu : MonoBehaviour
{
	public TabType selectedTab
	{
		get
		{
			return this._selectedTab;
		}
	}

	public void Init()
	{
		for (int i = 0; i < this.panels.Length; i++)
		{
			this.panels[i].Init();
		}
		this.SelectTab((int)TabType.Ship);
	}

	/// <summary>
	/// Tab button entry point; OnMenuStateChangedEvent fires once the lists have slid.
	/// </summary>
	public void SelectTab(int tab)
	{
		this._selectedTab = (TabType)tab;
		for (int i = 0; i < this.panels.Length; i++)
		{
			if (i == tab)
			{
				this.panels[i].Enable();
			}
			else
			{
				this.panels[i].Disable();
			}
		}
		this.panelHolder.SetList(tab);
	}

	public Button GetButton(TabType tab)
	{
		return this.tabButtons[(int)tab];
	}

	/// <summary>
	/// Opens the tab if needed and scrolls its list so the element sits at the top.
	/// </summary>
	public void ScrollToElementIn(TabType tab, Transform element)
	{
		if (this._selectedTab != tab)
		{
			this.SelectTab((int)tab);
		}
		ScrollRect scroller = this.panels[(int)tab].scroller;
		Canvas.ForceUpdateCanvases();
		Vector2 offset = (Vector2)scroller.transform.InverseTransformPoint(scroller.content.position) - (Vector2)scroller.transform.InverseTransformPoint(element.position);
		if (DOTween.IsTweening(scroller.content))
		{
			DOTween.Complete(scroller.content);
		}
		scroller.content.DOAnchorPosY(offset.y, 0.15f);
	}

	public static TabMenu.MenuStateChanged OnMenuStateChangedEvent;

	public GameObject shopBtn;

	public GameObject techBtn;

	[SerializeField]
	private ScrollPanelHolder panelHolder;

	[SerializeField]
	private ScrollPanel[] panels;

	[SerializeField]
	private Button[] tabButtons;

	private TabType _selectedTab;

	public delegate void MenuStateChanged();
}

public enum TabType
{
	Ship,
	Abilities,
	Expedition,
	Music
}
