/*
 * Splits a swarm enemy's health across its sequences and tracks when they all finish. Spawn gives
 * each sequence a per-unit HP, subscribes to its SequenceFinished event and counts the active
 * sequences. Each finish decrements the count, and the last one returns the swarm to the "Swarm"
 * pool. Damage is divided by the total unit count before it goes to every sequence, and
 * RemainingHP sums what the sequences report.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class Swarm : MonoBehaviour
{
    public List<SwarmSequence> Sequences;

    /// <summary>
    /// HP given to each unit; the last sequence may receive HpPerForLastUnit instead.
    /// </summary>
    [ReadOnly][SerializeField] double HpPerUnit;
    [ReadOnly][SerializeField] double HpPerForLastUnit;

    [ReadOnly][SerializeField] int ActiveSequences;

    public ObscuredDouble RemainingHP
    {
        get
        {
            double hp = 0;
            for (int i = 0; i < Sequences.Count; i++)
            {
                hp += Sequences[i].RemainingHP;
            }
            return hp;
        }
    }

    public void Spawn(double hp)
    {
        int unitalsInSwarm = GetUnitsInSwarm();

        if (unitalsInSwarm <= 0)
        {
            Debug.LogError("Paths have incorrect number of units");
            return;
        }


        HpPerUnit = hp / unitalsInSwarm;
        // HpPerUnit plus the rounding remainder hp - HpPerUnit * units, so 100 HP over 3 units
        // gives about 33.333 for both values and the whole pool is accounted for.
        HpPerForLastUnit = hp - HpPerUnit * unitalsInSwarm + HpPerUnit;

        for (int i = 0; i < Sequences.Count; i++)
        {
            if (i == Sequences.Count - 1) {
                Sequences[i].StartSequence(HpPerForLastUnit);
            }
            else {
                Sequences[i].StartSequence(HpPerUnit);
            }

            // Despawn and ForceDestroy remove these handlers before the swarm returns to the pool,
            // so a reused swarm subscribes each sequence once.
            Sequences[i].SequenceFinished += DespawnSequence;
        }

        ActiveSequences = Sequences.Count;
    }

    void DespawnSequence()
    {
        // The last sequence to finish despawns the swarm.
        ActiveSequences--;

        if (ActiveSequences <= 0)
            Despawn();
    }

    public void Despawn()
    {
        for (int i = 0; i < Sequences.Count; i++)
        {
            Sequences[i].SequenceFinished -= DespawnSequence;
        }
        PoolManager.Pools["Swarm"].Despawn(transform);
    }

    /// <summary>
    /// Destroys all sequences and returns the swarm to the pool without waiting for them to finish;
    /// resetting the counter makes later DistributeDamage calls do nothing.
    /// </summary>
    public void ForceDestroy()
    {
        for (int i = 0; i < Sequences.Count; i++)
        {
            Sequences[i].SequenceFinished -= DespawnSequence;
            Sequences[i].DestroySequence();
        }

        PoolManager.Pools["Swarm"].Despawn(transform);
        ActiveSequences = 0;
    }
    public void DistributeDamage(double hp, DamageType dmgType, Vector3 impactPos)
    {
        // Damage of 60 over 3 units passes 20 to every sequence, however many units each one
        // holds.
        if (ActiveSequences <= 0)
            return;

        int unitalsInSwarm = GetUnitsInSwarm();
        double hpDiff = hp / unitalsInSwarm;

        for (int i = 0; i < Sequences.Count; i++)
        {
            Sequences[i].DistributeDamage(hpDiff, dmgType, impactPos);
        }
    }

    int GetUnitsInSwarm()
    {
        int unitsInSwarm = 0;

        for (int i = 0, pathCount = Sequences.Count; i < pathCount; i++)
        {
            unitsInSwarm += Sequences[i].NumberOfUnits;
        }

        return unitsInSwarm;
    }

    public void Pause()
    {
        for (int i = 0; i < Sequences.Count; i++)
        {
            Sequences[i].Pause();
        }
    }

    public void UnPause()
    {
        for (int i = 0; i < Sequences.Count; i++)
        {
            Sequences[i].UnPause();
        }
    }
}
