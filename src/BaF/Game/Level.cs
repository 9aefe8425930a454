/*
 * Runs one level as a scene singleton: it builds the hex grid and its content from a LevelFile, or
 * uses the grid already in the scene, and owns the hive's resource container and honey-pot health.
 * It also drives the wave logic, harvest-rate tracking, unit sustenance and the water boost. Awake
 * loads the level, OnEnable subscribes to unit, gesture, resource and upgrade events and starts
 * the sustenance loop, and Update advances waves and timers while the level runs. Units call back
 * in to register harvests and mounted bees, to buy, upgrade or sell units, and to hand over
 * harvested resources. LevelCompleted and LevelFailed each clear the running flag, so whichever
 * comes first ends the level and the other does nothing; state changes go out through static
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.GameAnalytics;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.SFX;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.Utils.MeshBaking;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils.SystemTime;

using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DorneBex.BaF.Game
{
	public class Level : MonoBehaviour
	{
		public enum WaveDifficulty
		{
			Easy,
			Medium,
			Hard
		}

		public enum Strengh
		{
			Normal,
			Heal,
			Armor,
			HealArmor
		}

		/// <summary>
		/// Set in Awake, so Instance() returns the most recently awakened Level; nothing in this
		/// class clears it.
		/// </summary>
		private static Level g_Instance = null;

		public static string g_LevelFilename = string.Empty;
		[HideInInspector]
		public string levelFilename = string.Empty;
		/// <summary>
		/// Level to build. In Awake a pending LevelManager.levelToLoad replaces whatever was
		/// assigned in the inspector.
		/// </summary>
		public LevelFile levelFile = null;

		[SerializeField]
		private HexGrid m_HexGrid = null;
		[SerializeField]
		private EnemySpawner m_EnemySpawnerPrefab = null;
		[SerializeField]
		private Facility m_FacilityPrefab = null;
		[SerializeField]
		private PlaneController m_PlanePrefab = null;
		[SerializeField]
		private GameObject m_DungBeetlePrefab = null;

		/// <summary>
		/// Seconds between sustenance payments. PayUnitSustenance also divides by it to get
		/// per-second costs, so a value of zero would divide by zero there.
		/// </summary>
		[SerializeField]
		private float m_UnitSustenanceInterval = 1.0f;
		[SerializeField]
		private ResourcePickup m_ResourcePickupPrefab = null;
		[SerializeField]
		private Transform m_TileMarkerPrefab = null;

		private ResourceContainer m_ResourceContainer = null;

		/// <summary>
		/// Honey pots left at the hive. It is set from the config's inititialHealthPoints on load,
		/// lowered by attackers but never below zero, and read for the star rating.
		/// </summary>
		private int m_CurrentHealthPoints = 0;
		private List<Unit> m_FriendlyUnits = new List<Unit>();
		private EnemySpawner m_CurrentSpawner;
		/// <summary>
		/// Copied from the level file on load; pesticideTargets hands out a fresh array of it.
		/// </summary>
		private List<AxialCoords> m_PesticideTargets = new List<AxialCoords>();
		private bool m_Starving = false;

		private int m_LevelNumber = 0;
		/// <summary>
		/// Counts down to the next harvest-rate update. Because it starts at zero, the first
		/// running Update computes a rate at once and then restarts the countdown at
		/// m_HarvestRateInterval.
		/// </summary>
		private float m_HarvestRateTimer = 0.0f;
		/// <summary>
		/// Remaining worker-bee build cooldown in seconds; while above zero, ProduceMobileUnit
		/// refuses worker bees.
		/// </summary>
		private float m_WorkerBeeCooldownTimer = 0.0f;
		/// <summary>
		/// Full cooldown length, recomputed from global parameters and the bee production upgrade;
		/// GetRemainingNormalizedWorkerCooldown divides by it.
		/// </summary>
		private float m_WorkerBeeCooldownTime = 0.0f;
		/// <summary>
		/// True from the first line of Boost until the water runs out. It survives OnDisable, so
		/// OnEnable can resume the drain.
		/// </summary>
		private bool m_BoostActive = false;
		/// <summary>
		/// Field type each harvesting unit is on. There is one entry per unit, so a unit is counted
		/// at most once.
		/// </summary>
		private Dictionary<Unit, Hex.HexTile.TileType> m_Harvests = new Dictionary<Unit, Hex.HexTile.TileType>();
		/// <summary>
		/// Maps each mounted worker bee to its tower, kept in step by RegisterMountedBee and
		/// DeregisterMountedBee.
		/// </summary>
		private Dictionary<MobileUnit, Tower> m_MountedBees = new Dictionary<MobileUnit, Tower>();

		private bool m_IsInitialised = false;

		/// <summary>
		/// Gates Update and both level-ending methods; Initialise sets it true, and it turns false
		/// once the level is completed or failed.
		/// </summary>
		[SerializeField]
		private bool m_LevelRunning = false;

		/// <summary>
		/// Both flags are set through the write-only properties levelCompletedAtWavesDefeated and
		/// levelLooseIfHoneyEmpty. When one is false, defeating all waves or losing all honey pots
		/// no longer ends the level by itself.
		/// </summary>
		private bool m_LevelFinishedIfWavesDefeated = true;
		private bool m_LevelLostIfHoneyEmpty = true;
		private bool m_IsHiveInfected = false;
		private bool m_LevelCompleted = false;

		[SerializeField]
		private LevelConfig m_Config = null;

		[SerializeField]
		private RuntimeAnimatorController m_LevelIntroSequence;

		private Transform m_Marker;
		private Transform m_TileMarker;

		/// <summary>
		/// Per-second harvest of nectar, pollen and water over the last finished interval. HoneyDew
		/// is accumulated too but never turned into a rate.
		/// </summary>
		private ResourcePackage m_CurrentHarvestRate = new ResourcePackage();
		/// <summary>
		/// Sum of everything TransferHarvestedResources added since the last rate update; Update
		/// divides it by the interval and resets it.
		/// </summary>
		private ResourcePackage m_AccumulatedHarvestedResources = new ResourcePackage();
		/// <summary>
		/// Per-second sustenance cost of the last payment. Its water stays zero because water is
		/// not charged.
		/// </summary>
		private ResourcePackage m_CurrentTotalSustenanceCost = new ResourcePackage();
		private float m_HarvestRateInterval = 5.0f;
		private WaveLogic m_WaveLogic;
		private float m_PlayTimer = 0.0f;
		public bool isLevelStarted = false;

		private bool m_SpawnUpdateEnabled = true;
		/// <summary>
		/// Last amount reported for each resource type. OnAvailableResourcesChanged compares
		/// against it so that changes of zero raise nothing.
		/// </summary>
		private ResourcePackage m_PreviousResources = new ResourcePackage();

		#region Events
		public delegate void DelegateBuildingSelected(Building in_Building);
		public static event DelegateBuildingSelected OnBuildingSelected;

		public delegate void DelegateTileSelected(Hex.HexTile in_Tile, AxialCoords in_TileCoords);
		public static event DelegateTileSelected OnTileSelected;

		public delegate void DelegateUnitSelected(Unit in_Unit);
		public static event DelegateUnitSelected OnUnitSelected;

		public delegate void DelegateResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount);
		public static event DelegateResourcesUpdated OnResourcesUpdated;

		public delegate void DelegateHoneyDewAdded(float in_NewAmount);
		/// <summary>
		/// Receives the new honeydew total, not the amount added.
		/// </summary>
		public static event DelegateHoneyDewAdded OnHoneyDewAdded;

		public delegate void DelegateLevelLoaded();
		public static event DelegateLevelLoaded OnLevelLoaded;
		public delegate void DelegateLevelUnloaded();
		public static event DelegateLevelUnloaded OnLevelUnloaded;
		public delegate void DelegateLevelCompleted();
		public static event DelegateLevelCompleted OnLevelCompleted;
		public delegate void DelegateLevelFailed();
		public static event DelegateLevelFailed OnLevelFailed;

		public delegate void DelegateWaveCompleted(int in_Wave);
		public static event DelegateWaveCompleted OnWaveCompleted;
		public delegate void DelegateWaveStarted(int in_Wave);
		public static event DelegateWaveStarted OnWaveStarted;

		public delegate void DelegateHiveTemperatureChanged(float in_Delta, float in_NewTemperature);
		public static event DelegateHiveTemperatureChanged OnHiveTemperatureChanged;
		public delegate void DelegateOverheatStarted();
		public static event DelegateOverheatStarted OnOverheatStarted;
		public delegate void DelegateOverheatEnded();
		public static event DelegateOverheatEnded OnOverheatEnded;

		public delegate void DelegateBoostLevelReached();
		public static event DelegateBoostLevelReached OnBoostLevelReached;
		public delegate void DelegateBoostStarted();
		public static event DelegateBoostStarted OnBoostStarted;
		public delegate void DelegateBoostEnded();
		public static event DelegateBoostEnded OnBoostEnded;

		public delegate void DelegateCancelHarvest(HexTile.TileType in_FieldType);
		public static event DelegateCancelHarvest OnCancelHarvest;
		public delegate void DelegateHarvestRegistered(HexTile.TileType in_FieldType, Unit in_Unit);
		public static event DelegateHarvestRegistered OnHarvestRegistered;
		public delegate void DelegateHarvestDeregistered(HexTile.TileType in_FieldType, Unit in_Unit);
		public static event DelegateHarvestDeregistered OnHarvestDeregistered;

		public delegate void DelegateMountedBeeRegistered(MobileUnit in_WorkerBee, Tower in_Tower);
		public static event DelegateMountedBeeRegistered OnMountedBeeRegistered;
		public delegate void DelegateMountedBeeDeregistered(MobileUnit in_WorkerBee, Tower in_Tower);
		public static event DelegateMountedBeeDeregistered OnMountedBeeDeregistered;

		/// <summary>
		/// Passes the current honey pots and, as the maximum, the config's initial amount.
		/// </summary>
		public delegate void DelegateHealthPointsChanged(int in_NewHealthPoints, int in_MaxHealthPoints);
		public static event DelegateHealthPointsChanged OnHealthPointsChanged;

		public delegate void DelegateHiveInfectionStateChanged(bool in_NewState);
		public static event DelegateHiveInfectionStateChanged OnHiveInfectionStateChanged;
		public event DelegateHiveInfectionStateChanged OnHiveInfectionStateChangedNonStatic;
		#endregion

		/// <summary>
		/// A level file from LevelManager or the inspector, or a missing grid, goes through
		/// LoadLevelData. Otherwise the scene's own grid is initialised without file data. Unity
		/// runs Awake before OnEnable, so m_ResourceContainer is set before OnEnable subscribes to
		/// it.
		/// </summary>
		private void Awake()
		{
			g_Instance = this;
			m_ResourceContainer = GetComponent<ResourceContainer>();

			if (LevelManager.levelToLoad != null)
			{
				levelFile = LevelManager.levelToLoad;
			}
			if (m_HexGrid == null || levelFile != null)
			{
				// The config is cleared so that it comes from the loaded level file. It is not kept
				// from the serialized field, which the scene's own grid uses.
				m_Config = null;
				LoadLevelData(levelFile);
			}
			else
			{
				Initialise(null);
			}

			HexMenuContextObject.ResetEnabledObjectTypes();
		}

		public static Level Instance()
		{
			return g_Instance;
		}

		/// <summary>
		/// Does nothing unless the level runs. The wave logic steps unless spawn updates are off,
		/// there is no wave logic, or a character dialog is open. The harvest-rate timer and the
		/// worker-bee cooldown count down on every running frame.
		/// </summary>
		private void Update()
		{
			if (m_LevelRunning)
			{
				if (m_SpawnUpdateEnabled && m_WaveLogic != null && !DorneBex.BaF.UI.CharacterDialog.isActive)
				{
					m_WaveLogic.Update();
				}
				m_HarvestRateTimer -= Time.deltaTime;

				// Turns the interval's total into a per-second rate, then starts a new interval;
				// e.g. 20 nectar gathered over the 5-second interval gives 4 per second.
				if (m_HarvestRateTimer <= 0.0f)
				{
					//Finalize Honeydew per seconds rate
					m_CurrentHarvestRate.nectar = m_AccumulatedHarvestedResources.nectar / m_HarvestRateInterval;
					m_CurrentHarvestRate.pollen = m_AccumulatedHarvestedResources.pollen / m_HarvestRateInterval;
					m_CurrentHarvestRate.water = m_AccumulatedHarvestedResources.water / m_HarvestRateInterval;
					m_AccumulatedHarvestedResources.Reset();
					m_HarvestRateTimer = m_HarvestRateInterval;
				}

				// The timer may end slightly below zero. ProduceMobileUnit only checks for above
				// zero, and GetRemainingNormalizedWorkerCooldown clamps the result.
				if (m_WorkerBeeCooldownTimer > 0.0f)
				{
					m_WorkerBeeCooldownTimer -= Time.deltaTime;
				}
				// Track the play time while the game is not paused
				if (!PauseManager.IsPaused())
				{
					m_PlayTimer += Time.deltaTime;
				}
			}
		}

		private void OnEnable()
		{
			// Each handler is removed before it is added, so enabling twice without a disable in
			// between still leaves one subscription per handler.
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GestureManager.OnGestureDetected += OnGestureDetected;
			UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
			UnitManager.OnBuildingRegistered += OnBuildingRegistered;
			UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
			UnitManager.OnBuildingDeregistered += OnBuildingDeregistered;
			UnitManager.OnUnitRegistered -= OnUnitRegistered;
			UnitManager.OnUnitRegistered += OnUnitRegistered;
			UnitManager.OnUnitDeregistered -= OnUnitDeregistered;
			UnitManager.OnUnitDeregistered += OnUnitDeregistered;
			OnLevelCompleted -= HandleLevelCompleted;
			OnLevelCompleted += HandleLevelCompleted;
			OnLevelFailed -= HandleLevelFailed;
			OnLevelFailed += HandleLevelFailed;

			m_ResourceContainer.OnAvailableResourcesChanged -= OnAvailableResourcesChanged;
			m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;
			PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
			PersistenceManager.OnPermanentUpgradeUnlocked += HandlePermanentUpgradeUnlocked;

			// The sustenance loop reschedules itself, so this single start keeps it running until
			// OnDisable stops all coroutines.
			StartCoroutine(PayUnitSustenance());
			// A boost that OnDisable stopped runs on.
			if (m_BoostActive)
			{
				StartCoroutine(Boost());
			}
		}

		/// <summary>
		/// Coroutines are stopped first, which also ends the sustenance loop and any running boost
		/// (OnEnable starts both again).
		/// </summary>
		private void OnDisable()
		{
			StopAllCoroutines();
			// Raised on every disable, not only when the level is destroyed.
			if (OnLevelUnloaded != null)
				OnLevelUnloaded();

			GestureManager.OnGestureDetected -= OnGestureDetected;
			UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
			UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
			UnitManager.OnUnitRegistered -= OnUnitRegistered;
			UnitManager.OnUnitDeregistered -= OnUnitDeregistered;
			OnLevelCompleted -= HandleLevelCompleted;
			OnLevelFailed -= HandleLevelFailed;

			m_ResourceContainer.OnAvailableResourcesChanged -= OnAvailableResourcesChanged;
			PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
		}

		/// <summary>
		/// With level data, the current grid is replaced by one made from the file, leftovers of
		/// the previous layout are cleared, and the file's config is taken over. Then the runtime
		/// or editor setup runs, depending on Application.isPlaying. Afterwards the level counts as
		/// running, the play timer restarts, and every resource amount is recorded as the baseline
		/// for change events before OnLevelLoaded fires.
		/// </summary>
		private void Initialise(LevelFile in_LevelData)
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			m_ResourceContainer = GetComponent<ResourceContainer>();
			m_Marker = transform.FindChild("Marker");
			HideMarker();

			if (in_LevelData != null)
			{
				levelFile = in_LevelData;
				if (m_HexGrid != null)
				{
					// DestroyImmediate removes the old grid at once, before the new grid is
					// created below.
					DestroyImmediate(m_HexGrid.gameObject);
				}

				Stopwatch hexGridSW = Stopwatch.StartNew();
				m_HexGrid = HexGridManager.Instance().CreateHexGrid(in_LevelData.hexGridWidth, in_LevelData.hexGridHeight, in_LevelData.hexGridData, in_LevelData.borderTileTypes, in_LevelData.borderEdgeTileType);
				hexGridSW.Stop();
				Debug.Log("HexGrid loading time: " + hexGridSW.Elapsed);
				
				// Runs before the runtime setup creates spawners and factories for the new layout.
				ClearLevel();
				m_Config = in_LevelData.config;
			}


			if (Application.isPlaying)
			{
				Stopwatch initSW = Stopwatch.StartNew();
				InitialiseForRuntime(in_LevelData);
				initSW.Stop();
				Debug.Log("initialisation time: " + initSW.Elapsed);
				initSW.Reset();
				initSW.Start();
				InitialiseEnemies();
				initSW.Stop();
				Debug.Log("enemy initialisation time: " + initSW.Elapsed);
			}
			else
			{
				InitialiseForEditor(in_LevelData);
			}

			m_LevelRunning = true;
			isLevelStarted = true;
			m_LevelCompleted = false;
			m_PlayTimer = 0.0f;

			// Later resource changes are compared against these loaded amounts, so the loaded
			// values themselves are not reported again as a change.
			foreach (var resourceType in FieldResource.GetTypes())
			{
				m_PreviousResources.SetResource(resourceType, m_ResourceContainer.GetAvailableResources(resourceType));
			}

			if (OnLevelLoaded != null)
				OnLevelLoaded();

			// A level on the scene's own grid has no level file to number or report.
			if (Application.isPlaying && in_LevelData != null)
			{
				// m_LevelNumber comes from LevelManager's index, and the completed and failed
				// analytics events report it. The started event below uses the file's own
				// levelNumber instead.
				m_LevelNumber = Singleton<LevelManager>.Instance.GetLevelIndex(in_LevelData);
				Debug.Log("level number = " + m_LevelNumber);
				var eventName = UnityAnalyticsIntegration.EVENT_LEVEL_STARTED;
				var eventParams = new Dictionary<string, object>
				{
					{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + in_LevelData.levelNumber }
				};
				UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
			}

			stopwatch.Stop();
			Debug.Log("Level loading time: " + stopwatch.Elapsed);
		}

		/// <summary>
		/// Fills a playing level in a fixed order: script sequences, hive position and hit handler,
		/// starting worker bees, resource capacities and amounts, spawners and wave logic, towers,
		/// zombees, dung beetle balls, the pesticide plane, and factories. Health, tower unlocks
		/// and the worker-bee cooldown come last. Without in_LevelData the file-driven steps are
		/// skipped, but towers already in the scene are still destroyed.
		/// </summary>
		private void InitialiseForRuntime(LevelFile in_LevelData)
		{
			// Without level data (the scene's own grid) there is no level script sequence.
			ScriptSequenceManager.SetLevelScriptSequence_(in_LevelData != null ? in_LevelData.scriptSequence : null);
			ScriptSequenceManager.SetLevelScriptSequence_(m_LevelIntroSequence);

			if (in_LevelData != null)
			{
				// With a file the hive takes its stored coordinates; without one they are derived
				// from where the hive object already stands.
				BeeHive.Instance().coords = in_LevelData.hivePosition;
			}
			else
			{
				BeeHive.Instance().coords = m_HexGrid.ConvertWorldCoordsToAxialCoords(BeeHive.Instance().transform.position);
			}
			// Removing before adding keeps a single OnAttackerReachedHive subscription on the hive
			// across reloads.
			BeeHive.Instance().OnUnitEnterRange -= OnAttackerReachedHive;
			BeeHive.Instance().OnUnitEnterRange += OnAttackerReachedHive;

			// Create starting worker bees
			for (int i = in_LevelData != null ? in_LevelData.honeyBeeStartCount : 0; i > 0; i--)
			{
				// Each starting bee is placed on the hex at (q-1, r+1) from the hive and jittered
				// by up to half a unit on x and z. It faces 150 degrees about the up axis, give or
				// take 30.
				var workerBee = UnitManager.Instance().CreateFriendlyUnit(UnitManager.UnitType.WorkerBee) as MobileUnit;
				workerBee.coords = new AxialCoords(BeeHive.Instance().coords.q - 1, BeeHive.Instance().coords.r + 1);
				workerBee.transform.position += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, UnityEngine.Random.Range(-0.5f, 0.5f));
				workerBee.transform.rotation = Quaternion.AngleAxis(150f + UnityEngine.Random.Range(-30f, 30f), Vector3.up);
			}
			// Reset Resources
			FieldResource.ResourceType[] resourceTypes = FieldResource.GetTypes();
			foreach (FieldResource.ResourceType resourceType in resourceTypes)
			{
				// A configured capacity of -1 means unlimited and becomes float.MaxValue.
				float maxCapacity = m_Config.initialResourceCapacities.GetResource(resourceType);
				if (maxCapacity == -1)
				{
					maxCapacity = float.MaxValue;
				}
				m_ResourceContainer.ChangeResourceCapacity(resourceType, maxCapacity);
			}
			// The loop covers HoneyDew and nectar as well. HoneyDew then gets a fixed 10000 and
			// nectar is recomputed with its upgrade, so the config's capacities for those two are
			// replaced.
			m_ResourceContainer.ChangeResourceCapacity(FieldResource.ResourceType.HoneyDew, 10000f);
			UpdateNectarCapacity();
			// Amounts are set only after all capacities are in place.
			m_ResourceContainer.SetAvailableResources(m_Config.initialResources);

			// Create spawners
			if (in_LevelData != null && in_LevelData.spawnPoints != null)
			{
				var spawners = new List<EnemySpawner>();
				foreach (SpawnPointData spawnPoint in in_LevelData.spawnPoints)
				{
					if (spawnPoint != null)
					{
						// Each spawner gets a new ID. A spawn point without a stored path lets the
						// spawner generate one; otherwise the stored path is used.
						EnemySpawner spawner = Instantiate(m_EnemySpawnerPrefab.transform).GetComponent<EnemySpawner>();
						spawner.GenerateID();
						bool generatePath = (spawnPoint.path == null || spawnPoint.path.Count == 0);
						spawner.SetSpawnCoords(spawnPoint.spawnPosition, generatePath);
						if (!generatePath)
						{
							spawner.SetPath(spawnPoint.path);
						}
						spawners.Add(spawner);
						spawner.GetComponent<SpawnPointMeshSwitcher>().SetType(spawnPoint.type, spawnPoint.spawnPosition);

						// The tile under the spawner is swapped for a SpawnPoint tile.
						var spawnPointTile = Level.Instance().GetHexGrid().GetHexTile(spawnPoint.spawnPosition);
						Level.Instance().GetHexGrid().ReplaceHexTile(spawnPointTile, HexGridManager.Instance().CreateHexTile(HexTile.TileType.SpawnPoint), false);
					}
				}

				// Setup waves
				m_WaveLogic = new WaveLogic(in_LevelData.config.waves, spawners);
				// Wave logic is built only when the file lists spawn points. Without them
				// m_WaveLogic stays null, and Update checks for that before stepping it. Its wave
				// events are routed through the handlers in the Event Senders region.
				m_WaveLogic.OnWaveCompleted += HandleWaveCompleted;
				m_WaveLogic.OnWaveStarted += HandleWaveStarted;
				m_WaveLogic.OnAllWavesDefeated += OnAllWavesDefeated;
				m_WaveLogic.OnWaveStartedManually += HandleWaveStartedManually;
			}

			// Every tower already in the scene is destroyed before the file's towers are created,
			// whether or not a file is given.
			Tower[] towers = FindObjectsOfType<Tower>();
			for (int i = 0; i < towers.Length; i++)
			{
				towers[i].Destroy();
			}

			if (in_LevelData != null && in_LevelData.towers != null)
			{
				foreach (TowerData towerData in in_LevelData.towers)
				{
					if (towerData != null)
					{
						Unit tower = UnitManager.Instance().CreateFriendlyUnit(towerData.type);
						tower.coords = towerData.coords;
						// A tower marked beeInside gets a newly created worker bee mounted into
						// it.
						if (towerData.beeInside)
						{
							MobileUnit workerBee = UnitManager.Instance().CreateFriendlyUnit(UnitManager.UnitType.WorkerBee) as MobileUnit;
							(tower as Tower).MountWorkerBee(workerBee);
						}
						(tower.unitData as FriendlyUnitData).level = towerData.level;

						// The tower's tile becomes a Tower tile; SellUnit turns such a tile back
						// into Desert.
						var hextile = m_HexGrid.GetHexTile(towerData.coords);
						if (hextile != null)
						{
							m_HexGrid.ReplaceHexTile(hextile, HexGridManager.Instance().CreateHexTile(HexTile.TileType.Tower), false);
						}
					}
				}
			}

			if (in_LevelData != null && in_LevelData.zombeeHoodPositions != null)
			{
				foreach (AxialCoords pos in in_LevelData.zombeeHoodPositions)
				{
					// Each zombee hood position gets an enemy FighterBee.
					var zombee = UnitManager.Instance().CreateEnemyUnit(UnitManager.UnitType.FighterBee);
					zombee.coords = pos;
				}
			}

			if (in_LevelData != null && in_LevelData.dungBeetleBallPositions != null)
			{
				foreach (AxialCoords pos in in_LevelData.dungBeetleBallPositions)
				{
					var dungBeetleBall = Instantiate(m_DungBeetlePrefab, m_HexGrid.ConvertAxialCoordsToWorldCoords(pos), Quaternion.identity);
					dungBeetleBall.GetComponent<DungBeetleBall>().PlaceInLevel(pos);
				}
			}

			if (in_LevelData != null && in_LevelData.pesticideTargets != null)
			{
				// Targets are cleared and refilled, and a single plane is spawned for all of them.
				m_PesticideTargets.Clear();
				foreach (PesticideData target in in_LevelData.pesticideTargets)
				{
					m_PesticideTargets.Add(target.targetCoords);
				}
				Instantiate(m_PlanePrefab.gameObject);
			}

			if (in_LevelData != null && in_LevelData.factoryData != null)
			{
				foreach (FactoryData fac in in_LevelData.factoryData)
				{
					Facility factory = Instantiate(m_FacilityPrefab);
					factory.Initialize(fac);
					factory.transform.parent = this.transform;
				}
			}

			// Setup level config
			if (m_Config != null)
			{
				m_CurrentHealthPoints = m_Config.inititialHealthPoints;
			}


			// Unlock towers
			foreach (var towerType in m_Config.unlockedTowers)
			{
				PersistenceManager.UnlockTower(towerType);
			}

			// Computed here so the cooldown has a length before the first worker bee is built.
			UpdateWorkerBeeCooldownTime();

			// Read through IsInitialised; only this runtime path sets it.
			m_IsInitialised = true;
		}

		/// <summary>
		/// In the editor, only the object tagged Hive is moved onto the file's hive position, so
		/// in_LevelData must not be null here.
		/// </summary>
		private void InitialiseForEditor(LevelFile in_LevelData)
		{
			GameObject hive = GameObject.FindGameObjectWithTag("Hive");
			hive.transform.position = m_HexGrid.ConvertAxialCoordsToWorldCoords(in_LevelData.hivePosition);
		}

		/// <summary>
		/// Pre-populates the object pool with one instance each of every unlocked tower type and
		/// its two upgrades.
		/// </summary>
		private void InitialiseTowers()
		{
			InitialiseTower(UnitManager.UnitType.MGTower);
			InitialiseTower(UnitManager.UnitType.MGTower_Upgrade1);
			InitialiseTower(UnitManager.UnitType.MGTower_Upgrade2);
			InitialiseTower(UnitManager.UnitType.HeavyTower);
			InitialiseTower(UnitManager.UnitType.HeavyTower_Upgrade1);
			InitialiseTower(UnitManager.UnitType.HeavyTower_Upgrade2);
			InitialiseTower(UnitManager.UnitType.BombardierBeetle);
			InitialiseTower(UnitManager.UnitType.BombardierBeetle_Upgrade1);
			InitialiseTower(UnitManager.UnitType.BombardierBeetle_Upgrade2);
			InitialiseTower(UnitManager.UnitType.MineThrower);
			InitialiseTower(UnitManager.UnitType.MineThrower_Upgrade1);
			InitialiseTower(UnitManager.UnitType.MineThrower_Upgrade2);
			InitialiseTower(UnitManager.UnitType.WatchTower);
			InitialiseTower(UnitManager.UnitType.WatchTower_Upgrade1);
			InitialiseTower(UnitManager.UnitType.WatchTower_Upgrade2);
			InitialiseTower(UnitManager.UnitType.SlowDownTower);
			InitialiseTower(UnitManager.UnitType.SlowDownTower_Upgrade1);
			InitialiseTower(UnitManager.UnitType.SlowDownTower_Upgrade2);
		}

		private void InitialiseTower(UnitManager.UnitType in_UnitType)
		{
			if (PersistenceManager.IsTowerUnlocked(in_UnitType))
			{
				InitialiseUnit(in_UnitType, 1, LayerMask.NameToLayer("Building"));
			}
		}

		/// <summary>
		/// Sizes each enemy pool to the largest total that type reaches within a single wave.
		/// Sub-waves of one wave are summed, but separate waves are not. For example, one wave with
		/// sub-waves of 5 and 3 of a type and a later wave with 6 of it give a pool of 8.
		/// </summary>
		private void InitialiseEnemies()
		{
			Dictionary<UnitManager.UnitType, int> enemyTypes = new Dictionary<UnitManager.UnitType, int>();
			for (int i = 0; i < m_Config.waves.Length; i++)
			{
				WaveConfig wave = m_Config.waves[i];
				Dictionary<UnitManager.UnitType, int> currentWaveEnemyTypes = new Dictionary<UnitManager.UnitType, int>();
				for (int j = 0; j < wave.subWaves.Length; j++)
				{
					UnitSpawnData spawnData = wave.subWaves[j];
					if (currentWaveEnemyTypes.ContainsKey(spawnData.unitType))
					{
						currentWaveEnemyTypes[spawnData.unitType] += spawnData.amount;
					}
					else
					{
						currentWaveEnemyTypes.Add(spawnData.unitType, spawnData.amount);
					}
				}
				foreach (var enemyType in currentWaveEnemyTypes)
				{
					if (enemyTypes.ContainsKey(enemyType.Key))
					{
						if (enemyTypes[enemyType.Key] < currentWaveEnemyTypes[enemyType.Key])
						{
							enemyTypes[enemyType.Key] = currentWaveEnemyTypes[enemyType.Key];
						}
					}
					else
					{
						enemyTypes.Add(enemyType.Key, enemyType.Value);
					}
				}
			}
			foreach (var enemyType in enemyTypes)
			{
				InitialiseUnit(enemyType.Key, enemyType.Value, LayerMask.NameToLayer("EnemyUnit"));
			}
		}

		/// <summary>
		/// Spawns in_Amount pooled instances of the type's prefab and gathers the renderers of
		/// every instance that has a BakedObject. It passes them to the mesh baker under in_Layer
		/// and the unit type's name, then deactivates the resulting baked object if there is one.
		/// Types without a prefab are skipped.
		/// </summary>
		private void InitialiseUnit(UnitManager.UnitType in_UnitType, int in_Amount, int in_Layer)
		{
			Unit prefab = UnitManager.Instance().GetUnitPrefab(in_UnitType);
			if (prefab != null)
			{
				var spawnedObjects = new List<GameObject>();
				ObjectPool.Populate(prefab.gameObject, in_Amount, spawnedObjects);

				var renderers = new List<GameObject>();
				foreach (var spawned in spawnedObjects)
				{
					var bakedObject = spawned.GetComponent<BakedObject>();
					if (bakedObject != null)
					{
						renderers.AddRange(bakedObject.GetAllRenderers());
					}
				}

				MeshBakerManager.Instance.Bake(renderers.ToArray(), in_Layer, prefab.unitType.ToString());
				var bakedObj = MeshBakerManager.Instance.GetBakedMeshObject(in_Layer, prefab.unitType.ToString());
				if (bakedObj != null)
				{
					bakedObj.SetActive(false);
				}
			}
		}

		public void Restart()
		{
			Singleton<LevelManager>.Instance.LoadLevel(levelFile, false);
		}

		/// <summary>
		/// A unit already registered is ignored, even under another field type, and raises no
		/// event.
		/// </summary>
		public void RegisterHarvest(HexTile.TileType in_FieldType, Unit in_Unit)
		{
			if (!m_Harvests.ContainsKey(in_Unit))
			{
				m_Harvests[in_Unit] = in_FieldType;
				if (OnHarvestRegistered != null)
					OnHarvestRegistered(in_FieldType, in_Unit);
			}
		}

		/// <summary>
		/// The lookup is by unit only; in_FieldType is just passed on to the event.
		/// </summary>
		public void DeregisterHarvest(HexTile.TileType in_FieldType, Unit in_Unit)
		{
			if (m_Harvests.ContainsKey(in_Unit))
			{
				m_Harvests.Remove(in_Unit);
				if (OnHarvestDeregistered != null)
					OnHarvestDeregistered(in_FieldType, in_Unit);
			}
		}

		/// <summary>
		/// A bee already registered keeps its first tower, and a second registration raises no
		/// event.
		/// </summary>
		public void RegisterMountedBee(MobileUnit in_WorkerBee, Tower in_Tower)
		{
			if (!m_MountedBees.ContainsKey(in_WorkerBee))
			{
				m_MountedBees.Add(in_WorkerBee, in_Tower);
				if (OnMountedBeeRegistered != null)
					OnMountedBeeRegistered(in_WorkerBee, in_Tower);
			}
		}

		public void DeregisterMountedBee(MobileUnit in_WorkerBee, Tower in_Tower)
		{
			if (m_MountedBees.ContainsKey(in_WorkerBee))
			{
				m_MountedBees.Remove(in_WorkerBee);
				if (OnMountedBeeDeregistered != null)
					OnMountedBeeDeregistered(in_WorkerBee, in_Tower);
			}
		}

		/// <summary>
		/// Only raises OnCancelHarvest; its listeners decide which harvests stop.
		/// </summary>
		public void CancelHarvest(HexTile.TileType in_FieldType)
		{
			if (OnCancelHarvest != null)
				OnCancelHarvest(in_FieldType);
		}

		/// <summary>
		/// Stops the first unit found harvesting in_FieldType by resetting its AI controller, and
		/// returns that unit, or null when none harvests that type. Which unit is first follows the
		/// dictionary's enumeration order. The method returns right after the reset, ending the
		/// enumeration there.
		/// </summary>
		public Unit CancelSingleHarvest(HexTile.TileType in_FieldType)
		{
			foreach (var unit in m_Harvests.Keys)
			{
				var fieldType = m_Harvests[unit];
				if (fieldType == in_FieldType)
				{
					unit.AIController.Reset(); // interrupts worker and leaves field
					return unit;
				}
			}
			return null;
		}

		public bool HealUnit(Unit in_Unit)
		{
			return false;
		}

		/// <summary>
		/// Only the first call while the level runs has any effect; later calls find the level
		/// stopped. OnAttackerReachedHive calls this method by name through Invoke, so renaming it
		/// breaks that call.
		/// </summary>
		public void LevelFailed()
		{
			Debug.Log("Level.LevelFailed Enter");
			if (m_LevelRunning)
			{
				ScriptSequenceManager.LevelFailed();
				m_LevelRunning = false;
				Debug.Log("Level.LevelFailed Event Call");
				if (OnLevelFailed != null)
					OnLevelFailed();
			}
		}

		/// <summary>
		/// Ends the level as won, once, guarded by m_LevelRunning like LevelFailed. Listener
		/// exceptions are caught so the result is still saved. With in_FireLevelCompletedEvent
		/// false, neither OnLevelCompleted nor the script sequence is told, but the rating, save
		/// and countdown still happen.
		/// </summary>
		public void LevelCompleted(bool in_FireLevelCompletedEvent = true)
		{
			Debug.Log("Level.LevelCompleted Enter");
			if (m_LevelRunning)
			{
				m_LevelCompleted = true;
				m_LevelRunning = false;
				Debug.Log("Elapsed time: " + TimeUtils.GetFormattedTime((int)m_PlayTimer));

				Debug.Log("Trigger OnLevelCompleted");
				try
				{
					if (in_FireLevelCompletedEvent && OnLevelCompleted != null)
						OnLevelCompleted();
				} catch (Exception e) {
					ExceptionHandler.HandleException(e);
				}
				if (in_FireLevelCompletedEvent)
				{
					Debug.Log("Triggered OnLevelCompleted");
					ScriptSequenceManager.LevelCompleted();
				}

				// Stars start at 1. One more is added for keeping at least minRemainingHoneyPots
				// and one for finishing within maxPlayTime, giving 1 to 3. E.g. 4 pots left
				// against a minimum of 3, and 250 s against a limit of 240 s, give 2 stars.
				var completionData = new LevelCompletionData();
				completionData.ratingCriteria = CurrentLevelFile.ratingCriteria;
				completionData.remainigHoneyPots = m_CurrentHealthPoints;
				completionData.playTime = (int)m_PlayTimer;
				completionData.stars = 1;

				if (completionData.remainigHoneyPots >= CurrentLevelFile.ratingCriteria.minRemainingHoneyPots)
				{
					completionData.stars++;
				}
				if (completionData.playTime <= CurrentLevelFile.ratingCriteria.maxPlayTime)
				{
					completionData.stars++;
				}
				PersistenceManager.SetLevelCompleted(CurrentLevelFile.id, completionData);
				// start the honeydew regeneration countdown only if none is running for this level yet
				if (!Countdown.IsLevelCountdownActive(CurrentLevelFile))
				{
					PermanentUpgradeItem.UpgradeLevelData honeyDewRegenerationData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.HoneyDewRegeneration);
					// The upgrade shortens the wait by its percentage, truncated to whole seconds;
					// e.g. 600 seconds with a percentage of 0.25 gives 600 - 150 = 450.
					int countdownTime = levelFile.honeyDewRegenerateSeconds - (int)(levelFile.honeyDewRegenerateSeconds*honeyDewRegenerationData.percentage);
					Countdown honeyDewRegenerateCountdown = new Countdown(countdownTime);

					honeyDewRegenerateCountdown.SaveLevelFileCountdown(levelFile);
				}
			}
		}

		/// <summary>
		/// Immediately destroys the previous layout's active spawn points and paths, all factories,
		/// and the airplane target markers. Inactive spawn points and paths are left alone.
		/// </summary>
		private void ClearLevel()
		{
			GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
			foreach (GameObject spawnPoint in spawnPoints)
			{
				if (spawnPoint.activeSelf)
					DestroyImmediate(spawnPoint);
			}
			GameObject[] factories = GameObject.FindGameObjectsWithTag("Facility");
			foreach (GameObject factory in factories)
			{
				DestroyImmediate(factory);
			}

			GameObject[] paths = GameObject.FindGameObjectsWithTag("Path");
			foreach (GameObject path in paths)
			{
				if (path != null && path.activeSelf)
					DestroyImmediate(path);
			}

			var targetMarkers = FindObjectsOfType<AirplaneEditorPlaceable>();
			foreach (var marker in targetMarkers)
			{
				DestroyImmediate(marker.gameObject);
			}
		}

		/// <summary>
		/// Every m_UnitSustenanceInterval seconds, unless a character dialog is open, charges the
		/// units' sustenance for that interval (water excepted), records the per-second cost, and
		/// starts a new copy of itself. Because each run starts the next, only StopAllCoroutines
		/// ends the chain. A payment skipped during a dialog is not made up later.
		/// </summary>
		private IEnumerator PayUnitSustenance()
		{
			yield return new WaitForSeconds(m_UnitSustenanceInterval);

			if (!CharacterDialog.isActive)
			{
				ResourcePackage unitSustenance = UnitManager.Instance().GetUnitSustenanceCost(m_UnitSustenanceInterval);
				unitSustenance.water = 0.0f; // water does not need to be removed
				m_CurrentTotalSustenanceCost.nectar = unitSustenance.nectar / m_UnitSustenanceInterval;
				m_CurrentTotalSustenanceCost.water = unitSustenance.water / m_UnitSustenanceInterval;
				m_CurrentTotalSustenanceCost.pollen = unitSustenance.pollen / m_UnitSustenanceInterval;

				FieldResource.ResourceType[] resourceTypes = FieldResource.GetTypes();
				foreach (FieldResource.ResourceType type in resourceTypes)
				{
					m_ResourceContainer.RemoveResources(type, unitSustenance.GetResource(type));
				}
			}
			StartCoroutine(PayUnitSustenance());
		}

		/// <summary>
		/// Moves every resource type out of in_HarvestedResources into the level's container. The
		/// gain, the value TransferResources returns minus the amount before, is added to the
		/// interval total. For honeydew, OnHoneyDewAdded reports the new total when something was
		/// gained and the total is not zero. The result is the running total for the current
		/// interval, not this transfer alone.
		/// </summary>
		public ResourcePackage TransferHarvestedResources(ResourceContainer in_HarvestedResources)
		{
			// The accumulator sums the transfers of the whole interval; Update turns that sum into
			// the rate and resets it.
			FieldResource.ResourceType[] resourceTypes = FieldResource.GetTypes();
			foreach (FieldResource.ResourceType type in resourceTypes)
			{
				if (type == FieldResource.ResourceType.HoneyDew)
				{
					float oldAmount = m_ResourceContainer.GetAvailableResources(type);
					float addedAmount = m_ResourceContainer.TransferResources(in_HarvestedResources, type) - oldAmount;
					m_AccumulatedHarvestedResources.Add(type, addedAmount);
					if (OnHoneyDewAdded != null && addedAmount != 0 && m_ResourceContainer.GetAvailableResources(type) != 0)
						OnHoneyDewAdded(m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.HoneyDew));
				}
				else
				{
					float oldAmount = m_ResourceContainer.GetAvailableResources(type);
					float addedAmount = m_ResourceContainer.TransferResources(in_HarvestedResources, type) - oldAmount;
					m_AccumulatedHarvestedResources.Add(type, addedAmount);
				}
			}
			return m_AccumulatedHarvestedResources;
		}

		/// <summary>
		/// The base cooldown is reduced by the bee production upgrade's share; e.g. 10 seconds with
		/// 0.2 gives 8.
		/// </summary>
		private void UpdateWorkerBeeCooldownTime()
		{
			m_WorkerBeeCooldownTime = GameParams.globalParameters.workerBeeParameters.buildCooldownTime;
			PermanentUpgradeItem.UpgradeLevelData beeProductionSpeedData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.BeeProductionSpeed);
			m_WorkerBeeCooldownTime -= m_WorkerBeeCooldownTime * beeProductionSpeedData.percentage;
			
		}

		/// <summary>
		/// Sets nectar capacity to the config's initial capacity raised by the upgrade's
		/// percentage, e.g. 500 with 0.3 gives 650. It always starts from the config value, so
		/// repeated calls do not compound.
		/// </summary>
		private void UpdateNectarCapacity()
		{
			PermanentUpgradeItem.UpgradeLevelData data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.GlobalNectarCapacity);
			float initialCapacity = m_Config.initialResourceCapacities.nectar;
			m_ResourceContainer.SetResourceCapacity(FieldResource.ResourceType.Nectar, initialCapacity + initialCapacity * data.percentage);
		}

		/// <summary>
		/// The IsBoosted check keeps a second boost from being started while one is draining.
		/// </summary>
		public void StartBoost()
		{
			if (!IsBoosted())
			{
				StartCoroutine(Boost());
			}
		}

		/// <summary>
		/// Drains water each frame at a rate that would empty a full tank over the boost duration,
		/// and the water boost upgrade lengthens that duration. E.g. capacity 100 and 10 seconds
		/// with 0.5 give 15 seconds and about 6.7 water per second; with less than a full tank the
		/// boost ends sooner. If the coroutine is stopped midway, OnBoostEnded is not raised and
		/// the flag stays set.
		/// </summary>
		private IEnumerator Boost()
		{
			m_BoostActive = true;
			if (OnBoostStarted != null)
				OnBoostStarted();
			float maxWaterCapacity = m_ResourceContainer.GetResourceCapacity(FieldResource.ResourceType.Water);
			PermanentUpgradeItem.UpgradeLevelData data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.WaterBoostDuration);
			float duration = GameParams.globalParameters.waterParameters.boostDuration;
			duration += duration * data.percentage;
			float waterReductionPerSecond = maxWaterCapacity / duration;
			while (m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.Water) > 0.0f)
			{
				m_ResourceContainer.RemoveResources(FieldResource.ResourceType.Water, waterReductionPerSecond * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
			if (OnBoostEnded != null)
				OnBoostEnded();
			m_BoostActive = false;
			yield return null;
		}

		public bool IsBoosted()
		{
			return m_BoostActive;
		}

		/// <summary>
		/// Checks the price first. For worker bees, a running cooldown returns null without
		/// charging. Otherwise the cooldown length is recomputed, so a newly unlocked upgrade
		/// applies, and the cooldown restarts before payment.
		/// </summary>
		public MobileUnit ProduceMobileUnit(UnitManager.UnitType in_UnitType)
		{
			ResourcePackage unitPrice = GameParams.unitDB.GetFriendlyUnitData(in_UnitType).price;
			if (m_ResourceContainer.HasEnoughResources(unitPrice))
			{
				if (in_UnitType == UnitManager.UnitType.WorkerBee)
				{
					if (m_WorkerBeeCooldownTimer > 0.0f)
					{
						return null;
					}
					else
					{
						UpdateWorkerBeeCooldownTime();
						m_WorkerBeeCooldownTimer = m_WorkerBeeCooldownTime;
					}
				}
				m_ResourceContainer.RemoveResources(unitPrice);
				if (in_UnitType == UnitManager.UnitType.WorkerBee)
				{
					var eventName = UnityAnalyticsIntegration.EVENT_WORKER_BEE_BUILT;
					var eventParams = new Dictionary<string, object>
					{
						{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber }
					};
					UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
				}
				return UnitManager.Instance().CreateFriendlyUnit(in_UnitType) as MobileUnit;
			}
			Debug.Log("Not enough resources to produce unit of type " + in_UnitType + ".");
			return null;
		}

		/// <summary>
		/// Charges the price, plays the build sound, reports analytics, and creates the building at
		/// the level given by the InitialTowerLevel upgrade's value. Returns null without charging
		/// when resources fall short.
		/// </summary>
		public Building ProduceBuilding(UnitManager.UnitType in_BuildingType)
		{
			ResourcePackage buildingPrice = GameParams.unitDB.GetFriendlyUnitData(in_BuildingType).price;
			if (m_ResourceContainer.HasEnoughResources(buildingPrice))
			{
				AudioManager.PlaySound(SoundType.Game_TowerBuilt);
				m_ResourceContainer.RemoveResources(buildingPrice);
				var eventName = UnityAnalyticsIntegration.EVENT_TOWER_BUILT;
				var eventParams = new Dictionary<string, object>
					{
						{ UnityAnalyticsIntegration.PARAMETER_TOWER_TYPE, in_BuildingType.ToString() },
						{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber }
					};
				UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);

				Building building = UnitManager.Instance().CreateFriendlyUnit(in_BuildingType) as Building;
				PermanentUpgradeItem.UpgradeLevelData data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.InitialTowerLevel);
				(building.unitData as FriendlyUnitData).level = data.value;
				return building;
			}
			Debug.Log("Not enough resources to produce building of type " + in_BuildingType + ".");
			return null;
		}

		/// <summary>
		/// The old unit goes back to the pool before the new one is created, and the new one keeps
		/// the old level and coordinates. A mounted worker bee is demounted from the old tower and
		/// mounted in the new one. The old unit is then told of its replacement through
		/// InformUpgrade.
		/// </summary>
		public Unit UpgradeUnit(Unit in_Unit, FriendlyUnitAttributeContainer in_UpgradeData)
		{
			ResourcePackage upgradePrice = in_UpgradeData.price;
			if (m_ResourceContainer.HasEnoughResources(upgradePrice))
			{
				ObjectPool.Despawn(in_Unit.gameObject);
				RemoveResources(upgradePrice);
				Unit upgradedUnit = UnitManager.Instance().CreateUnit(in_UpgradeData.prefab);
				(upgradedUnit.unitData as FriendlyUnitData).level = (in_Unit.unitData as FriendlyUnitData).level; //keep the level of the former tower
				upgradedUnit.coords = in_Unit.coords;
				if ((in_Unit as Tower).isMounted)
				{
					var workerBee = (in_Unit as Tower).workerBee;
					(in_Unit as Tower).DemountWorkerBee(default(AxialCoords), true);
					(upgradedUnit as Tower).MountWorkerBee(workerBee);
				}
				in_Unit.InformUpgrade(upgradedUnit);
				var eventName = UnityAnalyticsIntegration.EVENT_TOWER_UPGRADED;
				var eventParams = new Dictionary<string, object>
					{
						{ UnityAnalyticsIntegration.PARAMETER_TOWER_UPGRADE_TYPE, in_UpgradeData.unitType.ToString() },
						{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber },
                    };
				UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
				return upgradedUnit;
			}
			Debug.Log("Not enough resources to upgrade unit.");
			return null;
		}

		/// <summary>
		/// Null is ignored. The destroy effect and InformSell come first. For towers, a Tower tile
		/// is restored to Desert, any worker bee is demounted and analytics are reported. Every
		/// sold unit then goes back to the pool.
		/// </summary>
		public void SellUnit(Unit in_Unit)
		{
			if (in_Unit != null)
			{
				var data = in_Unit.unitData as FriendlyUnitData;
				FXManager.GetFXInstance(FXManager.FXTypes.DestroyTower, in_Unit.transform.position, default(Quaternion));

				in_Unit.InformSell();

				if (in_Unit is Tower)
				{
					AxialCoords coords = in_Unit.coords;
					Hex.HexTile hextile = Instance().GetHexGrid().GetHexTile(coords);
					if (hextile != null && hextile.hexTileType == Hex.HexTile.TileType.Tower)
					{
						Instance().GetHexGrid().ReplaceHexTile(hextile, HexGridManager.Instance().CreateHexTile(Hex.HexTile.TileType.Desert), false);
					}

					if ((in_Unit as Tower).isMounted)
					{
						(in_Unit as Tower).DemountWorkerBee(default(AxialCoords), true);
					}

					var eventName = UnityAnalyticsIntegration.EVENT_TOWER_DESTROYED;
					var eventParams = new Dictionary<string, object>
					{
						{ UnityAnalyticsIntegration.PARAMETER_TOWER_TYPE, in_Unit.unitType.ToString() },
						{ UnityAnalyticsIntegration.PARAMETER_TOWER_LEVEL, data.level.ToString() },
						{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber }
					};
					UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
				}

				ObjectPool.Despawn(in_Unit.gameObject);
			}
		}

		/// <summary>
		/// Writes the current grid, hive position, config, spawn points with their paths, factory
		/// positions and pesticide target positions into in_LevelFile.
		/// </summary>
		public void SaveLevelData(LevelFile in_LevelFile)
		{
			in_LevelFile.hexGridData = m_HexGrid.GetGridData();
			in_LevelFile.hexGridWidth = m_HexGrid.GetGridWidth();
			in_LevelFile.hexGridHeight = m_HexGrid.GetGridHeight();
			GameObject hive = GameObject.FindGameObjectWithTag("Hive");
			in_LevelFile.hivePosition = m_HexGrid.ConvertWorldCoordsToAxialCoords(hive.transform.position);
			in_LevelFile.config = m_Config;

			GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
			// When no spawn point exists, the file's spawn arrays are left as they were.
			if (spawnPoints.Length > 0)
			{
				in_LevelFile.spawnPointPositions = new AxialCoords[spawnPoints.Length];
				in_LevelFile.spawnPoints = new SpawnPointData[spawnPoints.Length];
				int i = 0;
				foreach (GameObject spawnPoint in spawnPoints)
				{
					if (spawnPoint.activeSelf)
					{
						AxialCoords coords = m_HexGrid.ConvertWorldCoordsToAxialCoords(spawnPoint.transform.position);
						// Inactive spawn points and those at AxialCoords.zero are skipped without
						// advancing i, so the arrays keep unfilled entries at their end.
						// InitialiseForRuntime skips null spawn points on load.
						if (coords != AxialCoords.zero)
						{
							in_LevelFile.spawnPointPositions[i] = coords;
							in_LevelFile.spawnPoints[i] = new SpawnPointData();
							in_LevelFile.spawnPoints[i].spawnPosition = coords;
							in_LevelFile.spawnPoints[i].path = spawnPoint.GetComponent<EnemySpawner>().GetPath();
                            i++;
                        }
                    }
                }
			}
			GameObject[] factories = GameObject.FindGameObjectsWithTag("Facility");
			in_LevelFile.factoryData = new FactoryData[factories.Length];
			for(int i = 0;i < factories.Length; i++)
			{
				in_LevelFile.factoryData[i] = new FactoryData();
				in_LevelFile.factoryData[i].position = factories[i].GetComponent<Facility>().GetCoords();
			}
			var targetMarkers = FindObjectsOfType<AirplaneEditorPlaceable>();
			in_LevelFile.pesticideTargets = new PesticideData[targetMarkers.Length];
			for (int i = 0; i < targetMarkers.Length; i++)
			{
				PesticideData data = new PesticideData();
				
				data.targetCoords = m_HexGrid.ConvertWorldCoordsToAxialCoords(targetMarkers[i].transform.position);
				in_LevelFile.pesticideTargets[i] = data;
			}
			
		}

		public void LoadLevelData(LevelFile in_LevelFileSO)
		{
			Initialise(in_LevelFileSO);
		}

		public ResourcePickup CreateResourcePickup()
		{
			GameObject pickup = ObjectPool.Spawn(m_ResourcePickupPrefab.gameObject, null, Vector3.zero, Quaternion.identity);
			return pickup.GetComponent<ResourcePickup>();
		}

		public void RemoveResources(ResourcePackage in_Resources)
		{
			m_ResourceContainer.RemoveResources(in_Resources);
		}

		/// <summary>
		/// Places the marker half a unit above the tile; the tile must exist.
		/// </summary>
		public void ShowMarker(AxialCoords in_Coords)
		{
			m_Marker.gameObject.SetActive(true);
			HexTile hextile = m_HexGrid.GetHexTile(in_Coords);
			m_Marker.transform.position = hextile.transform.position + Vector3.up * 0.5f;
		}
		public void ShowMarker(Vector3 in_WorldPos)
		{
			m_Marker.gameObject.SetActive(true);
			m_Marker.transform.position = in_WorldPos;
		}

		public void HideMarker()
		{
			if (m_Marker != null)
			{
				m_Marker.gameObject.SetActive(false);
			}
		}

		public void ShowTileMarker(AxialCoords in_Coords)
		{
			HexTile hextile = m_HexGrid.GetHexTile(in_Coords);
			if (hextile != null)
			{
				ShowTileMarker(hextile.transform.position);
			}
		}
		/// <summary>
		/// The tile marker is created on first use and only moved afterwards. HideTileMarker
		/// destroys it, so the next show creates a new one.
		/// </summary>
		public void ShowTileMarker(Vector3 in_WorldPos)
		{

			if (m_TileMarker == null)
			{
				m_TileMarker = GameObject.Instantiate(m_TileMarkerPrefab);
			}

			m_TileMarker.position = in_WorldPos;

		}

		public void HideTileMarker()
		{
			if (m_TileMarker != null)
			{

				Destroy(m_TileMarker.gameObject);
				m_TileMarker = null;
			}
		}

		/// <summary>
		/// Share of the cooldown still to run, from 0 to 1; e.g. 4 seconds left of 10 gives 0.4.
		/// </summary>
		public float GetRemainingNormalizedWorkerCooldown()
		{
			return Mathf.Clamp01(m_WorkerBeeCooldownTimer / m_WorkerBeeCooldownTime);
		}

		public HexGrid GetHexGrid()
		{
			return m_HexGrid;
		}

		public void SetHexGrid(HexGrid in_HexGrid)
		{
			m_HexGrid = in_HexGrid;
		}

		public void SetConfig(LevelConfig in_Config)
		{
			m_Config = in_Config;
		}

		public ResourceContainer GetResources()
		{
			return m_ResourceContainer;
		}

		/// <summary>
		/// When false, Update stops stepping the wave logic while the other timers keep running.
		/// </summary>
		public void SetSpawnUpdatingEnabled(bool in_Value)
		{
			m_SpawnUpdateEnabled = in_Value;
		}

		#region Event Receivers
		/// <summary>
		/// Only changes to this level's own container are handled, and only while something listens
		/// to OnResourcesUpdated. The stored previous amount is updated only then as well. A change
		/// of zero raises nothing.
		/// </summary>
		private void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
		{
			try
			{
				if (in_ResourceContainer == m_ResourceContainer && OnResourcesUpdated != null)
				{
					float delta = in_NewValue - m_PreviousResources.GetResource(in_ResourceType);
					if (delta != 0.0f) // only raise event on actual consumption/creation
					{
						OnResourcesUpdated(in_ResourceType, in_NewValue);
						m_PreviousResources.SetResource(in_ResourceType, in_NewValue);
					}
					// Fires on every water increase that ends above boostThreshold, not only when
					// crossing it; e.g. with a threshold of 50, rises from 40 to 55 and from 55 to
					// 60 both fire. The boostLevelReached property is also true at exactly the
					// threshold.
					if (in_ResourceType == FieldResource.ResourceType.Water && delta > 0.0f && in_NewValue > GameParams.globalParameters.waterParameters.boostThreshold && OnBoostLevelReached != null)
					{
						OnBoostLevelReached();
					}
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Friendly mobile units and buildings share m_FriendlyUnits; enemies are ignored.
		/// </summary>
		private void OnUnitRegistered(MobileUnit in_Unit)
		{
			try
			{
				if (in_Unit.unitData.isFriendly)
				{
					m_FriendlyUnits.Add(in_Unit);
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnUnitDeregistered(MobileUnit in_Unit)
		{
			try
			{
				if (in_Unit.unitData.isFriendly)
				{
					m_FriendlyUnits.Remove(in_Unit);
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnBuildingRegistered(Building in_Building)
		{
			try
			{
				if (in_Building.unitData.isFriendly)
				{
					m_FriendlyUnits.Add(in_Building);
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// The building's tile loses BLOCKED_BY_BUILDING whether or not the building is friendly.
		/// </summary>
		private void OnBuildingDeregistered(Building in_Building)
		{
			try
			{
				m_HexGrid.RemoveBlockFlags(in_Building.coords, BlockFlags.BLOCKED_BY_BUILDING);
				if (in_Building.unitData.isFriendly)
				{
					m_FriendlyUnits.Remove(in_Building);
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Handles taps only while the game loop runs. A tap on the Building layer selects the
		/// Building found among the hit object's parents; a tap on Ground selects the tile under
		/// the hit point's x and z. Coordinates equal to AxialCoords.zero count as no tile.
		/// </summary>
		private void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				if (!GameLoop.Instance().IsGameRunning())
				{
					return;
				}
				if (in_Gesture.raycastData.collider != null && in_Gesture.type == Gesture.Type.Tap)
				{
					if (in_Gesture.raycastData.collider.gameObject.layer == LayerMask.NameToLayer("Building"))
					{
						if (OnBuildingSelected != null)
						{
							Building building = in_Gesture.raycastData.collider.gameObject.GetComponentInParent<Building>();
							if (building != null)
							{
								OnBuildingSelected(building);
							}
						}
					}
					else if (in_Gesture.raycastData.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
					{
						if (OnTileSelected != null)
						{
							AxialCoords coords = m_HexGrid.ConvertRelativeCoordsToAxialCoords(in_Gesture.raycastData.point.x, in_Gesture.raycastData.point.z);
							if (coords != AxialCoords.zero)
							{
								Hex.HexTile hextile = m_HexGrid.GetHexTile(coords);
								if (hextile != null)
								{
									OnTileSelected(hextile, coords);
								}
							}
						}
					}
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Defeating every wave wins only when that is enabled and at least one honey pot remains.
		/// </summary>
		private void OnAllWavesDefeated()
		{
			try
			{
				if (m_LevelFinishedIfWavesDefeated && m_CurrentHealthPoints > 0)
				{
					LevelCompleted();
				}
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnUnitHealed(UnitData in_UnitData)
		{
			try
			{
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Every attacker entering the hive's range is destroyed. While honey pots remain, it first
		/// steals its stolenHoneyAmount, floored at zero; e.g. 3 pots and a theft of 5 leave 0.
		/// Reaching zero schedules LevelFailed one second later if losing on empty honey is
		/// enabled, and an infested bee tries to infect the hive.
		/// </summary>
		private void OnAttackerReachedHive(MobileUnit in_Attacker)
		{
			try
			{
				if (m_CurrentHealthPoints > 0)
				{
					var attackerData = in_Attacker.unitData as EnemyUnitData;
					m_CurrentHealthPoints = Mathf.Max(0, m_CurrentHealthPoints - attackerData.stolenHoneyAmount);

					if (OnHealthPointsChanged != null)
						OnHealthPointsChanged(m_CurrentHealthPoints, m_Config.inititialHealthPoints);
					
					if (m_CurrentHealthPoints == 0 && m_LevelLostIfHoneyEmpty)
					{
				        Invoke("LevelFailed", 1f);
					}

					if (in_Attacker.unitType == UnitManager.UnitType.Enemy_InfestedBee)
					{
						SetInfected(true);
					}
					AudioManager.PlaySound(SoundType.Game_HiveHit);
				}
				in_Attacker.Destroy();
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
		#endregion

		#region Event Senders

		private void HandleLevelCompleted()
		{
			try
			{
				var eventName = UnityAnalyticsIntegration.EVENT_LEVEL_COMPLETED;
				var eventParams = new Dictionary<string, object>
				{
					{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + m_LevelNumber }
				};
				UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Also reports the wave and sub-wave reached when the level failed.
		/// </summary>
		private void HandleLevelFailed()
		{
			try
			{
				var eventName = UnityAnalyticsIntegration.EVENT_LEVEL_FAILED;
				var eventParams = new Dictionary<string, object>
				{
					{ UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + m_LevelNumber },
					{ UnityAnalyticsIntegration.PARAMETER_WAVE_INDEX, m_WaveLogic.currentWaveIndex },
					{ UnityAnalyticsIntegration.PARAMETER_SUBWAVE_INDEX, m_WaveLogic.currentSubWaveIndex }
				};
				UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		private void HandleWaveStarted(int in_Wave)
		{
			try
			{
				if (OnWaveStarted != null)
					OnWaveStarted(in_Wave);
				AudioManager.PlaySound(SoundType.Game_WaveStarted);
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Starting a wave early converts the time left into honeydew, rounded to a whole amount,
		/// once the HoneyDew feature is unlocked; e.g. 12.4 seconds at a rate of 2 gives 25.
		/// </summary>
		private void HandleWaveStartedManually(int in_Wave, float in_TimeLeft)
		{
			try
			{
				if (!PersistenceManager.IsFeatureUnlocked(FeatureType.HoneyDew))
					return;

				float addedAmount = Mathf.Round(in_TimeLeft * GameParams.globalParameters.waveTimeToHoneyDewConversionRate);
				m_ResourceContainer.AddResources(FieldResource.ResourceType.HoneyDew, addedAmount);
				if (OnHoneyDewAdded != null)
					OnHoneyDewAdded(m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.HoneyDew));
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		private void HandleWaveCompleted(int in_Wave)
		{
			try
			{
				if (OnWaveCompleted != null)
					OnWaveCompleted(in_Wave);
				AudioManager.PlaySound(SoundType.Game_WaveDefeated);
			} catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
		#endregion

		public bool levelCompletedAtWavesDefeated
		{
			set
			{
				m_LevelFinishedIfWavesDefeated = value;
			}
		}

		public bool levelLooseIfHoneyEmpty
		{
			set
			{
				m_LevelLostIfHoneyEmpty = value;
			}
		}

		public WaveLogic waveLogic
		{
			get
			{
				return m_WaveLogic;
			}
		}

		public bool IsInitialised()
		{
			return m_IsInitialised;
		}

		public bool IsInfected()
		{
			return m_IsHiveInfected;
		}

		/// <summary>
		/// Clearing infection always goes through; setting it is ignored while a ScorpionHeal
		/// exists in the scene. OnHiveInfectionStateChanged listeners run before m_IsHiveInfected
		/// changes, so IsInfected still returns the old state inside them.
		/// </summary>
		public void SetInfected(bool in_IsInfected)
		{
			if (in_IsInfected == m_IsHiveInfected)
			{
				return;
			}
			var scorpion = UnityEngine.Object.FindObjectOfType<ScorpionHeal>();
			if (!in_IsInfected || (in_IsInfected && scorpion == null))
			{
				if (OnHiveInfectionStateChanged != null)
					OnHiveInfectionStateChanged(in_IsInfected);
				m_IsHiveInfected = in_IsInfected;
			}
		}

		/// <summary>
		/// Scans all registrations and counts the units on in_FieldType.
		/// </summary>
		public int GetHarvestCount(HexTile.TileType in_FieldType)
		{
			int count = 0;
			foreach (var unit in m_Harvests.Keys)
			{
				var type = m_Harvests[unit];
				if (type == in_FieldType)
				{
					count++;
				}
			}
			return count;
		}

		public LevelFile CurrentLevelFile
		{
			get { return levelFile; }
			set { levelFile = value; }
		}
		public int currentHealthPoints
		{
			get { return m_CurrentHealthPoints; }
		}

		/// <summary>
		/// Zero when no config is set.
		/// </summary>
		public int maxHealthPoints
		{
			get
			{
				if (m_Config != null)
				{
					return m_Config.inititialHealthPoints;
				}
				return 0;
			}
		}

		public bool running
		{
			get { return m_LevelRunning; }
		}

		/// <summary>
		/// Returns a new array each call, so callers cannot change the stored list.
		/// </summary>
		public AxialCoords[] pesticideTargets
		{
			get { return m_PesticideTargets.ToArray(); }
		}

		/// <summary>
		/// Reads straight from the level file, unlike pesticideTargets, which uses the copy made on
		/// load.
		/// </summary>
		public PesticideData[] pesticideData
		{
			get { return levelFile.pesticideTargets; }
		}


		public ResourcePackage totalSustenanceCost
		{
			get { return m_CurrentTotalSustenanceCost; }
		}

		public ResourcePackage currentHarvestRate
		{
			get { return m_CurrentHarvestRate; }
		}

		public bool boostLevelReached
		{
			get
			{
				return m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.Water) >= GameParams.globalParameters.waterParameters.boostThreshold;
			}
		}

		public bool completed
		{
			get { return m_LevelCompleted; }
		}

		/// <summary>
		/// Reads the wave logic, which exists only when the level file listed spawn points.
		/// </summary>
		public int currentWaveIndex
		{
			get
			{
				return m_WaveLogic.currentWaveIndex;
			}
		}

		public int playTime
		{
			get
			{
				return (int)m_PlayTimer;
			}
		}

		/// <summary>
		/// Only the nectar capacity upgrade is reapplied at once. The other upgrades are read when
		/// they take effect, such as the cooldown on each worker-bee build or the duration at boost
		/// start.
		/// </summary>
		private void HandlePermanentUpgradeUnlocked(PermanentUpgradeType in_UpgradeType, int in_Level)
		{
			if (in_UpgradeType == PermanentUpgradeType.GlobalNectarCapacity)
			{
				UpdateNectarCapacity();
			}
		}
	}
}
