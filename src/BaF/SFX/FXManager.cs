using System;
using UnityEngine;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.SFX
{
	/// <summary>
	/// Spawns effect prefabs by type from the pool and returns them to it. The prefab table sits
	/// on a scene object; without one no effect is shown.
	/// </summary>
	public class FXManager : MonoBehaviour
	{
		public enum FXTypes
		{
			DestroyTower
		}

		[Serializable]
		public class FXData
		{
			public FXTypes type;
			public GameObject prefab;
		}

		private static FXManager g_Instance = null;

		[SerializeField]
		private FXData[] m_Effects = new FXData[0];

		private void Awake()
		{
			g_Instance = this;
		}

		/// <summary>
		/// Returns null when the type has no prefab.
		/// </summary>
		public static GameObject GetFXInstance(FXTypes in_Type, Vector3 in_Position, Quaternion in_Rotation)
		{
			if (g_Instance == null)
			{
				g_Instance = FindObjectOfType<FXManager>();
			}
			if (g_Instance != null)
			{
				foreach (FXData data in g_Instance.m_Effects)
				{
					if (data.type == in_Type && data.prefab != null)
					{
						return ObjectPool.Spawn(data.prefab, null, in_Position, in_Rotation);
					}
				}
			}
			return null;
		}

		public static void DestroyFXInstance(GameObject in_Instance)
		{
			if (in_Instance != null)
			{
				ObjectPool.Despawn(in_Instance);
			}
		}
	}
}
