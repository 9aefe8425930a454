/*
 * Shows a unit's range of influence as a child renderer object whose scale eases toward twice the
 * building's proximity radius, times a boost factor. Initialise parents it under the unit and
 * subscribes to the unit's level-ups, the tower's proximity-collider updates and the context
 * object's selection events. OnEnable and OnDisable re-hook or unhook those handlers and the
 * hex-menu-closed event. Selection opens it from scale one, and level-ups, collider changes and
 * boosts retarget it. Closing the hex menu shrinks it to zero, after which Update hides it, and
 * each animation mode uses its own smoothing rate.
 */
using UnityEngine;
using System;

using DorneBex.BaF.UI;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
	public class RangeOfInfluenceVisController : MonoBehaviour 
	{
		#region private variables

		private enum AnimationMode
		{
			Open,
			Close,
			LevelUp
		}

		[SerializeField]
		private Transform m_Renderer;

		private Vector3 m_TargetScale = Vector3.one;

		private FriendlyUnitData m_UnitData;
		private HexMenuContextObject m_ContextObject;

		[SerializeField]
		private float m_OpenSmoothing = 4.0f;

		[SerializeField]
		private float m_CloseSmoothing = 4.0f;

		[SerializeField]
		private float m_LevelUpSmoothing = 1.0f;

		private bool m_IsLevelUpAnimation;

		/// <summary>
		/// Multiplier on the target scale: 1 normally, and the water boost factor for watch towers
		/// while a boost runs.
		/// </summary>
		private float m_BoostValue = 1.0f;

		private AnimationMode m_AnimationMode;

		#endregion

		#region unity functions

		private void OnEnable()
		{
			// Before Initialise has run these references are null, so only the static level and
			// GUI events are hooked here; removing a handler before adding it keeps a single
			// subscription when Initialise has already added one.
			if (m_UnitData != null)
			{
				m_UnitData.OnUnitLevelUp -= OnLevelUp;
				m_UnitData.OnUnitLevelUp += OnLevelUp;

				m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider -= OnUpdateProximityCollider;
				m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider += OnUpdateProximityCollider;
			
			}

			if (m_ContextObject != null)
			{
				m_ContextObject.OnContextObjectSelected -= OnContextObjectSelected;
				m_ContextObject.OnContextObjectSelected += OnContextObjectSelected;

				m_ContextObject.OnContextObjectDeselected -= OnContextObjectDeselected;
				m_ContextObject.OnContextObjectDeselected += OnContextObjectDeselected;
			}

			// Boost handlers are removed only in OnDestroy, so boosts still update the size while
			// this object is disabled.
			Level.OnBoostStarted -= HandleBoostStarted; 
			Level.OnBoostStarted += HandleBoostStarted; 

			Level.OnBoostEnded -= HandleBoostEnded; 
			Level.OnBoostEnded += HandleBoostEnded; 

			GUIManager.OnHexMenuClosed -= OnHexMenuClosed;
			GUIManager.OnHexMenuClosed += OnHexMenuClosed;

			// Each enable starts hidden; the renderer reappears only on selection or through
			// SetVisibleForIncrease.
			SetVisible(false);
		}

		private void OnDisable()
		{
			if (m_UnitData != null)
			{
				m_UnitData.OnUnitLevelUp -= OnLevelUp;
				m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider -= OnUpdateProximityCollider;
			}

			if (m_ContextObject != null)
			{
				m_ContextObject.OnContextObjectSelected -= OnContextObjectSelected;
				m_ContextObject.OnContextObjectDeselected -= OnContextObjectDeselected;
			}

			GUIManager.OnHexMenuClosed -= OnHexMenuClosed;
		}

		private void OnDestroy()
		{
			Level.OnBoostStarted -= HandleBoostStarted;
			Level.OnBoostEnded -= HandleBoostEnded;
		}
			
		private void Update()
		{
			// Unity compares Vector3 values approximately, so the exponential ease below
			// eventually counts as arrived, and the else branch can then run.
			if (m_TargetScale != m_Renderer.localScale)
			{
				float smootingValue = 1.0f;

				switch (m_AnimationMode)
				{
					case AnimationMode.Open:
						smootingValue = m_OpenSmoothing;
						break;
					case AnimationMode.Close:
						smootingValue = m_CloseSmoothing;
						break;
					case AnimationMode.LevelUp:
						smootingValue = m_LevelUpSmoothing;
						break;
				}

				// Lerping by smoothing × deltaTime closes that fraction of the remaining gap each
				// frame: with a smoothing of 4 and a 0.02 s frame, it moves 8% of the way per
				// frame.
				m_Renderer.localScale = Vector3.Lerp(m_Renderer.localScale, m_TargetScale, smootingValue * Time.deltaTime);
			}
			else if (m_AnimationMode == AnimationMode.Close && m_Renderer.gameObject.activeSelf)
			{
				// Only a finished close hides the renderer; a finished open or level-up animation
				// leaves it showing.
				SetVisible(false);
			}
		}

		#endregion

		#region public interface

		public void SetVisible(bool in_Visible)
		{

			m_Renderer.gameObject.SetActive(in_Visible);
			if (in_Visible)
			{
				// Opening always starts from scale one and eases out to the target, for example to
				// 6 for a radius of 3.
				m_Renderer.localScale = Vector3.one;
				m_AnimationMode = AnimationMode.Open;
				UpdateSize();
			}
		}

		public void SetVisibleForIncrease(bool in_Visible)
		{
			m_Renderer.gameObject.SetActive(in_Visible);
			if (in_Visible)
			{
				// The target is computed first so the snap below uses the current radius and
				// boost; the range appears at full size with no growth.
				UpdateSize();
				m_AnimationMode = AnimationMode.LevelUp;
				m_Renderer.localScale = m_TargetScale;
			}
		}

		public void Initialise(FriendlyUnitData in_UnitData)
		{
			if (in_UnitData != null)
			{
				m_UnitData = in_UnitData;

				m_UnitData.OnUnitLevelUp -= OnLevelUp;
				m_UnitData.OnUnitLevelUp += OnLevelUp;

				m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider -= OnUpdateProximityCollider;
				m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider += OnUpdateProximityCollider;

				m_ContextObject = m_UnitData.GetComponent<HexMenuContextObject>();
				m_ContextObject.OnContextObjectSelected -= OnContextObjectSelected;
				m_ContextObject.OnContextObjectSelected += OnContextObjectSelected;

				m_ContextObject.OnContextObjectDeselected -= OnContextObjectDeselected;
				m_ContextObject.OnContextObjectDeselected += OnContextObjectDeselected;

				transform.SetParent(m_UnitData.transform);
				transform.localScale = Vector3.one;
				transform.localPosition = new Vector3(0.0f, 0.001f, 0.0f);
			}
		}

		public void UpdateSize()
		{
			// A radius of 3 with no boost gives (6, 6, 6); during a watch-tower boost the same
			// value is multiplied by boostRateFactor. This reads the Building component on the
			// unit, so Initialise must have run first.
			m_TargetScale = (Vector3.one * m_UnitData.GetComponent<Building>().proximityRadius * 2.0f) * m_BoostValue;
		}

		#endregion

		#region private interface

		private void OnLevelUp(FriendlyUnitData in_UnitData, int in_NewLevel)
		{
			try
			{
				m_AnimationMode = AnimationMode.LevelUp;
				UpdateSize();
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnContextObjectSelected(HexMenuContextObject in_ContextObject)
		{
			try
			{
				SetVisible(true);
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnContextObjectDeselected(HexMenuContextObject in_ContextObject)
		{
			try
			{
				// Deselection leaves the range as it is; shrinking is driven by OnHexMenuClosed
				// instead.
				return;
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnHexMenuClosed()
		{
			try
			{
				// A zero target plus Close mode makes Update shrink the range at the close rate
				// and then deactivate it.
				m_TargetScale = Vector3.zero;
				m_AnimationMode = AnimationMode.Close;
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnUpdateProximityCollider(float in_Value)
		{
			try
			{
				UpdateSize();
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		void HandleBoostEnded ()
		{
			try
			{
				
				m_BoostValue = 1.0f;
				UpdateSize();
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		void HandleBoostStarted ()
		{
			try
			{
				// Only the three watch-tower types take the boost factor; other units keep their
				// current value and merely recompute their size.
				if (m_UnitData.unitType == UnitManager.UnitType.WatchTower ||
					m_UnitData.unitType == UnitManager.UnitType.WatchTower_Upgrade1 ||
					m_UnitData.unitType == UnitManager.UnitType.WatchTower_Upgrade2)
				{
					m_BoostValue = GameParams.globalParameters.waterParameters.boostRateFactor;
				}

				UpdateSize();
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		#endregion

		#region accessors

		/// <summary>
		/// Reports the renderer object's own active flag, not whether its parents are active.
		/// </summary>
		public bool isVisible()
		{
			return m_Renderer.gameObject.activeSelf;
		}

		#endregion
	}
}
