/*
 * Runs a special unit's attack: after a two-second delay it hops from enemy to enemy, placing
 * itself half a unit above each one, dealing a fixed damage and playing a hit sound, then plays an
 * end sound. Start reads damage and cooldown from the special-unit data. Attack launches the
 * hopping coroutine and reports an analytics event. GetEnemysInRange supplies each next group of
 * targets from around the wasp's latest position.
 */
using UnityEngine;
using System.Collections;

using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;

using System.Collections.Generic;
using DorneBex.BaF.GameAnalytics;

namespace DorneBex.BaF.Units
{
	public class BlackNinjaWasp : MonoBehaviour 
	{
		[SerializeField]
		private LayerMask m_EnemyLayer;

		[SerializeField]
		private float m_TimeToReachNextEnemy = 0.25f;

		private float m_CooldownTime;

		private float m_Damage = 10.0f;

		private float m_SearchForEnemyRange = 2.0f; 

		private void Start()
		{
			// The field's default of 10 is replaced here by the configured damage for this special
			// unit type.
			m_Damage = GameParams.unitDB.GetSpecialUnitData (UnitManager.SpecialUnityType.BlackNinjaWasp).damage;
			m_CooldownTime = GameParams.unitDB.GetSpecialUnitData (UnitManager.SpecialUnityType.BlackNinjaWasp).cooldownTime;
		}

		public void Attack()
		{
			EnemyMobileUnit[] enemys = FindObjectsOfType<EnemyMobileUnit>();
			StartCoroutine(AttackRangeRoutine());
			AudioManager.PlaySound(SoundType.Game_NinjaWasp_Start);

			// Send event to Unity Analytics
			string strEvent = UnityAnalyticsIntegration.EVENT_BLACK_NINJA_WASP;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// The level id is sent as "Level_" followed by the current level file's number, for
			// example Level_3.
			parameters.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Level.Instance().CurrentLevelFile.levelNumber);
			UnityAnalyticsIntegration.CustomEvent(strEvent, parameters);
		}

		/// <summary>
		/// This array variant visits the given enemies once, in order, skipping destroyed ones and
		/// any whose EnemyUnitData reports cloaking, and never searches for more targets.
		/// </summary>
		private IEnumerator AttackRoutine(EnemyMobileUnit[] in_Enemies)
		{
			yield return new WaitForSeconds(2.0f);
			
			bool isAtFirstEnemy = true;

			for(int i = 0; i < in_Enemies.Length; i++)
			{
				if (in_Enemies[i] != null && in_Enemies[i].GetComponent<EnemyUnitData>().isCurrentlyCloaked == false)
				{
					yield return new WaitForSeconds(m_TimeToReachNextEnemy);
					transform.position = in_Enemies[i].transform.position + new Vector3(0.0f, 0.5f, 0.0f);
	
					in_Enemies[i].TakeDamage(m_Damage);
					AudioManager.PlaySound(SoundType.Game_NinjaWasp_Hit);
				}
			}
			yield return new WaitForSeconds(0.5f);

			AudioManager.PlaySound(SoundType.Game_NinjaWasp_End);
		}

		private IEnumerator AttackRangeRoutine()
		{
			yield return new WaitForSeconds(2.0f);

			// Only one enemy seeds the first pass; with the default 0.25 s hop delay, the first
			// hit lands 2.25 s after Attack.
			EnemyMobileUnit currentEnemy = FindObjectOfType<EnemyMobileUnit>();
			List<EnemyMobileUnit> enemys = new List<EnemyMobileUnit>();
			enemys.Add(currentEnemy);
			if (currentEnemy == null)
			{
				yield return true;
			}
			
			bool isAtFirstEnemy = true;

	
			// Each pass hits the current list, then the next list is searched from wherever the
			// last hit left the wasp, so the chain follows enemies that stand within range of one
			// another.
			while (true)
			{
				for (int i = 0; i < enemys.Count; i++)
				{
					if(enemys[i] != null && enemys[i].enabled == true)
					{
						yield return new WaitForSeconds(m_TimeToReachNextEnemy);
						if (isAtFirstEnemy)
						{
							isAtFirstEnemy = false;
							// The child particle effect is switched on once, at the first hit, and
							// this routine does not switch it off again.
							GetComponentInChildren<ParticleSystem>(true).gameObject.SetActive(true);
						}
						transform.position = enemys[i].transform.position + new Vector3(0.0f, 0.5f, 0.0f);

						enemys[i].TakeDamage(m_Damage);
						AudioManager.PlaySound(SoundType.Game_NinjaWasp_Hit, enemys[i].transform.position);
					}

				}
				// repeat 
				enemys = GetEnemysInRange();
				// With nothing near its current position, it falls back to any enemy in the scene;
				// the loop ends when that finds none or a disabled one, which no pass would hit.
				if (enemys.Count == 0)
				{
					currentEnemy = FindObjectOfType<EnemyMobileUnit>();
					if (currentEnemy != null && currentEnemy.enabled)
					{
						enemys.Add(currentEnemy);
					}
				}

				if (enemys.Count == 0)
				{
					break;
				}
			}

			yield return new WaitForSeconds(0.5f);

			AudioManager.PlaySound(SoundType.Game_NinjaWasp_End);
		}

		/// <summary>
		/// Builds a fresh list on every call; an empty result means no enabled enemy is near the
		/// wasp's current position.
		/// </summary>
		private List<EnemyMobileUnit> GetEnemysInRange()
		{
			List<EnemyMobileUnit> enemys = new List<EnemyMobileUnit>();

			// Only enabled enemies on the configured enemy layer within two units are considered,
			// as the attack loop skips disabled ones.
			Collider[] col = Physics.OverlapSphere(transform.position, m_SearchForEnemyRange, m_EnemyLayer.value);
			for (int i = 0; i < col.Length; i++)
			{
				EnemyMobileUnit enemy = col[i].GetComponent<EnemyMobileUnit>();
				if(enemy != null && enemy.enabled)
				{
					enemys.Add(enemy);
				}
			}

			return enemys;
		}
	}
}
