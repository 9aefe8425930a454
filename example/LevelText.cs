// What a player sees of a running level, as text: the HUD values (honey pots, waves, resources), the
// map row by row with the hive, spawn points and units on it, the enemies' paths and the units by
// hex coordinates (a bee with what it carries, towers with their level, bee, sleep and range), the
// fill of the resource tiles and the game camera. Nothing outside a level.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using UnityEngine;

namespace Example
{
	public static class LevelText
	{
		private const string Legend = "legend: . desert, p field (pollen), n meadow (nectar), F forest, m mountain, M big mountain, w water, "
			+ "x polluted, S spawn point, T tower, H hive, e enemy, b bee";

		/// <summary>
		/// Returns without writing anything unless a level, its grid and its level file are all
		/// present. The sections then follow a fixed order: level line, HUD, map, legend, hive,
		/// fields, camera, items, spawn paths, units, specials.
		/// </summary>
		public static void Describe(StringBuilder in_Text)
		{
			Level level = Level.Instance();
			if (level == null || level.GetHexGrid() == null || level.CurrentLevelFile == null)
			{
				return;
			}
			LevelFile file = level.CurrentLevelFile;
			HexGrid grid = level.GetHexGrid();
			// Completed wins over running; a level that is neither is reported as lost.
			string state = level.completed ? "completed" : (level.running ? "running" : "lost");
			in_Text.AppendLine("level: " + file.title + " (" + file.id + "), " + state + ", play time " + TimeUtils.GetFormattedTime(level.playTime) + (level.IsInfected() ? ", hive infected" : ""));
			in_Text.AppendLine("HUD: honey pots " + level.currentHealthPoints + "/" + level.maxHealthPoints + ", " + Waves(level)
				+ string.Concat(FieldResource.GetTypes().Select(t => ", " + t.ToString().ToLower() + " " + (int)level.GetResources().GetAvailableResources(t))));

			Unit[] units = Units();
			// One mark per tile, so when several units share a tile, the last one in the list
			// shows. Friendly buildings print T, other friendly units b, enemies e.
			Dictionary<AxialCoords, char> marks = new Dictionary<AxialCoords, char>();
			foreach (Unit unit in units)
			{
				marks[grid.ConvertWorldCoordsToAxialCoords(unit.transform.position)] = unit.unitData.isFriendly ? (unit is Building ? 'T' : 'b') : 'e';
			}
			// The hive mark is written after the units, so it hides any unit standing on the hive
			// tile. Without a BeeHive instance, the level file's hive position is used.
			AxialCoords hive = BeeHive.Instance() != null ? BeeHive.Instance().coords : file.hivePosition;
			marks[hive] = 'H';

			in_Text.AppendLine("map (row r, q of its first tile; odd rows sit half a tile to the right):");
			for (int row = 0; row < grid.GetGridHeight(); row++)
			{
				// The row prefix gives the axial q of column 0 in that row. Odd rows get one extra
				// space so their tiles line up half a tile to the right.
				AxialCoords first = AxialCoords.FromOffsetCoords(new OffsetCoords(0, row));
				StringBuilder line = new StringBuilder(string.Format("  r{0,-2} q{1,-3}{2}", row, first.q, (row & 1) == 1 ? " " : ""));
				for (int column = 0; column < grid.GetGridWidth(); column++)
				{
					AxialCoords coords = AxialCoords.FromOffsetCoords(new OffsetCoords(column, row));
					char mark;
					// A unit or hive mark replaces the tile letter at that position.
					line.Append(' ').Append(marks.TryGetValue(coords, out mark) ? mark : TileChar(grid.GetHexTile(coords)));
				}
				in_Text.AppendLine(line.ToString());
			}
			in_Text.AppendLine(Legend);
			in_Text.AppendLine("hive: " + hive);
			// Only tiles that have a resource container and a resource type are listed, ordered by
			// r and then by q.
			in_Text.AppendLine("fields:" + string.Concat(Object.FindObjectsOfType<HexTile>().Where(t => t.resources != null && t.resourceType != FieldResource.ResourceType.None)
				.OrderBy(t => t.coords.r).ThenBy(t => t.coords.q).Select(t => " " + t.coords + " " + t.resourceType.ToString().ToLower() + " " + Fill(t.resources, t.resourceType))));
			GameCam cam = GameCam.Instance();
			if (cam != null)
			{
				// Invariant culture keeps the decimal point a dot whatever the device locale, e.g.
				// "pivot x 3.5".
				in_Text.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "camera: pivot x {0:0.0} z {1:0.0}, height {2:0.0}, distance {3:0.0}",
					cam.pivotPosition.x, cam.pivotPosition.z, cam.transform.position.y, Vector3.Distance(cam.pivotPosition, cam.transform.position)));
			}
			Items.Describe(in_Text, grid);
			foreach (EnemySpawner spawner in Object.FindObjectsOfType<EnemySpawner>())
			{
				List<DorneBex.Utils.PathFinding.Tile> path = spawner.GetPath();
				in_Text.AppendLine("spawn point " + grid.ConvertWorldCoordsToAxialCoords(spawner.transform.position) + ", path: " + string.Join(" ", path.Select(t => t.coords.ToString())));
			}
			foreach (Unit unit in units)
			{
				// Health appears only for enemies, rounded up, so 12.3/40 prints as 13/40. The
				// marked note appears only when the damage factor is above 1.
				string health = unit.unitData.isFriendly ? "" : ", health " + System.Math.Ceiling(unit.unitData.healthPoints) + "/" + System.Math.Ceiling(unit.unitData.maxHealthPoints)
					+ (unit.unitData is EnemyUnitData enemy && enemy.damageFactor > 1f ? ", marked (damage x" + enemy.damageFactor + ")" : "");
				// Load is listed only for mobile units with a resource container. Only types with
				// a positive stock appear, truncated, so 2.7 nectar prints "carries nectar 2".
				string load = string.Concat(FieldResource.GetTypes().Where(t => unit.unitData.resources != null && unit is MobileUnit && unit.unitData.resources.GetAvailableResources(t) > 0f)
					.Select(t => ", carries " + t.ToString().ToLower() + " " + (int)unit.unitData.resources.GetAvailableResources(t)));
				in_Text.AppendLine("unit: " + unit.unitType + " at " + grid.ConvertWorldCoordsToAxialCoords(unit.transform.position) + health + load + TowerState(unit as Tower) + Specials.State(unit));
			}
			Specials.Describe(in_Text, grid);
		}

		// A tower's level (from 1), its bee, whether it sleeps, and its range.
		private static string TowerState(Tower in_Tower)
		{
			if (in_Tower == null)
			{
				return "";
			}
			// An unmounted tower is asleep whatever its nectar; nectar decides only for a mounted
			// one.
			string state = !in_Tower.isMounted ? "no bee, asleep" : (in_Tower.hasEnoughNectar ? "bee mounted, awake" : "bee mounted, asleep (no nectar)");
			// The stored level counts from 0, so 0 prints as level 1.
			return ", level " + ((in_Tower.unitData as FriendlyUnitData).level + 1) + ", " + state + ", range " + in_Tower.proximityRadius.ToString("0.##");
		}

		// The units on the map, in the order `screen` lists them.
		public static Unit[] Units()
		{
			// The hive is left out because the map marks it separately.
			return Object.FindObjectsOfType<Unit>().Where(u => !(u is BeeHive)).ToArray();
		}

		private static string Fill(ResourceContainer in_Resources, FieldResource.ResourceType in_Type)
		{
			// Both values are truncated, so 7.9 of 10 prints "7/10".
			return (int)in_Resources.GetAvailableResources(in_Type) + "/" + (int)in_Resources.GetResourceCapacity(in_Type);
		}

		private static string Waves(Level in_Level)
		{
			WaveLogic waves = in_Level.waveLogic;
			// The wave total is read before the null check, so the level file's config must hold a
			// wave array.
			int total = in_Level.CurrentLevelFile.config.waves.Length;
			if (waves == null)
			{
				return "no waves";
			}
			if (waves.currentWaveIndex >= total)
			{
				return "all " + total + " waves done";
			}
			// Waves started but not finished count as running. With 5 waves, index 2 and 3 left,
			// 5-2-3=0, so "wave 3/5 coming"; with 2 left, "running".
			bool running = total - waves.currentWaveIndex - waves.numberOfWavesLeft > 0;
			return "wave " + (waves.currentWaveIndex + 1) + "/" + total + (running ? " running" : " coming") + ", waves left " + waves.numberOfWavesLeft;
		}

		private static char TileChar(HexTile in_Tile)
		{
			// Offset coordinates with no tile print as a blank.
			if (in_Tile == null)
			{
				return ' ';
			}
			switch (in_Tile.hexTileType)
			{
				case HexTile.TileType.Desert:
					return '.';
				case HexTile.TileType.Field:
					return 'p';
				case HexTile.TileType.Meadow:
					return 'n';
				case HexTile.TileType.Forest:
					return 'F';
				case HexTile.TileType.Mountain:
					return 'm';
				case HexTile.TileType.MountainBig:
					return 'M';
				case HexTile.TileType.Water:
					return 'w';
				case HexTile.TileType.SpawnPoint:
					return 'S';
				case HexTile.TileType.Tower:
					return 'T';
				// Every tile type not listed above prints x.
				default:
					return 'x';
			}
		}
	}
}
