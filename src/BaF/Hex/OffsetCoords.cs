using System;

namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// Column and row of a tile in the grid's rectangle (odd-r layout, see AxialCoords).
	/// </summary>
	[Serializable]
	public struct OffsetCoords
	{
		public int column;
		public int row;

		public OffsetCoords(int in_Column, int in_Row)
		{
			column = in_Column;
			row = in_Row;
		}

		public static OffsetCoords FromAxialCoords(AxialCoords in_Coords)
		{
			return new OffsetCoords(in_Coords.q + (in_Coords.r - (in_Coords.r & 1)) / 2, in_Coords.r);
		}
	}
}
