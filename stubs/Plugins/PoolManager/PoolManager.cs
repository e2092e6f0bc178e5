// Stand-in for the PoolManager plug-in (PathologicalGames): named pools that spawn instances of a prefab
// over Instantiate, and take them back on despawn (deactivated, kept for the next spawn of that prefab).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get { return m_pools[poolName]; }
		}

		public bool ContainsKey(string poolName)
		{
			return m_pools.ContainsKey(poolName);
		}

		// A pool on a new object of its own.
		public SpawnPool Create(string poolName)
		{
			SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			pool.poolName = poolName;
			m_pools[poolName] = pool;
			return pool;
		}

		public bool Destroy(string poolName)
		{
			SpawnPool pool;
			if (!m_pools.TryGetValue(poolName, out pool))
			{
				return false;
			}
			m_pools.Remove(poolName);
			Object.DestroyImmediate(pool.gameObject);
			return true;
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		// Each instance with the prefab it came from; the despawned ones wait, inactive, for reuse.
		Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
		HashSet<Transform> m_spawned = new HashSet<Transform>();

		public Transform Spawn(Transform prefab)
		{
			Transform inst = null;
			foreach (KeyValuePair<Transform, Transform> pair in m_prefabOf)
			{
				if (pair.Value == prefab && !m_spawned.Contains(pair.Key) && pair.Key != null)
				{
					inst = pair.Key;
					break;
				}
			}
			if (inst == null)
			{
				inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
				inst.parent = transform;
				m_prefabOf[inst] = prefab;
			}
			m_spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			if (m_spawned.Remove(instance))
			{
				instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
				instance.gameObject.SetActive(false);
				instance.parent = transform;
			}
		}

		// The pool's instances go with it at once, wherever they were moved (with their coroutines, which would
		// find no pool).
		void OnDestroy()
		{
			foreach (Transform inst in m_prefabOf.Keys)
			{
				if (inst != null) Object.DestroyImmediate(inst.gameObject);
			}
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && m_spawned.Contains(instance);
		}
	}
}
