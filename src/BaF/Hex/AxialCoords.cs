using System;

namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// Axial hex coordinates (pointy-top hexes). The neighbour directions 0 to 5 are (+1,0),
	/// (+1,-1), (0,-1), (-1,0), (-1,+1) and (0,+1).
	/// </summary>
	[Serializable]
	public struct AxialCoords
	{
		public int q;
		public int r;

		private static readonly AxialCoords[] g_Directions = new AxialCoords[]
		{
			new AxialCoords(1, 0), new AxialCoords(1, -1), new AxialCoords(0, -1),
			new AxialCoords(-1, 0), new AxialCoords(-1, 1), new AxialCoords(0, 1)
		};

		public AxialCoords(int in_Q, int in_R)
		{
			q = in_Q;
			r = in_R;
		}

		/// <summary>
		/// (0,0) is a corner of the grid; callers treat it as "no tile".
		/// </summary>
		public static AxialCoords zero
		{
			get { return new AxialCoords(0, 0); }
		}

		/// <summary>
		/// Odd rows are shifted half a hex to the right (odd-r offset layout).
		/// </summary>
		public static AxialCoords FromOffsetCoords(OffsetCoords in_Coords)
		{
			return new AxialCoords(in_Coords.column - (in_Coords.row - (in_Coords.row & 1)) / 2, in_Coords.row);
		}

		public static AxialCoords GetNeighborCoords(AxialCoords in_Coords, int in_Direction)
		{
			AxialCoords direction = g_Directions[((in_Direction % 6) + 6) % 6];
			return new AxialCoords(in_Coords.q + direction.q, in_Coords.r + direction.r);
		}

		public static bool operator ==(AxialCoords in_A, AxialCoords in_B)
		{
			return in_A.q == in_B.q && in_A.r == in_B.r;
		}

		public static bool operator !=(AxialCoords in_A, AxialCoords in_B)
		{
			return !(in_A == in_B);
		}

		public override bool Equals(object in_Other)
		{
			return in_Other is AxialCoords && this == (AxialCoords)in_Other;
		}

		public override int GetHashCode()
		{
			return (q * 397) ^ r;
		}

		public override string ToString()
		{
			return "(" + q + ", " + r + ")";
		}
	}
}
