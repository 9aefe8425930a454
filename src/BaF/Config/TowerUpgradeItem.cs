using System;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// Research that unlocks a tower upgrade once it completes.
	/// </summary>
	[Serializable]
	public class TowerUpgradeItem : ResearchItem
	{
		public UnitManager.UnitType		upgradeType;
	}
}
