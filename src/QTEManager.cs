/*
 * Spawns quick-time events from the "QTE" pool on a repeating DOTween timer, then picks their
 * reward types and pays out those rewards. Load waits for the player ship to spawn. It then waits
 * until research has started or the level passes a threshold, and only then starts the first
 * timer. Each attempt rolls a premium or an ad QTE, and the timer stops while a QTE is up.
 * OnQTEDestroyed starts the timer again, so only one retry chain runs at a time. LastPremiumQTE
 * sets the premium cooldown and is saved as a string.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using Sirenix.OdinInspector;
using UnityEngine;

public class QTEManager : Singleton<QTEManager>, ISaveable
{
	public delegate void QTECollected();

	public delegate void QTESpawned();

	public QTEConfig Config;

	/// <summary>
	/// Server time of the last premium spawn; a premium QTE is allowed again only once this time
	/// plus QTEPremiumCooldown is earlier than the current server time.
	/// </summary>
	public DateTime LastPremiumQTE;

	public Transform QTEPrefab;

	/// <summary>
	/// When its count reaches maxActiveQTEs, TryQTESpawn stops; OnQTEDestroyed removes entries from
	/// it.
	/// </summary>
	public List<QTE> ActiveQTES;

	public Sprite goldIcon;

	public Sprite crystalIcon;

	public QTESpawned OnQTESpawnedEvent;

	public QTECollected OnQTECollectedEvent;

	public int maxActiveQTEs = 3;

	/// <summary>
	/// The one pending retry timer; every place that sets it kills the old one first, so two timers
	/// never run side by side.
	/// </summary>
	private Tween nextQTECall;

	/// <summary>
	/// Must run before spawning starts, because TryQTESpawn reads ActiveQTES.Count; the destroy
	/// subscription is to a static event on QTE.
	/// </summary>
	public void Init()
	{
		ActiveQTES = new List<QTE>();
		QTE.OnQTEDestroyedEvent += OnQTEDestroyed;
	}

	public void Save()
	{
		// The "s" format is sortable and round-trips through DateTime.TryParse in Load.
		Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastPrem_QTETime = LastPremiumQTE.ToString("s");
	}

	public void Load()
	{
		// If the saved string is empty or unreadable, TryParse leaves DateTime.MinValue, so the
		// premium cooldown counts as already elapsed.
		DateTime.TryParse(Singleton<SaveManager>.Instance.WorkingGameData.GameSave.LastPrem_QTETime, out LastPremiumQTE);
		// Spawning does not begin at load time; it waits for the player ship to exist.
		Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += StartQTESpawning;
	}

	private void StartQTESpawning()
	{
		// Unsubscribes itself so that later ship respawns do not start a second timer chain.
		Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= StartQTESpawning;
		// Uses a strict comparison: with QTEAdMinimumDistance 5, level 5 waits for a level change
		// and level 6 starts the timer.
		if (Singleton<ResearchHandler>.Instance.ResearchLevel > ResearchLevel.None || Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel > Config.QTEAdMinimumDistance)
		{
			DOVirtual.DelayedCall(Config.QTEMinimumSpawnTime, TryQTESpawn);
		}
		else
		{
			Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += OnLevelChanged;
		}
	}

	private void OnLevelChanged()
	{
		if (Singleton<ResearchHandler>.Instance.ResearchLevel > ResearchLevel.None || Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel > Config.QTEAdMinimumDistance)
		{
			// Unsubscribes only once the gate passes, so each level change re-checks until then.
			Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent -= OnLevelChanged;
			DOVirtual.DelayedCall(Config.QTEMinimumSpawnTime, TryQTESpawn);
		}
	}

	private void TryQTESpawn()
	{
		// At the cap no new timer is scheduled; the next one comes from OnQTEDestroyed when a QTE
		// goes away.
		if (ActiveQTES.Count >= maxActiveQTEs)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.IsPaused)
		{
			// While paused, the attempt is deferred and retried through SpawnOnUnpause rather than
			// lost.
			Singleton<GameManager>.Instance.GameUnPauseEvent += SpawnOnUnpause;
		}
		else
		{
			SpawnQTE();
		}
	}

	private void SpawnOnUnpause()
	{
		Singleton<GameManager>.Instance.GameUnPauseEvent -= SpawnOnUnpause;
		TryQTESpawn();
	}

	[Button(ButtonSizes.Small)]
	public void SpawnQTE()
	{
		// The next attempt is timed first, so a failed roll tries again; CreateQTE cancels it.
		nextQTECall?.Kill();
		nextQTECall = DOVirtual.DelayedCall(Config.QTEMinimumSpawnTime, TryQTESpawn);
		// Global spawn-rate gate.
		if (UnityEngine.Random.Range(0f, 1f) > Singleton<GameManager>.Instance.Variables.QTESpawnRate.Value)
		{
			return;
		}
		// Premium needs all three: a roll at or under QTEPremiumChance, enough distance or any
		// research, and an elapsed cooldown. With a cooldown of 3600 and a last premium at 10:00,
		// the check passes only after 11:00.
		if (UnityEngine.Random.Range(0f, 1f) <= Config.QTEPremiumChance && (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Config.QTEPremiumMinimumDistance || Singleton<ResearchHandler>.Instance.ResearchLevel > ResearchLevel.None) && LastPremiumQTE.AddSeconds(Config.QTEPremiumCooldown).CompareTo(Singleton<TimeManager>.Instance.ServerTime) < 0)
		{
			CreateQTE(isPremium: true);
		}
		else if (UnityEngine.Random.Range(0f, 1f) <= Config.QTEAdChance)
		{
			CreateQTE(isPremium: false);
		}
	}

	public void CreateQTE(bool isPremium)
	{
		// Listeners are told before the pooled object is spawned.
		if (OnQTESpawnedEvent != null)
		{
			OnQTESpawnedEvent();
		}
		Transform qteTransform = PoolManager.Pools["QTE"].Spawn(QTEPrefab);
		qteTransform.GetComponent<QTE>().StartQTE(isPremium);
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_QTE_SPAWN);
		if (isPremium)
		{
			LastPremiumQTE = Singleton<TimeManager>.Instance.ServerTime;
		}
		// While a QTE is on screen no retry runs; the chain restarts in OnQTEDestroyed.
		if (nextQTECall != null)
		{
			nextQTECall.Kill();
		}
	}

	private void OnQTEDestroyed(QTE qte)
	{
		// The IsSpawned check keeps a second destroy call for the same QTE from despawning or
		// removing it twice.
		if (PoolManager.Pools["QTE"].IsSpawned(qte.transform))
		{
			PoolManager.Pools["QTE"].Despawn(qte.transform);
			ActiveQTES.Remove(qte);
		}
		if (nextQTECall != null)
		{
			nextQTECall.Kill();
		}
		nextQTECall = DOVirtual.DelayedCall(Config.QTEMinimumSpawnTime, TryQTESpawn);
	}

	public void DestroyQTEs()
	{
		// Iterates over a copy, so removals from ActiveQTES during the loop, as OnQTEDestroyed
		// makes, do not disturb the enumeration.
		QTE[] qtes = ActiveQTES.ToArray();
		foreach (QTE qte in qtes)
		{
			qte.DestroyQTE();
		}
	}

	/// <summary>
	/// Picks a premium type. It filters out entries locked by distance and pools their chance. It
	/// then walks entries from rarest to most common and rolls once per entry, with the pooled
	/// chance spread evenly as a bonus. Finally it breaks ties among entries of equal chance at
	/// random.
	/// </summary>
	public PremiumQTEType GetPremiumQTEType()
	{
		PremiumQTEType result = PremiumQTEType.None;
		// Works on a copy so the order in Config.PremiumQTE is left as it is.
		List<PremiumQTEData> list = new List<PremiumQTEData>(Config.PremiumQTE);
		// Sorts by descending MinimumDistance, so after filtering list[0] is the furthest-unlocked
		// entry, which becomes the fallback result.
		list.Sort(delegate(PremiumQTEData a, PremiumQTEData b)
		{
			if (a.MinimumDistance > b.MinimumDistance)
			{
				return -1;
			}
			if (a.MinimumDistance < b.MinimumDistance)
			{
				return 1;
			}
			return 0;
		});
		float removedChance = 0f;
		for (int j = 0; j < list.Count; j++)
		{
			// Entries are locked only while research is at None; with any research, every entry
			// stays in the list.
			if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel < list[j].MinimumDistance && Singleton<ResearchHandler>.Instance.ResearchLevel == ResearchLevel.None)
			{
				removedChance += list[j].Chance;
				list.RemoveAt(j);
				j--;
			}
		}
		result = list[0].Type;
		// Ascending chance, so the rarest entry is rolled for first.
		list.Sort(delegate(PremiumQTEData a, PremiumQTEData b)
		{
			if (a.Chance < b.Chance)
			{
				return -1;
			}
			return (a.Chance > b.Chance) ? 1 : 0;
		});
		float selectedChance = 0f;
		// The update leaves i at 0, so each pass tests the first remaining entry. With 20 pooled
		// chance and 4 entries left the bonus is 5, so a chance-10 entry succeeds on a roll of 15
		// or less. On a miss its chance joins the pool and it is removed.
		for (int i = 0; i < list.Count; i--, i++)
		{
			float roll = UnityEngine.Random.Range(0f, 100f);
			float chanceBonus = removedChance / (float)list.Count;
			if (roll <= list[i].Chance + chanceBonus)
			{
				selectedChance = list[i].Chance;
				break;
			}
			removedChance += list[i].Chance;
			list.RemoveAt(i);
		}
		// Keeps only entries tied with the selected chance; if every roll missed, the list is
		// already empty and the fallback stands.
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j].Chance != selectedChance)
			{
				list.RemoveAt(j);
				j--;
			}
		}
		if (list.Count > 0)
		{
			// The integer Range excludes its upper bound, so every tied entry can be picked.
			result = list[UnityEngine.Random.Range(0, list.Count)].Type;
		}
		if (result == PremiumQTEType.None)
		{
			return Config.PremiumQTE[0].Type;
		}
		return result;
	}

	/// <summary>
	/// Same selection as GetPremiumQTEType, applied to Config.AdQTE.
	/// </summary>
	public AdQTEType GetAdQTEType()
	{
		AdQTEType result = AdQTEType.None;
		List<AdQTEData> list = new List<AdQTEData>(Config.AdQTE);
		list.Sort(delegate(AdQTEData a, AdQTEData b)
		{
			if (a.MinimumDistance > b.MinimumDistance)
			{
				return -1;
			}
			if (a.MinimumDistance < b.MinimumDistance)
			{
				return 1;
			}
			return 0;
		});
		float removedChance = 0f;
		for (int j = 0; j < list.Count; j++)
		{
			if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel < list[j].MinimumDistance && Singleton<ResearchHandler>.Instance.ResearchLevel == ResearchLevel.None)
			{
				removedChance += list[j].Chance;
				list.RemoveAt(j);
				j--;
			}
		}
		result = list[0].Type;
		list.Sort(delegate(AdQTEData a, AdQTEData b)
		{
			if (a.Chance < b.Chance)
			{
				return -1;
			}
			return (a.Chance > b.Chance) ? 1 : 0;
		});
		float selectedChance = 0f;
		for (int i = 0; i < list.Count; i--, i++)
		{
			float roll = UnityEngine.Random.Range(0f, 100f);
			float chanceBonus = removedChance / (float)list.Count;
			if (roll <= list[i].Chance + chanceBonus)
			{
				selectedChance = list[i].Chance;
				break;
			}
			removedChance += list[i].Chance;
			list.RemoveAt(i);
		}
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j].Chance != selectedChance)
			{
				list.RemoveAt(j);
				j--;
			}
		}
		if (list.Count > 0)
		{
			result = list[UnityEngine.Random.Range(0, list.Count)].Type;
		}
		if (result == AdQTEType.None)
		{
			return Config.AdQTE[0].Type;
		}
		return result;
	}

	/// <summary>
	/// Gives a free shop item or a premium use of each ability; any other type gives nothing.
	/// </summary>
	public void RewardPremiumQTE(PremiumQTEType PremiumType)
	{
		switch (PremiumType)
		{
		case PremiumQTEType.GoldBurst:
			Singleton<ShopManager>.Instance.ShopItems.Find((ShopItem item) => item.Type == ShopItemType.GoldBurst).UseItem(isFree: true);
			break;
		case PremiumQTEType.AbilityUse:
			for (int i = 0; i < Singleton<AbilityManager>.Instance.Abilities.Count; i++)
			{
				Singleton<AbilityManager>.Instance.Abilities[i].UsePremiumAbility();
			}
			break;
		case PremiumQTEType.AutoTapper:
			Singleton<ShopManager>.Instance.ShopItems.Find((ShopItem item) => item.Type == ShopItemType.AutoTapper).UseItem(isFree: true);
			break;
		}
	}

	public void RewardAdQTE(AdQTEType AdType, bool isDoubled)
	{
		// Doubling applies to the ability duration, so 30 becomes 60.
		int abilityTime = Config.defaultQTEAbiltyTime;
		if (isDoubled)
		{
			abilityTime *= 2;
		}
		switch (AdType)
		{
		case AdQTEType.GemOffer:
		{
			int gemCount = Config.QTEPremiumPayoutWithADMultiplier;
			if (isDoubled)
			{
				gemCount *= 2;
			}
			Singleton<CrystalSpawner>.Instance.ExplodeFromPosition(gemCount, base.transform.position, 2);
			break;
		}
		case AdQTEType.GoldOffer:
		{
			// Gold scales with the current enemy ship's gold value, so the payout grows with
			// progress.
			double goldAmount = (double)Config.QTEGoldPayoutWithADMultiplier * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue();
			if (isDoubled)
			{
				goldAmount *= 2.0;
			}
			Singleton<CoinSpawner>.Instance.Explode(goldAmount, -1);
			break;
		}
		case AdQTEType.NuclearSalvo:
			Singleton<AbilityManager>.Instance.MissileSalvoAbility.UseSastaAbility(abilityTime);
			break;
		case AdQTEType.OverDrive:
			Singleton<AbilityManager>.Instance.BuffAbility.UseSastaAbility(abilityTime);
			break;
		case AdQTEType.DisruptorField:
			Singleton<AbilityManager>.Instance.DebuffAbility.UseSastaAbility(abilityTime);
			break;
		case AdQTEType.TwinDragon:
			Singleton<AbilityManager>.Instance.DoubleAttackAbility.UseSastaAbility(abilityTime);
			break;
		case AdQTEType.GoldenNova:
			Singleton<AbilityManager>.Instance.SpiritBombAbility.UseSastaAbility(abilityTime);
			break;
		case AdQTEType.GoldenEnemy:
			Singleton<AbilityManager>.Instance.GoldenEnemyAbility.UseSastaAbility(abilityTime);
			break;
		case AdQTEType.AutoTapper:
			Singleton<AbilityManager>.Instance.AutoTapperAbility.UseSastaAbility(abilityTime);
			break;
		}
	}

	/// <summary>
	/// Shop-based costs round up, so a cost of 155 with a 0.3 discount gives 46.5, which becomes
	/// 47.
	/// </summary>
	public int GetPremiumQTECost(PremiumQTEType PremiumType)
	{
		switch (PremiumType)
		{
		case PremiumQTEType.GoldBurst:
			return Mathf.CeilToInt((float)Singleton<ShopManager>.Instance.ShopItems.Find((ShopItem item) => item.Type == ShopItemType.GoldBurst).cost * Config.QTEPremiumDiscount);
		case PremiumQTEType.AbilityUse:
			return Config.QTEAbilityUseCost;
		case PremiumQTEType.AutoTapper:
			return Mathf.CeilToInt((float)Singleton<ShopManager>.Instance.ShopItems.Find((ShopItem item) => item.Type == ShopItemType.AutoTapper).cost * Config.QTEPremiumDiscount);
		default:
			return Config.QTEAbilityUseCost;
		}
	}

	/// <summary>
	/// Slot 0 holds the amount or duration shown, and slot 1 is set only for GoldenNova. Doubled
	/// values follow the same doubling as RewardAdQTE, and types not listed keep both slots empty.
	/// </summary>
	public string[] GetAdQTEMessages(AdQTEType AdType, bool doubled)
	{
		string[] messages = new string[2]
		{
			string.Empty,
			string.Empty
		};
		if (doubled)
		{
			switch (AdType)
			{
			case AdQTEType.GoldOffer:
				// The sprite tag and leading newline go into the string, with the amount formatted
				// by DoubleToFormattedString.
				messages[0] = "\n<sprite=1>" + (Config.QTEGoldPayoutWithADMultiplier * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * 2.0).DoubleToFormattedString();
				break;
			case AdQTEType.GemOffer:
				messages[0] = "\n<sprite=0>" + Config.QTEPremiumPayoutWithADMultiplier * 2;
				break;
			case AdQTEType.NuclearSalvo:
			case AdQTEType.OverDrive:
			case AdQTEType.DisruptorField:
			case AdQTEType.TwinDragon:
			case AdQTEType.GoldenEnemy:
				messages[0] = (Config.defaultQTEAbiltyTime * 2).ToString();
				break;
			case AdQTEType.GoldenNova:
			{
				messages[0] = (Config.defaultQTEAbiltyTime * 2).ToString();
				// The stat is a percentage of enemy gold, so gold 10 at stat 50 gives 5; the
				// result is raised to at least 1.
				double goldValue = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * ((float)Singleton<AbilityManager>.Instance.SpiritBombAbility.CurrentStatValue / 100f);
				if (goldValue < 1.0)
				{
					goldValue = 1.0;
				}
				messages[1] = goldValue.DoubleToFormattedString();
				break;
			}
			case AdQTEType.AutoTapper:
				messages[0] = (Config.defaultQTEAbiltyTime * 2).ToString();
				break;
			}
		}
		else
		{
			switch (AdType)
			{
			case AdQTEType.GoldOffer:
				messages[0] = "\n<sprite=1>" + (Config.QTEGoldPayoutWithADMultiplier * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue()).DoubleToFormattedString();
				break;
			case AdQTEType.GemOffer:
				messages[0] = "\n<sprite=0>" + Config.QTEPremiumPayoutWithADMultiplier;
				break;
			case AdQTEType.NuclearSalvo:
			case AdQTEType.OverDrive:
			case AdQTEType.DisruptorField:
			case AdQTEType.TwinDragon:
			case AdQTEType.GoldenEnemy:
				messages[0] = Config.defaultQTEAbiltyTime.ToString();
				break;
			case AdQTEType.GoldenNova:
			{
				messages[0] = Config.defaultQTEAbiltyTime.ToString();
				double goldValue = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * ((float)Singleton<AbilityManager>.Instance.SpiritBombAbility.CurrentStatValue / 100f);
				if (goldValue < 1.0)
				{
					goldValue = 1.0;
				}
				messages[1] = goldValue.DoubleToFormattedString();
				break;
			}
			case AdQTEType.AutoTapper:
				messages[0] = Config.defaultQTEAbiltyTime.ToString();
				break;
			}
		}
		return messages;
	}

	/// <summary>
	/// Spawns a chosen premium type directly, without rolls, the spawn event, sound or stopping the
	/// timer, but still restarts the premium cooldown.
	/// </summary>
	public void CreatePremiumQTE(PremiumQTEType type)
	{
		Transform qteTransform = PoolManager.Pools["QTE"].Spawn(QTEPrefab);
		QTE qte = qteTransform.GetComponent<QTE>();
		qte.StartQTE(isPremium: true);
		qte.SetPremiumType(type);
		LastPremiumQTE = Singleton<TimeManager>.Instance.ServerTime;
	}

	/// <summary>
	/// An ad QTE does not touch LastPremiumQTE.
	/// </summary>
	public void CreateAdQTE(AdQTEType type, bool isPredefined = false)
	{
		Transform qteTransform = PoolManager.Pools["QTE"].Spawn(QTEPrefab);
		QTE qte = qteTransform.GetComponent<QTE>();
		qte.StartQTE(isPremium: false);
		qte.SetAdType(type, isPredefined);
	}
}
