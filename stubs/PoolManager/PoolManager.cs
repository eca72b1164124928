// Stand-in for PoolManager's PoolManager.Pools: the named spawn pools, each made the first time its name is asked for.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += Pools.Clear;
        }
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // The scene would hold the game's named pools; here each one is made on first use.
        public SpawnPool this[string name] => pools.TryGetValue(name, out SpawnPool pool) ? pool : Create(name, null);

        public bool ContainsKey(string name) => pools.ContainsKey(name);

        public SpawnPool Create(string name, GameObject owner)
        {
            var pool = new SpawnPool(name, owner);
            pools[name] = pool;
            return pool;
        }

        // Drops the pool and destroys its object together with every instance it made.
        public bool Destroy(string name)
        {
            if (!pools.Remove(name, out SpawnPool pool))
            {
                return false;
            }
            pool.DestroyAll();
            return true;
        }

        internal void Clear() => pools.Clear();
    }
}
