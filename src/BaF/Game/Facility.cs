using System.Collections;
using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// A pesticide factory. After its start delay it is built up stage by stage, from its start
	/// level to the last stage (one child object per stage), each stage taking the global
	/// timeToBuildState times its build time factor. Once complete it pollutes the tiles around it,
	/// one ring at first, and with automaticPesticideIncrease one ring more every
	/// timeToInfectIncrease seconds up to infectRange.
	/// </summary>
	public class Facility : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] m_StageObjects = new GameObject[0];

		private FactoryData m_Data;
		private int m_Stage;

		public void Initialize(FactoryData in_Data)
		{
			m_Data = in_Data;
			HexGrid hexGrid = Level.Instance().GetHexGrid();
			transform.position = hexGrid.ConvertAxialCoordsToWorldCoords(in_Data.position);
			hexGrid.AddBlockFlags(in_Data.position, BlockFlags.BLOCKED_BY_FACILITY);
			SetStage(in_Data.startLevel);
			StartCoroutine(Run());
		}

		public AxialCoords GetCoords()
		{
			return Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position);
		}

		private IEnumerator Run()
		{
			FacilityParameters parameters = GameParams.globalParameters.facilityParameters;
			yield return new WaitForSeconds(m_Data.startDelay);

			int lastStage = Mathf.Max(0, m_StageObjects.Length - 1);
			while (m_Stage < lastStage)
			{
				yield return new WaitForSeconds(parameters.timeToBuildState * m_Data.buildTimeFactor);
				SetStage(m_Stage + 1);
				AudioManager.PlaySound(m_Stage < lastStage ? SoundType.Game_Factory_ConstructionStep : SoundType.Game_Factory_ConstructionComplete, transform.position);
			}

			AudioManager.PlaySound(SoundType.Game_Factory_Active, transform.position);
			int radius = 1;
			Pollute(radius);
			while (m_Data.automaticPesticideIncrease && radius < parameters.infectRange)
			{
				yield return new WaitForSeconds(parameters.timeToInfectIncrease);
				radius++;
				Pollute(radius);
			}
		}

		private void SetStage(int in_Stage)
		{
			m_Stage = Mathf.Min(Mathf.Max(in_Stage, 0), Mathf.Max(0, m_StageObjects.Length - 1));
			for (int i = 0; i < m_StageObjects.Length; i++)
			{
				if (m_StageObjects[i] != null)
				{
					m_StageObjects[i].SetActive(i == m_Stage);
				}
			}
		}

		/// <summary>
		/// Turns the ring's tiles into their polluted kind; flowers and meadows become polluted
		/// desert, other tiles (towers, spawn points, polluted tiles) stay as they are.
		/// </summary>
		private void Pollute(int in_Radius)
		{
			HexGrid hexGrid = Level.Instance().GetHexGrid();
			foreach (AxialCoords coords in HexGridUtils.GetCoordRing(GetCoords(), in_Radius))
			{
				HexTile tile = hexGrid.GetHexTile(coords);
				if (tile == null)
				{
					continue;
				}
				switch (tile.hexTileType)
				{
					case HexTile.TileType.Meadow:
					case HexTile.TileType.Desert:
					case HexTile.TileType.Field:
						hexGrid.ReplaceHexTile(tile, HexTile.TileType.PollutedDesert);
						break;
					case HexTile.TileType.Forest:
						hexGrid.ReplaceHexTile(tile, HexTile.TileType.PollutedForest);
						break;
					case HexTile.TileType.Mountain:
						hexGrid.ReplaceHexTile(tile, HexTile.TileType.PollutedMountain);
						break;
					case HexTile.TileType.MountainBig:
						hexGrid.ReplaceHexTile(tile, HexTile.TileType.PollutedMountainBig);
						break;
					case HexTile.TileType.Water:
						hexGrid.ReplaceHexTile(tile, HexTile.TileType.PollutedWater);
						break;
				}
			}
		}
	}
}
