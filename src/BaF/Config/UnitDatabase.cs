using System;
using UnityEngine;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// The attribute containers of every unit, weapon and special unit, looked up by type.
	/// </summary>
	[Serializable]
	public class UnitDatabase : ScriptableObject
	{
		[SerializeField]
		private FriendlyUnitAttributeContainer[]	m_FriendlyUnits = new FriendlyUnitAttributeContainer[0];
		[SerializeField]
		private EnemyUnitAttributeContainer[]		m_EnemyUnits = new EnemyUnitAttributeContainer[0];
		[SerializeField]
		private WeaponAttributeContainer[]			m_Weapons = new WeaponAttributeContainer[0];
		[SerializeField]
		private SpecialUnitAttributeContainer[]		m_SpecialUnits = new SpecialUnitAttributeContainer[0];

		/// <summary>
		/// Null when the type has no entry.
		/// </summary>
		public FriendlyUnitAttributeContainer GetFriendlyUnitData(UnitManager.UnitType in_UnitType)
		{
			return Array.Find(m_FriendlyUnits, in_Data => in_Data != null && in_Data.unitType == in_UnitType);
		}

		/// <summary>
		/// Null when the type has no entry.
		/// </summary>
		public EnemyUnitAttributeContainer GetEnemyUnitData(UnitManager.UnitType in_UnitType)
		{
			return Array.Find(m_EnemyUnits, in_Data => in_Data != null && in_Data.unitType == in_UnitType);
		}

		/// <summary>
		/// Null when the type has no entry (a tower without a second weapon).
		/// </summary>
		public WeaponAttributeContainer GetWeaponData(UnitManager.WeaponType in_WeaponType)
		{
			return Array.Find(m_Weapons, in_Data => in_Data != null && in_Data.weaponType == in_WeaponType);
		}

		public SpecialUnitAttributeContainer GetSpecialUnitData(UnitManager.SpecialUnityType in_UnitType)
		{
			return Array.Find(m_SpecialUnits, in_Data => in_Data != null && in_Data.unitType == in_UnitType);
		}

		/// <summary>
		/// The pollen price of the tower's base unit (of the tower itself when it is a base
		/// unit); 0 for an unknown type.
		/// </summary>
		public float GetPriceForBaseUnit(UnitManager.UnitType in_UnitType)
		{
			FriendlyUnitAttributeContainer data = GetFriendlyUnitData(in_UnitType);
			if (data == null)
			{
				return 0.0f;
			}
			if (data.baseUnit != null)
			{
				data = data.baseUnit;
			}
			return data.price != null ? data.price.pollen : 0.0f;
		}
	}
}
