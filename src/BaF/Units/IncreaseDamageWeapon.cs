using DorneBex.BaF.Config;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Marks its tower's target: the marked enemy takes damage times the DamageBoost attribute
	/// (a damage factor above 1 is what "marked by a watch tower" means to the towers).
	/// </summary>
	public class IncreaseDamageWeapon : SupportWeapon
	{
		private EnemyMobileUnit m_Target;

		public void SetTarget(EnemyMobileUnit in_Target)
		{
			if (in_Target == m_Target)
			{
				return;
			}
			Mark(m_Target, 1.0f);
			m_Target = in_Target;
			CustomAttribute boost = m_WeaponData.GetCustomAttribute(CustomAttribute.AttributeType.DamageBoost);
			Mark(m_Target, boost != null ? boost.floatValue : 1.0f);
		}

		private void OnDisable()
		{
			Mark(m_Target, 1.0f);
			m_Target = null;
		}

		private static void Mark(EnemyMobileUnit in_Unit, float in_DamageFactor)
		{
			if (in_Unit != null)
			{
				(in_Unit.unitData as EnemyUnitData).damageFactor = in_DamageFactor;
			}
		}
	}
}
