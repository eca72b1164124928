// Stand-in for PoolManager's SpawnPool: clones prefabs, reuses despawned instances and sends OnSpawned/OnDespawned.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool
    {
        private readonly string poolName;
        private GameObject group;
        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private readonly Dictionary<Transform, int> spawnCount = new Dictionary<Transform, int>();
        private readonly List<Transform> spawned = new List<Transform>();
        private readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

        internal SpawnPool(string name, GameObject owner)
        {
            poolName = name;
            group = owner;
        }

        private Transform Group
        {
            get
            {
                if (group == null)
                {
                    group = new GameObject(poolName);
                }
                return group.transform;
            }
        }

        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);

        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity);

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform inst = null;
            if (despawned.TryGetValue(prefab, out List<Transform> free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    inst = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (inst == null)
            {
                inst = Object.Instantiate(prefab.gameObject).transform;
                prefabOf[inst] = prefab;
            }
            inst.SetParent(Group);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            spawned.Add(inst);
            spawnCount[inst] = spawnCount.TryGetValue(inst, out int n) ? n + 1 : 1;
            Send(inst, "OnSpawned");
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning($"SpawnPool {poolName}: {(instance == null ? "null" : instance.name)} was not spawned by this pool");
                return;
            }
            Send(instance, "OnDespawned");
            instance.gameObject.SetActive(false);
            instance.SetParent(Group);
            if (!despawned.TryGetValue(prefabOf[instance], out List<Transform> free))
            {
                despawned[prefabOf[instance]] = free = new List<Transform>();
            }
            free.Add(instance);
        }

        // Despawns after that much game time, unless it was despawned (and maybe spawned again) meanwhile.
        public void Despawn(Transform instance, float seconds)
        {
            int count = spawnCount.TryGetValue(instance, out int n) ? n : 0;
            DOVirtual.DelayedCall(seconds, () =>
            {
                if (instance != null && IsSpawned(instance) && spawnCount[instance] == count)
                {
                    Despawn(instance);
                }
            }, false);
        }

        public void DespawnAll()
        {
            foreach (Transform t in spawned.ToArray())
            {
                Despawn(t);
            }
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);

        internal void DestroyAll()
        {
            foreach (Transform t in prefabOf.Keys)
            {
                if (t != null)
                {
                    Object.Destroy(t.gameObject);
                }
            }
            if (group != null)
            {
                Object.Destroy(group);
            }
            spawned.Clear();
            despawned.Clear();
        }

        private static void Send(Transform t, string message)
        {
            // The message goes out with a null argument, so a receiver declared as
            // OnSpawned(SpawnPool) or OnDespawned(SpawnPool) gets null here; PoolManager passes
            // the SpawnPool itself.
            t.gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
            for (int i = 0; i < t.childCount; i++)
            {
                Send(t.GetChild(i), message);
            }
        }
    }
}
