using UnityEngine;

namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// Builds hex grids and tiles from its prefabs: one HexTile prefab per tile type. The
	/// instance is found lazily, because Level.Awake builds its grid before any Start.
	/// </summary>
	public class HexGridManager : MonoBehaviour
	{
		private static HexGridManager g_Instance = null;

		[SerializeField]
		private HexGrid m_HexGridPrefab;
		[SerializeField]
		private HexTile[] m_HexTilePrefabs = new HexTile[0];
		/// <summary>
		/// Rings of decoration tiles around the playable grid; the outermost uses the level's
		/// border edge type.
		/// </summary>
		[SerializeField]
		private int m_BorderWidth = 2;

		public static HexGridManager Instance()
		{
			if (g_Instance == null)
			{
				g_Instance = FindObjectOfType<HexGridManager>();
			}
			return g_Instance;
		}

		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		/// <summary>
		/// Builds a grid from a level file's data (one TileType byte per tile, row by row; see
		/// HexGrid.GetGridData) and surrounds it with border tiles picked at random from
		/// in_BorderTileTypes.
		/// </summary>
		public HexGrid CreateHexGrid(int in_Width, int in_Height, byte[] in_Data, HexTile.TileType[] in_BorderTileTypes, HexTile.TileType in_BorderEdgeTileType)
		{
			HexGrid grid;
			if (m_HexGridPrefab != null)
			{
				grid = Instantiate(m_HexGridPrefab);
				grid.gameObject.SetActive(true);
			}
			else
			{
				grid = new GameObject("HexGrid").AddComponent<HexGrid>();
			}
			grid.Initialise(in_Width, in_Height);

			for (int row = -m_BorderWidth; row < in_Height + m_BorderWidth; row++)
			{
				for (int column = -m_BorderWidth; column < in_Width + m_BorderWidth; column++)
				{
					HexTile.TileType type;
					if (column >= 0 && column < in_Width && row >= 0 && row < in_Height)
					{
						int index = row * in_Width + column;
						type = in_Data != null && index < in_Data.Length ? (HexTile.TileType)in_Data[index] : HexTile.TileType.Desert;
					}
					else if (column == -m_BorderWidth || row == -m_BorderWidth || column == in_Width + m_BorderWidth - 1 || row == in_Height + m_BorderWidth - 1
						|| in_BorderTileTypes == null || in_BorderTileTypes.Length == 0)
					{
						type = in_BorderEdgeTileType;
					}
					else
					{
						type = in_BorderTileTypes[Random.Range(0, in_BorderTileTypes.Length)];
					}
					grid.PlaceHexTile(CreateHexTile(type), AxialCoords.FromOffsetCoords(new OffsetCoords(column, row)));
				}
			}
			return grid;
		}

		/// <summary>
		/// A new, active tile of the type, not yet placed in a grid.
		/// </summary>
		public HexTile CreateHexTile(HexTile.TileType in_Type)
		{
			foreach (HexTile prefab in m_HexTilePrefabs)
			{
				if (prefab != null && prefab.hexTileType == in_Type)
				{
					HexTile tile = Instantiate(prefab);
					tile.gameObject.SetActive(true);
					return tile;
				}
			}
			Debug.LogWarning("No hex tile prefab for " + in_Type + ", using a bare tile.");
			HexTile bareTile = new GameObject(in_Type.ToString()).AddComponent<HexTile>();
			bareTile.hexTileType = in_Type;
			return bareTile;
		}
	}
}
