using System.Collections.Generic;
using UnityEngine;

namespace BE
{
	// Reuses the inactive copies of a prefab: Spawn takes one (or instantiates a new one) and
	// activates it, sending it OnSpawned; Unspawn deactivates it for the next Spawn. Objects the pool
	// did not make are destroyed by Unspawn.
	public class BEObjectPool : MonoBehaviour
	{
		static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
		static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

		public static void CreatePool(GameObject prefab, int initialPoolSize)
		{
			for (int i = 0; i < initialPoolSize; i++)
			{
				GameObject obj = Instantiate(prefab);
				obj.SetActive(false);
				spawned[obj] = prefab;
				Pool(prefab).Add(obj);
			}
		}

		public static GameObject Spawn(GameObject prefab)
		{
			return Spawn(prefab, null, prefab.transform.position, prefab.transform.rotation);
		}

		public static GameObject Spawn(GameObject prefab, Vector3 position)
		{
			return Spawn(prefab, null, position, prefab.transform.rotation);
		}

		public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return Spawn(prefab, null, position, rotation);
		}

		public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
		{
			List<GameObject> pool = Pool(prefab);
			// Copies destroyed meanwhile (e.g. by a scene load) are dropped.
			pool.RemoveAll(x => x == null);
			GameObject obj;
			if (pool.Count > 0)
			{
				obj = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}
			else
			{
				obj = Instantiate(prefab);
				spawned[obj] = prefab;
			}
			obj.transform.SetParent(parent);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
			obj.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return obj;
		}

		public static void Unspawn(GameObject obj)
		{
			GameObject prefab;
			if (spawned.TryGetValue(obj, out prefab))
			{
				obj.SetActive(false);
				if (!Pool(prefab).Contains(obj))
					Pool(prefab).Add(obj);
			}
			else
			{
				Destroy(obj);
			}
		}

		static List<GameObject> Pool(GameObject prefab)
		{
			List<GameObject> pool;
			if (!pooled.TryGetValue(prefab, out pool))
			{
				pool = new List<GameObject>();
				pooled[prefab] = pool;
			}
			return pool;
		}
	}
}
