using UnityEngine;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Shows the look of a spawn point (hill, hornet hive, bee gate ...): one child object per
	/// SpawnPointType, in the enum's order; the matching one is active.
	/// </summary>
	public class SpawnPointMeshSwitcher : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] m_TypeObjects = new GameObject[0];

		/// <summary>
		/// Also places the spawn point on its tile.
		/// </summary>
		public void SetType(SpawnPointData.SpawnPointType in_Type, AxialCoords in_Coords)
		{
			for (int i = 0; i < m_TypeObjects.Length; i++)
			{
				if (m_TypeObjects[i] != null)
				{
					m_TypeObjects[i].SetActive(i == (int)in_Type);
				}
			}
			transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Coords);
		}
	}
}
