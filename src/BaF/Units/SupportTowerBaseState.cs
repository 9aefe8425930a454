namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Base of the watch towers' states. The tower uncloaks the enemies in its range. A water
	/// boost scales its support range by the boost factor, and a level-up renews its support
	/// weapon; the states that hold such a weapon override the two hooks.
	/// </summary>
	public class SupportTowerBaseState : TowerBaseState
	{
		public override void OnUpdate()
		{
			base.OnUpdate();

			// Cleared every frame; a cloaking enemy sets it again in its own update, so it stays
			// uncloaked only while it is in range.
			foreach (Unit unit in m_AIController.unit.GetUnitsInAttackRadius())
			{
				EnemyUnitData enemyData = unit.unitData as EnemyUnitData;
				if (enemyData != null)
				{
					enemyData.isCurrentlyCloaked = false;
				}
			}
		}

		protected override void OnBoostStart()
		{
			base.OnBoostStart();
			SetRangeWithFactor(m_BoostFactor);
		}

		protected override void OnBoostEnd()
		{
			base.OnBoostEnd();
			SetRangeWithFactor(m_BoostFactor);
		}

		protected override void OnLevelUp(FriendlyUnitData in_UnitData, int in_NewLevel)
		{
			base.OnLevelUp(in_UnitData, in_NewLevel);
			UpdateSupportWeapon();
		}

		/// <summary>
		/// The support range is the range of influence times in_Factor.
		/// </summary>
		protected virtual void SetRangeWithFactor(float in_Factor)
		{
		}

		/// <summary>
		/// Renews the support weapon for the new level.
		/// </summary>
		protected virtual void UpdateSupportWeapon()
		{
		}
	}
}
