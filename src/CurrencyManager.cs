/*
 * Tracks the gold, crystal and data balances plus a pool of gold earned while the player was away.
 * Load copies each saved balance into its Currency through SetHidden followed by Sync, and Save
 * writes the hidden values and the pool back. Away gold is computed on resume through the
 * server-time event and at game start, where the window waits for the player ship to spawn.
 * CollectOfflineGold pays the pool out as coins and empties it.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CurrencyManager : Singleton<CurrencyManager>, ISaveable
{
	private System.DateTime PauseTime;

	[HideInInspector]
	public ObscuredDouble UncollectedOfflineGold;

	public IdleGoldConfig Config;

	public Currency Gold = new Currency();

	public Currency Crystals = new Currency();

	public Currency Data = new Currency();

	private Coroutine CrystalsChangeOnlineSave;

	private double _gameAwayTime;

	private int _eventCurrency;

	public int EventCurrency
	{
		get
		{
			return _eventCurrency;
		}
		set
		{
			_eventCurrency = value;
			// The top panel counter refreshes on every set, even when the value is unchanged.
			Singleton<UIManager>.Instance.topPanel.UpdateCollectableCounter();
		}
	}

	public void Init()
	{
		Gold.Type = CurrencyType.Gold;
		Crystals.Type = CurrencyType.Crystal;
		Data.Type = CurrencyType.Data;
		// Each call to Init adds another subscription, and each subscription adds gold once per
		// server-time event.
		Singleton<TimeManager>.Instance.OnServerTimeReceivedEvent += CalculateOfflineGoldFromPause;
	}

	public void Load()
	{
		Gold.SetHidden(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.Gold);
		Gold.Sync();
		Crystals.SetHidden(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.Crystals);
		Crystals.Sync();
		Data.SetHidden(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.Credits);
		Data.Sync();
		UncollectedOfflineGold = Singleton<SaveManager>.Instance.WorkingGameData.GameSave.UncollectedGold;
	}

	public void Save()
	{
		Singleton<SaveManager>.Instance.WorkingGameData.GameSave.Gold = Gold.Hidden;
		Singleton<SaveManager>.Instance.WorkingGameData.GameSave.Crystals = Crystals.Hidden;
		Singleton<SaveManager>.Instance.WorkingGameData.GameSave.Credits = Data.Hidden;
		Singleton<SaveManager>.Instance.WorkingGameData.GameSave.UncollectedGold = UncollectedOfflineGold;
	}

	public void CalculateOfflineGoldFromPause()
	{
		// Until the UnlockSecondFleet quest is complete, away time earns nothing and is not kept
		// for later.
		if (!Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockSecondFleet))
		{
			return;
		}
		double totalSeconds = Singleton<TimeManager>.Instance.GetPausedTime().TotalSeconds;
		// The cap is the minimum hours times the duration multiplier, clamped between the limits.
		// With a minimum of 2, a multiplier of 1.5 and a maximum of 8, the cap is 3 hours, or
		// 10800 seconds. Any multiplier below 1 still gives the minimum.
		float maxOfflineHours = Mathf.Clamp(Config.IdleGoldOfflineHoursMinLimit * Singleton<GameManager>.Instance.Variables.IdleGoldDurationMultiplier.Value, Config.IdleGoldOfflineHoursMinLimit, Config.IdleGoldOfflineHoursMaxLimit);
		float maxOfflineSeconds = 3600f * maxOfflineHours;
		double awaySeconds = Math.Min(totalSeconds, maxOfflineSeconds);
		// Absences of 120 seconds or less earn nothing, and nothing is added while the window is
		// already showing.
		if (awaySeconds > 120.0 && !Singleton<UIManager>.Instance.idleGoldWindow.isOnScreen)
		{
			double idleGoldFactor = Config.IdleGoldModifier * awaySeconds * Singleton<GameManager>.Instance.Variables.IdleGoldMultiplier.Value;
			// The result is added to the pool, so uncollected gold stacks. With a modifier of
			// 0.01, 3600 seconds, a multiplier of 1 and a ship value of 50, the pool grows by
			// 1800.
			UncollectedOfflineGold = UncollectedOfflineGold + Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * idleGoldFactor;
			if (UncollectedOfflineGold >= 1.0)
			{
				Singleton<UIManager>.Instance.idleGoldWindow.Show(awaySeconds, maxOfflineHours);
			}
		}
	}

	public void CalculateOfflineGoldFromGameStart()
	{
		if (!Singleton<QuestManager>.Instance.isScriptedQuestComplete(ScriptedQuestType.UnlockSecondFleet))
		{
			return;
		}
		double totalSeconds = Singleton<TimeManager>.Instance.GetOfflineTime().TotalSeconds;
		float maxOfflineHours = Mathf.Clamp(Config.IdleGoldOfflineHoursMinLimit * Singleton<GameManager>.Instance.Variables.IdleGoldDurationMultiplier.Value, Config.IdleGoldOfflineHoursMinLimit, Config.IdleGoldOfflineHoursMaxLimit);
		float maxOfflineSeconds = 3600f * maxOfflineHours;
		// Kept in a field because OnPlayerSpawn shows it later.
		_gameAwayTime = Math.Min(totalSeconds, maxOfflineSeconds);
		if (_gameAwayTime > 120.0)
		{
			double idleGoldFactor = Config.IdleGoldModifier * _gameAwayTime * Singleton<GameManager>.Instance.Variables.IdleGoldMultiplier.Value;
			UncollectedOfflineGold = UncollectedOfflineGold + Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * idleGoldFactor;
			if (UncollectedOfflineGold >= 1.0)
			{
				// OnPlayerSpawn removes itself, so the window shows once per subscription.
				Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += OnPlayerSpawn;
			}
		}
	}

	public void CollectOfflineGold(bool doubled)
	{
		if (doubled)
		{
			// Doubling applies to the whole pool, including amounts stacked from earlier absences.
			UncollectedOfflineGold *= 2.0;
		}
		// If an overlay is active, the flag stays false, so a later collection can still show the
		// popup.
		if (!Singleton<SaveManager>.Instance.WorkingGameData.GameSave.gotIdleGold && !Singleton<UIManager>.Instance.pointerHandler.isOverlayActive)
		{
			Singleton<SaveManager>.Instance.WorkingGameData.GameSave.gotIdleGold = true;
			Singleton<PopUpManager>.Instance.ShowGoldNotifPopup();
		}
		// Random.Range with int arguments excludes the upper bound, so 10 to 19 coins are spawned.
		Singleton<CoinSpawner>.Instance.ExplodeFromCenter(UncollectedOfflineGold, UnityEngine.Random.Range(10, 20));
		UncollectedOfflineGold = 0.0;
	}

	public void DiscardAllIdleGold()
	{
		UncollectedOfflineGold = 0.0;
	}

	private void OnPlayerSpawn()
	{
		Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= OnPlayerSpawn;
		float maxOfflineHours = Mathf.Clamp(Config.IdleGoldOfflineHoursMinLimit * Singleton<GameManager>.Instance.Variables.IdleGoldDurationMultiplier.Value, Config.IdleGoldOfflineHoursMinLimit, Config.IdleGoldOfflineHoursMaxLimit);
		// The window gets the capped away time from game start, not the gold amount.
		Singleton<UIManager>.Instance.idleGoldWindow.Show(_gameAwayTime, maxOfflineHours);
	}

	private void OnQuestDone(QuestBase quest)
	{
	}
}
