using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.Utils.MeshBaking
{
	/// <summary>
	/// Keeps one baker per layer and baker id: the renderer objects combined into it and the
	/// object that holds the combined mesh. Combining the meshes themselves is the outside mesh
	/// baker's part, which draws nothing here.
	/// </summary>
	public class MeshBakerManager : Singleton<MeshBakerManager>
	{
		private class Baker
		{
			public GameObject bakedMeshObject;
			public List<GameObject> renderers = new List<GameObject>();
		}

		private Dictionary<string, Baker> m_Bakers = new Dictionary<string, Baker>();

		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		public void Bake(GameObject[] in_Renderers, int in_Layer, string in_BakerID)
		{
			Baker baker = GetBaker(in_Layer, in_BakerID);
			foreach (GameObject renderer in in_Renderers)
			{
				if (renderer != null && !baker.renderers.Contains(renderer))
				{
					baker.renderers.Add(renderer);
				}
			}
		}

		public void Bake(GameObject in_Renderer, int in_Layer, string in_BakerID)
		{
			Bake(new GameObject[] { in_Renderer }, in_Layer, in_BakerID);
		}

		public void Delete(GameObject in_Renderer, int in_Layer, string in_BakerID)
		{
			GetBaker(in_Layer, in_BakerID).renderers.Remove(in_Renderer);
		}

		/// <summary>
		/// Re-bakes the given renderers, which are already in the baker or are added to it.
		/// </summary>
		public void UpdateMeshBaker(GameObject[] in_Renderers, int in_Layer, string in_BakerID)
		{
			Bake(in_Renderers, in_Layer, in_BakerID);
		}

		/// <summary>
		/// The object holding the combined mesh; null when nothing was baked under the layer and
		/// id.
		/// </summary>
		public GameObject GetBakedMeshObject(int in_Layer, string in_BakerID)
		{
			Baker baker;
			return m_Bakers.TryGetValue(GetKey(in_Layer, in_BakerID), out baker) ? baker.bakedMeshObject : null;
		}

		private Baker GetBaker(int in_Layer, string in_BakerID)
		{
			string key = GetKey(in_Layer, in_BakerID);
			Baker baker;
			if (!m_Bakers.TryGetValue(key, out baker))
			{
				baker = new Baker();
				baker.bakedMeshObject = new GameObject("BakedMesh_" + key);
				baker.bakedMeshObject.layer = in_Layer;
				baker.bakedMeshObject.transform.SetParent(transform);
				m_Bakers.Add(key, baker);
			}
			return baker;
		}

		private static string GetKey(int in_Layer, string in_BakerID)
		{
			return in_Layer + "_" + in_BakerID;
		}
	}
}
