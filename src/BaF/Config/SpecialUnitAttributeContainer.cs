using System;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// Balancing values for a special unit such as the black ninja wasp.
	/// </summary>
	[Serializable]
	public class SpecialUnitAttributeContainer : CustomAttributeContainer
	{
		public UnitManager.SpecialUnityType	unitType;
		public float						damage;
		public float						cooldownTime;
	}
}
