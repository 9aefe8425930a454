using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// An enemy structure that towers may shoot; close ones come first (PriorityGenerator).
	/// </summary>
	public class EnemyBuilding : Building
	{
		[SerializeField]
		private Transform m_WeaponTarget;

		/// <summary>
		/// The point projectiles aim at; the building's position without a set target.
		/// </summary>
		public Vector3 weaponTarget
		{
			get { return m_WeaponTarget != null ? m_WeaponTarget.position : transform.position; }
		}
	}
}
