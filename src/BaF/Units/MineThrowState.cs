using DorneBex.BaF.Config;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// The mine thrower's state. It holds up to NumberOfMines mines: each attack interval it
	/// throws a ready mine at the best target in range, or, with none ready or no target, makes
	/// one. Mines pile up between waves.
	/// </summary>
	public class MineThrowState : TowerBaseState
	{
		[SerializeField]
		private float m_AimTolerance = 10.0f;

		private int m_ReadyMines;

		public override void OnEnter()
		{
			base.OnEnter();
			m_FireRate = m_WeaponData.fireRate;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			m_CurrentTarget = GetTarget();
			bool aimed = m_CurrentTarget != null && TurnToTarget(m_CurrentTarget) <= m_AimTolerance;
			if (m_AttackTimer < 0.0f)
			{
				if (aimed && m_ReadyMines > 0)
				{
					m_ReadyMines--;
					InitialiseAttack();
					m_AttackTimer = 1.0f / m_FireRate;
				}
				else if (m_ReadyMines < maxMines)
				{
					m_ReadyMines++;
					m_AttackTimer = 1.0f / m_FireRate;
				}
			}
		}

		private int maxMines
		{
			get
			{
				CustomAttribute numberOfMines = m_UnitAttributes.GetCustomAttribute(CustomAttribute.AttributeType.NumberOfMines);
				return numberOfMines != null ? (int)numberOfMines.floatValue : 1;
			}
		}

		public int readyMines
		{
			get { return m_ReadyMines; }
		}
	}
}
