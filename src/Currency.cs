using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// This is the Currency script to handle how the game handles changing the values of currency, and the resultant events
/// </summary>
public class Currency
{

	/// <summary>
	/// A delegate for currency events involving currency changing
	/// </summary>
	public delegate void CurrencyChanged();
	public delegate void CurrencySpentOrEarned(double amount);

	/// <summary>
	/// Event fired when currency is changed
	/// </summary>
	public CurrencySpentOrEarned OnCurrencyEarnedEvent;
	public CurrencySpentOrEarned OnCurrencySpentEvent;
	public CurrencyChanged OnCurrencyChangedEvent;

	/// <summary>
	/// The type of this currency
	/// </summary>
	private CurrencyType _type;
	/// <summary>
	/// Setting Gold subscribes to level changes and checks right away.
	/// </summary>
	public CurrencyType Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
			//If the currency is gold
			if (_type == CurrencyType.Gold)
			{
				//Check the level for unlocking
				Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += CheckLevel;
				CheckLevel();
			}
		}
	}

	/// <summary>
	/// Never read by CheckLevel.
	/// </summary>
	private readonly int UnlockLevelForExchange = 31;

	/// <summary>
	/// Unlocks the exchange and stops listening for level changes
	/// </summary>
	private void CheckLevel()
	{
		Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent -= CheckLevel;
		IsExchangeUnlocked = true;
	}


	/// <summary>
	/// The currency as displayed on the hidden/permanent UI (Within the Tabs panel)
	/// </summary>
	private ObscuredDouble _hidden;
	/// <summary>
	/// Authoritative balance; values under 1000 are rounded to whole units, larger ones keep
	/// fractions.
	/// </summary>
	public ObscuredDouble Hidden
	{
		get
		{
			return _hidden;
		}
		private set
		{
			_hidden = value;
			if(_hidden < 1000)
			{
				_hidden = Math.Round(_hidden);
			}
		}
	}
	/// <summary>
	/// The currency as displayed on the visible UI
	/// </summary>
	private ObscuredDouble _visual;
	public ObscuredDouble Visual
	{
		get
		{
			// Never shows more than the real balance, even while a gain animates ahead of it.
			return Math.Min(_visual, _hidden);
		}
		// Fires the changed event on every set, including from the constructor.
		set
		{
			_visual = value;
			if (_visual < 1000)
			{
				_visual = Math.Round(_visual);
			}
			//Fire the event for currency changing
			if (OnCurrencyChangedEvent != null)
			{
				OnCurrencyChangedEvent();
			}
		}
	}

	/// <summary>
	/// Public constructor to init values
	/// </summary>
	public Currency()
	{
		Hidden = 0;
		Visual = 0;
	}

	/// <summary>
	/// Adds currency to the Currency's visible amount
	/// </summary>
	/// <param name="amount">The amount of currency to add to the visible amount</param>
	public void IncrementVisual(double amount)
	{
		Visual += amount;
	}

	/// <summary>
	/// Adds currency to the Currency's hidden amount and triggers events for the currency's change
	/// </summary>
	/// <param name="amount">The amount of currency to add to the hidden amount</param>
	public void IncrementHidden(double amount)
	{
		// Zero or negative gains are ignored, so this cannot be used to spend.
		if (amount <= 0)
			return;
		
		Hidden += amount;

		switch (Type)
		{
			case CurrencyType.Gold:
				// Gold saves with false; the premium currencies report analytics and save with
				// true.
				Singleton<SaveManager>.Instance.SaveData(false);
				break;
			case CurrencyType.Crystal:
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Crystal", (float)amount, "Unknown", "Crystal");
				Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("CrystalGainEvent", (float)amount);
				Singleton<SaveManager>.Instance.SaveData(true);
				break;
			case CurrencyType.Data:
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Data", (float)amount, "Unknown", "Data");
				Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("DataGainEvent", (float)amount);
				Singleton<SaveManager>.Instance.SaveData(true);
				break;
		}

		//Fire the event for currency being earned
		if (OnCurrencyEarnedEvent != null)
		{
			// Raised after saving, so listeners see the updated hidden balance.
			OnCurrencyEarnedEvent(amount);
		}
	}

	public void SpendEverything()
	{
		// Spends the displayed amount, which may be below the hidden balance.
		Decrement(Visual);
	}

	/// <summary>
	/// Checks against the displayed balance and plays success or fail audio; a null callback is
	/// logged but still invoked on success.
	/// </summary>
	public void Decrement(double amount, Action successCallback)
	{
		if (successCallback == null)
			UnityEngine.Debug.LogError("Success callback can't be null");

		bool canDecrement = Visual >= amount;

		//If the currency can be taken...
		if (canDecrement)
		{
			//Decrement by the amount
			Decrement(amount);
			//Execute the given callback function that we have decremented
			successCallback();

			///Play success sound for onPressed button
			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
		}
		else
		{
			///Play failure sound for onPressed button
			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
		}
	}

	/// <summary>
	/// Decrements the hidden amount of currency by the given amount, while firing events related to currency being spent
	/// </summary>
	/// <param name="amount">The amount to decrement the currency by. NOTE: DO NOT SET THIS TO BE A NEGATIVE NUMBER, USE THIS WHEN WANTING TO REMOVE CURRENCY!!!!!</param>
	public void Decrement(double amount)
	{
		// Amounts over either balance or under 1 are rejected with a log and nothing changes.
		if (Hidden < amount)
		{
			UnityEngine.Debug.LogError("Hidden currency less than decrement amount : " + Hidden.ToString() + " -" + amount.ToString());
			return;
		}

		if (Visual < amount)
		{
			UnityEngine.Debug.LogError("Visual currency less than decrement amount : " + Visual.ToString() + " -" + amount.ToString());
			return;
		}

		if (amount < 1.0)
		{
			UnityEngine.Debug.LogWarning($"Too small an amount decremented: {amount}");
			return;
		}

		Hidden -= amount;
		// Snaps the display to the new balance, dropping any pending visual catch-up.
		Visual = Hidden;

		//Fire the event for currency being spent
		if (OnCurrencySpentEvent != null)
		{
			OnCurrencySpentEvent(amount);
		}

        switch (Type)
        {
			case CurrencyType.Gold:
				Singleton<SaveManager>.Instance.SaveData(false);
				break;
			case CurrencyType.Crystal:
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Crystal", (float)amount, "Unknown", "Crystal");
				Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("CrystalSpendEvent", (float)amount);
				Singleton<SaveManager>.Instance.SaveData(true);
				break;
			case CurrencyType.Data:
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Data", (float)amount, "Unknown", "Data");
				Singleton<AnalyticsHandler>.Instance.WriteToPlayFab("DataSpendEvent", (float)amount);
				Singleton<SaveManager>.Instance.SaveData(true);
				break;
		}
	}

	//Used when IAPing currency
	public void SetHidden(double amount)
	{
        // Replaces the balance outright without saving, analytics or events; call Sync to update
        // the display.
        Hidden = amount;
    }

    public void Sync()
    {
		Visual = Hidden;
    }

	public bool IsExchangeUnlocked;
}
