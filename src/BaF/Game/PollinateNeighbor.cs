/*
 * Lets a fully stocked field tile spread its own tile type onto a neighbouring desert tile. The
 * tile is armed when its resources are full; once the level falls to m_ResourceLevelThreshold it
 * disarms and picks a random free desert neighbour. It then raises OnPollinationStart, plays a
 * flight effect after m_ParticleSpawnDelay, and m_TileSwapDelay later replaces the neighbour with
 * a new empty tile of this tile's type and raises OnPollinate. The tile must be filled again
 * before it can pollinate once more.
 */
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Audio;
using System.Collections;
using System.Collections.Generic;
using DorneBex.Utils;

namespace DorneBex.BaF.Game
{
	[RequireComponent(typeof(HexTile))]
	[RequireComponent(typeof(ResourceContainer))]
	public class PollinateNeighbor : MonoBehaviour
    {
		[SerializeField]
		private float m_ResourceLevelThreshold;

		[SerializeField]
		private Transform m_PollinationEffectPrefab;

		[SerializeField]
		private float m_TileSwapDelay = 1.5f;
		[SerializeField]
		private float m_ParticleSpawnDelay = 2f;
		
        public delegate void DelegatePollinate(HexTile in_Hextile);
        public static event DelegatePollinate OnPollinate;

        public delegate void DelegatePollinationStart(HexTile in_Hextile);
        public static event DelegatePollinationStart OnPollinationStart;

		/// <summary>
		/// Armed by OnAllResourcesFull, or by a full container at Start, and cleared as soon as a
		/// pollination is attempted, so at most one attempt happens per fill.
		/// </summary>
		private bool m_CanPollinate;

		private ResourceContainer m_ResourceContainer;
		private HexTile m_PollinatedHexTile;
		private HexTile m_HexTile;
		private HexGrid m_HexGrid;

		private void Start()
		{
			m_ResourceContainer = GetComponent<ResourceContainer>();
			m_ResourceContainer.OnAllResourcesFull += OnAllResourcesFull;
			m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;

			m_CanPollinate = m_ResourceContainer.AllResourcesFull();
			m_HexTile = GetComponent<HexTile>();
			m_HexGrid = Level.Instance().GetHexGrid();
		}

		private void Pollinate()
		{
			m_PollinatedHexTile = null;
			List<HexTile> potentialHexTiles = new List<HexTile>();

			//Get all neighbour hex tiles
			for (int i = 0; i < 6; i++)
			{
				// Indices 0 to 5 walk the six hex directions, and null results are skipped.
				HexTile potentialTile = m_HexGrid.GetHexTile(AxialCoords.GetNeighborCoords(m_HexTile.coords, i));
                
                if (potentialTile != null 
						&& potentialTile.hexTileType == HexTile.TileType.Desert 
						&& !m_HexGrid.IsTileBlocked(
							potentialTile.coords, 
							BlockFlags.BLOCKED_BY_TERRAIN | 
							BlockFlags.BLOCKED_BY_PATH |
							BlockFlags.BLOCKED_BY_HIVE | 
							BlockFlags.BLOCKED_BY_FACILITY))
                {
                    potentialHexTiles.Add(potentialTile);
                }
			}

			// With no free desert neighbour nothing happens, and the tile stays disarmed until it
			// is next filled.
			if (potentialHexTiles.Count > 0)
			{
				m_PollinatedHexTile = potentialHexTiles[Random.Range(0, potentialHexTiles.Count)];
                StartCoroutine(SpawnParticle(Quaternion.LookRotation(m_PollinatedHexTile.transform.position - transform.position)));
			}
		}

        private IEnumerator SpawnParticle(Quaternion in_Rotation)
		{
            if (OnPollinationStart != null)
            {
                OnPollinationStart(m_PollinatedHexTile);
            }
            
            yield return new WaitForSeconds(m_ParticleSpawnDelay);

            AudioManager.PlaySound(SoundType.Game_PollinateField_Flight, transform.position);

			Transform effectInstance = Instantiate(m_PollinationEffectPrefab);
			effectInstance.position = gameObject.transform.position;
            effectInstance.rotation = in_Rotation;

            // With the defaults, the swap lands 3.5 seconds after pollination starts: 2 seconds
            // before the effect and 1.5 after it.
            Invoke("SwapTile", m_TileSwapDelay);
        }

		private void SwapTile()
		{
			if (m_PollinatedHexTile != null)
			{
				AudioManager.PlaySound(SoundType.Game_PollinateField, m_PollinatedHexTile.transform.position);
				HexTile newHexTile = HexGridManager.Instance().CreateHexTile(m_HexTile.hexTileType);
                // The new tile starts with no available resources.
                newHexTile.resources.SetAvailableResourceLevel(0.0f);
                
                m_HexGrid.ReplaceHexTile(m_PollinatedHexTile, newHexTile, false);

				if (OnPollinate != null)
				{
					// The event carries the source tile, not the newly created one.
					OnPollinate(m_HexTile);
				}
			}
		}

		private void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
        {
			try
			{
				float resourceLevel = m_ResourceContainer.GetAvailableResourceLevel();
				if(m_CanPollinate && resourceLevel <= m_ResourceLevelThreshold)
				{
					m_CanPollinate = false;
					Pollinate();
				}
			}
			catch(System.Exception exc)
			{
				ExceptionHandler.HandleException(exc);
			}
        }

		private void OnAllResourcesFull(ResourceContainer in_ResourceContainer)
		{
			try
			{
				m_CanPollinate = true;
            }
			catch (System.Exception exc)
			{
				ExceptionHandler.HandleException(exc);
			}
		}
	}
}
