/*
 * Scripted quest that stages a boss escape once the enemy level reaches 20. On that level it
 * pauses, hides the UI and mutes music. It then waits for the bottom panel to leave, multiplies
 * enemy health by 100, sets an escape threshold and enters Intro. While Active, it starts the
 * escape cinematic at the first damage that takes health under the threshold or at
 * CinematicTimeEvent; pressing the fight button discards it. The quest completes when the
 * cinematic finishes, which restores pause, music and UI.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SQ_Cinematic : QuestBase
{
    /// <summary>
    /// Stays 0 until LevelChanged sets it, and EnemyHit compares current health against it.
    /// </summary>
    private double healthTriggerValue = 0;
    
    protected override void CheckForActivation()
    {
        base.CheckForActivation();
        // This subscription stays until LevelChanged sees level 20.
        Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += LevelChanged;
    }

    protected override void StartQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnDamageEvent += EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent += StartCinematic;
        // The fight button calls DiscardQuest directly, which removes these three listeners and
        // raises OnQuestDiscarded.
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent += DiscardQuest;
        
        base.StartQuest();
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<UIManager>.Instance.topPanel.HideBossButton();
        Singleton<UIManager>.Instance.topPanel.GetIn();
    }

    #region Listens

    private void EnemyHit()
    {
        if (Singleton<EnemyShipManager>.Instance.CurrentHealth <= healthTriggerValue)
        {
            StartCinematic();
        }
    }

    private void LevelChanged(int amt)
    {
        if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel == 20)
        {
            // With a maximum health of 500 this gives 165, but WaitForUIExit recomputes it after
            // scaling the health.
            healthTriggerValue = Singleton<EnemyShipManager>.Instance.MaximumHealth * 0.33f;
            Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= LevelChanged;
            Singleton<UIManager>.Instance.HideInGameUI();
            Singleton<GameManager>.Instance.RequestPause(this);
            Singleton<AudioManager>.Instance.MuteBGM();
            StartCoroutine(WaitForUIExit());
        }
    }

    /// <summary>
    /// Resumes play for the entry sound, then scales the enemy health. It pushes the new maximum
    /// and current health to the top panel, pauses again and enters Intro for the dialogue.
    /// </summary>
    private IEnumerator WaitForUIExit()
    {
        yield return new WaitUntil(() => !Singleton<UIManager>.Instance.bottomPanel.isOnScreen);
        yield return new WaitForSeconds(1.0f);
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_CINEMATIC_ENTRY);
        yield return new WaitForSeconds(1.7f);
        Singleton<EnemyShipManager>.Instance.MaximumHealth *= 100;
        Singleton<UIManager>.Instance.topPanel.SetEnemyHP(Singleton<EnemyShipManager>.Instance.MaximumHealth);
        Singleton<UIManager>.Instance.topPanel.UpdateEnemyHP(Singleton<EnemyShipManager>.Instance.CurrentHealth);

        healthTriggerValue = Singleton<EnemyShipManager>.Instance.MaximumHealth * 0.33f;
        Singleton<GameManager>.Instance.RequestPause(this);

        SetState(QuestState.Intro);
    }

    private IEnumerator BuffEnemy()
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Removes all three triggers first, so the escape starts once, whichever of damage or
    /// cinematic time fires first.
    /// </summary>
    private void StartCinematic()
    {
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;
        
        Singleton<EnemyShipManager>.Instance.StartEscape();
        Singleton<EnemyShipManager>.Instance.CinematicCompleteEvent += CinematicCompleted;
        Singleton<GameManager>.Instance.RequestPause(this);
    }

    private void CinematicCompleted()
    {
        Singleton<EnemyShipManager>.Instance.CinematicCompleteEvent -= CinematicCompleted;
        SetState(QuestState.Completed);
    }

    #endregion

    protected override void FinishQuest()
    {
        // Removing a handler that is not attached does nothing, so these lines also hold after
        // StartCinematic has removed them.
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;
        
        base.FinishQuest();
        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<AudioManager>.Instance.UnMuteBGM();
        Singleton<UIManager>.Instance.ShowInGameUI();
        Singleton<UIManager>.Instance.topPanel.Remove();
        // Uses a DOTween delayed call to bring the top panel back in 1.25 seconds after removing
        // it.
        DOVirtual.DelayedCall(1.25f, Singleton<UIManager>.Instance.topPanel.GetIn);
    }

    protected override void DiscardQuest()
    {
        Singleton<EnemyShipManager>.Instance.OnDamageEvent -= EnemyHit;
        Singleton<EnemyShipManager>.Instance.CinematicTimeEvent -= StartCinematic;
        Singleton<UIManager>.Instance.topPanel.FightButtonPressEvent -= DiscardQuest;
        base.DiscardQuest();
    }
}
