// The tower prefabs, as their prefab files would hold them: one per tower type of the unit database,
// the weapons and projectiles they fire (the mine among them) and the status icon over a tower
// without a bee or without nectar. Each is registered under the name the data files give.
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.Utils.FSM;
using UnityEngine;

namespace Example
{
	public static class Towers
	{
		// Seconds from the "Shoot" trigger to the moment of the shot in the clip.
		private const float ShotTime = 0.1f;

		public static void RegisterPrefabs()
		{
			StatusIconController icon = Build.Prefab("TowerStatusIcon", () =>
			{
				GameObject root = Build.Object("TowerStatusIcon");
				return Build.Add<StatusIconController>(root, "m_NoWorkerBeeIcon", Build.Object("NoWorkerBee", root.transform),
					"m_NoNectarIcon", Build.Object("NoNectar", root.transform));
			});
			foreach (UnitManager.WeaponType type in Enum.GetValues(typeof(UnitManager.WeaponType)))
			{
				if (type != UnitManager.WeaponType.NONE)
				{
					Build.Prefab("Weapon_" + type, () => Weapon(type));
				}
			}
			foreach (UnitManager.UnitType type in UnitManager.towerTypes)
			{
				Build.Prefab(type.ToString(), () => Tower(type, icon));
			}
			foreach (UnitManager.UnitType type in UnitManager.towerUpgradeTypes)
			{
				Build.Prefab(type.ToString(), () => Tower(type, icon));
			}
		}

		// A shot: stingers fly fast, shells, gas and mines slower; gas poisons and the slow-down
		// shot slows. The watch tower's support weapons stay on the tower.
		private static Weapon Weapon(UnitManager.WeaponType in_Type)
		{
			GameObject root = Build.Object("Weapon_" + in_Type);
			switch (in_Type)
			{
				case UnitManager.WeaponType.DamageIncrease:
					return root.AddComponent<IncreaseDamageWeapon>();
				case UnitManager.WeaponType.RadiusIncrease:
					return root.AddComponent<IncreaseRadiusWeapon>();
				case UnitManager.WeaponType.Gas:
					return Build.Add<Weapon>(root, "m_Speed", 5f, "m_EffectType", DebuffEffect.EffectType.OverTimeHealthReduction, "m_EffectValue", 2f);
				case UnitManager.WeaponType.SlowDown:
					return Build.Add<Weapon>(root, "m_Speed", 8f, "m_EffectType", DebuffEffect.EffectType.SlowDown, "m_EffectValue", 0.5f);
				case UnitManager.WeaponType.Mine:
				case UnitManager.WeaponType.Shell:
					return Build.Add<Weapon>(root, "m_Speed", 5f);
				default:
					return Build.Add<Weapon>(root, "m_Speed", 10f);
			}
		}

		// A tower: its range trigger on the root, out of the taps' way, and a small collider of its
		// own on the "Building" layer for picking; the turret with the projectile's spawn point, the
		// "Renderer" with the animator whose "Shoot" clip fires the shot, and the AI with the type's
		// default state.
		private static Tower Tower(UnitManager.UnitType in_Type, StatusIconController in_StatusIcon)
		{
			GameObject root = Build.Object(in_Type.ToString(), null, null, "Ignore Raycast");
			root.AddComponent<ResourceContainer>();
			Build.Add<FriendlyUnitData>(root, "m_IsFriendly", true);
			Build.Add<SphereCollider>(root, "m_IsTrigger", true, "m_Radius", 1f);
			Build.Add<SphereCollider>(Build.Object("Pick", root.transform, null, "Building"), "m_IsTrigger", true, "m_Radius", 0.4f);
			GameObject turret = Build.Object("Turret", root.transform);
			GameObject spawnPoint = Build.Object("ProjectileSpawnPoint", turret.transform);
			spawnPoint.transform.localPosition = new Vector3(0f, 0.5f, 0.3f);
			GameObject renderer = Build.Object("Renderer", root.transform);
			Animator animator = renderer.AddComponent<Animator>();
			renderer.AddComponent<AnimationEventReceiver>();
			Animator.RegisterEvent(renderer, "Shoot", "OnAnimationEvent", ShotTime);

			GameObject ai = Build.Object("AI", root.transform);
			Build.Add<UnitAIController>(ai, "m_Animator", animator);
			FSMState state;
			string name = in_Type.ToString();
			if (name.StartsWith("MineThrower"))
			{
				state = ai.AddComponent<MineThrowState>();
			}
			else if (in_Type == UnitManager.UnitType.WatchTower)
			{
				state = Build.Add<WatchTowerState>(ai, "m_Animator", animator);
			}
			else if (name.StartsWith("WatchTower"))
			{
				state = Build.Add<WatchTowerUpgradeState>(ai, "m_Animator", animator, "m_Parent", turret.transform, "m_Lights", new Renderer[0]);
			}
			else
			{
				state = ai.AddComponent<TowerAttackState>();
			}
			Build.Set(state, "m_ProjectileSpawnPoint", spawnPoint.transform);
			Build.Set(ai.AddComponent<StackFSM>(), "m_DefaultState", state);

			root.AddComponent<TowerTouchControl>();
			root.AddComponent<HexMenuContextObject>();
			return Build.Add<Tower>(root, "m_UnitType", in_Type, "m_StatusIconPrefab", in_StatusIcon, "m_Turret", turret.transform);
		}
	}
}
