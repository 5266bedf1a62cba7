// Stand-in for the PoolManager library as the game calls it (namespace PathologicalGames, PoolManager.groups.common): a small real
// pool. Spawn reuses a despawned instance of the prefab or instantiates one; Despawn deactivates and keeps it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly PoolGroups groups = new PoolGroups();

        static PoolManager()
        {
            Engine.Resetting += groups.Clear;
        }
    }

    public class PoolGroups
    {
        public readonly SpawnPool common = new SpawnPool("common");

        internal void Clear()
        {
            common.Clear();
        }
    }

    // How one prefab is pooled. Preloading happens at once (preloadTime/preloadFrames/preloadDelay are held only),
    // despawned instances are never culled.
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool preloadTime;
        public int preloadFrames = 2;
        public float preloadDelay;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        public bool cullDespawned;
        public bool dontDestroyOnLoad;
        public bool logMessages;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        internal void Prune()
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
        }
    }

    public class SpawnPool
    {
        readonly string poolName;
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        Transform group;

        public SpawnPool(string poolName)
        {
            this.poolName = poolName;
        }

        // The object the instances are kept under while despawned (Unity's SpawnPool is itself that object).
        Transform Group(bool dontDestroyOnLoad)
        {
            if (group == null)
            {
                group = new GameObject(poolName + "Pool").transform;
            }
            if (dontDestroyOnLoad)
            {
                Object.DontDestroyOnLoad(group.gameObject);
            }
            return group;
        }

        public void CreatePool(PrefabPool prefabPool)
        {
            if (prefabPool.prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": CreatePool was given a PrefabPool with no prefab.");
                return;
            }
            if (Find(prefabPool.prefab) != null)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": a pool for prefab '" + prefabPool.prefab.name + "' exists already.");
                return;
            }
            prefabPools.Add(prefabPool);
            Group(prefabPool.dontDestroyOnLoad);
            int amount = prefabPool.limitInstances ? Mathf.Min(prefabPool.preloadAmount, prefabPool.limitAmount) : prefabPool.preloadAmount;
            for (int i = 0; i < amount; i++)
            {
                Transform inst = NewInstance(prefabPool);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        public Transform Spawn(Transform prefab)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": Spawn was given no prefab.");
                return null;
            }
            PrefabPool pp = Find(prefab);
            if (pp == null)
            {
                pp = new PrefabPool();
                pp.prefab = prefab;
                pp.preloadAmount = 0;
                CreatePool(pp);
            }
            pp.Prune();
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            else if (pp.limitInstances && pp.spawned.Count >= pp.limitAmount)
            {
                if (!pp.limitFIFO || pp.spawned.Count == 0)
                {
                    return null;
                }
                inst = pp.spawned[0];
                pp.spawned.RemoveAt(0);
                inst.gameObject.SetActive(false);
            }
            else
            {
                inst = NewInstance(pp);
            }
            // Unlike PoolManager's SpawnPool, no OnSpawned message is broadcast to the instance
            // here; it is only reactivated.
            pp.spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.spawned.Remove(instance))
                {
                    Keep(pp, instance);
                    return;
                }
            }
            Debug.LogError("SpawnPool " + poolName + ": '" + (instance == null ? "null" : instance.name) + "' was not spawned by this pool.");
        }

        public void DespawnAll()
        {
            foreach (PrefabPool pp in prefabPools)
            {
                pp.Prune();
                List<Transform> all = new List<Transform>(pp.spawned);
                pp.spawned.Clear();
                foreach (Transform inst in all)
                {
                    Keep(pp, inst);
                }
            }
        }

        void Keep(PrefabPool pp, Transform instance)
        {
            if (instance == null)
            {
                return;
            }
            // No OnDespawned message is broadcast here either, where PoolManager sends one to the
            // instance it despawns.
            instance.gameObject.SetActive(false);
            instance.parent = Group(pp.dontDestroyOnLoad);
            pp.despawned.Add(instance);
        }

        Transform NewInstance(PrefabPool pp)
        {
            Transform inst = Object.Instantiate(pp.prefab, Group(pp.dontDestroyOnLoad), false);
            inst.name = pp.prefab.name + (pp.spawned.Count + pp.despawned.Count + 1).ToString("000");
            return inst;
        }

        PrefabPool Find(Transform prefab)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.prefab == prefab)
                {
                    return pp;
                }
            }
            return null;
        }

        internal void Clear()
        {
            prefabPools.Clear();
            group = null;
        }
    }
}
