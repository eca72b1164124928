/*
 * Fills a fixed set of reward rows, one per tier, and closes through its Animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardWindow : MonoBehaviour
{
    [SerializeField] private RewardRankStrip[] strips;

    /// <summary>
    /// Rows align by index, so rewards must not outnumber strips.
    /// </summary>
    public void SetRanks(List<EventReward> rewards)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            strips[i].SetStrip(rewards[i], i);
        }
    }

    public void Hide()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }
}
