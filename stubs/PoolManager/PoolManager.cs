// Stands in for PathologicalGames PoolManager (object pool): named pools that reuse despawned instances of their prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        internal readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

        internal SpawnPoolsDict()
        {
        }

        public SpawnPool this[string key]
        {
            get { return m_Pools[key]; }
        }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            return m_Pools.TryGetValue(poolName, out spawnPool);
        }
    }

    /// <summary>
    /// The host's part: a pool is a SpawnPool added to a scene object; it is named after that object and registers
    /// itself in PoolManager.Pools in Awake (so only once awake in an active object), and leaves it in OnDestroy.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<string, Transform> m_Prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<Transform, string> m_PrefabOf = new Dictionary<Transform, string>();
        readonly HashSet<Transform> m_Spawned = new HashSet<Transform>();

        /// <summary>The host's part: adds a prefab that Spawn finds by the prefab's name.</summary>
        public void AddPrefab(Transform prefab)
        {
            m_Prefabs[prefab.name] = prefab;
        }

        void Awake()
        {
            PoolManager.Pools.m_Pools[name] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(name, out var pool) && ReferenceEquals(pool, this))
                PoolManager.Pools.m_Pools.Remove(name);
        }

        public Transform Spawn(string prefabName)
        {
            var prefab = m_Prefabs[prefabName];
            Transform instance = null;
            foreach (var kv in m_PrefabOf)
                if (kv.Value == prefabName && kv.Key && !m_Spawned.Contains(kv.Key))
                {
                    instance = kv.Key;
                    break;
                }
            if (instance == null)
            {
                instance = Instantiate(prefab, transform, false);
                m_PrefabOf[instance] = prefabName;
            }
            else
                instance.parent = transform;
            m_Spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            m_Spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.parent = parent;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance && m_Spawned.Contains(instance);
        }

        public void DespawnAll()
        {
            foreach (var instance in new List<Transform>(m_Spawned))
                if (instance)
                    Despawn(instance, transform);
            m_Spawned.Clear();
        }
    }
}
