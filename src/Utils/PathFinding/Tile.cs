using System;
using System.Collections.Generic;
using DorneBex.BaF.Hex;

namespace DorneBex.Utils.PathFinding
{
	/// <summary>
	/// A node of the hex grid's path graph. Only the coordinates are serialized (a level file's
	/// paths are lists of them); the block flags and neighbours belong to the live grid.
	/// </summary>
	[Serializable]
	public class Tile : IHasNeighbours<Tile>
	{
		public AxialCoords coords;

		[NonSerialized]
		private int m_BlockFlags;
		[NonSerialized]
		private List<Tile> m_Neighbours;

		public Tile()
		{
		}

		public Tile(AxialCoords in_Coords)
		{
			coords = in_Coords;
		}

		public void AddNeighbour(Tile in_Tile)
		{
			if (m_Neighbours == null)
			{
				m_Neighbours = new List<Tile>();
			}
			m_Neighbours.Add(in_Tile);
		}

		/// <summary>
		/// The neighbours that carry none of the given flags; 0 gives all of them.
		/// </summary>
		public IEnumerable<Tile> Neighbours(int in_BlockFlags)
		{
			if (m_Neighbours == null)
			{
				yield break;
			}
			foreach (Tile neighbour in m_Neighbours)
			{
				if (!neighbour.IsBlocked(in_BlockFlags))
				{
					yield return neighbour;
				}
			}
		}

		public bool IsBlocked(int in_BlockFlags)
		{
			return (m_BlockFlags & in_BlockFlags) != 0;
		}

		public int blockFlags
		{
			get { return m_BlockFlags; }
			set { m_BlockFlags = value; }
		}
	}
}
