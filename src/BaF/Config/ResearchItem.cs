using System;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// A premium item that is researched: bought with honeydew, it unlocks after unlockTime.
	/// </summary>
	[Serializable]
	public class ResearchItem : PremiumItem
	{
		/// <summary>
		/// Research time in seconds.
		/// </summary>
		public int						unlockTime;
	}
}
