// The "main" scene (a level), as its scene file would hold it: the camera rig, the Level with its
// prefabs, the grid and unit managers, the hive, the game loop, the script sequences and the HUD;
// and the prefabs it instantiates: a hex tile per tile type, the spawn point, the worker bee and the
// enemies the unit database names. The prefabs are built once; the scene reuses them on every load.
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.BaF.Units.Steering;
using DorneBex.Utils.FSM;
using DorneBex.Utils.MeshBaking;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class MainScene
	{
		// The enemy types of the unit database; each has a prefab of that name.
		private static readonly UnitManager.UnitType[] EnemyTypes =
		{
			UnitManager.UnitType.Enemy_Flea,
			UnitManager.UnitType.Enemy_HornetSoldier,
			UnitManager.UnitType.Enemy_HornetFighter,
			UnitManager.UnitType.Enemy_BeeWolf,
			UnitManager.UnitType.Enemy_Moth,
			UnitManager.UnitType.Enemy_HornetThief,
		};

		private static HexGrid g_HexGrid;
		private static HexTile[] g_Tiles;
		private static EnemySpawner g_Spawner;
		private static ResourcePickup g_Pickup;
		private static Transform g_TileMarker;
		private static ScriptSequence g_ScriptSequence;

		// The prefabs the unit database refers to by name must exist before its asset is read, so the
		// host registers them at start.
		public static void RegisterPrefabs()
		{
			if (g_Tiles != null)
			{
				return;
			}
			g_Tiles = new HexTile[Enum.GetValues(typeof(HexTile.TileType)).Length];
			foreach (HexTile.TileType type in Enum.GetValues(typeof(HexTile.TileType)))
			{
				g_Tiles[(int)type] = Tile(type);
			}
			g_HexGrid = Example.Build.Prefab("HexGrid", () => Example.Build.Object("HexGrid", null, null, "Ground").AddComponent<HexGrid>());
			g_Spawner = Example.Build.Prefab("EnemySpawner", () =>
			{
				GameObject root = Example.Build.Object("EnemySpawner", null, "SpawnPoint");
				GameObject[] looks = new GameObject[Enum.GetValues(typeof(SpawnPointData.SpawnPointType)).Length];
				foreach (SpawnPointData.SpawnPointType type in Enum.GetValues(typeof(SpawnPointData.SpawnPointType)))
				{
					looks[(int)type] = Example.Build.Object(type.ToString(), root.transform);
				}
				Example.Build.Add<SpawnPointMeshSwitcher>(root, "m_TypeObjects", looks);
				return root.AddComponent<EnemySpawner>();
			});
			g_Pickup = Example.Build.Prefab("ResourcePickup", () =>
			{
				GameObject root = Example.Build.Object("ResourcePickup", null, null, "Pickup");
				Example.Build.Add<SphereCollider>(root, "m_IsTrigger", true, "m_Radius", 0.5f);
				return root.AddComponent<ResourcePickup>();
			});
			g_TileMarker = Example.Build.Prefab("TileMarker", () => Example.Build.Object("TileMarker").transform);
			g_ScriptSequence = Example.Build.Prefab("ScriptSequence", () =>
			{
				GameObject root = Example.Build.Object("ScriptSequence");
				root.AddComponent<Animator>();
				return root.AddComponent<ScriptSequence>();
			});
			Sequences.RegisterControllers();

			Transform deathEffect = Example.Build.Prefab("DeathEffect", () => Example.Build.Object("DeathEffect").transform);
			Transform cage = Example.Build.Prefab("Cage", () => Example.Build.Object("Cage", null, null, "Cage").transform);
			GameObject infestation = Example.Build.Prefab("Infestation", () => Example.Build.Object("Infestation"));
			Example.Build.Prefab("WorkerBee", () => WorkerBee(cage, infestation));
			foreach (UnitManager.UnitType type in EnemyTypes)
			{
				Example.Build.Prefab(type.ToString(), () => Enemy<AttackerState>(type, deathEffect));
			}
			Specials.RegisterPrefabs(cage, deathEffect);
			Towers.RegisterPrefabs();
		}

		public static void Build()
		{
			RegisterPrefabs();

			// The camera first: GameCam listens for the level being loaded, which Level.Awake reports.
			GameObject pivot = Example.Build.Object("CameraPivot");
			GameObject camera = Example.Build.Object("Main Camera", pivot.transform, "MainCamera");
			camera.transform.localPosition = new Vector3(0f, 10f, -6f);
			camera.AddComponent<Camera>();
			GameObject orthoCamera = Example.Build.Object("OrthoCamera", pivot.transform);
			orthoCamera.transform.localPosition = camera.transform.localPosition;
			Camera ortho = Example.Build.Add<Camera>(orthoCamera, "m_Orthographic", true, "m_OrthographicSize", 6f);
			ortho.enabled = false;
			AnimationCurve flat = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
			AnimationCurve rising = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			Example.Build.Add<GameCam>(camera, "m_OrthoCam", ortho, "m_CamLerp", 1f,
				"m_MinPosition", new Vector3(0f, 6f, 0f), "m_MaxPosition", new Vector3(0f, 14f, 0f),
				"m_MinDistanceToPivot", 7.5f, "m_MaxDistanceToPivot", 16f,
				"m_AutoDragCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)),
				"m_DistanceToAngleOffsetCurve", flat, "m_DistanceToZOffsetCurve", flat,
				"m_ScrollBorderSpeedCurve", rising, "m_ScrollBorderWidth", 0.02f, "m_MaxBorderScrollSpeed", 5f, "m_TimeToMaxBorderScrollSpeed", 1f);

			Fields.CameraGround();
			Example.Build.Add<HexGridManager>(Example.Build.Object("HexGridManager"), "m_HexGridPrefab", g_HexGrid, "m_HexTilePrefabs", g_Tiles);
			Example.Build.Object("UnitManager").AddComponent<UnitManager>();
			Example.Build.Object("MeshBakerManager").AddComponent<MeshBakerManager>();
			Example.Build.Add<ScriptSequenceManager>(Example.Build.Object("ScriptSequenceManager"),
				"m_ScriptSequencePrefab", g_ScriptSequence, "m_VictorySequence", Sequences.Victory, "m_FailedSequence", Sequences.Failed);
			Hive();
			GameLoop gameLoop = Example.Build.Add<GameLoop>(Example.Build.Object("GameLoop"), "m_FastForwardTimeScale", 1.5f);
			Example.Build.Object("NectarShortage").AddComponent<NectarShortage>();

			GameObject level = Example.Build.Object("Level");
			level.AddComponent<ResourceContainer>();
			Example.Build.Object("Marker", level.transform);
			Example.Build.Add<Level>(level, "m_EnemySpawnerPrefab", g_Spawner, "m_ResourcePickupPrefab", g_Pickup,
				"m_TileMarkerPrefab", g_TileMarker, "m_LevelIntroSequence", Sequences.Intro, "m_UnitSustenanceInterval", 1f);
			Specials.SetLevelPrefabs(level.GetComponent<Level>());
			Sequences.AddTutorialEventManager();

			Hud(gameLoop);
			Items.Wire(WorldUI(), level.GetComponent<Level>());
		}

		// The world UI: the hex menu a tap on the hive, a tower or a free tile opens, with its button
		// prefab (a button with its label).
		private static HexMenu WorldUI()
		{
			GameObject worldUI = Example.Build.Object("WorldUI");
			worldUI.AddComponent<Canvas>();
			GameObject menu = Example.Build.Object("HexMenu", worldUI.transform);
			Button button = Example.Build.Prefab("HexMenuButton", () => Example.Build.Button(null, "HexMenuButton", ""));
			HexMenu hexMenu = Example.Build.Add<HexMenu>(menu, "m_ButtonPrefab", button);
			Example.Build.Add<GUIManager>(worldUI, "m_HexMenu", hexMenu);
			return hexMenu;
		}

		// The HUD: the buttons to start the next wave, to pause and to fast forward, the skip button and the
		// task list, and the overlay that highlights objects for the tutorials.
		private static void Hud(GameLoop in_GameLoop)
		{
			GameObject hud = Example.Build.Object("HUD");
			hud.AddComponent<RectTransform>();
			hud.AddComponent<Canvas>();
			hud.AddComponent<GameHUD>();
			Button startWave = Example.Build.Button(hud.transform, "StartWaveButton");
			startWave.onClick.AddPersistentListener(startWave.gameObject.AddComponent<StartWaveButtonController>(), "OnButtonClicked");
			Button pause = Example.Build.Button(hud.transform, "PauseButton");
			pause.onClick.AddPersistentListener(pause.gameObject.AddComponent<PauseButtonController>(), "OnPauseButtonClicked");
			Example.Build.Button(hud.transform, "FastForwardButton", null, in_GameLoop, "ToggleFastForward");
			// The ring that charges under a long touch.
			GameObject indicator = Example.Build.Object("LongTouchIndicator", hud.transform);
			indicator.AddComponent<RectTransform>();
			indicator.AddComponent<Image>();
			indicator.AddComponent<LongTouchIndicatorController>();
			Fields.Hud(hud.transform);

			Sequences.AddHud(hud.transform);

			GameObject highlight = Example.Build.Object("Highlight");
			highlight.AddComponent<RectTransform>();
			highlight.AddComponent<Canvas>();
			highlight.AddComponent<RawImage>();
			Example.Build.Add<HighlightController>(highlight, "m_PlinkCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
		}

		// The hive: a building whose range trigger catches the enemies that reach it.
		private static void Hive()
		{
			GameObject hive = Example.Build.Object("BeeHive", null, "Hive", "Building");
			hive.AddComponent<ResourceContainer>();
			Example.Build.Add<FriendlyUnitData>(hive, "m_IsFriendly", true);
			hive.AddComponent<PooledObject>();
			Example.Build.Add<SphereCollider>(hive, "m_IsTrigger", true, "m_Radius", 0.6f);
			Example.Build.Object("Renderer", hive.transform);
			hive.AddComponent<BeeHive>();
		}

		private static HexTile Tile(HexTile.TileType in_Type)
		{
			return Example.Build.Prefab("Tile_" + in_Type, () =>
			{
				GameObject root = Example.Build.Object(in_Type.ToString());
				FieldResource.ResourceType resource = ResourceOf(in_Type);
				if (resource != FieldResource.ResourceType.None)
				{
					root.AddComponent<ResourceContainer>();
					Fields.Tile(root, in_Type);
				}
				return Example.Build.Add<HexTile>(root, "m_TileType", in_Type, "m_ResourceType", resource);
			});
		}

		// Meadows give nectar, fields pollen and water water.
		private static FieldResource.ResourceType ResourceOf(HexTile.TileType in_Type)
		{
			switch (in_Type)
			{
				case HexTile.TileType.Meadow:
					return FieldResource.ResourceType.Nectar;
				case HexTile.TileType.Field:
					return FieldResource.ResourceType.Pollen;
				case HexTile.TileType.Water:
					return FieldResource.ResourceType.Water;
				default:
					return FieldResource.ResourceType.None;
			}
		}

		// A mobile unit's parts: the unit data, its stock, a range trigger, the "Renderer" child with
		// its animator, its AI (a state machine with the default state) and its mover.
		private static GameObject Unit<TData, TState>(string in_Name, string in_Layer, bool in_IsFriendly, float in_Radius, params Type[] in_Steering)
			where TData : UnitData where TState : FSMState
		{
			GameObject root = Example.Build.Object(in_Name, null, null, in_Layer);
			root.AddComponent<ResourceContainer>();
			Example.Build.Add<TData>(root, "m_IsFriendly", in_IsFriendly);
			Example.Build.Add<SphereCollider>(root, "m_IsTrigger", true, "m_Radius", in_Radius);
			Animator animator = Example.Build.Object("Renderer", root.transform).AddComponent<Animator>();
			GameObject ai = Example.Build.Object("AI", root.transform);
			Example.Build.Add<UnitAIController>(ai, "m_Animator", animator);
			StackFSM fsm = ai.AddComponent<StackFSM>();
			Example.Build.Set(fsm, "m_DefaultState", ai.AddComponent<TState>());
			GameObject movement = Example.Build.Object("Movement", root.transform);
			movement.AddComponent<UnitMovementController>();
			foreach (Type steering in in_Steering)
			{
				movement.AddComponent(steering);
			}
			return root;
		}

		private static WorkerBee WorkerBee(Transform in_Cage, GameObject in_Infestation)
		{
			GameObject root = Unit<FriendlyUnitData, UnitAIFSMState>("WorkerBee", "WorkerBee", true, 0.3f);
			GameObject invincibility = Example.Build.Object("InvincibilityEffect", root.transform);
			invincibility.SetActive(false);
			ParticleSystem spawnEffect = Example.Build.Object("SpawnEffect", root.transform).AddComponent<ParticleSystem>();
			Example.Build.Add<Infection>(root, "m_InfestPrefab", in_Infestation);
			// The skins follow the bee's load through the renderer's animator; a long touch and a drag
			// give the bee its orders.
			Example.Build.Add<WorkerBeeSkinManager>(root, "m_Animator", root.GetComponentInChildren<Animator>());
			root.AddComponent<WorkerTouchControl>();
			return Example.Build.Add<WorkerBee>(root, "m_UnitType", UnitManager.UnitType.WorkerBee,
				"m_InvincibilityEffect", invincibility.transform, "m_CagePrefab", in_Cage, "m_SpawnFX", spawnEffect);
		}

		internal static EnemyMobileUnit Enemy<TState>(UnitManager.UnitType in_Type, Transform in_DeathEffect) where TState : FSMState
		{
			GameObject root = Unit<EnemyUnitData, TState>(in_Type.ToString(), "EnemyUnit", false, 0.3f, typeof(FollowPath));
			return Example.Build.Add<EnemyMobileUnit>(root, "m_UnitType", in_Type, "m_DeathEffectPrefab", in_DeathEffect);
		}
	}
}
