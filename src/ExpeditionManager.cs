/*
 * Owns the captains and expeditions built from Config and links them to the expedition UI. Init
 * creates one Captain per CaptainData and one Expedition component, on its own child GameObject,
 * per ExpeditionData. Load and Save walk these lists, so Init must run first. While logged in to
 * PlayFab, Save and Load copy each expedition's state, start time and captain index to and from
 * SaveManager's working data, and Load rebuilds each captain's state from its linked expedition.
 * The show methods set SelectedCaptain before opening a panel, which the panels then read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using DG.Tweening;

public class ExpeditionManager : Singleton<ExpeditionManager>, ISaveable
{
	public ExpeditionConfig Config;

	public List<Expedition> ExpeditionList = new List<Expedition>();
	public List<Captain> CaptainList = new List<Captain>();

	public ExpeditionBottomPanel BottomPanelObject;
	public ExpeditionPanel PanelObject;
	public ExpeditionInfoPanel InfoPanelObject;

	public Captain SelectedCaptain;
	/// <summary>
	/// Returns Green as soon as any captain is Green; otherwise it returns None if any captain is
	/// None, else the last captain's state. For Red, None, Red the None sticks, because once type
	/// is None a non-None value is no longer taken. An empty list gives None.
	/// </summary>
	public Notif.AlretType NotifState
	{
		get
		{
			Notif.AlretType type = Notif.AlretType.None;

			for (int count = CaptainList.Count, loop = 0; loop < count; loop++)
			{
				Notif.AlretType notif = CaptainList[loop].UIComponent.currentNotifState;

				if (notif == Notif.AlretType.Green)
				{
					return notif;
				}

				if (notif == Notif.AlretType.None || loop == 0 || type != Notif.AlretType.None)
				{
					type = notif;
				}
			}

			return type;
		}
	}

	/// <summary>
	/// When set, Load returns early and the states set up in Init stay as they are.
	/// </summary>
	[SerializeField] private bool LoadFresh = false;

	public void Init()
	{
		CheckPlayfabState();

		foreach (CaptainData capData in Config.Captains)
		{
			Captain captain = new Captain();
			captain.Init(capData);
			CaptainList.Add(captain);
		}
		
		foreach (ExpeditionData expData in Config.Expeditions)
		{
			GameObject obj = new GameObject();
			obj.transform.SetParent(transform);

			Expedition expedition = obj.AddComponent<Expedition>();
			obj.name = expData.Name;

			expedition.Init(expData);
			
			ExpeditionList.Add(expedition);
		}
	}
    
	public void Save()
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			return;
		}

		// Rewrites the saved list from scratch, with one entry per expedition.
		Singleton<SaveManager>.Instance.WorkingGameData.Expedetions.Expeditions.Clear();

		for (int loop = 0; loop < ExpeditionList.Count; loop++)
		{
			ExpeditionSaveData saveData = new ExpeditionSaveData(ExpeditionList[loop].Data.Index);
			saveData.State = ExpeditionList[loop].CurrentState;

			// Stored with ToBinary; Load restores it with DateTime.FromBinary.
			saveData.StartTime = ExpeditionList[loop].StartTime.ToBinary();

			if (ExpeditionList[loop].LinkedCaptain != null)
			{
				saveData.capID = ExpeditionList[loop].LinkedCaptain.Data.Index;
			}
			else
			{
				// -1 marks an expedition with no captain.
				saveData.capID = -1;
			}

			Singleton<SaveManager>.Instance.WorkingGameData.Expedetions.Expeditions.Add(saveData);
		}
	}

	public void Load()
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			return;
		}

		if (LoadFresh)
		{
			return;
		}

		// Every captain starts out Locked or, once its galaxy is reached, Available; only captains
		// linked to a saved expedition are moved to another state below.
		for (int i = 0; i < CaptainList.Count; i++)
		{
			CaptainList[i].currentState = Singleton<EnemyShipManager>.Instance.HighestGalaxyReached >= CaptainList[i].Data.UnlockDistance ? CaptainState.Available : CaptainState.Locked;
		}

		foreach (Expedition expedition in ExpeditionList)
		{
			// An expedition missing from the save gets a default entry, which is also added to the
			// working data.
			ExpeditionSaveData expeditionSave = Singleton<SaveManager>.Instance.WorkingGameData.Expedetions.Expeditions.Find(item => item.id == expedition.Data.Index);

			if (expeditionSave == null)
			{
				expeditionSave = new ExpeditionSaveData(expedition.Data.Index);
				Singleton<SaveManager>.Instance.WorkingGameData.Expedetions.Expeditions.Add(expeditionSave);
			}

			// Null when no captain's Index equals capID.
			expedition.LinkedCaptain = CaptainList.Find(item => item.Data.Index == expeditionSave.capID);
			expedition.StartTime = System.DateTime.FromBinary(expeditionSave.StartTime);

			// An in-progress or completed expedition without a captain falls back to Available.
			if (expeditionSave.State == ExpeditionState.InProgress || expeditionSave.State == ExpeditionState.Completed)
			{
				if (expedition.LinkedCaptain == null)
				{
					expeditionSave.State = ExpeditionState.Available;
				}
			}

			expedition.CurrentState = expeditionSave.State;

			// The linked captain's state and LinkedExpedition follow the expedition's state;
			// Locked and Available unlink the captain.
			if (expedition.LinkedCaptain != null)
			{
				switch (expedition.CurrentState)
				{
					case ExpeditionState.Locked:
						expedition.LinkedCaptain.LinkedExpedition = null;
						expedition.LinkedCaptain.currentState = CaptainState.Locked;
						break;
					case ExpeditionState.Available:
						expedition.LinkedCaptain.LinkedExpedition = null;
						expedition.LinkedCaptain.currentState = CaptainState.Available;
						break;
					case ExpeditionState.InProgress:
						expedition.LinkedCaptain.LinkedExpedition = expedition;
						expedition.LinkedCaptain.currentState = CaptainState.InProgress;
						break;
					case ExpeditionState.Completed:
						expedition.LinkedCaptain.LinkedExpedition = expedition;
						expedition.LinkedCaptain.currentState = CaptainState.Completed;
						break;
				}
			}
		}
	}

	public void ShowExpeditionPanel(Captain captainObj)
	{
		SelectedCaptain = captainObj;
		PanelObject.Show();
	}

	public void ShowExpeditionInfoPanel(Captain captainObj)
	{
		SelectedCaptain = captainObj;
		InfoPanelObject.Show();
	}

	public void HideAllExpeditions()
	{
		// Starts at index 1, so the first expedition's UI is left untouched.
		for (int i = 1; i < ExpeditionList.Count; i++)
		{
			ExpeditionList[i].UIComponent.gameObject.SetActive(false);
		}
	}

	public void ShowAllExpeditions()
	{
		for (int i = 1; i < ExpeditionList.Count; i++)
		{
			ExpeditionList[i].UIComponent.gameObject.SetActive(true);
		}
	}

	public void ResetAllExpeditions()
	{
		// Every captain returns first, then every expedition is reset.
		CaptainList.ForEach(
			(captain) =>
			{
				captain.ReturnFromExpedition();
			});

		ExpeditionList.ForEach(
			(expedition) =>
			{
				expedition.ResetExpedition();
			});
	}

	private void CheckPlayfabState()
	{
		// Both overlays show while the client is not logged in to PlayFab.
		BottomPanelObject.lockOverlay.SetActive(!PlayFabClientAPI.IsClientLoggedIn());
		BottomPanelObject.contextualLockOverlay.SetActive(!PlayFabClientAPI.IsClientLoggedIn());
	}
}
