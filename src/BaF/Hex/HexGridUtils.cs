using System.Collections.Generic;

namespace DorneBex.BaF.Hex
{
	public static class HexGridUtils
	{
		/// <summary>
		/// The coordinates at exactly in_Radius steps from the centre, walking the ring from
		/// direction 4; radius 0 gives the centre alone.
		/// </summary>
		public static List<AxialCoords> GetCoordRing(AxialCoords in_Center, int in_Radius)
		{
			List<AxialCoords> ring = new List<AxialCoords>();
			if (in_Radius <= 0)
			{
				ring.Add(in_Center);
				return ring;
			}

			AxialCoords coords = in_Center;
			for (int i = 0; i < in_Radius; i++)
			{
				coords = AxialCoords.GetNeighborCoords(coords, 4);
			}
			for (int side = 0; side < 6; side++)
			{
				for (int step = 0; step < in_Radius; step++)
				{
					ring.Add(coords);
					coords = AxialCoords.GetNeighborCoords(coords, side);
				}
			}
			return ring;
		}

		/// <summary>
		/// The number of steps between two tiles.
		/// </summary>
		public static int GetDistance(AxialCoords in_A, AxialCoords in_B)
		{
			int dq = in_A.q - in_B.q;
			int dr = in_A.r - in_B.r;
			return (System.Math.Abs(dq) + System.Math.Abs(dr) + System.Math.Abs(dq + dr)) / 2;
		}
	}
}
