using System;
using UnityEngine;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// How a unit value grows with the unit's level: from the base value at level 0 linearly to
	/// base value times maxLevelFactor at the maximum level.
	/// </summary>
	[Serializable]
	public class ParameterProgressionData
	{
		public float					maxLevelFactor = 1.0f;

		/// <summary>
		/// For example a base of 4 with a factor of 1.5 gives 5 at level 1 of 3.
		/// </summary>
		public float GetValueAtLevel(int in_Level, int in_MaxLevel, float in_BaseValue)
		{
			float progress = in_MaxLevel > 0 ? Mathf.Clamp01((float)in_Level / in_MaxLevel) : 0.0f;
			return in_BaseValue * Mathf.Lerp(1.0f, maxLevelFactor, progress);
		}
	}
}
