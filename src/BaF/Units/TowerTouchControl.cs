using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
	public class TowerTouchControl : TouchControlBase
	{
		public delegate void DelegateEnemyTargetSelected(EnemyMobileUnit in_Target);
		public event DelegateEnemyTargetSelected OnEnemyTargetSelected;
		public delegate void DelegateEnemyTargetDeselected();
		public event DelegateEnemyTargetDeselected OnEnemyTargetDeselected;

		Tower m_Tower;

		protected override void OnEnabled()
		{
			base.OnEnabled();

			// Initialize member variables.
			m_Tower = GetComponent<Tower>();
			// Touches on the tower body or on the mounted bee both count as hits on this control.
			SetActivationLayer(new string[] { "Building" , "WorkerBee" });		
		}

		protected override void OnUpdated()
		{
			// Don't allow any controls on the tower that doesn't have a worker bee.
			m_ControlsEnabled = ( m_Tower.isMounted || !m_FirstTouch );
			if (m_ControlsEnabled)
			{
				// Fetch unit if we don't have it yet.
				if (m_Unit == null)
				{
					m_Unit = m_Tower.workerBee;
				}
				// Fetch voice if we have a unit but don't have a voice yet.
				if (m_Unit != null && m_Voice == null)
				{
					m_Voice = m_Unit.GetComponent<WorkerBeeVoice>();
				}
			}
			else
			{
				// Clearing Voice and Unit in case there are no controls is for when the MovingUnit that has them gets Destroyed but this object stays alive.
				m_Unit = null;
				m_Voice = null;
				// Returns early so the base update never runs with a stale unit.
				return;
			}

			// Call base implementation.
			base.OnUpdated();
		}

		protected override void StartTargeting()
		{
			// Call base implementation.
			base.StartTargeting();
		}

		protected override void EndTargeting()
		{
			// Call base implementation.
			base.EndTargeting();
		}

		protected override void UpdateTargeting()
		{
			// Call base implementation.
			base.UpdateTargeting();
		}

		/// <summary>
		/// Completing a command always demounts the bee, placing it on the tower's own hex.
		/// </summary>
		protected override void CustomExecutionLogic(TouchControlBase.TargetType in_TargetType)
		{
			// Call base implementation.
			base.CustomExecutionLogic(in_TargetType);

			// Demount bee at the same location.
			m_Tower.DemountWorkerBee(m_Tower.coords);
		}
	}
}
