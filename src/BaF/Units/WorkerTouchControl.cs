/*
 * Touch control for a worker bee: it turns controls off while the bee is caged, stops the bee's
 * movement while the player is targeting and restarts it afterwards, and keeps the selection
 * marker visible while the skin manager reports the bee as marked.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class WorkerTouchControl : TouchControlBase
	{
		protected WorkerBeeSkinManager m_SkinManager;

		////////////////////////////////////////////////////////////////////////////////
		// Member Functions
		protected override void OnEnabled()
		{
			m_SkinManager = GetComponent<WorkerBeeSkinManager>();
			
			base.OnEnabled();

			m_Unit = GetComponent<MobileUnit>();
 
			SetActivationLayer("WorkerBee");
			
			// Marker colour is (0, 1, 181/255 ≈ 0.71, 1).
			SetMarkerColor(new Color(0f, 1f, 181f / 255f, 1f));
		}

		protected override void OnUpdated()
		{
			// Recomputed on every update before the base logic runs, so the base update always
			// sees the current caged state.
			m_ControlsEnabled = !(m_Unit as WorkerBee).isCaged;

			base.OnUpdated();
		}

		protected override void StartTargeting()
		{
			base.StartTargeting();

			m_Unit.movementController.StopMovement();
		}

		protected override void EndTargeting() 
		{
			base.EndTargeting();

			m_Unit.movementController.StartMovement();
		}

		protected override void UpdateTargeting() 
		{
			base.UpdateTargeting();
		}

		protected override void ShowMarker(bool in_Value)
		{
			// The marker stays visible while the bee is marked, even when a hide is requested.
			base.ShowMarker(in_Value || m_SkinManager.isMarked);
		}

		public void ActivateMarker()
		{
			ShowMarker(true);
		}
	}
}
