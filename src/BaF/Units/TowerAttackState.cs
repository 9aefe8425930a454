using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// The default state of the shooting towers: it turns the turret to the best target in range
	/// and, once aimed, attacks whenever the attack timer has run out (fireRate shots per second
	/// of its weapon).
	/// </summary>
	public class TowerAttackState : TowerBaseState
	{
		[SerializeField]
		private float m_AimTolerance = 10.0f;

		public override void OnEnter()
		{
			base.OnEnter();
			m_FireRate = m_WeaponData.fireRate;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			m_CurrentTarget = GetTarget();
			if (m_CurrentTarget != null && TurnToTarget(m_CurrentTarget) <= m_AimTolerance && m_AttackTimer < 0.0f)
			{
				InitialiseAttack();
				m_AttackTimer = 1.0f / m_FireRate;
			}
		}
	}
}
