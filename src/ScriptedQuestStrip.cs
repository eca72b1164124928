/*
 * Quest strip that adds the quest giver's portrait and a short flavor text on top of the base
 * quest visuals.
 */
using HighlightingSystem;
using UnityEngine;
using UnityEngine.UI;

public class ScriptedQuestStrip : QuestStrip
{
	[SerializeField] Image npcPotrait;
	[SerializeField] TMPro.TextMeshProUGUI npcFlavorText;

	protected override void UpdateVisuals()
	{
		if (linkedQuest == null) return;

		base.UpdateVisuals();
		npcFlavorText.text = Language.Get(linkedQuest.questData.short_description);
		npcPotrait.sprite = linkedQuest.questData.assigneeIcon;
	}
}
