using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.Utils.ObjectPooling
{
	/// <summary>
	/// Reuses instances per prefab. Spawn activates an instance (its OnEnable runs) and then
	/// raises PooledObject.OnSpawned; Despawn raises OnDespawned and then deactivates it. Every
	/// instance carries a PooledObject before it is first activated.
	/// </summary>
	public static class ObjectPool
	{
		private static Dictionary<GameObject, List<PooledObject>> g_Pools = new Dictionary<GameObject, List<PooledObject>>();

		/// <summary>
		/// Creates in_Amount inactive instances, ready to be spawned, and adds them to
		/// out_Spawned.
		/// </summary>
		public static void Populate(GameObject in_Prefab, int in_Amount, List<GameObject> out_Spawned)
		{
			for (int i = 0; i < in_Amount; i++)
			{
				PooledObject instance = CreateInstance(in_Prefab);
				GetPool(in_Prefab).Add(instance);
				if (out_Spawned != null)
				{
					out_Spawned.Add(instance.gameObject);
				}
			}
		}

		public static GameObject Spawn(GameObject in_Prefab, Transform in_Parent, Vector3 in_Position, Quaternion in_Rotation)
		{
			PooledObject instance = TakeInstance(in_Prefab, in_Parent);
			instance.transform.position = in_Position;
			instance.transform.rotation = in_Rotation;
			return Activate(instance);
		}

		public static T Spawn<T>(T in_Prefab, Transform in_Parent, Vector3 in_Position, Quaternion in_Rotation) where T : Component
		{
			return Spawn(in_Prefab.gameObject, in_Parent, in_Position, in_Rotation).GetComponent<T>();
		}

		/// <summary>
		/// Keeps the prefab's local position and rotation under the parent.
		/// </summary>
		public static T Spawn<T>(T in_Prefab, Transform in_Parent) where T : Component
		{
			PooledObject instance = TakeInstance(in_Prefab.gameObject, in_Parent);
			instance.transform.localPosition = in_Prefab.transform.localPosition;
			instance.transform.localRotation = in_Prefab.transform.localRotation;
			return Activate(instance).GetComponent<T>();
		}

		/// <summary>
		/// An object the pool did not create is destroyed instead.
		/// </summary>
		public static void Despawn(GameObject in_Object)
		{
			if (in_Object == null)
			{
				return;
			}
			PooledObject instance = in_Object.GetComponent<PooledObject>();
			if (instance == null || instance.prefab == null)
			{
				Object.Destroy(in_Object);
				return;
			}
			if (instance.isSpawned)
			{
				instance.isSpawned = false;
				instance.OnDespawn();
				in_Object.SetActive(false);
			}
		}

		/// <summary>
		/// A free instance of the prefab (a new one if none is free), moved under the parent.
		/// </summary>
		private static PooledObject TakeInstance(GameObject in_Prefab, Transform in_Parent)
		{
			List<PooledObject> pool = GetPool(in_Prefab);
			// Instances destroyed meanwhile (for example by a scene change) are dropped.
			pool.RemoveAll(in_Instance => in_Instance == null);

			PooledObject instance = pool.Find(in_Instance => !in_Instance.isSpawned);
			if (instance == null)
			{
				instance = CreateInstance(in_Prefab);
				pool.Add(instance);
			}
			instance.transform.SetParent(in_Parent);
			return instance;
		}

		private static GameObject Activate(PooledObject in_Instance)
		{
			in_Instance.isSpawned = true;
			in_Instance.gameObject.SetActive(true);
			in_Instance.OnSpawn();
			return in_Instance.gameObject;
		}

		private static List<PooledObject> GetPool(GameObject in_Prefab)
		{
			List<PooledObject> pool;
			if (!g_Pools.TryGetValue(in_Prefab, out pool))
			{
				pool = new List<PooledObject>();
				g_Pools.Add(in_Prefab, pool);
			}
			return pool;
		}

		/// <summary>
		/// An inactive copy of the prefab with a PooledObject; the prefab is deactivated while it
		/// is copied so the copy gets no messages before then.
		/// </summary>
		private static PooledObject CreateInstance(GameObject in_Prefab)
		{
			bool prefabActive = in_Prefab.activeSelf;
			if (prefabActive)
			{
				in_Prefab.SetActive(false);
			}
			GameObject instance = Object.Instantiate(in_Prefab);
			if (prefabActive)
			{
				in_Prefab.SetActive(true);
			}
			instance.SetActive(false);

			PooledObject pooledObject = instance.GetComponent<PooledObject>();
			if (pooledObject == null)
			{
				pooledObject = instance.AddComponent<PooledObject>();
			}
			pooledObject.prefab = in_Prefab;
			pooledObject.isSpawned = false;
			return pooledObject;
		}
	}
}
