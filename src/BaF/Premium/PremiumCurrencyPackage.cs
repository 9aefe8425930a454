using System;

namespace DorneBex.BaF.Premium
{
	/// <summary>
	/// A honeydew pack sold for real money through the store, with the store's data for it.
	/// </summary>
	[Serializable]
	public class PremiumCurrencyPackage
	{
		/// <summary>
		/// The store's data for the product.
		/// </summary>
		[Serializable]
		public class ProductMetaData
		{
			/// <summary>
			/// The price in the player's currency, as the store formats it.
			/// </summary>
			public string				localizedPriceString;
		}

		public PremiumProductType		productType;
		/// <summary>
		/// Honeydew granted by the purchase.
		/// </summary>
		public int						amount;
		public ProductMetaData			metaData = new ProductMetaData();
	}
}
