// Stand-in for the PathologicalGames pool asset (the project holds only PoolManager.cs and PoolManagerUtils.cs), written
// from the game's calls: pools made on first access, spawning that reuses despawned copies or clones a template.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

		/// <summary>The pool of that name; no scene holds the pools, so one is made on first access (and again after a scene change destroyed it).</summary>
		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!m_pools.TryGetValue(poolName, out pool) || pool == null)
				{
					pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
					pool.poolName = poolName;
					m_pools[poolName] = pool;
				}
				return pool;
			}
		}

		public bool ContainsKey(string poolName)
		{
			SpawnPool pool;
			return m_pools.TryGetValue(poolName, out pool) && pool != null;
		}
	}

	public class PrefabPool
	{
		public Transform prefab;

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		private readonly Dictionary<string, Transform> m_templates = new Dictionary<string, Transform>();
		private readonly Dictionary<string, List<Transform>> m_despawned = new Dictionary<string, List<Transform>>();
		private readonly Dictionary<Transform, string> m_spawned = new Dictionary<Transform, string>();

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			m_templates[prefabPool.prefab.name] = prefabPool.prefab;
		}

		public bool IsSpawned(Transform instance)
		{
			return m_spawned.ContainsKey(instance);
		}

		/// <summary>Reuses a despawned copy or clones the template (a blank placeholder when the name has none), activates it and sends OnSpawned.</summary>
		public Transform Spawn(string prefabName)
		{
			Transform instance = null;
			List<Transform> free;
			if (m_despawned.TryGetValue(prefabName, out free))
			{
				free.RemoveAll(t => t == null);
				if (free.Count > 0) { instance = free[0]; free.RemoveAt(0); }
			}
			if (instance == null)
			{
				Transform template;
				if (!m_templates.TryGetValue(prefabName, out template) || template == null)
				{
					template = Resources.Load<GameObject>(prefabName).transform;
					m_templates[prefabName] = template;
				}
				instance = Instantiate(template);
				instance.name = prefabName;
				instance.gameObject.SetActive(false);
				instance.SetParent(transform, false);
			}
			m_spawned[instance] = prefabName;
			instance.gameObject.SetActive(true);
			instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		/// <summary>Sends OnDespawned, deactivates the instance and keeps it under the pool for reuse.</summary>
		public void Despawn(Transform instance)
		{
			string prefabName;
			if (instance == null || !m_spawned.TryGetValue(instance, out prefabName)) return;
			m_spawned.Remove(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform, false);
			List<Transform> free;
			if (!m_despawned.TryGetValue(prefabName, out free)) m_despawned[prefabName] = free = new List<Transform>();
			free.Add(instance);
		}

		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnLater(instance, seconds));
		}

		private IEnumerator DespawnLater(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Despawn(instance);
		}
	}
}
