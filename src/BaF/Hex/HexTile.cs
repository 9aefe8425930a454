using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// One tile of the hex grid. A tile that holds a resource starts with the initial amount the
	/// global harvest parameters give for it.
	/// </summary>
	public class HexTile : MonoBehaviour
	{
		/// <summary>
		/// The byte values of a level file's grid data, so new types go at the end.
		/// </summary>
		public enum TileType
		{
			Desert,
			Field,
			Forest,
			Meadow,
			Mountain,
			MountainBig,
			Water,
			PollutedDesert,
			PollutedForest,
			PollutedMountain,
			PollutedMountainBig,
			PollutedWater,
			SpawnPoint,
			Tower
		}

		[SerializeField]
		private TileType m_TileType;
		[SerializeField]
		private FieldResource.ResourceType m_ResourceType = FieldResource.ResourceType.None;

		private AxialCoords m_Coords;
		private ResourceContainer m_Resources;

		private void Awake()
		{
			m_Resources = GetComponent<ResourceContainer>();
			if (m_Resources != null && m_ResourceType != FieldResource.ResourceType.None && GameParams.globalParameters != null)
			{
				HarvestParameters harvestParameters = GameParams.globalParameters.GetHarvestParameters(m_ResourceType);
				if (harvestParameters != null)
				{
					m_Resources.SetResourceCapacity(m_ResourceType, harvestParameters.initialResourceAmount);
					m_Resources.SetAvailableResources(m_ResourceType, harvestParameters.initialResourceAmount);
				}
			}
		}

		/// <summary>
		/// Set by the grid when the tile is placed.
		/// </summary>
		public AxialCoords coords
		{
			get { return m_Coords; }
			set { m_Coords = value; }
		}

		public TileType hexTileType
		{
			get { return m_TileType; }
			set { m_TileType = value; }
		}

		public FieldResource.ResourceType resourceType
		{
			get { return m_ResourceType; }
		}

		public ResourceContainer resources
		{
			get
			{
				if (m_Resources == null)
				{
					m_Resources = GetComponent<ResourceContainer>();
				}
				return m_Resources;
			}
		}
	}
}
