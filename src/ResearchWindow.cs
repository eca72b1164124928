/*
 * Research window that, on each Show, hides the confirmation panel and then fills in the data
 * points the player would receive and the current research level, before it raises a UI analytics
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchWindow : UIWindow
{
	[SerializeField] TextMeshProUGUI researchLvlTxt;
	[SerializeField] TextMeshProUGUI researchReward;
	[SerializeField] TextMeshProUGUI advancedResearchCostTxt;

	[SerializeField] GameObject confirmationWindow;

	public override void Show()
	{
		confirmationWindow.SetActive(false);
		base.Show();
		double dataPoints = ResearchHandler.Instance.CalculateDataPoints();
		researchReward.text = "You will get\n<b><size=50><color=#FFAE00><sprite=2> " + dataPoints.DoubleToFormattedString();
		researchLvlTxt.text = "Current timeline: " + ResearchHandler.Instance.ResearchLevel;
        AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:TimeTravel_Window");
	}
}
