using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Runs a level's waves one after another, driven by Level.Update in scaled time. Before each
	/// wave its delay counts down; the wave then starts by itself or early through StartNextWave.
	/// The sub-waves of a wave run in turn: each waits its delay, then spawns its amount of units
	/// at its spawn point (1-based), one every spawnInterval seconds. A wave is completed when all
	/// its units are spawned and gone (killed or arrived at the hive); the next countdown starts
	/// then. Wave numbers in the events count from 1.
	/// </summary>
	public class WaveLogic
	{
		public delegate void DelegateWaveStarted(int in_Wave);
		public event DelegateWaveStarted OnWaveStarted;
		public delegate void DelegateWaveCompleted(int in_Wave);
		public event DelegateWaveCompleted OnWaveCompleted;
		public delegate void DelegateAllWavesDefeated();
		public event DelegateAllWavesDefeated OnAllWavesDefeated;
		public delegate void DelegateWaveStartedManually(int in_Wave, float in_TimeLeft);
		public event DelegateWaveStartedManually OnWaveStartedManually;

		private WaveConfig[] m_Waves;
		private List<EnemySpawner> m_Spawners;

		private int m_CurrentWaveIndex = 0;
		private int m_CurrentSubWaveIndex = 0;
		private bool m_WaveRunning = false;
		private bool m_AllWavesDefeated = false;
		private float m_Timer;
		private int m_SpawnedInSubWave = 0;
		private List<Unit> m_AliveUnits = new List<Unit>();

		public WaveLogic(WaveConfig[] in_Waves, List<EnemySpawner> in_Spawners)
		{
			m_Waves = in_Waves != null ? in_Waves : new WaveConfig[0];
			m_Spawners = in_Spawners;
			if (m_Waves.Length > 0)
			{
				m_Timer = m_Waves[0].delay;
			}
		}

		public void Update()
		{
			if (m_AllWavesDefeated)
			{
				return;
			}
			if (m_CurrentWaveIndex >= m_Waves.Length)
			{
				m_AllWavesDefeated = true;
				if (OnAllWavesDefeated != null)
					OnAllWavesDefeated();
				return;
			}

			m_Timer -= Time.deltaTime;
			if (!m_WaveRunning)
			{
				if (m_Timer <= 0.0f)
				{
					StartWave();
				}
				return;
			}

			UpdateSpawning();

			if (subWavesLeft == 0 && m_AliveUnits.Count == 0)
			{
				CompleteWave();
			}
		}

		/// <summary>
		/// Starts the coming wave before its countdown ends; does nothing while a wave runs.
		/// </summary>
		public void StartNextWave()
		{
			if (m_WaveRunning || m_CurrentWaveIndex >= m_Waves.Length)
			{
				return;
			}
			if (OnWaveStartedManually != null)
				OnWaveStartedManually(m_CurrentWaveIndex + 1, Mathf.Max(0.0f, m_Timer));
			StartWave();
		}

		private void StartWave()
		{
			m_WaveRunning = true;
			m_CurrentSubWaveIndex = 0;
			m_SpawnedInSubWave = 0;
			m_Timer = GetSubWaveDelay();
			if (OnWaveStarted != null)
				OnWaveStarted(m_CurrentWaveIndex + 1);
		}

		private void CompleteWave()
		{
			m_WaveRunning = false;
			int completedWave = m_CurrentWaveIndex + 1;
			m_CurrentWaveIndex++;
			if (m_CurrentWaveIndex < m_Waves.Length)
			{
				m_Timer = m_Waves[m_CurrentWaveIndex].delay;
			}
			if (OnWaveCompleted != null)
				OnWaveCompleted(completedWave);
		}

		private void UpdateSpawning()
		{
			UnitSpawnData[] subWaves = m_Waves[m_CurrentWaveIndex].subWaves;
			while (subWavesLeft > 0 && m_Timer <= 0.0f)
			{
				UnitSpawnData spawnData = subWaves[m_CurrentSubWaveIndex];
				if (m_SpawnedInSubWave < spawnData.amount)
				{
					Spawn(spawnData);
					m_SpawnedInSubWave++;
				}
				if (m_SpawnedInSubWave < spawnData.amount)
				{
					m_Timer += spawnData.spawnInterval;
				}
				else
				{
					m_CurrentSubWaveIndex++;
					m_SpawnedInSubWave = 0;
					m_Timer += GetSubWaveDelay();
				}
			}
		}

		private float GetSubWaveDelay()
		{
			UnitSpawnData[] subWaves = m_Waves[m_CurrentWaveIndex].subWaves;
			if (subWaves != null && m_CurrentSubWaveIndex < subWaves.Length)
			{
				return subWaves[m_CurrentSubWaveIndex].delay;
			}
			return 0.0f;
		}

		private void Spawn(UnitSpawnData in_SpawnData)
		{
			if (m_Spawners == null || m_Spawners.Count == 0)
			{
				return;
			}
			int spawnerIndex = Mathf.Min(Mathf.Max(in_SpawnData.spawnPoint - 1, 0), m_Spawners.Count - 1);
			Unit unit = m_Spawners[spawnerIndex].SpawnUnit(in_SpawnData.unitType);
			Track(unit);
		}

		private void Track(Unit in_Unit)
		{
			if (in_Unit != null && !m_AliveUnits.Contains(in_Unit))
			{
				m_AliveUnits.Add(in_Unit);
				in_Unit.OnUnitDestroyed += HandleUnitDestroyed;
			}
		}

		/// <summary>
		/// A killed enemy that splits on death leaves its offspring to the wave.
		/// </summary>
		private void HandleUnitDestroyed(Unit in_Unit)
		{
			in_Unit.OnUnitDestroyed -= HandleUnitDestroyed;
			m_AliveUnits.Remove(in_Unit);

			SpawnOnDeath spawnOnDeath = in_Unit.GetComponent<SpawnOnDeath>();
			if (spawnOnDeath != null && in_Unit.unitData.healthPoints <= 0.0f)
			{
				Track(spawnOnDeath.HandleUnitDestroyed(in_Unit));
			}
		}

		private int subWavesLeft
		{
			get
			{
				UnitSpawnData[] subWaves = m_Waves[m_CurrentWaveIndex].subWaves;
				return subWaves != null ? subWaves.Length - m_CurrentSubWaveIndex : 0;
			}
		}

		public int currentWaveIndex
		{
			get { return m_CurrentWaveIndex; }
		}

		public int currentSubWaveIndex
		{
			get { return m_CurrentSubWaveIndex; }
		}

		/// <summary>
		/// The waves not started yet.
		/// </summary>
		public int numberOfWavesLeft
		{
			get { return m_Waves.Length - m_CurrentWaveIndex - (m_WaveRunning ? 1 : 0); }
		}
	}
}
