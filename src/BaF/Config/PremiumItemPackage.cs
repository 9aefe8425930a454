using System;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// A pack of premium items (keys, dung beetle balls, black ninja wasps) sold for honeydew.
	/// </summary>
	[Serializable]
	public class PremiumItemPackage : PremiumItem
	{
		[UnityEngine.Tooltip("The number of items in the package.")]
		public int						amount;
	}
}
