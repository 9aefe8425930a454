using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// An enemy that walks its path to the hive. Each frame it heals and runs its debuffs; killed,
	/// it may drop honeydew.
	/// </summary>
	public class EnemyMobileUnit : MobileUnit
	{
		[SerializeField]
		private Transform m_WeaponTarget;

		/// <summary>
		/// The point projectiles aim at; the unit's position without a set target.
		/// </summary>
		public Vector3 weaponTarget
		{
			get { return m_WeaponTarget != null ? m_WeaponTarget.position : transform.position; }
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			(m_UnitData as EnemyUnitData).UpdateEffects(Time.deltaTime);
		}

		/// <summary>
		/// A unit destroyed without health left was killed; one that reached the hive keeps its
		/// health and drops nothing.
		/// </summary>
		public override void Destroy()
		{
			if (m_UnitData.healthPoints <= 0.0f)
			{
				AudioManager.PlaySound(SoundType.Enemy_Death, transform.position);
				EnemyUnitAttributeContainer enemyData = m_UnitData.attributeContainer as EnemyUnitAttributeContainer;
				if (enemyData != null && Level.Instance() != null && UnityEngine.Random.value < enemyData.honeyDewDropChance)
				{
					ResourcePickup pickup = Level.Instance().CreateResourcePickup();
					pickup.transform.position = transform.position;
					pickup.amount = enemyData.honeyDewDropAmount;
				}
			}
			base.Destroy();
		}
	}
}
