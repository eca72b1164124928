/*
 * Quest that asks the base to evaluate it right after starting, with no subscriptions.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Q_AwayTime : QuestBase
{
    public Q_AwayTime() { }

    protected override void StartQuest()
    {
        base.StartQuest();
        QuestTrigger();
    }
}
