using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using UnityEngine;

namespace DorneBex.Utils.PathFinding
{
	public static class PathUtils
	{
		/// <summary>
		/// The coordinates of every tile on the enemy paths, over all spawners in the scene.
		/// </summary>
		public static HashSet<AxialCoords> GetAllPathCoords()
		{
			HashSet<AxialCoords> coords = new HashSet<AxialCoords>();
			foreach (EnemySpawner spawner in Object.FindObjectsOfType<EnemySpawner>())
			{
				List<Tile> path = spawner.GetPath();
				if (path != null)
				{
					foreach (Tile tile in path)
					{
						coords.Add(tile.coords);
					}
				}
			}
			return coords;
		}
	}
}
