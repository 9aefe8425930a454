using UnityEngine;

namespace DorneBex.Utils.ObjectPooling
{
	/// <summary>
	/// Marks an instance that ObjectPool created and tells its listeners when the pool spawns or
	/// despawns it.
	/// </summary>
	public class PooledObject : MonoBehaviour, IPooledObject
	{
		public delegate void DelegatePoolEvent();
		public event DelegatePoolEvent OnSpawned;
		public event DelegatePoolEvent OnDespawned;

		/// <summary>
		/// The prefab this instance was made from; null for objects the pool did not create.
		/// </summary>
		public GameObject prefab { get; set; }

		public bool isSpawned { get; set; }

		public void OnSpawn()
		{
			if (OnSpawned != null)
			{
				OnSpawned();
			}
		}

		public void OnDespawn()
		{
			if (OnDespawned != null)
			{
				OnDespawned();
			}
		}
	}
}
