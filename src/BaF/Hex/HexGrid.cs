using System.Collections.Generic;
using DorneBex.Utils.PathFinding;
using UnityEngine;

namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// The level's hex grid: a rectangle of width columns by height rows (odd-r offset layout) of
	/// pointy-top tiles around the grid's own position, with a path node per tile that carries
	/// its block flags. Terrain that units can't cross (forest, mountains, water) is blocked by
	/// terrain. A box collider covers the grid; its bounds are the camera's limits.
	/// </summary>
	public class HexGrid : MonoBehaviour, IHexGridPathFinder
	{
		private static readonly float SQRT3 = (float)System.Math.Sqrt(3.0);

		/// <summary>
		/// Distance from a tile's centre to its corners.
		/// </summary>
		[SerializeField]
		private float m_TileRadius = 1.0f;

		private int m_Width;
		private int m_Height;
		private HexTile[,] m_HexTiles = new HexTile[0, 0];
		private Tile[,] m_Nodes = new Tile[0, 0];

		/// <summary>
		/// Sets up an empty grid of the given size; HexGridManager then places the tiles.
		/// </summary>
		public void Initialise(int in_Width, int in_Height)
		{
			m_Width = in_Width;
			m_Height = in_Height;
			m_HexTiles = new HexTile[in_Width, in_Height];
			m_Nodes = new Tile[in_Width, in_Height];
			for (int column = 0; column < in_Width; column++)
			{
				for (int row = 0; row < in_Height; row++)
				{
					m_Nodes[column, row] = new Tile(AxialCoords.FromOffsetCoords(new OffsetCoords(column, row)));
				}
			}
			foreach (Tile node in m_Nodes)
			{
				for (int direction = 0; direction < 6; direction++)
				{
					Tile neighbour = GetNode(AxialCoords.GetNeighborCoords(node.coords, direction));
					if (neighbour != null)
					{
						node.AddNeighbour(neighbour);
					}
				}
			}

			BoxCollider box = GetComponent<BoxCollider>();
			if (box == null)
			{
				box = gameObject.AddComponent<BoxCollider>();
			}
			float halfWidth = m_TileRadius * SQRT3 * 0.5f;
			Vector3 min = new Vector3(-halfWidth, 0.0f, -m_TileRadius);
			Vector3 max = new Vector3(halfWidth * 2 * in_Width, 0.0f, m_TileRadius * 1.5f * (in_Height - 1) + m_TileRadius);
			box.center = (min + max) * 0.5f;
			box.size = new Vector3(max.x - min.x, 0.1f, max.z - min.z);
		}

		/// <summary>
		/// Puts a tile into the grid at the coordinates (a tile outside the grid is only placed in
		/// the world, as border decoration).
		/// </summary>
		public void PlaceHexTile(HexTile in_Tile, AxialCoords in_Coords)
		{
			in_Tile.coords = in_Coords;
			in_Tile.transform.SetParent(transform);
			in_Tile.transform.position = ConvertAxialCoordsToWorldCoords(in_Coords);

			OffsetCoords offset = OffsetCoords.FromAxialCoords(in_Coords);
			if (IsInside(offset))
			{
				m_HexTiles[offset.column, offset.row] = in_Tile;
				Tile node = m_Nodes[offset.column, offset.row];
				node.blockFlags = IsTerrainBlocking(in_Tile.hexTileType) ? node.blockFlags | BlockFlags.BLOCKED_BY_TERRAIN : node.blockFlags & ~BlockFlags.BLOCKED_BY_TERRAIN;
			}
		}

		#region Coordinates
		public Vector3 ConvertAxialCoordsToWorldCoords(AxialCoords in_Coords)
		{
			return transform.position + new Vector3(m_TileRadius * SQRT3 * (in_Coords.q + in_Coords.r * 0.5f), 0.0f, m_TileRadius * 1.5f * in_Coords.r);
		}

		public AxialCoords ConvertWorldCoordsToAxialCoords(Vector3 in_Position)
		{
			Vector3 local = in_Position - transform.position;
			float q = (SQRT3 / 3.0f * local.x - local.z / 3.0f) / m_TileRadius;
			float r = (2.0f / 3.0f * local.z) / m_TileRadius;

			// Round in cube coordinates and fix the component with the largest rounding error.
			float s = -q - r;
			int roundedQ = (int)System.Math.Round(q);
			int roundedR = (int)System.Math.Round(r);
			int roundedS = (int)System.Math.Round(s);
			float errorQ = Mathf.Abs(roundedQ - q);
			float errorR = Mathf.Abs(roundedR - r);
			float errorS = Mathf.Abs(roundedS - s);
			if (errorQ > errorR && errorQ > errorS)
			{
				roundedQ = -roundedR - roundedS;
			}
			else if (errorR > errorS)
			{
				roundedR = -roundedQ - roundedS;
			}
			return new AxialCoords(roundedQ, roundedR);
		}

		public void ConvertWorldCoordsToAxialCoords(Vector3 in_Position, ref AxialCoords out_Coords)
		{
			out_Coords = ConvertWorldCoordsToAxialCoords(in_Position);
		}

		/// <summary>
		/// The tile under a point of the ground plane (x and z, for example a tap's hit point);
		/// zero when the point is off the grid.
		/// </summary>
		public AxialCoords ConvertRelativeCoordsToAxialCoords(float in_X, float in_Z)
		{
			AxialCoords coords = ConvertWorldCoordsToAxialCoords(new Vector3(in_X, transform.position.y, in_Z));
			return GetNode(coords) != null ? coords : AxialCoords.zero;
		}
		#endregion

		#region Tiles
		/// <summary>
		/// Null when the coordinates are off the grid.
		/// </summary>
		public HexTile GetHexTile(AxialCoords in_Coords)
		{
			OffsetCoords offset = OffsetCoords.FromAxialCoords(in_Coords);
			return IsInside(offset) ? m_HexTiles[offset.column, offset.row] : null;
		}

		public List<HexTile> GetHexTileRing(AxialCoords in_Center, int in_Radius)
		{
			List<HexTile> tiles = new List<HexTile>();
			foreach (AxialCoords coords in HexGridUtils.GetCoordRing(in_Center, in_Radius))
			{
				HexTile tile = GetHexTile(coords);
				if (tile != null)
				{
					tiles.Add(tile);
				}
			}
			return tiles;
		}

		/// <summary>
		/// The nearest tile, searched ring by ring from in_StartRadius outward, that a unit can
		/// stand on: not blocked by terrain, a building, the hive or a facility, and not on an
		/// enemy path unless in_AllowPath. Null when there is none.
		/// </summary>
		public HexTile FindFreeHexTile(AxialCoords in_Center, bool in_AllowPath, int in_StartRadius)
		{
			int flags = BlockFlags.BLOCKED_BY_TERRAIN | BlockFlags.BLOCKED_BY_BUILDING | BlockFlags.BLOCKED_BY_HIVE | BlockFlags.BLOCKED_BY_FACILITY;
			if (!in_AllowPath)
			{
				flags |= BlockFlags.BLOCKED_BY_PATH;
			}
			for (int radius = in_StartRadius; radius <= m_Width + m_Height; radius++)
			{
				foreach (HexTile tile in GetHexTileRing(in_Center, radius))
				{
					if (!IsTileBlocked(tile.coords, flags))
					{
						return tile;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Puts the new tile in the old one's place and destroys the old one; with
		/// in_KeepResources the new tile takes over the old one's resource level. The tile's
		/// other block flags stay.
		/// </summary>
		public void ReplaceHexTile(HexTile in_OldTile, HexTile in_NewTile, bool in_KeepResources)
		{
			if (in_KeepResources && in_OldTile.resources != null && in_NewTile.resources != null)
			{
				in_NewTile.resources.SetAvailableResourceLevel(in_OldTile.resources.GetAvailableResourceLevel());
			}
			PlaceHexTile(in_NewTile, in_OldTile.coords);
			Destroy(in_OldTile.gameObject);
		}

		public void ReplaceHexTile(HexTile in_OldTile, HexTile.TileType in_NewType)
		{
			ReplaceHexTile(in_OldTile, HexGridManager.Instance().CreateHexTile(in_NewType), false);
		}
		#endregion

		#region Level file data
		/// <summary>
		/// One byte per tile, the tile's TileType, row by row (index = row * width + column): the
		/// format HexGridManager.CreateHexGrid reads.
		/// </summary>
		public byte[] GetGridData()
		{
			byte[] data = new byte[m_Width * m_Height];
			for (int row = 0; row < m_Height; row++)
			{
				for (int column = 0; column < m_Width; column++)
				{
					HexTile tile = m_HexTiles[column, row];
					data[row * m_Width + column] = (byte)(tile != null ? tile.hexTileType : HexTile.TileType.Desert);
				}
			}
			return data;
		}

		public int GetGridWidth()
		{
			return m_Width;
		}

		public int GetGridHeight()
		{
			return m_Height;
		}
		#endregion

		#region IHexGridPathFinder
		public void AddBlockFlags(AxialCoords in_Coords, int in_BlockFlags)
		{
			Tile node = GetNode(in_Coords);
			if (node != null)
			{
				node.blockFlags |= in_BlockFlags;
			}
		}

		public void AddBlockFlags(OffsetCoords in_Coords, int in_BlockFlags)
		{
			AddBlockFlags(AxialCoords.FromOffsetCoords(in_Coords), in_BlockFlags);
		}

		public void RemoveBlockFlags(AxialCoords in_Coords, int in_BlockFlags)
		{
			Tile node = GetNode(in_Coords);
			if (node != null)
			{
				node.blockFlags &= ~in_BlockFlags;
			}
		}

		public void RemoveBlockFlags(OffsetCoords in_Coords, int in_BlockFlags)
		{
			RemoveBlockFlags(AxialCoords.FromOffsetCoords(in_Coords), in_BlockFlags);
		}

		/// <summary>
		/// A tile off the grid counts as blocked.
		/// </summary>
		public bool IsTileBlocked(AxialCoords in_Coords, int in_BlockFlags)
		{
			Tile node = GetNode(in_Coords);
			return node == null || node.IsBlocked(in_BlockFlags);
		}

		public bool IsTileBlocked(OffsetCoords in_Coords, int in_BlockFlags)
		{
			return IsTileBlocked(AxialCoords.FromOffsetCoords(in_Coords), in_BlockFlags);
		}

		public Tile GetNode(AxialCoords in_Coords)
		{
			OffsetCoords offset = OffsetCoords.FromAxialCoords(in_Coords);
			return IsInside(offset) ? m_Nodes[offset.column, offset.row] : null;
		}

		/// <summary>
		/// Indexed [column, row].
		/// </summary>
		public Tile[,] GetNodeGraph()
		{
			return m_Nodes;
		}

		/// <summary>
		/// The shortest path of grid nodes from one tile to another (both included) through tiles
		/// without the given flags; empty when there is none.
		/// </summary>
		public List<Tile> GetPath(AxialCoords in_FromCoords, AxialCoords in_ToCoords, int in_BlockFlags)
		{
			return Path.FindPath(GetNode(in_FromCoords), GetNode(in_ToCoords), in_BlockFlags, (in_A, in_B) => HexGridUtils.GetDistance(in_A.coords, in_B.coords));
		}
		#endregion

		private bool IsInside(OffsetCoords in_Coords)
		{
			return in_Coords.column >= 0 && in_Coords.column < m_Width && in_Coords.row >= 0 && in_Coords.row < m_Height;
		}

		private static bool IsTerrainBlocking(HexTile.TileType in_Type)
		{
			switch (in_Type)
			{
			case HexTile.TileType.Forest:
			case HexTile.TileType.Mountain:
			case HexTile.TileType.MountainBig:
			case HexTile.TileType.Water:
			case HexTile.TileType.PollutedForest:
			case HexTile.TileType.PollutedMountain:
			case HexTile.TileType.PollutedMountainBig:
			case HexTile.TileType.PollutedWater:
				return true;
			default:
				return false;
			}
		}
	}
}
