/*
 * Contract for a hex-grid pathfinder whose tiles carry integer block flags: callers add or remove
 * flags per tile in axial or offset coordinates, test a tile against a flag mask, and ask for a
 * tile path between two axial coordinates under a given mask.
 */
using System.Collections.Generic;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Hex
{
	public interface IHexGridPathFinder
	{
		void AddBlockFlags(AxialCoords in_Coords, int in_BlockFlags);
		void AddBlockFlags(OffsetCoords in_Coords, int in_BlockFlags);
		Tile GetNode(AxialCoords in_AxialCoords);
		Tile[,] GetNodeGraph();
		List<Tile> GetPath(AxialCoords in_FromCoords, AxialCoords in_ToCoords, int in_BlockFlags);
		bool IsTileBlocked(AxialCoords in_Coords, int in_BlockFlags);
		bool IsTileBlocked(OffsetCoords in_Coords, int in_BlockFlags);
		void RemoveBlockFlags(AxialCoords in_Coords, int in_BlockFlags);
		void RemoveBlockFlags(OffsetCoords in_Coords, int in_BlockFlags);
	}
}
