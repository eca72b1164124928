/*
 * Player stats window that reloads the name and portrait from LoginHandler each time it opens and
 * acts as a toggle: a Show call while it is already active hides it instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StatsWindow : UIWindow
{
	public void Update()
	{
		this.openTimer += Time.deltaTime;
	}

	public override void Show()
	{
		// The object stays active for the whole close animation, so a Show call during that time
		// also goes to Hide.
		if (base.gameObject.activeInHierarchy)
		{
			this.Hide();
			return;
		}
		this.UpdateName();
		this.UpdatePotrait();
		this.openTimer = 0f;
		Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Stats_Window", null, false);
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_STATS_OPEN);
		base.Show();
	}

	public override void Hide()
	{
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_STATS_CLOSE);
		base.Hide();
	}

	protected override void TweenUpdate()
	{
		this.scroller.verticalNormalizedPosition = 1f;
	}

	public void EditProfile()
	{
		Singleton<UIManager>.Instance.namePopup.Show();
	}

	public void UpdatePotrait()
	{
		// PlayerPotrait is used as an index into the ship config's portraits.
		this.playerPotrait.sprite = Singleton<GameManager>.Instance.PlayerShipObject.Config.GetPotraitByIndex(Singleton<LoginHandler>.Instance.PlayerPotrait);
	}

	public void UpdateName()
	{
		// Shows a prompt until LoginHandler reports a name.
		this.playerName.text = ((!Singleton<LoginHandler>.Instance.HasName) ? "Enter your name" : Singleton<LoginHandler>.Instance.PlayerName);
	}

	[SerializeField]
	private TextMeshProUGUI playerName;

	[SerializeField]
	private Image playerPotrait;

	[SerializeField]
	private ScrollRect scroller;

	private float openTimer;
}
