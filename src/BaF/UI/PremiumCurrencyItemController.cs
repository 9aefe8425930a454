/*
 * Fills a shop entry for a real-money currency pack from the package data held by
 * UnityIAPIntegration, and starts that product's purchase when clicked.
 */
using UnityEngine;
using I2.Loc;
using DorneBex.BaF.Premium;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class PremiumCurrencyItemController : AbstractShopItemController
    {
        [SerializeField]
        PremiumProductType m_ItemID;

        PremiumCurrencyPackage m_Package;

        protected override void Initialise()
        {
            // When no package exists for m_ItemID, the labels keep their authored text.
            m_Package = UnityIAPIntegration.Instance.GetPremiumCurrencyPackage(m_ItemID);

            if (m_Package != null)
            {
                // The amount is shown with digit separators, followed by the localized units word.
                m_DescriptionLabel.text = MathUtils.GetNumberStringWithSeparators(m_Package.amount)
                    + " " + ScriptLocalization.Menu_Shop.Units;
                m_PriceLabel.text = m_Package.metaData.localizedPriceString;
            }
        }

        public override void OnClicked()
        {
            UnityIAPIntegration.Instance.PurchaseProduct(m_ItemID);         
        }
    }
}
