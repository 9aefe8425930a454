using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Picks a tower's target: the enemy whose PriorityGenerator values are highest, compared one
	/// setting after the other. On a full tie the current target is kept, so the tower does not
	/// switch back and forth.
	/// </summary>
	public class PriorityHeap
	{
		private PriorityGenerator m_Generator;
		private Unit m_Highest;

		public PriorityHeap(PrioritySetting in_Settings, Vector3 in_TowerPosition)
		{
			m_Generator = new PriorityGenerator(in_TowerPosition);
			m_Generator.m_Settings = in_Settings != null ? in_Settings : new PrioritySetting();
		}

		/// <summary>
		/// Null when no live unit is in the list.
		/// </summary>
		public Unit GetHighestUnitInList(List<Unit> in_Units)
		{
			Unit highest = null;
			float[] highestPriority = null;
			foreach (Unit unit in in_Units)
			{
				if (unit == null || !unit.gameObject.activeSelf)
				{
					continue;
				}
				float[] priority = m_Generator.GetPriority(unit);
				int comparison = highestPriority == null ? 1 : Compare(priority, highestPriority);
				if (comparison > 0 || (comparison == 0 && unit == m_Highest))
				{
					highest = unit;
					highestPriority = priority;
				}
			}
			m_Highest = highest;
			return highest;
		}

		/// <summary>
		/// Forgets a unit that is gone.
		/// </summary>
		public void Remove(Unit in_Unit)
		{
			if (m_Highest == in_Unit)
			{
				m_Highest = null;
			}
		}

		private static int Compare(float[] in_A, float[] in_B)
		{
			for (int i = 0; i < in_A.Length; i++)
			{
				if (in_A[i] != in_B[i])
				{
					return in_A[i] > in_B[i] ? 1 : -1;
				}
			}
			return 0;
		}
	}
}
