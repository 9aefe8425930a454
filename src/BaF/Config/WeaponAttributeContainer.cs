using System;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// Balancing values for one weapon type.
	/// </summary>
	[Serializable]
	public class WeaponAttributeContainer : CustomAttributeContainer
	{
		public UnitManager.WeaponType	weaponType;
		public Weapon					prefab;
		public float					damage;
		/// <summary>
		/// Shots per second.
		/// </summary>
		public float					fireRate = 1.0f;
		/// <summary>
		/// Radius of the weapon's effect (splash, support range).
		/// </summary>
		public float					radius;
		/// <summary>
		/// Seconds an effect lasts (slow down, poison, fire).
		/// </summary>
		public float					duration;
		/// <summary>
		/// Random offset of the spawn position, 0 for none.
		/// </summary>
		public float					spawnPositionDeviation;
	}
}
