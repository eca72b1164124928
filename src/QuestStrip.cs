/*
 * Displays one quest in a list. SetParams binds a QuestBase, registers this strip as the quest's
 * UI component and sizes the progress bar to the quest's target. UpdateVisuals then fills the
 * title, description, icon, progress, reward and action button from the quest's data. When the
 * quest is completed, the button shows a claim state with a pulse; otherwise it shows a "show me"
 * state. Pressing it hands control back to the quest through ButtonTrigger.
 */
using HighlightingSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestStrip : UIStrip
{
    [SerializeField] TextMeshProUGUI title;
	[SerializeField] TextMeshProUGUI description;
	[SerializeField] Image icon;
	[SerializeField] DelayedFillMeter progressBar;
	[SerializeField] TextMeshProUGUI rewardTxt;

	[SerializeField] Button actionButton;
	[SerializeField] Image btnImg;
	[SerializeField] TextMeshProUGUI btnTxt;
	[SerializeField] GameObject claimPulse;

	/// <summary>
	/// Protected so ScriptedQuestStrip can read the bound quest; it stays null until SetParams
	/// runs, and UpdateVisuals returns early until then.
	/// </summary>
	protected QuestBase linkedQuest = null;

	public override void SetParams(object data)
    {
        linkedQuest = (QuestBase)data;
        linkedQuest.UIComponent = this;
        progressBar.SetFull(linkedQuest.target);
    }

    protected override void Evaluate()
    {
    }

    protected override void UpdateVisuals()
    {
        if (linkedQuest == null) return;

        title.text = Language.Get(linkedQuest.questData.questTitle);
        description.text = Language.Get(linkedQuest.questData.description);
        icon.sprite = linkedQuest.questData.questIcon;
        progressBar.FillByPercent(linkedQuest.progressPercentage);
        UpdateRewardTxt();
        if (linkedQuest.CurrentState == QuestState.Completed)
        {
            btnTxt.text = "<b>" + Language.Get("QUESTS_NEW_CLAIM") + "</b>";
            btnImg.sprite = QuestManager.Instance.missionsWindow.claimSprite;
            claimPulse.SetActive(true);
        }
        else
        {
            btnTxt.text = Language.Get("QUESTS_NEW_SHOWME");
            btnImg.sprite = QuestManager.Instance.missionsWindow.goToSprite;
            claimPulse.SetActive(false);
        }
    }

	private void UpdateRewardTxt()
	{
		string str = string.Empty;

		switch (linkedQuest.questData.rewardType)
		{
			case RewardType.Gold:
				str = "<sprite=1>";
				break;
			case RewardType.Crystals:
				str = "<sprite=0>";
				break;
			case RewardType.Credits:
				str = "<sprite=2>";
				break;
		}

		// The reward line is the localized label, two spaces, the currency sprite tag chosen above
		// (empty for any other reward type) and the formatted amount.
		rewardTxt.text = Language.Get("ACHIEVEMENTS_REWARD") + "  " + str + linkedQuest.rewardAmount.DoubleToFormattedString();
	}

	public void ActionButtonTrigger()
    {
        linkedQuest.ButtonTrigger();
    }
}
