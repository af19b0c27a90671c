// Stand-in for Pool Manager (PathologicalGames: PoolManager, SpawnPool), written from this project's callers.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>The pools by name; a SpawnPool registers itself on Awake.</summary>
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        static PoolManager()
        {
            FrameDriver.OnReset += Pools.Clear;
        }
    }

    /// <summary>
    /// A pool of instances of named prefabs, kept as children of the pool's object. Spawn reuses a despawned
    /// instance or instantiates the prefab, activates it and sends OnSpawned; Despawn (now or after a delay)
    /// sends OnDespawned and deactivates it.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The name in PoolManager.Pools (the object's name when empty).</summary>
        public string poolName;

        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
        readonly List<Transform> despawned = new List<Transform>();
        readonly Dictionary<Transform, float> despawnAt = new Dictionary<Transform, float>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name;
            PoolManager.Pools[poolName] = this;
        }

        /// <summary>Stand-in member for the host: registers a prefab (made with FrameDriver.MakePrefab) under its name.</summary>
        public void AddPrefab(GameObject prefab)
        {
            prefabs[prefab.name] = prefab;
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform inst = null;
            for (int i = 0; i < despawned.Count; i++)
            {
                if (despawned[i] != null && despawned[i].name == prefabName)
                {
                    inst = despawned[i];
                    despawned.RemoveAt(i);
                    break;
                }
            }
            if (inst == null)
            {
                GameObject prefab;
                if (!prefabs.TryGetValue(prefabName, out prefab))
                    throw new KeyNotFoundException("SpawnPool " + poolName + " has no prefab " + prefabName);
                GameObject go = Object.Instantiate(prefab);
                go.name = prefabName;
                inst = go.transform;
                inst.SetParent(transform, false);
            }
            inst.position = pos;
            inst.rotation = rot;
            spawned[inst] = prefabName;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            despawnAt.Remove(instance);
            if (instance == null || !spawned.Remove(instance)) return;
            instance.gameObject.SendMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }

        /// <summary>Despawns the instance after seconds of the simulated clock.</summary>
        public void Despawn(Transform instance, float seconds)
        {
            if (instance != null && spawned.ContainsKey(instance)) despawnAt[instance] = Time.time + seconds;
        }

        void Update()
        {
            if (despawnAt.Count == 0) return;
            foreach (var pair in new List<KeyValuePair<Transform, float>>(despawnAt))
                if (Time.time >= pair.Value) Despawn(pair.Key);
        }
    }
}
