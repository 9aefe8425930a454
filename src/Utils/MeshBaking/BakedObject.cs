using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.Utils.MeshBaking
{
	/// <summary>
	/// Marks an object whose renderers go into a mesh baker, and names that baker.
	/// </summary>
	public class BakedObject : MonoBehaviour
	{
		[SerializeField]
		private string m_MeshBakerID;

		public string meshBakerID
		{
			get { return m_MeshBakerID; }
		}

		public GameObject[] GetAllRenderers()
		{
			return GetRenderers<Renderer>();
		}

		/// <summary>
		/// The objects (this one and its children, inactive ones too) that carry a renderer of
		/// type T.
		/// </summary>
		public GameObject[] GetRenderers<T>() where T : Renderer
		{
			List<GameObject> renderers = new List<GameObject>();
			foreach (T renderer in GetComponentsInChildren<T>(true))
			{
				renderers.Add(renderer.gameObject);
			}
			return renderers.ToArray();
		}
	}
}
