/*
 * Runs a boss's attack pattern in time once an enemy spawns. StartSequence is subscribed to the
 * spawn event, picks a random AttackSetup for boss types and clears it for other types, then
 * ResetValues turns the component's Update on or off to match. Update counts one timer up and
 * fires the special steps in list order, and counts a second timer down to fire the basic attack.
 * Each attack that fires reloads the basic timer with its own AttackDuration. StopSequence is
 * subscribed to the kill and failure events, halts every attack and despawns the enemy projectile
 * and particle pools.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of a special sequence. SecondsBeforeAttack is measured from the start of the sequence,
/// not from the previous step; in loop mode it is offset by the time the last loop ended.
/// </summary>
[System.Serializable]
public class AttackSequence
{
    public float SecondsBeforeAttack;
    public BaseBossAttack Attack;
}

/// <summary>
/// A set of attacks a boss may be given. A null Attack in Sequence makes the timeline start over
/// from step 0.
/// </summary>
[System.Serializable]
public class AttackSetup
{
    public BaseBossAttack BasicAttack;
    public float FirstAttackInterval;
    public List<AttackSequence> Sequence;
    public bool loopSequence = false;
}

public class AttackTimeline : MonoBehaviour
{
    public List<AttackSetup> BossAttack;

    [SerializeField]
    [ReadOnly]
    private AttackSetup currentAttackSetup;

    [SerializeField]
    [ReadOnly]
    private float basicAttackTimer;

    [SerializeField]
    [ReadOnly]
    private float specialAttackTimer = 0;
    [SerializeField]
    [ReadOnly]
    private float accumulatedTime = 0;

    [SerializeField]
    [ReadOnly]
    private int currentIndex = 0;
    [SerializeField]
    [ReadOnly]
    private int lastIndex = 0;

    /// <summary>
    /// Subscribes to the manager's events, so it is meant to be called once; each extra call adds
    /// another handler for every event.
    /// </summary>
    public void Init()
    {
        EnemyShipManager.Instance.EnemySpawnEvent += StartSequence;
        EnemyShipManager.Instance.EnemyKilledEvent += StopSequence;
        EnemyShipManager.Instance.FailedToKillBossEvent += StopSequence;

    }

    /// <summary>
    /// Normal and golden enemies get no setup, which disables this component. Random.Range with
    /// ints excludes the upper bound, so any entry of BossAttack can be picked.
    /// </summary>
    public void StartSequence()
    {
        switch (EnemyShipManager.Instance.CurrentEnemyType)
        {
            case EnemyType.Normal:
            case EnemyType.GoldenEnemy:
                currentAttackSetup = null;
                break;

            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                currentAttackSetup = BossAttack[UnityEngine.Random.Range(0, BossAttack.Count)];
                break;
        }

        ResetValues();
    }

    /// <summary>
    /// Restarts both timers and the step index. The first basic attack waits FirstAttackInterval
    /// seconds, and the enabled flag controls whether Update runs.
    /// </summary>
    private void ResetValues()
    {
        specialAttackTimer = 0;
        accumulatedTime = 0;

        currentIndex = 0;
        lastIndex = -1;
        if (currentAttackSetup != null)
        {
            basicAttackTimer = currentAttackSetup.FirstAttackInterval;
            this.enabled = true;
        }
        else
        {
            basicAttackTimer = 0;
            this.enabled = false;
        }
    }

    public void StopSequence()
    {
        try
        {
            // Stops every non-null step, then the basic attack. Any exception is logged so that
            // the reset below still runs.
            if (currentAttackSetup != null)
            {
                int count = currentAttackSetup.Sequence.Count;
                for (int ii = 0; ii < count; ++ii)
                {
                    if (currentAttackSetup.Sequence[ii].Attack != null)
                    {
                        currentAttackSetup.Sequence[ii].Attack.StopAttack();
                    }
                }
                currentAttackSetup.BasicAttack.StopAttack();
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Failed to stop sequence");
            Debug.Log("Error details:" + ex.Message + "\nStack:" + ex.StackTrace);
            Debug.Log("Attack details:" + currentAttackSetup);
            if (currentAttackSetup.Sequence != null)
            {
                Debug.Log("Current Sequence:" + currentAttackSetup.Sequence + "\nSequence count: " + currentAttackSetup.Sequence.Count);
            }
            if (currentAttackSetup.BasicAttack != null)
            {
                Debug.Log("Current Basic Atk:" + currentAttackSetup.BasicAttack);
            }
        }

        currentAttackSetup = null;

        // The large basic timer and an index of -1 keep both attack checks in Update from firing
        // if it still runs.
        basicAttackTimer = 1000;
        specialAttackTimer = 0;
        accumulatedTime = 0;

        currentIndex = -1;
        lastIndex = -1;

        this.enabled = false;
        PathologicalGames.PoolManager.Pools["Projectiles_Enemy"].DespawnAll();
        PathologicalGames.PoolManager.Pools["Particles_BossAttacks"].DespawnAll();
    }

    // Update is called once per frame
    private void Update()
    {
        // Unscaled time keeps attack timing independent of Time.timeScale, while the GameManager
        // pause flag halts both timers.
        if (currentAttackSetup == null)
        {
            return;
        }

        if (GameManager.Instance.IsPaused)
        {
            return;
        }

        specialAttackTimer += Time.unscaledDeltaTime;
        basicAttackTimer -= Time.unscaledDeltaTime;

        //trigger attack
        if (currentIndex >= 0 && currentIndex < currentAttackSetup.Sequence.Count)
        {
            if (currentAttackSetup.loopSequence)
            {
                // In a loop, each pass is shifted by accumulatedTime. For example, with steps at 2
                // s and 5 s and a last attack lasting 3 s, the second step fires near 5 s,
                // accumulatedTime becomes 8, and step 0 fires again at 10 s.
                if (currentAttackSetup.Sequence[currentIndex].SecondsBeforeAttack + accumulatedTime <= specialAttackTimer)
                {
                    TriggerNextSequence();
                }
            }
            else if (currentAttackSetup.Sequence[currentIndex].SecondsBeforeAttack <= specialAttackTimer)
            {
                TriggerNextSequence();
            }

        }
        if (basicAttackTimer <= 0)
        {
            TriggerBasicAttack();
        }



    }

    private void TriggerNextSequence()
    {
        // A null entry marks the end of the sequence: every timer and the index restart from zero.
        if (currentAttackSetup.Sequence[currentIndex].Attack == null)
        {
            ResetValues();
            return;
        }

        currentAttackSetup.Sequence[currentIndex].Attack.TriggerAttack();
        // Delays the next basic attack until this special attack's duration has passed.
        basicAttackTimer = currentAttackSetup.Sequence[currentIndex].Attack.AttackDuration;
        lastIndex = currentIndex++;

        // When a looping sequence wraps, the next pass waits for the last attack to finish before
        // its offsets count.
        if (currentAttackSetup.loopSequence && currentIndex >= currentAttackSetup.Sequence.Count)
        {
            currentIndex = 0;
            accumulatedTime = specialAttackTimer + currentAttackSetup.Sequence[lastIndex].Attack.AttackDuration;
        }

    }

    /// <summary>
    /// Repeats every AttackDuration seconds unless a special attack resets the timer first.
    /// </summary>
    private void TriggerBasicAttack()
    {
        currentAttackSetup.BasicAttack.TriggerAttack();
        basicAttackTimer = currentAttackSetup.BasicAttack.AttackDuration;
    }
}
