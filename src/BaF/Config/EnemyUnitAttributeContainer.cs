/*
 * Describes an enemy unit type as a Unity asset: health, armor, healing and movement stats, how
 * much honey it steals, its honey dew drop chance and amount, images and prefab. It also holds
 * display metadata with a title, description, listed attributes, recommended defending unit types
 * and specialties. Extra per-type tuning comes from the inherited attribute list.
 */
using UnityEngine;
using System;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class EnemyUnitAttributeContainer : CustomAttributeContainer
	{
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		
		public UnitManager.UnitType	unitType;
		public float				health;
		public float				armor;
		public float				healRate;
		public float				movementSpeed;
		public float				minMovementSpeed = 0.8f;
		public int					stolenHoneyAmount = 1;
		public float				honeyDewDropChance;
		public float				honeyDewDropAmount = 1.0f;
		public Sprite				icon;
		public Sprite				previewImage;
		public Unit					prefab;
		public EnemyMetaData		metaData;
	}

	[Serializable]
	public class EnemyMetaData
	{
		public enum SpecialtyType
		{
			Cloaked,
			Infection,
			NoPath,
			Horde,
			Speedy,
			StealsMore,
			Spider
		}

		[Serializable]
		public class AttributeData
		{
			public enum Type
			{
				None,
				HealthPoints,
				ArmorPoints,
				Speed,
				StealAmount
			};

			/// <summary>
			/// Each entry carries both an integer and a float value, and this class does not choose
			/// between them.
			/// </summary>
			public Type type;
			public int iValue;
			public float fValue;
			public string unitString;
			public bool isDiscreteValue;
		};

		public string title;
		public string description;
		public AttributeData[] attributes;
		public UnitManager.UnitType[] bestDefense;
		public SpecialtyType[] specialties;
	}
}
