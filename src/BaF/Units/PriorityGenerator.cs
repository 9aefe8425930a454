/*
 * Turns one enemy unit into a list of scores, one per entry of the assigned priority setting and
 * in the same order. GetPriority walks the setting list and asks GetPriorityForSetting for each
 * entry; the position given at construction is used only to tell whether a building stands close
 * by. m_Settings must be assigned before GetPriority is called.
 */
using UnityEngine;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Units
{
	public class PriorityGenerator
	{
		private Vector3 m_Position;

		public PriorityGenerator(Vector3 in_UnitPosition)
		{
			m_Position = in_UnitPosition;
		}

		public PrioritySetting m_Settings
		{
			private get;
			set;
		}

		public float[] GetPriority(Unit in_Unit)
		{
			// The array length follows the setting count, so an empty setting list yields an empty
			// array.
			float[] priority = new float[m_Settings.m_Settings.Count];

			for (int i = 0; i < m_Settings.m_Settings.Count; i++)
			{
				priority[i] = GetPriorityForSetting(m_Settings.m_Settings[i], in_Unit);
			}

			return priority;
		}

		float GetPriorityForSetting(PrioritySetting.PriorityEnum in_Type, Unit in_Unit)
		{
			EnemyUnitData unitData = in_Unit.unitData as EnemyUnitData;

			// Buildings ignore the entry type: within 2.5 units of the stored position they get
			// float.MaxValue, otherwise float.MinValue, for every entry.
			if(in_Unit as EnemyBuilding != null)
			{
				return (Vector3.Distance(m_Position, in_Unit.transform.position) < 2.5f) ? float.MaxValue : float.MinValue;
			}

			switch (in_Type)
			{
				case PrioritySetting.PriorityEnum.Armored:
				{
					// With no armor this case breaks out of the switch and reaches the final
					// return of 0.
					if (unitData.armor > 0)
					{
						return 1.0f;
					}
				}
				break;
				case PrioritySetting.PriorityEnum.Fastest:
				{
					return (in_Unit.AIController.movementController as UnitMovementController).speed;
				}
				case PrioritySetting.PriorityEnum.HighestHealth:
				{
					return unitData.healthPoints;
				}
				case PrioritySetting.PriorityEnum.LowestHealth:
				{
					// Negating makes lower health score higher: 30 health gives -30, which beats
					// the -80 of a unit with 80 health.
					return unitData.healthPoints * -1.0f;
				}
				case PrioritySetting.PriorityEnum.WatchTowerMarked:
				{
					if (unitData.damageFactor > 1.0f)
					{
						return 1.0f;
					}
					else
					{
						return 0.0f;
					}
				}
				case PrioritySetting.PriorityEnum.MaxArmor:
				{
					return unitData.maxArmor;
				}
				case PrioritySetting.PriorityEnum.MaxHealth:
				{
					return unitData.maxHealthPoints;
				}
				case PrioritySetting.PriorityEnum.MaxHealthArmor:
				{
					return unitData.maxHealthPoints + unitData.maxArmor;
				}
				case PrioritySetting.PriorityEnum.LowestHealthArmor:
				{
					return -(unitData.healthPoints + unitData.armor);
				}
				case PrioritySetting.PriorityEnum.NotFired:
				{
					// Any active over-time armor reduction scores 0, and an empty debuff list
					// scores 1.
					for(int i = 0; i < unitData.activeDebuffEffects.Count; i++)
					{
						if(unitData.activeDebuffEffects[i].effectType == DebuffEffect.EffectType.OverTimeArmorReduction)
						{
							return 0.0f;
						}
					}

					return 1.0f;
				}
				case PrioritySetting.PriorityEnum.NotPoisoned:
				{
					for (int i = 0; i < unitData.activeDebuffEffects.Count; i++)
					{
						if (unitData.activeDebuffEffects[i].effectType == DebuffEffect.EffectType.OverTimeHealthReduction)
						{
							return 0.0f;
						}
					}

					return 1.0f;
				}
				case PrioritySetting.PriorityEnum.HighestHealtArmor:
				{
					return (unitData.healthPoints + unitData.armor);
				}
				default:
				return 0;
			}

			return 0;
		}
	}
}
