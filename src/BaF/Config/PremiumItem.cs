/*
 * Base asset for items sold for Honey Dew, holding the id, display name or localization key, item
 * type, price and icon.
 */
using UnityEngine;
using DorneBex.BaF.Premium;

namespace DorneBex.BaF.Config
{
	[System.Serializable]
	public class PremiumItem : ScriptableObject
	{
		[Tooltip("The package's id.")]
		public string					id;
		[Tooltip("The package's name. (Can be a localization key)")]
		public string					itemName;
		[Tooltip("The type of items in the package.")]
		public PremiumItemType			type;
		[Tooltip("The package's price in Honey Dew")]
		public int						price;
		[Tooltip("The icon for this package.")]
		public Sprite					icon;
	}
}
