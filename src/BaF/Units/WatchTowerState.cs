/*
 * Watch tower state that keeps its turret moving: each frame it turns toward the current target
 * from GetTarget, or with no target toward a random look point, picking a new point once the
 * turret is within 5 degrees of the old one and a timer has run out. Entry and exit switch the
 * animator between its Play and Stop triggers. Its TurnToTarget aims in three dimensions from one
 * unit above the tower, so the turret also tilts.
 */
using System;
using DorneBex.BaF.Game;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils;
using DorneBex.BaF.Config;

using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class WatchTowerState : SupportTowerBaseState
	{
		private Vector3 m_RandomizedTargetPosition;
		private float m_LookTimer;

		[SerializeField]
		private Animator m_Animator;

		public override void OnEnter()
		{
			base.OnEnter();

			m_Animator.ResetTrigger("Stop");

			m_Animator.SetTrigger("Play");

			// The integer overload excludes the upper bound, so each wait is 5 to 9 whole seconds.
			m_LookTimer = UnityEngine.Random.Range(5, 10);

			if (m_Turret != null)
			{
				m_RandomizedTargetPosition = m_Turret.position + new Vector3(m_Turret.forward.x, 0, m_Turret.forward.z);
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			m_LookTimer -= Time.deltaTime;

			m_CurrentTarget = GetTarget();

			// With no target, TurnToTarget is evaluated first in the else-if, so the turret keeps
			// turning toward the look point even while the timer still runs.
			if (m_CurrentTarget != null)
			{
				this.TurnToTarget(m_CurrentTarget);
			}
			else if (this.TurnToTarget(m_RandomizedTargetPosition) <= 5.0f && m_LookTimer < 0)
			{
				m_LookTimer = UnityEngine.Random.Range(5, 10);
				FindRandomTarget();
			}
		}

		protected void FindRandomTarget()
		{
			// Reseeds Unity's shared generator with the whole seconds since the level loaded, so
			// picks made within the same second repeat the same direction.
			UnityEngine.Random.seed = (int)Time.timeSinceLevelLoad;
			Vector3 randomDir = new Vector3(UnityEngine.Random.Range(0.25f, 1f), UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(0f, 1f));
			randomDir.x *= (UnityEngine.Random.value > 0.5f) ? 1.0f : -1.0f;
			// z stays positive only when the value exceeds 0.8, so most look points fall on the
			// negative z side, always 10 times the direction away and above the tower.
			randomDir.z *= (UnityEngine.Random.value > 0.8f) ? 1.0f : -1.0f;

			m_RandomizedTargetPosition = this.transform.position + (randomDir * 10.0f);
		}

		protected override float TurnToTarget(Unit in_Target)
		{
			return this.TurnToTarget(in_Target.transform.position);
		}

		protected override float TurnToTarget(Vector3 in_Position)
		{
			Vector3 targetPos = in_Position;
			Vector3 shooterPos = m_AIController.unit.transform.position + Vector3.up;

			Vector3 dir = (targetPos - shooterPos).normalized;

			Vector3 dirProjected = (targetPos - shooterPos).normalized;

			Quaternion turretRotation = Quaternion.LookRotation(dirProjected, Vector3.up);

			if (m_Turret != null)
			{
				m_TurretRotation = Quaternion.Lerp(m_Turret.rotation, turretRotation, m_RotationSmoothing * Time.deltaTime);
			}

			// Without a turret nothing turns, so there is no angle left.
			return m_Turret != null ? Quaternion.Angle(m_Turret.rotation, turretRotation) : 0.0f;
		}

		public override void OnExit()
		{
			m_Animator.ResetTrigger("Play");
			m_Animator.SetTrigger("Stop");

			base.OnExit();
		}
	}
}
