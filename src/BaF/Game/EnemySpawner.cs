using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// A spawn point of the enemies. It sits on its tile, holds the path its enemies walk to the
	/// hive (marked on the grid as blocked by path) and spawns the units the WaveLogic asks for.
	/// </summary>
	public class EnemySpawner : MonoBehaviour
	{
		private static int g_LastID = 0;

		private int m_ID;
		private AxialCoords m_SpawnCoords;
		private List<Tile> m_Path = new List<Tile>();

		public void GenerateID()
		{
			m_ID = ++g_LastID;
			name = "EnemySpawner_" + m_ID;
		}

		/// <summary>
		/// Places the spawner on its tile. With in_GeneratePath the path to the hive is searched
		/// on the grid, around the terrain; otherwise the caller sets the authored path.
		/// </summary>
		public void SetSpawnCoords(AxialCoords in_Coords, bool in_GeneratePath)
		{
			m_SpawnCoords = in_Coords;
			HexGrid hexGrid = Level.Instance().GetHexGrid();
			transform.position = hexGrid.ConvertAxialCoordsToWorldCoords(in_Coords);
			if (in_GeneratePath)
			{
				SetPath(hexGrid.GetPath(in_Coords, BeeHive.Instance().coords, BlockFlags.BLOCKED_BY_TERRAIN));
			}
		}

		public void SetPath(List<Tile> in_Path)
		{
			m_Path = in_Path != null ? in_Path : new List<Tile>();
			HexGrid hexGrid = Level.Instance().GetHexGrid();
			foreach (Tile tile in m_Path)
			{
				hexGrid.AddBlockFlags(tile.coords, BlockFlags.BLOCKED_BY_PATH);
			}
		}

		public List<Tile> GetPath()
		{
			return m_Path;
		}

		/// <summary>
		/// Creates an enemy on the spawn tile and sends it along the path.
		/// </summary>
		public Unit SpawnUnit(UnitManager.UnitType in_UnitType)
		{
			Unit unit = UnitManager.Instance().CreateEnemyUnit(in_UnitType);
			unit.coords = m_SpawnCoords;
			MobileUnit mobileUnit = unit as MobileUnit;
			if (mobileUnit != null && mobileUnit.movementController != null)
			{
				mobileUnit.movementController.SetPath(m_Path);
			}
			return unit;
		}
	}
}
