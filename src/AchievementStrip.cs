/*
 * Shows one achievement's row and lets the player claim its reward. SetValues stores the
 * achievement and redraws the row; UpdateValues picks the current milestone, caps the progress,
 * fills the stars and sets the claim state. ClaimTrigger hands the reward to the achievement and
 * then redraws from its new level. Each time the red alert actually changes, the static
 * OnNotifChanged fires so that listeners can recount the waiting rewards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement row: current milestone, progress, stars for the milestones reached, and a
/// claim button with a red alert while a reward waits.
/// </summary>
public class AchievementStrip : MonoBehaviour
{
	public Notif.AlretType currentNotifState
	{
		get
		{
			return this.notif.currentState;
		}
	}

	public void SetValues(SpaceTitanAchievement achievement)
	{
		this._achievement = achievement;
		this.UpdateValues();
	}

	public void UpdateValues()
	{
		// Level counts the milestones reached. Past the last one the row stays on the final
		// milestone at full: with 3 milestones and level 3, index 2 is shown, its progress equals
		// its target and the fill is 1.
		int level = (int)this._achievement.Level;
		int count = this._achievement.Milestones.Count;
		bool maxed = level >= count;
		AchievementMilestone milestone = this._achievement.Milestones[maxed ? count - 1 : level];
		// The progress is capped at the target, so 150 against a target of 100 shows as 100/100.
		double progress = maxed ? milestone.Target : System.Math.Min((double)this._achievement.Progress, milestone.Target);
		this.nameTxt.text = Language.Get(this._achievement.Name);
		this.descriptionTxt.text = Language.Get(milestone.Description);
		this.progressTxt.text = progress.DoubleToFormattedString() + "/" + milestone.Target.DoubleToFormattedString();
		this.progressFill.fillAmount = (float)(progress / milestone.Target);
		this.rewardTxt.text = "<sprite=0> " + milestone.Reward;
		for (int i = 0; i < this.stars.Length; i++)
		{
			// Stars below the level are filled, so level 2 fills the first two.
			this.stars[i].sprite = (i < level) ? Singleton<AchievementManager>.Instance.filledStar : Singleton<AchievementManager>.Instance.emptyStar;
		}
		// A reward waits only when the achievement is completed and not yet past its last
		// milestone.
		this.SetClaimable(this._achievement.completed && !maxed);
	}

	/// <summary>
	/// Called by the achievement before it marks itself completed, so the claim state is set here.
	/// </summary>
	public void SetUnlocked()
	{
		this.SetClaimable(true);
	}

	public void ClaimTrigger()
	{
		// A button that is not interactable has no reward waiting, so repeated taps after a claim
		// do nothing.
		if (!this.claimButton.interactable)
		{
			return;
		}
		this.SetClaimable(false);
		this._achievement.ClaimReward(this.claimButton.transform.position);
		this.UpdateValues();
	}

	private void SetClaimable(bool claimable)
	{
		Notif.AlretType previous = this.notif.currentState;
		this.claimButton.interactable = claimable;
		this.notif.Show(claimable ? Notif.AlretType.Red : Notif.AlretType.None);
		// Listeners hear only of a real change, not of a Show call that leaves the state as it
		// was.
		if (this.notif.currentState != previous && AchievementStrip.OnNotifChanged != null)
		{
			AchievementStrip.OnNotifChanged();
		}
	}

	public static AchievementStrip.NotifChanged OnNotifChanged;

	[SerializeField]
	private TextMeshProUGUI nameTxt;

	[SerializeField]
	private TextMeshProUGUI descriptionTxt;

	[SerializeField]
	private TextMeshProUGUI progressTxt;

	[SerializeField]
	private TextMeshProUGUI rewardTxt;

	[SerializeField]
	private Image progressFill;

	[SerializeField]
	private Image[] stars;

	[SerializeField]
	private Button claimButton;

	[SerializeField]
	private Notif notif;

	private SpaceTitanAchievement _achievement;

	public delegate void NotifChanged();
}
