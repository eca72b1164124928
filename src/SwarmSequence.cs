/*
 * Runs one wave of swarm units. StartSequence spawns NumberOfUnits pooled SwarmObjects with the
 * given HP, sends them all along the first path with staggered delays, and subscribes StopSequence
 * to the enemy-killed event. Each unit's current step in Paths is kept in PathingSwarmObjects.
 * When a unit finishes a path or formation, TriggerSequence moves it to its next step, flipping X
 * when that step is mirrored. LiveSwarmObjects is the roster behind RemainingHP, damage, pausing
 * and formation slots, and SequenceFinished fires once despawns empty it.
 */
using DG.Tweening;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SwarmSequence
{
    public enum SwarmPathType { Path, Formation};

    [System.Serializable]
    public class PathData
    {
        public DOTweenPath PathPrefab;
        public SwarmPathType Type;
        public float StartDelay;
        public bool IsMirrored;
    }

    public delegate void SequenceState();

    [SerializeField] private List<PathData> Paths;
    [SerializeField] Transform SwarmObjectPrefab;
    public int NumberOfUnits;
    [SerializeField] private float DelayBetweenEachUnit;
    [SerializeField] private float Speed;
    [SerializeField] private bool ShouldTeleport;

    [ReadOnly, SerializeField] bool IsActive;
    [ReadOnly, SerializeField]
    List<SwarmObject> LiveSwarmObjects = new List<SwarmObject>();

    [ReadOnly, SerializeField]
    Dictionary<SwarmObject, int> PathingSwarmObjects = new Dictionary<SwarmObject, int>();

    public SequenceState SequenceFinished;

    private Tween DelayedSequenceTween;

    public ObscuredDouble RemainingHP
    {
        get
        {
            double hp = 0;
            // For example, three units at 40, 25 and 10 give 75, and an empty roster gives 0.
            for(int i = 0; i < LiveSwarmObjects.Count; i++)
            {
                hp += LiveSwarmObjects[i].CurrentHP;
            }
            return hp;
        }
    }

    public void StartSequence(double hp)
    {
        if(DelayedSequenceTween != null)
        {
            DelayedSequenceTween.Kill();
            DelayedSequenceTween = null;
        }

        IsActive = true;
        LiveSwarmObjects.Clear();
        PathingSwarmObjects.Clear();

        SwarmObject temp = null;
        for(int i = 0; i < NumberOfUnits; i++)
        {
            temp = PoolManager.Pools["Swarm"].Spawn(SwarmObjectPrefab, new Vector3(500, 500, 0), Quaternion.identity).GetComponent<SwarmObject>();
            temp.Init(hp);
            // Each unit reports its despawn back here, which is how the roster shrinks.
            temp.OnDespawnedEvent += SwarmDespawned;
            LiveSwarmObjects.Add(temp);
        }

        FirstSequence();

        EnemyShipManager.Instance.EnemyKilledEvent += StopSequence;
    }

    internal void DistributeDamage(double distributedDamage, DamageType dmgType, Vector3 impactPos)
    {
        // Every live unit gets the full distributedDamage value. Going from the end keeps the loop
        // valid if a call removes the current unit from the list.
        for (int i = LiveSwarmObjects.Count - 1; i >= 0; i--)
        {
            EnemyShipManager.Instance.TakeDamage(distributedDamage, dmgType, impactPos, false, LiveSwarmObjects[i]);
        }
    }

    void FirstSequence()
    {
        PathData seq = Paths[0];
        // ToArray gives a fresh copy, so mirroring never changes the prefab's own waypoints.
        Vector3[] arr = seq.PathPrefab.wps.ToArray();

        // The first step must be a Path; otherwise the units stay parked with no step entries.
        if(seq.Type != SwarmPathType.Path)
        {
            Debug.LogError("First swarm sequence type isn't a path.");
            return;
        }

        if (seq.IsMirrored)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i].x = -arr[i].x;
            }
        }

        for (int i = 0; i < LiveSwarmObjects.Count; i++)
        {
            LiveSwarmObjects[i].transform.position = arr[0];
            // Units start at the first waypoint and are staggered by DelayBetweenEachUnit times
            // their index; for example, 0.3 gives 0, 0.3 and 0.6.
            LiveSwarmObjects[i].StartPath(arr, Speed, seq.PathPrefab.pathType, seq.PathPrefab.pathMode, seq.PathPrefab.easeType, seq.PathPrefab.pathResolution, DelayBetweenEachUnit * i);
            LiveSwarmObjects[i].OnPathCompleteEvent += SwarmPathComplete;
            PathingSwarmObjects.Add(LiveSwarmObjects[i], 0);
        }
    }

    void TriggerSequence(SwarmObject obj)
    {
        int index = PathingSwarmObjects[obj];
        // Before the last step the index moves forward by one. At the last step, a Path wraps to 0
        // while a Formation keeps its index. For example, with [Path, Path] the units loop 0, 1,
        // 0, 1.
        if(index >= Paths.Count -1)
        {
            if(Paths[index].Type == SwarmPathType.Path)
            {
                index = 0;
            }
        }
        else
        {
            ++index;
        }

        PathData seq = Paths[index];
        Vector3[] arr = seq.PathPrefab.wps.ToArray();

        if(seq.IsMirrored)
        {
            for(int i = 0; i < arr.Length; i++)
            {
                arr[i].x = -arr[i].x;
            }
        }

        PathingSwarmObjects[obj] = index;

        switch (seq.Type)
        {
            case SwarmPathType.Path:
                if (ShouldTeleport)
                {
                    // Teleports only when the step before (the last entry, for index 0) was a
                    // Path, so units leaving a formation fly out from their slot.
                    if ((index == 0 && Paths.Last().Type == SwarmPathType.Path) || (index > 0 && Paths[index-1].Type == SwarmPathType.Path))
                    {
                        obj.transform.position = arr[0];
                    }
                }
                obj.StartPath(arr, Speed, seq.PathPrefab.pathType, seq.PathPrefab.pathMode, seq.PathPrefab.easeType, seq.PathPrefab.pathResolution, seq.StartDelay);
                obj.OnPathCompleteEvent += SwarmPathComplete;
                break;
            case SwarmPathType.Formation:
                // The slot is the waypoint at the unit's roster position, so the formation needs
                // at least as many waypoints as live units, and slots shift as units despawn.
                obj.StartFormation(arr[LiveSwarmObjects.IndexOf(obj)], Speed, seq.StartDelay);
                obj.OnFormationCompleteEvent += SwarmFormationComplete;
                break;
        }
    }

    public void StopSequence()
    {
        IsActive = false;
        // Each DespawnSwarmObject raises OnDespawnedEvent, and SwarmDespawned removes that unit,
        // so the loop ends and SequenceFinished fires on the last one.
        while(LiveSwarmObjects.Count > 0)
        {
            LiveSwarmObjects[0].DespawnSwarmObject();
        }
        LiveSwarmObjects.Clear();

        EnemyShipManager.Instance.EnemyKilledEvent -= StopSequence;
    }

    private void SwarmFormationComplete(SwarmObject obj)
    {
        obj.OnFormationCompleteEvent -= SwarmFormationComplete;
        // A formation at the last step ends movement, and the unit floats in place.
        if (PathingSwarmObjects[obj] < Paths.Count - 1)
        {
            TriggerSequence(obj);
        }
    }

    private void SwarmPathComplete(SwarmObject obj)
    {
        obj.OnPathCompleteEvent -= SwarmPathComplete;
        TriggerSequence(obj);
    }
    
    private void SwarmDespawned(SwarmObject obj)
    {
        obj.OnFormationCompleteEvent -= SwarmFormationComplete;
        obj.OnPathCompleteEvent -= SwarmPathComplete;
        obj.OnDespawnedEvent -= SwarmDespawned;
        PathingSwarmObjects.Remove(obj);
        LiveSwarmObjects.Remove(obj);
        if(LiveSwarmObjects.Count <= 0 && SequenceFinished != null)
        {
            SequenceFinished();
        }
    }

    public void DestroySequence()
    {
        IsActive = false;
        // Handlers are removed before Destroy, so SwarmDespawned never runs, the roster stays
        // intact during the loop, and SequenceFinished is not raised.
        for (int i = 0; i < LiveSwarmObjects.Count; i++)
        {
            LiveSwarmObjects[i].OnFormationCompleteEvent -= SwarmFormationComplete;
            LiveSwarmObjects[i].OnPathCompleteEvent -= SwarmPathComplete;
            LiveSwarmObjects[i].OnDespawnedEvent -= SwarmDespawned;
            LiveSwarmObjects[i].Destroy();
        }
        LiveSwarmObjects.Clear();
        PathingSwarmObjects.Clear();

        EnemyShipManager.Instance.EnemyKilledEvent -= StopSequence;
    }

    public void Pause()
    {
        for (int i = 0; i < LiveSwarmObjects.Count; i++)
        {
            LiveSwarmObjects[i].Pause();
        }
    }

    public void UnPause()
    {
        for(int i = 0; i < LiveSwarmObjects.Count; i++)
        {
            LiveSwarmObjects[i].UnPause();
        }
    }
}
