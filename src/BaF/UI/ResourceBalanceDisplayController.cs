/*
 * Shows a positive or negative balance icon for one resource type by comparing its current harvest
 * rate with its total sustenance cost, both read from the level singleton. The icons are set once
 * in Start and again whenever the level reports an update for this resource type.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controls the displaying of positive or negative resource balance icons.
	/// </summary>
	public class ResourceBalanceDisplayController : MonoBehaviour 
	{
		// Use this for initialization
		void Start () 
		{
			m_Level = Level.Instance();
			UpdateBalanceIcons();
		}

		#region Unity event methods

		private void OnEnable()
		{
			Level.OnResourcesUpdated += OnResourcesUpdated;
		}

		private void OnDisable()
		{
			Level.OnResourcesUpdated -= OnResourcesUpdated;
		}
		#endregion
		
		private void UpdateBalanceIcons()
		{
			// For example, a harvest rate of 5 and a cost of 5 give a diff of 0, so both icons are
			// hidden.
			float diff = Level.Instance().currentHarvestRate.GetResource(m_ResourceType) - Level.Instance().totalSustenanceCost.GetResource(m_ResourceType);
			m_NegativeBalanceIcon.gameObject.SetActive(diff < 0);
			m_PositiveBalanceIcon.gameObject.SetActive(diff > 0);
		}

        private void OnResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount)
        {
			try
			{
				// Updates for other resource types are ignored, and the reported amount is not
				// used.
				if (in_ResourceType == m_ResourceType)
            	{
                    UpdateBalanceIcons();                
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
        }
		
		//--private fields--//
		Level m_Level;
		
		//--serialised fields--//
		[SerializeField] protected FieldResource.ResourceType m_ResourceType;
		[SerializeField] protected Image m_PositiveBalanceIcon;
        [SerializeField] protected Image m_NegativeBalanceIcon;
	}
}
