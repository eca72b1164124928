/*
 * One row of the leaderboard list, filled by SetStrip from a LeaderboardData entry, with its
 * colours read from EventManager's UI handler.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeaderboardStrip : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI rank;
    [SerializeField] private TextMeshProUGUI playerName;
    [SerializeField] private TextMeshProUGUI collectionCount;
    [SerializeField] private Image potrait;
    [SerializeField] private Image bg;

    private bool isMe;
    public void SetStrip(LeaderboardData data, int counter)
    {
        rank.text = data.rank + ".";
        playerName.text = data.name;
        collectionCount.text = data.collectableCount.ToString();
        potrait.sprite = data.potrait;
        // The player's own row gets myStripColor. Other rows alternate: even counters use colour 1
        // and odd counters use colour 2.
        bg.color = data.isMe?EventManager.Instance.uiHandler.myStripColor : (counter % 2 == 0) ? EventManager.Instance.uiHandler.leaderboardStripColor1 : EventManager.Instance.uiHandler.leaderboardStripColor2;
    }
}
