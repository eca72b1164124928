/*
 * Opening kill-enemy quest. Activation shows the name popup, and closing the popup moves the quest
 * to Intro. Starting calls GetIn on the top panel and shows the tap instruction if a tap
 * instructor is set.
 */
using UnityEngine;

using DG.Tweening;

[System.Serializable]
public class SQ_Tap : Q_KillEnemy
{	
	protected override void CheckForActivation()
	{
		base.CheckForActivation();

		// Subscribing before Show means an immediate close is still caught.
		Singleton<UIManager>.Instance.namePopup.OnClose += NameEntryDone;
		Singleton<UIManager>.Instance.namePopup.Show();
	}

	protected override void StartQuest()
	{
		base.StartQuest();
		Singleton<UIManager>.Instance.topPanel.GetIn();
		if (Singleton<QuestManager>.Instance.tapInstructor != null)
		{
			Singleton<QuestManager>.Instance.tapInstructor.ShowInstruction();
		}
	}

	private void NameEntryDone()
	{
		SetState (QuestState.Intro);
		Singleton<UIManager>.Instance.namePopup.OnClose -= NameEntryDone;
	}
}
