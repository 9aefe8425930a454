using System;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Creates the units and weapons of a level from the unit database through the object pool,
	/// keeps the registry of live mobile units and buildings, ticks them every frame and sums the
	/// towers' upkeep. The enum names are stored as save keys, so they must never change.
	/// </summary>
	public class UnitManager : MonoBehaviour
	{
		public enum UnitType
		{
			NONE,
			WorkerBee,
			FighterBee,
			MGTower,
			MGTower_Upgrade1,
			MGTower_Upgrade2,
			HeavyTower,
			HeavyTower_Upgrade1,
			HeavyTower_Upgrade2,
			BombardierBeetle,
			BombardierBeetle_Upgrade1,
			BombardierBeetle_Upgrade2,
			MineThrower,
			MineThrower_Upgrade1,
			MineThrower_Upgrade2,
			WatchTower,
			WatchTower_Upgrade1,
			WatchTower_Upgrade2,
			SlowDownTower,
			SlowDownTower_Upgrade1,
			SlowDownTower_Upgrade2,
			Enemy_Flea,
			Enemy_BeeWolf,
			Enemy_CrabSpider,
			Enemy_HornetFighter,
			Enemy_HornetQueen,
			Enemy_HornetSoldier,
			Enemy_HornetThief,
			Enemy_InfestedBee,
			Enemy_Moth,
			Enemy_RhinoBeetle
		}

		public enum TowerCategory
		{
			Attack,
			Area,
			Support
		}

		public enum WeaponType
		{
			NONE,
			Stinger,
			HeavyStinger,
			Gas,
			Mine,
			Shell,
			SlowDown,
			DamageIncrease,
			RadiusIncrease
		}

		public enum SpecialUnityType
		{
			BlackNinjaWasp
		}

		public delegate void DelegateBuildingRegistered(Building in_Building);
		public static event DelegateBuildingRegistered OnBuildingRegistered;
		public delegate void DelegateBuildingDeregistered(Building in_Building);
		public static event DelegateBuildingDeregistered OnBuildingDeregistered;
		public delegate void DelegateUnitRegistered(MobileUnit in_Unit);
		public static event DelegateUnitRegistered OnUnitRegistered;
		public delegate void DelegateUnitDeregistered(MobileUnit in_Unit);
		public static event DelegateUnitDeregistered OnUnitDeregistered;

		public static readonly UnitType[] towerTypes = new UnitType[]
		{
			UnitType.MGTower, UnitType.HeavyTower, UnitType.BombardierBeetle,
			UnitType.MineThrower, UnitType.WatchTower, UnitType.SlowDownTower
		};

		public static readonly UnitType[] towerUpgradeTypes = new UnitType[]
		{
			UnitType.MGTower_Upgrade1, UnitType.MGTower_Upgrade2,
			UnitType.HeavyTower_Upgrade1, UnitType.HeavyTower_Upgrade2,
			UnitType.BombardierBeetle_Upgrade1, UnitType.BombardierBeetle_Upgrade2,
			UnitType.MineThrower_Upgrade1, UnitType.MineThrower_Upgrade2,
			UnitType.WatchTower_Upgrade1, UnitType.WatchTower_Upgrade2,
			UnitType.SlowDownTower_Upgrade1, UnitType.SlowDownTower_Upgrade2
		};

		private static UnitManager g_Instance = null;

		private List<MobileUnit> m_Units = new List<MobileUnit>();
		private List<Building> m_Buildings = new List<Building>();
		private List<Unit> m_UpdateList = new List<Unit>();

		/// <summary>
		/// Found lazily, because Level.Awake creates units before this object's Awake may have run.
		/// Null outside a level.
		/// </summary>
		public static UnitManager Instance()
		{
			if (g_Instance == null)
			{
				g_Instance = FindObjectOfType<UnitManager>();
			}
			return g_Instance;
		}

		public static bool IsTowerUpgrade(UnitType in_UnitType)
		{
			return Array.IndexOf(towerUpgradeTypes, in_UnitType) >= 0;
		}

		private void Awake()
		{
			g_Instance = this;
		}

		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		/// <summary>
		/// Ticks a copy of the registry, because a unit may despawn itself or spawn others while it
		/// is updated.
		/// </summary>
		private void Update()
		{
			m_UpdateList.Clear();
			m_UpdateList.AddRange(m_Units);
			m_UpdateList.AddRange(m_Buildings);
			foreach (Unit unit in m_UpdateList)
			{
				if (unit != null && unit.gameObject.activeSelf)
				{
					unit.TriggerUpdate();
				}
			}
		}

		public Unit CreateFriendlyUnit(UnitType in_UnitType)
		{
			return CreateUnit(GameParams.unitDB.GetFriendlyUnitData(in_UnitType).prefab);
		}

		public Unit CreateEnemyUnit(UnitType in_UnitType)
		{
			return CreateUnit(GameParams.unitDB.GetEnemyUnitData(in_UnitType).prefab);
		}

		public Unit CreateUnit(Unit in_Prefab)
		{
			return ObjectPool.Spawn(in_Prefab.gameObject, null, Vector3.zero, Quaternion.identity).GetComponent<Unit>();
		}

		public Weapon CreateWeapon(WeaponType in_WeaponType)
		{
			WeaponAttributeContainer weaponData = GameParams.unitDB.GetWeaponData(in_WeaponType);
			Weapon weapon = ObjectPool.Spawn(weaponData.prefab.gameObject, null, Vector3.zero, Quaternion.identity).GetComponent<Weapon>();
			weapon.weaponData = weaponData;
			return weapon;
		}

		/// <summary>
		/// The prefab of a friendly or enemy type, or null when the database has none.
		/// </summary>
		public Unit GetUnitPrefab(UnitType in_UnitType)
		{
			FriendlyUnitAttributeContainer friendlyData = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
			if (friendlyData != null)
			{
				return friendlyData.prefab;
			}
			EnemyUnitAttributeContainer enemyData = GameParams.unitDB.GetEnemyUnitData(in_UnitType);
			return enemyData != null ? enemyData.prefab : null;
		}

		public void RegisterUnit(MobileUnit in_Unit)
		{
			if (!m_Units.Contains(in_Unit))
			{
				m_Units.Add(in_Unit);
				if (OnUnitRegistered != null)
					OnUnitRegistered(in_Unit);
			}
		}

		public void DeregisterUnit(MobileUnit in_Unit)
		{
			if (m_Units.Remove(in_Unit) && OnUnitDeregistered != null)
			{
				OnUnitDeregistered(in_Unit);
			}
		}

		public void RegisterBuilding(Building in_Building)
		{
			if (!m_Buildings.Contains(in_Building))
			{
				m_Buildings.Add(in_Building);
				if (OnBuildingRegistered != null)
					OnBuildingRegistered(in_Building);
			}
		}

		public void DeregisterBuilding(Building in_Building)
		{
			if (m_Buildings.Remove(in_Building) && OnBuildingDeregistered != null)
			{
				OnBuildingDeregistered(in_Building);
			}
		}

		/// <summary>
		/// Hands out the live list; callers must not change it.
		/// </summary>
		public void GetRegisteredBuildings(out List<Building> out_Buildings)
		{
			out_Buildings = m_Buildings;
		}

		/// <summary>
		/// The nectar the towers eat in the interval: only towers with a bee mounted and not asleep
		/// for lack of nectar cost their sustenanceCost per second.
		/// </summary>
		public ResourcePackage GetUnitSustenanceCost(float in_Interval)
		{
			ResourcePackage cost = new ResourcePackage();
			foreach (Building building in m_Buildings)
			{
				Tower tower = building as Tower;
				if (tower != null && tower.isMounted && tower.hasEnoughNectar)
				{
					cost.nectar += (tower.unitData as FriendlyUnitData).sustenanceCost * in_Interval;
				}
			}
			return cost;
		}

		/// <summary>
		/// Forgets every registered unit when the level is left; the scene load destroys them.
		/// </summary>
		public void Reset()
		{
			m_Units.Clear();
			m_Buildings.Clear();
		}
	}
}
