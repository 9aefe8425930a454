using System.Collections.Generic;
using DorneBex.BaF.Persistence;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DorneBex.BaF.Premium
{
	/// <summary>
	/// Sells the honey dew packs through the in-app purchase store. A pack's product id is its
	/// PremiumProductType name; its honey dew is granted only once the store reports it paid.
	/// </summary>
	public class UnityIAPIntegration : MonoBehaviour, IStoreListener
	{
		[SerializeField]
		private List<PremiumCurrencyPackage> m_Packages = new List<PremiumCurrencyPackage>();

		private static UnityIAPIntegration g_Instance = null;

		public static UnityIAPIntegration Instance
		{
			get
			{
				if (g_Instance == null)
				{
					g_Instance = FindObjectOfType<UnityIAPIntegration>();
				}
				return g_Instance;
			}
		}

		/// <summary>
		/// The packs show the prices the store gives.
		/// </summary>
		private void Awake()
		{
			foreach (PremiumCurrencyPackage package in m_Packages)
			{
				package.metaData.localizedPriceString = Store.GetProduct(package.productType.ToString()).metadata.localizedPriceString;
			}
		}

		public PremiumCurrencyPackage GetPremiumCurrencyPackage(PremiumProductType in_ProductType)
		{
			return m_Packages.Find(package => package.productType == in_ProductType);
		}

		public void PurchaseProduct(PremiumProductType in_ProductType)
		{
			Store.InitiatePurchase(in_ProductType.ToString(), this);
		}

		public void ProcessPurchase(Product in_Product)
		{
			PremiumCurrencyPackage package = m_Packages.Find(p => p.productType.ToString() == in_Product.id);
			if (package != null)
			{
				PersistenceManager.AddHoneyDew(package.amount);
			}
		}

		public void OnPurchaseFailed(Product in_Product, PurchaseFailureReason in_Reason)
		{
			Debug.Log("Purchase of " + in_Product.id + " failed: " + in_Reason);
		}
	}
}
