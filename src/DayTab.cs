/*
 * Fills one day tab: SetParams writes the day label and reward amount, and SetState tints the
 * holder and shows either the reward text or the checkmark, never both.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DayTab : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI dayTxt;
    [SerializeField] TextMeshProUGUI rewardTxt;
    [SerializeField] Image holderImg;
    [SerializeField] GameObject checkmark;
    public void SetParams(int day, double reward)
    {
        dayTxt.text = Language.Get("DAILYBOSS_DAY") + " " + day;
        rewardTxt.text = "<sprite=0> " + reward;
    }

    public void SetState(Color color, bool showReward)
    {
        holderImg.color = color;

        // When showReward is true, the reward is visible and the checkmark hidden; when it is
        // false, the reverse.
        checkmark.SetActive(!showReward);
        rewardTxt.gameObject.SetActive(showReward);
    }
}
