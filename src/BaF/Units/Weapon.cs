using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A tower's shot, taken from the pool by UnitManager.CreateWeapon with its database entry.
	/// It flies at m_Speed, homing on its target while that lives, and hits on reaching it (at
	/// once without speed). The damage goes to the target, or to every enemy within the weapon's
	/// radius, and with a duration the weapon's effect stays on them that long. A shot whose
	/// target is gone hits where it is when its lifetime runs out.
	/// </summary>
	public class Weapon : MonoBehaviour
	{
		[SerializeField]
		private float m_Speed = 10.0f;
		[SerializeField]
		private float m_LifeTime = 3.0f;
		[SerializeField]
		private SoundType m_ShotSound;
		[SerializeField]
		private SoundType m_HitSound;
		[SerializeField]
		private DebuffEffect.EffectType m_EffectType;
		/// <summary>
		/// Armour or health taken per second, or the speed factor of a slow-down.
		/// </summary>
		[SerializeField]
		private float m_EffectValue;

		protected WeaponAttributeContainer m_WeaponData;
		protected FriendlyUnitData m_Owner;
		private Unit m_Target;
		private Vector3 m_Direction;
		private float m_TimeLeft;

		public virtual void Initialise(FriendlyUnitData in_Owner, Vector3 in_Direction, Unit in_Target)
		{
			m_Owner = in_Owner;
			m_Direction = in_Direction;
			m_Target = in_Target;
			m_TimeLeft = m_LifeTime;
			if (in_Direction != Vector3.zero)
			{
				transform.rotation = Quaternion.LookRotation(in_Direction);
			}
			if (m_ShotSound != SoundType.None)
			{
				AudioManager.PlaySound(m_ShotSound, transform.position);
			}
			if (m_Speed <= 0.0f && in_Target != null)
			{
				Hit(AimPoint(in_Target));
			}
		}

		protected virtual void Update()
		{
			bool hasTarget = m_Target != null && m_Target.gameObject.activeSelf;
			Vector3 toTarget = hasTarget ? AimPoint(m_Target) - transform.position : Vector3.zero;
			float step = m_Speed * Time.deltaTime;
			if (hasTarget && toTarget.magnitude <= step)
			{
				Hit(AimPoint(m_Target));
				return;
			}

			if (hasTarget)
			{
				m_Direction = toTarget.normalized;
			}
			transform.position += m_Direction * step;

			m_TimeLeft -= Time.deltaTime;
			if (m_TimeLeft <= 0.0f)
			{
				m_Target = null;
				Hit(transform.position);
			}
		}

		private void Hit(Vector3 in_Position)
		{
			if (m_WeaponData.radius > 0.0f)
			{
				int enemyLayers = (1 << LayerMask.NameToLayer("EnemyUnit")) | (1 << LayerMask.NameToLayer("EnemyUnitCloaked"));
				foreach (Collider collider in Physics.OverlapSphere(in_Position, m_WeaponData.radius, enemyLayers))
				{
					Unit unit = collider.GetComponent<Unit>();
					if (unit != null && !unit.unitData.isFriendly)
					{
						Damage(unit);
					}
				}
			}
			else if (m_Target != null)
			{
				Damage(m_Target);
			}

			if (m_HitSound != SoundType.None)
			{
				AudioManager.PlaySound(m_HitSound, in_Position);
			}
			m_Target = null;
			ObjectPool.Despawn(gameObject);
		}

		private void Damage(Unit in_Unit)
		{
			EnemyUnitData enemyData = in_Unit.unitData as EnemyUnitData;
			if (enemyData != null && m_WeaponData.duration > 0.0f)
			{
				enemyData.AddDebuffEffect(new DebuffEffect(m_EffectType, m_EffectValue, m_WeaponData.duration));
			}
			in_Unit.TakeDamage(m_WeaponData.damage);
		}

		private static Vector3 AimPoint(Unit in_Unit)
		{
			if (in_Unit is EnemyMobileUnit)
			{
				return (in_Unit as EnemyMobileUnit).weaponTarget;
			}
			if (in_Unit is EnemyBuilding)
			{
				return (in_Unit as EnemyBuilding).weaponTarget;
			}
			return in_Unit.transform.position;
		}

		/// <summary>
		/// The database entry, set by UnitManager.CreateWeapon.
		/// </summary>
		public WeaponAttributeContainer weaponData
		{
			get { return m_WeaponData; }
			set { m_WeaponData = value; }
		}
	}
}
