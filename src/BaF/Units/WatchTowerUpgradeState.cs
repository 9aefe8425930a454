/*
 * Extends the watch tower with a second weapon parented under m_Parent and a set of lights. The
 * weapon is created on entry when none is held and despawned on exit, its radius follows
 * rangeOfInfluence times the boost factor, and the lights are on while a target exists and off
 * otherwise. UpdateSupportWeapon rebuilds the weapon only when the secondary type is
 * RadiusIncrease.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils;
using DorneBex.BaF.Config;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class WatchTowerUpgradeState : WatchTowerState
	{
		[SerializeField]
		private Transform m_Parent;

		[SerializeField]
		private Renderer[] m_Lights;

		private Weapon m_SecondWeapon;

		public override void OnEnter()
		{
			base.OnEnter();

			if (m_SecondWeapon == null)
			{
				m_SecondWeapon = UnitManager.Instance().CreateWeapon((m_AIController.unitData as FriendlyUnitData).secondaryWeaponType);
				m_SecondWeapon.transform.parent = m_Parent;
				m_SecondWeapon.transform.localPosition = Vector3.zero;
				m_SecondWeapon.transform.localRotation = Quaternion.identity;
				m_SecondWeapon.Initialise(m_AIController.unitData as FriendlyUnitData, Vector3.zero, null);

				// Applied once the weapon exists, since SetRangeWithFactor skips the weapon radius
				// while m_SecondWeapon is null.
				SetRangeWithFactor(m_BoostFactor);

				for (int i = 0; i < m_Lights.Length; i++)
				{
					m_Lights[i].enabled = false;
				}
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// A target that is not an EnemyMobileUnit, or no target, reaches SetTarget as null.
			if (m_SecondWeapon as IncreaseDamageWeapon != null)
			{
				(m_SecondWeapon as IncreaseDamageWeapon).SetTarget(m_CurrentTarget as EnemyMobileUnit);
			}

			// The first light stands for all of them, so the lights are only touched when the
			// target state changes.
			if (m_CurrentTarget != null && m_Lights.Length > 0 && !m_Lights[0].enabled)
			{
				for (int i = 0; i < m_Lights.Length; i++)
				{
					m_Lights[i].enabled = true;
				}
			}
			else if (m_CurrentTarget == null && m_Lights.Length > 0 && m_Lights[0].enabled)
			{
				for (int i = 0; i < m_Lights.Length; i++)
				{
					m_Lights[i].enabled = false;
				}
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			if (m_SecondWeapon != null)
			{
				ObjectPool.Despawn(m_SecondWeapon.gameObject);
			}

			m_SecondWeapon = null;

			for (int i = 0; i < m_Lights.Length; i++)
			{
				m_Lights[i].enabled = false;
			}
		}

		protected override void SetRangeWithFactor(float in_Factor)
		{
			base.SetRangeWithFactor(in_Factor);

			if (m_SecondWeapon != null)
			{
				float radius = (m_AIController.unitData as FriendlyUnitData).rangeOfInfluence;

				// With a rangeOfInfluence of 6 and a factor of 1.5 the weapon radius becomes 9.
				radius *= in_Factor;

				if (m_SecondWeapon as SupportWeapon != null)
				{
					(m_SecondWeapon as SupportWeapon).radius = radius;
				}

				if (m_SecondWeapon as IncreaseRadiusWeapon != null)
				{
					(m_SecondWeapon as IncreaseRadiusWeapon).UpdateTowerInRange();
				}
			}
		}

		protected override void UpdateSupportWeapon()
		{
			base.UpdateSupportWeapon();

			// Other secondary types keep their current weapon.
			if ((m_AIController.unitData as FriendlyUnitData).secondaryWeaponType != UnitManager.WeaponType.RadiusIncrease)
			{
				return;
			}

			if (m_SecondWeapon != null)
			{
				ObjectPool.Despawn(m_SecondWeapon.gameObject);
			}

			m_SecondWeapon = UnitManager.Instance().CreateWeapon((m_AIController.unitData as FriendlyUnitData).secondaryWeaponType);
			m_SecondWeapon.transform.parent = m_Parent;
			m_SecondWeapon.transform.localPosition = Vector3.zero;
			m_SecondWeapon.transform.localRotation = Quaternion.identity;
			m_SecondWeapon.Initialise(m_AIController.unitData as FriendlyUnitData, Vector3.zero, null);

			this.SetRangeWithFactor(m_BoostFactor);

			if (m_SecondWeapon as IncreaseRadiusWeapon != null)
			{
				(m_SecondWeapon as IncreaseRadiusWeapon).InitRadiusIncrease();
			}
		}
	}
}
