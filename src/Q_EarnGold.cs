/*
 * Gold quest whose progress is tracked through currency events from start until finish or discard.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class Q_EarnGold : QuestBase
{
    private double targetMultiplier;

    public Q_EarnGold() { }

    public void SetParams(QuestData questData, params object[] customData)
    {
        base.SetParams(questData);
        targetMultiplier = questData.target;
    }

    protected override void StartQuest()
    {
        // Relative counts only gold earned after the start, adding each amount, so earning 50 then
        // 30 gives 80. Absolute seeds progress with the displayed gold and replaces it on every
        // change. Any other type subscribes to nothing.
        switch (questData.targetType)
        {
            case QuestTargetType.Relative:
                Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent += CurrencyEarned;
                break;
            case QuestTargetType.Absolute:
                _currentProgress = Singleton<CurrencyManager>.Instance.Gold.Visual;
                Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += CurrencyEarned;
                break;
        }
        base.StartQuest();
    }

    protected override void FinishQuest()
    {
        // Both handlers are removed because either one may have been added; removing one that was
        // never added does nothing.
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent -= CurrencyEarned;
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= CurrencyEarned;
        base.FinishQuest();
    }

    protected override void DiscardQuest()
    {
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent -= CurrencyEarned;
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= CurrencyEarned;
        base.DiscardQuest();
    }

    private void CurrencyEarned(double amount)
    {
        _currentProgress += amount;
        QuestTrigger();
    }

    private void CurrencyEarned()
    {
        _currentProgress = Singleton<CurrencyManager>.Instance.Gold.Visual;
        QuestTrigger();
    }
}
