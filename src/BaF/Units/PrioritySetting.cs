using System;
using System.Collections.Generic;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A tower's targeting order: the priorities in turn, the first one deciding unless enemies
	/// tie on it.
	/// </summary>
	[Serializable]
	public class PrioritySetting
	{
		public enum PriorityEnum
		{
			Armored,
			Fastest,
			HighestHealth,
			LowestHealth,
			WatchTowerMarked,
			MaxArmor,
			MaxHealth,
			MaxHealthArmor,
			LowestHealthArmor,
			NotFired,
			NotPoisoned,
			HighestHealtArmor
		}

		public List<PriorityEnum> m_Settings = new List<PriorityEnum>();
	}
}
