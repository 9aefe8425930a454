/*
 * Describes a friendly tower or unit as a Unity asset: category, unit and weapon types, price,
 * stats, prefab, targeting priorities and display metadata. Containers point to other containers
 * of the same type through upgrades and baseUnit, which links a unit to its upgrade options and
 * back to its base. TowerMetaData holds the presentation data and FriendlyUnitLevelProgression
 * holds per-level data.
 */
using UnityEngine;
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class TowerMetaData
	{
		public enum SpecialtyType
		{
			BurnArmor,
			PoisonEnemy,
			DecloakEnemy,
			SlowDownEnemy,
			BoostDamage,
			BoostRange
		}

		[Serializable]
		public class AttributeData
		{
			public enum Type
			{
				None,
				Range,
				Damage,
				FireRate,
				DamageRadius,
				DamageDuration,
				DamageOverTime,
				SlowDown,
				Poison,
				Fire,
				DamageBoost,
				RangeBoost,
				EffectDuration,
				Stun
			}
			
			public Type type;
			public int iValue;
			public float fValue;
			public string unitString;
			public bool isDiscreteValue;
		};

		public string description;
		public AttributeData[] attributes;
		public UnitManager.UnitType[] bestTargets;
		public SpecialtyType[] specialties;
	};

	[Serializable]
	public class FriendlyUnitLevelProgression
	{
		/// <summary>
		/// Range of influence is the only value with a progression entry here.
		/// </summary>
		public ParameterProgressionData	rangeOfInfluence;
	}
	
	[Serializable]
	public class FriendlyUnitAttributeContainer : CustomAttributeContainer
	{
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		
		public UnitManager.TowerCategory		category;
		public UnitManager.UnitType				unitType;
		public UnitManager.WeaponType			weaponType;
		public UnitManager.WeaponType			secondWeaponType;
		
		/// <summary>
		/// Initialised so that a new asset starts with a non-null price package.
		/// </summary>
		public ResourcePackage					price						= new ResourcePackage();
		public Sprite							icon;
		public Sprite							hexMenuIcon;
		public string							title;
		public float							rangeOfInfluence;
		public float							movementSpeed;
		public float							turnSpeed;
		public float							sustenanceCost;
		public float							health;
		
		public FriendlyUnitLevelProgression		levelProgression;
		public Unit								prefab;
		public PrioritySetting					prioritySettings;
		
		/// <summary>
		/// These reference other assets of this same type, so the unit data forms a graph across
		/// assets instead of living in one object.
		/// </summary>
		public FriendlyUnitAttributeContainer[]	upgrades;
		public FriendlyUnitAttributeContainer	baseUnit;
		
		public TowerMetaData						metaData;
	}
}
