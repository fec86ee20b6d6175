// Stand-in for PathologicalGames' PoolManager (object pools): PoolManager.Pools, SpawnPool, PrefabPool and the two
// dictionaries, as the game uses them. Pools spawn real objects (instantiated from the prefab) and reuse despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// The pools by name.
    /// </summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>
    /// The SpawnPools by name; a pool leaves it when its object is destroyed.
    /// </summary>
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get { return pools[key]; }
        }

        public bool ContainsKey(string poolName)
        {
            return pools.ContainsKey(poolName);
        }

        /// <summary>
        /// Makes a pool on a new GameObject named poolName + "Pool"; its group is that object's transform.
        /// </summary>
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName + "Pool");
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool known;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
            {
                pools.Remove(pool.poolName);
            }
        }
    }

    /// <summary>
    /// The prefabs of a pool by name.
    /// </summary>
    public class PrefabsDict
    {
        private readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        public Transform this[string key]
        {
            get { return prefabs[key]; }
        }

        internal bool ContainsKey(string key)
        {
            return prefabs.ContainsKey(key);
        }

        internal void Add(string key, Transform prefab)
        {
            prefabs.Add(key, prefab);
        }
    }

    /// <summary>
    /// The instances of one prefab in a pool, with the pool's settings for it.
    /// </summary>
    public class PrefabPool
    {
        internal readonly Transform prefab;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public int preloadAmount;
        public bool limitInstances;
        public int limitAmount;
        public bool limitFIFO;
        public bool cullDespawned;
        public int cullAbove;
        public int cullDelay;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        /// <summary>
        /// A despawned instance made active again, else a new one; null when the limit is reached (with limitFIFO the
        /// oldest spawned instance is taken back instead).
        /// </summary>
        internal Transform Spawn(Transform group)
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
            Transform instance;
            if (despawned.Count > 0)
            {
                instance = despawned[0];
                despawned.RemoveAt(0);
            }
            else if (limitInstances && spawned.Count >= limitAmount)
            {
                if (!limitFIFO || spawned.Count == 0)
                {
                    return null;
                }
                instance = spawned[0];
                spawned.RemoveAt(0);
            }
            else
            {
                instance = NewInstance(group);
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        internal bool Despawn(Transform instance, Transform group)
        {
            if (!spawned.Remove(instance))
            {
                return false;
            }
            despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(group, false);
            return true;
        }

        /// <summary>
        /// Makes preloadAmount despawned instances ready.
        /// </summary>
        internal void Preload(Transform group)
        {
            while (spawned.Count + despawned.Count < preloadAmount && (!limitInstances || spawned.Count + despawned.Count < limitAmount))
            {
                Transform instance = NewInstance(group);
                instance.gameObject.SetActive(false);
                despawned.Add(instance);
            }
        }

        private Transform NewInstance(Transform group)
        {
            GameObject copy = (GameObject)Object.Instantiate(prefab.gameObject);
            copy.transform.SetParent(group, false);
            return copy.transform;
        }
    }

    /// <summary>
    /// A pool of instances of its prefabs, kept under its group transform.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        public PrefabsDict prefabs = new PrefabsDict();

        internal string poolName;
        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        /// <summary>
        /// Where the pool's instances live (the pool's own transform).
        /// </summary>
        public Transform group
        {
            get { return transform; }
        }

        /// <summary>
        /// Adds a prefab to the pool and preloads it; a prefab of a name the pool already has is left as it is.
        /// </summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabs.ContainsKey(prefabPool.prefab.name))
            {
                return;
            }
            prefabPools.Add(prefabPool);
            prefabs.Add(prefabPool.prefab.name, prefabPool.prefab);
            prefabPool.Preload(group);
        }

        /// <summary>
        /// An active instance of the prefab (null if its pool's limit is reached).
        /// </summary>
        public Transform Spawn(Transform prefab)
        {
            PrefabPool pool = prefabPools.Find(p => p.prefab == prefab || p.prefab.name == prefab.name);
            if (pool == null)
            {
                pool = new PrefabPool(prefab);
                CreatePrefabPool(pool);
            }
            return pool.Spawn(group);
        }

        /// <summary>
        /// Makes an instance of this pool inactive and keeps it for the next Spawn.
        /// </summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pool in prefabPools)
            {
                if (pool.Despawn(instance, group))
                {
                    return;
                }
            }
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }
    }
}
