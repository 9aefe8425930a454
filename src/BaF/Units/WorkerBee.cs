/*
 * Worker bee unit that reacts to enemy contact: a collider belonging to an infested bee infects
 * it, and from level 2 on any other enemy cages it, with a short invincibility after release.
 * Infection slows the bee and spreads both ways between bee and level when the bee reaches the
 * hive, and staying in a scorpion's heal radius for the heal time clears it. Caging raises the
 * static OnBeeInCage event, hides the bee, turns its collider off and switches its AI to
 * WorkerCagedState. OnEnabled and OnDisabled set up and tear down the level-completed
 * subscription, the cage and the effects, because instances are reused from an object pool.
 */
using System;
using System.Collections.Generic;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.SFX;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units 
{
	public class WorkerBee : MobileUnit
	{
		public delegate void DelegateBeeInCage(WorkerBee in_Bee);
		/// <summary>
		/// Static, so one subscription hears every bee; PutInCage raises it before the cage is
		/// spawned, while isCaged still reads false.
		/// </summary>
		public static event DelegateBeeInCage OnBeeInCage;

		// Member Variables
		[SerializeField] private float m_PostHitInvinciblityDuration = 1f;
		[SerializeField] private Transform m_InvincibilityEffect;
		[SerializeField] private Transform m_CagePrefab;
		[SerializeField] private ParticleSystem m_SpawnFX;

		/// <summary>
		/// Non-null exactly while the bee is caged; isCaged reads this field.
		/// </summary>
		private Transform m_CageInstance = null;
		private bool m_IsInvincible = false;

		private Infection m_InfectionFX;
		private bool m_IsInfected;
		/// <summary>
		/// True only while a HealInfection wait is pending; LeaveScorpionHealRadius clears it so an
		/// interrupted heal does nothing.
		/// </summary>
		private bool m_IsHealing;		
		private GameObject m_HealEffectInstance;
		/// <summary>
		/// Handle of the running heal coroutine, kept so it can be stopped on leaving the radius or
		/// on re-entering it.
		/// </summary>
		private Coroutine m_HealCoroutine;

		private bool m_PlayCageSounds = false;

		////////////////////////////////////////////////////////////////////////////////
		// Member Functions
		public bool isCaged 
		{
			get { return m_CageInstance != null; }
		}

		public bool isInfected
		{
			get { return m_IsInfected; }
		}

		/// <summary>
		/// Called each physics step while a collider overlaps, so each check returns early and the
		/// later checks only run for real enemy contact.
		/// </summary>
		private void OnTriggerStay(Collider in_Collider)
		{
			// Protect against hit while invincible
			if (m_IsInvincible)
			{
				return;
			}

			// Protect against target sphere collider
			if (in_Collider.gameObject.layer != LayerMask.NameToLayer("EnemyUnit") && 
			    in_Collider.gameObject.layer != LayerMask.NameToLayer("EnemyUnitCloaked"))
			{
				return;
			}

			// Extra protection against hitting bee in cage
			List<Building> buildings;
			// A bee whose coords match any registered building's coords is neither infected nor
			// caged here.
			UnitManager.Instance().GetRegisteredBuildings(out buildings);
			foreach (var building in buildings)
			{
				if (building.coords == coords)
				{
					return;
				}
			}

			// Infest the bee, if the collider belongs to an infested bee
			if (in_Collider.GetComponent<EnemyUnitData>().unitType == UnitManager.UnitType.Enemy_InfestedBee)
			{
				// Contact with an infested bee only infects and never cages, and it does nothing
				// more once the bee is infected.
				if (!m_IsInfected)
				{
					Infect();
				}
				return;
			}
			
			// Capture bee in cage
			if (!isCaged && unitData.unitType == UnitManager.UnitType.WorkerBee && 
			    Level.Instance().CurrentLevelFile.levelNumber > 1)
			{
				// Caging needs an uncaged bee of unit type WorkerBee and a level number above 1,
				// so level 1 never cages.
				PutInCage(in_Collider.transform);
			}
		}

		private void Update()
		{
			// play bee cage sound delayed cause it plays after hit
			if (m_PlayCageSounds)
			{
				AudioManager.PlaySound(SoundType.Game_BeeHit, transform.position);
				AudioManager.PlaySound(SoundType.Game_BeeCaged, transform.position);
				m_PlayCageSounds = false;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Emits one burst of 50 spawn particles.
			m_SpawnFX.Emit(50);

			// Check for infections in current level
			if (Level.Instance().IsInfected())
			{
				// A bee spawned into a level that is already infected starts infected.
				Infect();
			}
		}

		protected override void OnEnabled()
		{
			base.OnEnabled();

			// Removing before adding leaves exactly one subscription when a pooled bee is enabled
			// again.
			Level.OnLevelCompleted -= OnLevelCompleted;
			Level.OnLevelCompleted += OnLevelCompleted;

			// Setup infection tracking
			m_InfectionFX = GetComponent<Infection>();

			// Reset invincibilitiy - required for pooling
			m_IsInvincible = false;
			// Unity stops coroutines when the object is deactivated, so PostHitInvincibility may
			// never have cleared the flag and effect.
			m_InvincibilityEffect.gameObject.SetActive(false);
		}

		protected override void OnDisabled()
		{
			base.OnDisabled();

			Level.OnLevelCompleted -= OnLevelCompleted;

			if (m_CageInstance != null)
			{
				// Returning the cage to the pool and clearing the reference lets a reused bee
				// start uncaged.
				ObjectPool.Despawn(m_CageInstance.gameObject);
				m_CageInstance = null;
			}

			if (m_HealEffectInstance != null)
			{
				FXManager.DestroyFXInstance(m_HealEffectInstance);
			}
		}

		public void PutInCage(Transform in_EnemyTransform)
		{
			// A caged bee, or one with no AI controller, is ignored, so repeated triggers cage it
			// only once.
			if (m_CageInstance == null && m_AIController != null)
			{
				// check if worker is inside tower
				HexGrid hexGrid = Level.Instance().GetHexGrid();
				// Recomputes m_Coords from the current world position before looking up the tile.
				m_Coords = hexGrid.ConvertWorldCoordsToAxialCoords(transform.position);
				HexTile tile = hexGrid.GetHexTile(m_Coords);
				// if bee is inside a tower, move her to another tile first
				if (tile != null && tile.hexTileType == HexTile.TileType.Tower)
				{
					// Only the ring at distance 1 is searched; field, meadow, desert and polluted
					// desert tiles qualify.
					List<HexTile> ring = hexGrid.GetHexTileRing(m_Coords, 1);
					List<HexTile> availableTiles = new List<HexTile>();
					foreach (var ringTile in ring)
					{
						switch (ringTile.hexTileType)
						{
						case HexTile.TileType.Field:
						case HexTile.TileType.Meadow:
						case HexTile.TileType.Desert:
						case HexTile.TileType.PollutedDesert:
							availableTiles.Add (ringTile);
							break;
						}
					}
					// Picks the qualifying tile closest to the enemy: with distances 5 and 3,
					// index 1 wins, and strict < keeps the first tile on a tie. If none qualify,
					// resultIndex stays -1 and the bee stays in place.
					float nearestDist = float.MaxValue;
					int resultIndex = -1;
					for (int i = 0; i < availableTiles.Count; i++)
					{
						HexTile item = availableTiles[i];
						float dist = Vector3.Distance(item.transform.position, in_EnemyTransform.position);
						if (dist < nearestDist)
						{
							resultIndex = i;
							nearestDist = dist;
						}
					}
					if (resultIndex >= 0)
					{
						// result position in which bee freightens
						var resultTile = availableTiles[resultIndex];

						transform.position = resultTile.transform.position;
						Debug.Log("moved bee to nearest tile at " + resultTile.coords);
					}
				}

				// Broadcast event of bee in cage
				if (OnBeeInCage != null)
				{
					OnBeeInCage(this);
				}	

				// Put on the cage
				m_CageInstance = ObjectPool.Spawn<Transform>(m_CagePrefab,
				                                             transform,
				                                             new Vector3(transform.position.x, 0f, transform.position.z),
				                                             default(Quaternion));

				// Hide the bee
				m_RendererRoot.transform.localScale = Vector3.zero;

				// Disable own collider
				GetComponent<Collider>().enabled = false;

				// Switch states
				m_AIController.ExecuteTaskCommand(new UnitAIController.SetStateTaskCommand<WorkerCagedState>());
				// Idle is set after the caged state is requested; ReleaseFromCage undoes both.
				m_AIController.isIdle = true;

				// Play sfx
				AudioManager.PlaySound(SoundType.Game_BeeHit, transform.position);
				AudioManager.PlaySound(SoundType.Game_BeeCaged, transform.position);
			}
		}

		public void ReleaseFromCage() 
		{
			if (m_CageInstance != null && m_AIController != null)
			{
				// Remove cage
				ObjectPool.Despawn(m_CageInstance.gameObject);
				// With the reference null, isCaged reads false again, which WorkerTouchControl
				// checks to turn controls back on.
				m_CageInstance = null;

				// Show the bee
				m_RendererRoot.transform.localScale = Vector3.one;

				// Enable own collider
				GetComponent<Collider>().enabled = true;

				// End cage state
				m_AIController.ExecuteTaskCommand(new UnitAIController.StopCurrentTaskCommand());
				// Invincibility starts last, after the collider is back on, so OnTriggerStay
				// ignores the enemy that may still overlap and the bee is not caged again at once.
				m_AIController.isIdle = false;

				// Start invincibilitiy
				StartCoroutine(PostHitInvincibility());
				
				// Play sfx
				AudioManager.PlaySound(SoundType.Game_BeeCageFreed, transform.position);				
			}
		}

		private System.Collections.IEnumerator PostHitInvincibility()
		{
			m_IsInvincible = true;
			
			m_InvincibilityEffect.gameObject.SetActive (true);
			
			// Waits m_PostHitInvinciblityDuration seconds, 1 by default, during which
			// OnTriggerStay ignores all contact.
			yield return new WaitForSeconds(m_PostHitInvinciblityDuration);
			
			m_IsInvincible = false;
			
			m_InvincibilityEffect.gameObject.SetActive (false);		
		}

		private void Infect()
		{
			m_IsInfected = true;
			
			// Slows the bee by the SlowDownFactor custom attribute of the infested-bee enemy data.
			SlowDown(GameParams.unitDB.GetEnemyUnitData(UnitManager.UnitType.Enemy_InfestedBee).GetCustomAttribute(CustomAttribute.AttributeType.SlowDownFactor).floatValue);
			m_InfectionFX.ChangeInfection(true);

			AudioManager.PlaySound(SoundType.Game_BeeInfected, transform.position);
		}

		private System.Collections.IEnumerator HealInfection()
		{
			m_IsHealing = true;
			
			float delay = GameParams.globalParameters.scorpionParameters.healTime;
			
			Debug.Log("Scorpion Heal Time: " + delay);
			
			yield return new WaitForSeconds(delay);
			
			// Still true only if LeaveScorpionHealRadius did not run during the wait; otherwise
			// the heal is dropped and the bee stays infected.
			if (m_IsHealing == true)
			{
				m_IsInfected = false;
				m_IsHealing = false;

				// Calls SlowDown with 1 in place of the infection factor that Infect applied.
				SlowDown(1f);
				m_InfectionFX.ChangeInfection(false);
				
				// destroy health fx
				if (m_HealEffectInstance != null)
				{
					FXManager.DestroyFXInstance(m_HealEffectInstance);				
				}

				AudioManager.PlaySound(SoundType.Game_BeeHealed, transform.position);
			}
		}

		/// <summary>
		/// Only infected bees start a heal; a heal still running is stopped first, so
		/// m_HealCoroutine is the only one, which LeaveScorpionHealRadius stops.
		/// </summary>
		public void EnterScorpionHealRadius()
		{
			if (m_IsInfected)
			{
				if (m_HealCoroutine != null)
				{
					StopCoroutine(m_HealCoroutine);
				}
				m_HealCoroutine = StartCoroutine(HealInfection());
			}
		}

		public void LeaveScorpionHealRadius()
		{
			// Acts only while a heal is pending; the bee stays infected, and a later
			// EnterScorpionHealRadius restarts the full wait.
			if (m_IsHealing)
			{
				if (m_HealCoroutine != null)
				{
					StopCoroutine(m_HealCoroutine);
					m_HealCoroutine = null;
				}
				m_IsHealing = false;
				
				if (m_HealEffectInstance != null)
				{
					FXManager.DestroyFXInstance(m_HealEffectInstance);				
				}
			}
		}

		public void OnHiveArrived()
		{
			// Infect unit and level
			try
			{
				// Infection spreads both ways at the hive: an infected level infects the bee, and
				// an infected bee infects the level; when both already match, nothing changes.
				if (Level.Instance().IsInfected() && !m_IsInfected)
				{
					Infect();
				}
				else if (m_IsInfected && !Level.Instance().IsInfected())
				{
					Level.Instance().SetInfected(true);
				}
			}
			catch (Exception ex)
			{
                // Exceptions go to ExceptionHandler instead of propagating to the caller.
                ExceptionHandler.HandleException(ex);
			}
		}

		private void OnLevelCompleted()
		{
			try
			{
                // Subscribed in OnEnabled, so every enabled bee switches its AI to WinState when
                // the level completes.
                m_AIController.ExecuteTaskCommand(new UnitAIController.SetStateTaskCommand<WinState>());
			}
			catch (Exception ex)
			{
                ExceptionHandler.HandleException(ex);
			}
		}
	}
}
