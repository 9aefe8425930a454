/*
 * Sweeps pollution across the hex grid one column at a time as a scripted visual effect. Start
 * launches a coroutine that starts a column infection for columns 0 through m_MaxWidth minus one,
 * waiting m_TimeBetweenInfection seconds between columns. Each column coroutine sends particle
 * bursts from the column-0 tile of every row toward that row's tile in the column. It then waits
 * for the particle lifetime less 0.75 seconds and swaps each of those tiles for its polluted
 * variant. Particles come from a ParticleSystem on the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.ScriptSequence
{
	public class LevelInfector : MonoBehaviour
	{
		[SerializeField]
		private Color m_ColorOne;

		[SerializeField]
		private Color m_ColorTwo;

		[SerializeField]
		private int m_MaxWidth = 10;

		[SerializeField]
		private float m_TimeBetweenInfection = 2f;
		
		private void Start()
		{
			StartCoroutine(StartInfection());
		}

		private IEnumerator StartInfection()
		{
			// With the default width of 10 and 2 seconds between columns, the last column starts
			// 18 seconds after Start.
			for(int i = 0; i < m_MaxWidth; ++i)
			{
				StartCoroutine(InfectTiles(i, 2.5f));
				yield return new WaitForSeconds(m_TimeBetweenInfection);
			}
		}

		private IEnumerator InfectTiles(int in_Column, float in_StartLifeTime)
		{
			List<HexTile> tiles = new List<HexTile>();
			// For every row in the grid height, the tile in this column is collected, and a burst
			// is aimed at it from the same row's column-0 tile.
			for(int i = 0; i < Level.Instance().GetHexGrid().GetGridHeight(); ++i)
			{
				HexTile tile = Level.Instance().GetHexGrid().GetHexTile( AxialCoords.FromOffsetCoords( new OffsetCoords(in_Column, i)));
				tiles.Add(tile);
				HexTile startTile = Level.Instance().GetHexGrid().GetHexTile( AxialCoords.FromOffsetCoords( new OffsetCoords(0, i)));
				StartCoroutine(EmitParticle(startTile.transform.position, in_StartLifeTime, tile.transform.position - startTile.transform.position));

			}
			// With the 2.5 second lifetime passed in, the tiles change 1.75 seconds after the
			// bursts begin, while the particles are still alive.
			yield return new WaitForSeconds(in_StartLifeTime - 0.75f);
			for(int i = 0; i < tiles.Count; ++i)
			{
				HexTile tile = tiles[i];
				// Rows where the grid returned no tile are skipped.
				if(tile == null)
					continue;
				// Meadow, desert and field all become polluted desert, and tile types not listed
				// here are left unchanged.
				switch(tile.hexTileType)
				{
				case HexTile.TileType.Meadow :
				case HexTile.TileType.Desert :
				case HexTile.TileType.Field :
					Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedDesert);
					break;
				case HexTile.TileType.Forest :
					Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedForest);
					break;
				case HexTile.TileType.Mountain :
					Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedMountain);
					break;
				case HexTile.TileType.MountainBig :
					Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedMountainBig);
					break;
				case HexTile.TileType.Water :
					Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedWater);
					break;
				}
			}
		}

		private IEnumerator EmitParticle(Vector3 in_TilePosition, float in_StartLifeTime, Vector3 in_Direction)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			for(int p = 0; p < 12; ++p)
			{
				// Each of the 12 particles starts up to half a unit off in x and z and 0.15 up,
				// pushed half a unit toward the target. Its velocity is a small random upward
				// drift plus the target offset divided by the lifetime minus 0.5, with a floor of
				// 0.5. For a 2.5 second lifetime the divisor is 2, so a particle moves half the
				// offset each second.
				Vector3 randomVariation = new Vector3(Random.Range(-0.5f, 0.5f), 0.15f, Random.Range(-0.5f, 0.5f));
				ps.Emit( 
					randomVariation + in_Direction.normalized * 0.5f + in_TilePosition,
					Vector3.up * 0.125f * Random.Range(0.5f, 1.5f) + in_Direction / Mathf.Max(0.5f, in_StartLifeTime - 0.5f),
					GetComponent<ParticleSystem>().startSize,
					in_StartLifeTime, 
					Color.Lerp(m_ColorOne, m_ColorTwo, Random.Range(0f, 1f))
				);
				yield return new WaitForSeconds(0.005f);
			}
		}
		
	}
}
