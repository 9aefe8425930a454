/*
 * Configures a research item that raises a permanent upgrade level by level, each level with its
 * own value, price and unlock time in seconds.
 */
using UnityEngine;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;

namespace DorneBex.BaF.Config
{
	[System.Serializable]
	public class PermanentUpgradeItem : ResearchItem
	{
		[System.Serializable]
		public struct UpgradeLevelData
		{
			public int value;
			public int price;
			public int unlockTime;

			public float percentage
			{
				// The value is stored as a whole percent, so a value of 25 gives 0.25.
				get{return value / 100.0f;}
			}
		}

		//================================================================================================//
		// MEMBER VARIABLES																				  //
		//================================================================================================//

		public string						description;
		public PermanentUpgradeType			upgradeType;
		public bool							isPercentage		= true;
		public bool							isRelative			= true;

		/// <summary>
		/// Three levels by default. StartResearch picks the entry indexed by the currently unlocked
		/// level.
		/// </summary>
		public UpgradeLevelData[]			levels				= new UpgradeLevelData[3];
	}
}
