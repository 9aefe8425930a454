/*
 * Defines typed attributes and a ScriptableObject that keeps a list of them and looks one up by
 * attribute type. Each attribute has both a float and a bool slot, and this class does not decide
 * which slot a consumer reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class CustomAttribute
	{
		//================================================================================================//
		// CONSTANTS																					  //
		//================================================================================================//
		
	    public enum AttributeType
		{
			FireRateBoost,
			DamageBoost,
			TargetHighlightRadius,
			SlowDownFactor,
			EnemyHealRateReduction,
			NumberOfMines,
			MaxConsecutiveHits,
			CloakDuration,
			DecloakDuration,
			RollingSpeed,
			MineExplosionCount,
			/// <summary>
			/// None sits mid-enum, so its underlying value is 11 rather than 0. Unity stores enum
			/// fields as integers, so inserting entries before later ones shifts what existing
			/// assets refer to.
			/// </summary>
			None,
			HealRateReductionFactor,
			SensibilityFactor,
			PerHitDamageReduceFactor,
			RadiusIncreaseFactor
		}
		
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		public float			floatValue;
		public bool				boolValue;
		/// <summary>
		/// New attributes start as None instead of the first entry, FireRateBoost.
		/// </summary>
		public AttributeType	type = AttributeType.None;
	}
	
	[Serializable]
	public class CustomAttributeContainer : ScriptableObject
	{
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		
		public List<CustomAttribute> customAttributes = new List<CustomAttribute>();

		//================================================================================================//
		// INTERFACE TO OTHER CLASSES																	  //
		//================================================================================================//
		
		//-----------------------------------------------------------------------
		public CustomAttribute GetCustomAttribute(CustomAttribute.AttributeType in_CustomAttributeType)
		{
			// SingleOrDefault returns null when no attribute has the type. It throws
			// InvalidOperationException when two or more share it, so each type may appear at most
			// once in the list.
			return ( from attribute in customAttributes
					 where attribute.type == in_CustomAttributeType
					 select attribute
			       ).SingleOrDefault();
		}
	}
}
