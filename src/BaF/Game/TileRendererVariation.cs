/*
 * Gives each tile a random mesh from m_Meshes on Awake, in the editor as well as in play mode; a
 * null pick leaves the current mesh in place.
 */
using UnityEngine;

namespace DorneBex.BaF.Game
{
    [ExecuteInEditMode]
    public class TileRendererVariation : MonoBehaviour
	{
		[SerializeField]
        private Mesh[] m_Meshes;

		[SerializeField]
		private MeshFilter m_MeshFilter;
		

		private void Awake()
        {
			UpdateMesh();
		}

        private void UpdateMesh()
        {
            if (m_Meshes.Length > 0)
            {
                Mesh newMesh = m_Meshes[Random.Range(0, m_Meshes.Length)];

				if (newMesh != null)
				{
					m_MeshFilter.mesh = newMesh;
				}

            }
        }
    }
}
