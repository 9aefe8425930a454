/*
 * Holds global balance values in one Unity asset. These cover level-up price multipliers, tower
 * category colors, harvest settings per resource type, and facility, pesticide, water, worker bee
 * and scorpion settings. It also holds the scorpion cost, the honey dew conversion rates for
 * research and wave time, and the app version. The lookup methods search the serialized lists by
 * type and return null when nothing matches, and the rest are read-only accessors. The nested
 * classes are plain serializable groups whose field initialisers give new assets their starting
 * values.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using System.Collections.Generic;

using DorneBex.BaF.Config;
using DorneBex.BaF.Units;

namespace DorneBex
{
	public class GlobalParameters : ScriptableObject
	{
		//================================================================================================//
		// SERIALIZABLE FIELDS																			  //
		//================================================================================================//
		
		[SerializeField] private 	float[]						m_LevelUpPrices;
		[SerializeField] private 	TowerCategoryData[]			m_TowerCategories;
		/// <summary>
		/// With no access modifier this field is private, and the attribute alone makes Unity
		/// serialize it.
		/// </summary>
		[SerializeField]			string						m_AppVersion					= null;

		//-----------------------------------------------------------------------
		[SerializeField]
		[Tooltip("Parameters for harvesting and availability of each resource type.")]
		private 	List<HarvestParameters>		m_HarvestParameters		= new List<HarvestParameters>();

		[SerializeField]
		private		FacilityParameters			m_FacilityParameters	= new FacilityParameters();

		[SerializeField]
		private		PesticideParameters			m_PesticideParameters	= new PesticideParameters();

		[SerializeField]
		private		ResourcePackage				m_ScorpionCosts			= new ResourcePackage();

		[SerializeField]
		private		WaterParameters				m_WaterParameter		= new WaterParameters();
		[SerializeField]
		private		WorkerBeeParameters			m_WorkerBeeParameters	= new WorkerBeeParameters();
		[SerializeField]
		private		ScorpionParameters			m_ScorpionParameters	= new ScorpionParameters();
		
		/// <summary>
		/// Honey dew charged per second of research left. GetResearchSkipPrice multiplies it by the
		/// seconds and truncates.
		/// </summary>
		[SerializeField]
		private		float						m_ResearchTimeToHoneyDewConversion = 0.05f;

		[SerializeField]
		private		float						m_WaveTimeToHoneyDewConversion = 0.05f;

		//================================================================================================//
		// INTERFACE TO OTHER CLASSES																	  //
		//================================================================================================//
		
		//-----------------------------------------------------------------------
		public ResourcePackage	GetLevelUpPrice (UnitManager.UnitType in_UnitType, int in_NewLevel)
		{
			ResourcePackage pkg = new ResourcePackage ();
			// The table is indexed from level 1. Example: with entries {0.5, 1.0} and a base unit
			// price of 100, new level 2 reads index 1 and costs 100 pollen, while new level 3 or 0
			// falls outside and returns null.
			int index = in_NewLevel - 1;

			if (index >= 0 && index < m_LevelUpPrices.Length)
			{
				// Only pollen is set, and the other fields keep whatever a new ResourcePackage
				// starts with.
				pkg.pollen = m_LevelUpPrices[index] * GameParams.unitDB.GetPriceForBaseUnit (in_UnitType);
			}
			else
			{
				// Callers get null, not an empty package, for levels outside the table, and must
				// check for it.
				pkg = null;
			}

			return pkg;
		}

		//-----------------------------------------------------------------------
		public HarvestParameters GetHarvestParameters (FieldResource.ResourceType in_ResourceType)
		{
			// Returns the first entry for the type, so any later entry with the same resource type
			// is ignored.
			for (int i = 0; i < m_HarvestParameters.Count; ++i)
			{
				if (m_HarvestParameters[i].resourceType == in_ResourceType)
				{
					return m_HarvestParameters[i];
				}
			}

			return null;
		}

		//-----------------------------------------------------------------------
		public TowerCategoryData GetTowerCategoryData (UnitManager.TowerCategory in_TowerCategory)
		{
			// Same first-match search over tower categories, returning null when a category has no
			// entry.
			for (int i = 0; i < m_TowerCategories.Length; ++i)
			{
				if (m_TowerCategories[i].type == in_TowerCategory)
				{
					return m_TowerCategories[i];
				}
			}
			
			return null;
		}
		
		//================================================================================================//
		// ACCESSORS																					  //	
		//================================================================================================//
		
		//-----------------------------------------------------------------------
		public WorkerBeeParameters workerBeeParameters
		{
			// These accessors return the serialized objects themselves, not copies, so a caller
			// that modifies one changes the asset's shared data.
			get
			{
				return m_WorkerBeeParameters;
			}
		}

		//-----------------------------------------------------------------------
		public ResourcePackage scorpionPrice
		{
			get
			{
				return m_ScorpionCosts;
			}
		}

		//-----------------------------------------------------------------------
		public FacilityParameters facilityParameters
		{
			get
			{
				return m_FacilityParameters;
			}
		}

		//-----------------------------------------------------------------------		
		public PesticideParameters pesticideParameters
		{
			get
			{
				return m_PesticideParameters;
			}
		}
		
		//-----------------------------------------------------------------------		
		public WaterParameters waterParameters
		{
			get
			{
				return m_WaterParameter;
			}
		}

		//-----------------------------------------------------------------------		
		public ScorpionParameters scorpionParameters
		{
			get
			{
				return m_ScorpionParameters;
			}
		}
		
		//-----------------------------------------------------------------------		
		public float researchTimeToHoneyDewConversionRate
		{
			get
			{
				return m_ResearchTimeToHoneyDewConversion;
			}
		}
		
		//-----------------------------------------------------------------------		
		public float waveTimeToHoneyDewConversionRate
		{
			get
			{
				return m_WaveTimeToHoneyDewConversion;
			}
		}
		
		//-----------------------------------------------------------------------		
		public string appVersion
		{
			get
			{
				return m_AppVersion;
			}
		}
	}

	/// <summary>
	/// GetHarvestParameters uses only the first entry for each resource type.
	/// </summary>
	[System.Serializable]
	public class HarvestParameters
	{
		//================================================================================================//
		// SERIALIZABLE FIELDS																			  //
		//================================================================================================//
		
		public		FieldResource.ResourceType	resourceType;
		[Tooltip("Can this resource be harvested indefinitely?")]
		public bool								isInfinite;
		/// <summary>
		/// Unity's Range attribute limits only the inspector slider, to 0-50 here and 0-1 on the
		/// next field. Values set from code are not clamped.
		/// </summary>
		[Tooltip("The initial amount of resources available on each containing hex tile."), Range(0, 50)]
		public float								initialResourceAmount;
		[Tooltip("How much of the initial resource amount can be harvested at once."), Range(0, 1)]
		public float								resourceYieldPerHarvest = 1.0f;
		[Tooltip("Time in seconds needed for one single harvest.")]
		public float								harvestTime;
		public		Color						color;
	}

	[System.Serializable]
	public class WaterParameters
	{
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		public float boostThreshold = 49f;
		public float boostRateFactor = 2.0f;
		public float boostRangeFactor = 2.0f;
		public float boostSlowFactor = 0.5f;
		public float waterDecreaseFactor = 0.025f;
		public float boostDuration = 10f;
	}

	[System.Serializable]
	public class FacilityParameters
	{
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		[Tooltip("Time that neede to build the next State")]
		public float timeToBuildState = 1f;

		[Tooltip("Range in hextiles that are influence by the facility")]
		public int infectRange = 2;

		[Tooltip("Time after the influence will be increased")]
		public float timeToInfectIncrease = 10f;
	}

	[System.Serializable]
	public class PesticideParameters
	{
		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//
		[Tooltip("Time in seconds that the pesticide cloud will be active on a field")]
		public float pesticideLifeTime = 15f;
		
		[Tooltip("Time in seconds between each plane appearance (also used as the initial delay before the first appearance).")]
		public float planeAppearanceInterval = 60;
		
		[Tooltip("Movement speed of the pesticide plane in world units per second")]
		public float planeSpeed = 2.0f;
		
		[Tooltip("Altitude of the pesticide plane above the target tile")]
		public float altitudeAboveTarget = 2.0f;
	}

	[System.Serializable]
	public class WorkerBeeParameters
	{
		//================================================================================================//
		// SERIALIZABLE FIELDS																			  //
		//================================================================================================//
		
		[Tooltip("")]
		public float buildCooldownTime = 20.0f;
	}

	[System.Serializable]
	public class ScorpionParameters
	{
		//================================================================================================//
		// SERIALIZABLE FIELDS																			  //
		//================================================================================================//
		
		public float liveTime = 5.0f;
		public float radius = 3.0f;
		public float healTime = 5.0f;
	}
	
	/// <summary>
	/// GetTowerCategoryData reads these by type and uses only the first entry for each category.
	/// </summary>
	[System.Serializable]
	public class TowerCategoryData
	{
		//================================================================================================//
		// SERIALIZABLE FIELDS																			  //
		//================================================================================================//
		
		public UnitManager.TowerCategory	type;
		public Color						color;
		public Color						hexButtonColor;
		public Color						iconColor;
	}
}
