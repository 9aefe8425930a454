/*
 * Shows a shop entry for an item package bought with honey dew. A click opens a purchase
 * confirmation dialog carrying the package, and a Yes answer asks PremiumPurchaseManager to buy
 * it. If the purchase fails, an insufficient-honey-dew dialog opens, and its OK switches the
 * active shop menu to its first tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.Utils;
using I2.Loc;

namespace DorneBex.BaF.UI
{    
    public class PremiumItemController : AbstractShopItemController
    {   
        [SerializeField]
        Text m_AmountLabel;

        [SerializeField]
        PremiumItemPackage m_ItemPackage;
        
        protected override void Initialise()
        {
            m_PriceLabel.text = m_ItemPackage.price.ToString();
            m_DescriptionLabel.text = m_ItemPackage.itemName;
            // A package amount of 3 reads "3x".
            m_AmountLabel.text = m_ItemPackage.amount.ToString() + "x";
        }       
        
        /// <summary>
        /// Waits using unscaled time, so the delay still elapses while the game's time scale is
        /// zero.
        /// </summary>
        private IEnumerator ShowInsufficientHoneyDewMessage(float in_Delay)
        {
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(in_Delay));
            
            ModalDialogManager.Create(OnInsufficientHoneyDewDialogResult, 
                                      ButtonConfigType.Ok, 
                                      ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message);            
        }
                                    
        private void OnConfirmationDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
        {
            if(in_Result == ModalDialogResult.Yes)
            {
                // A false return is taken to mean the balance was too small.
                if(!PremiumPurchaseManager.PurchasePremiumItemPackage(m_ItemPackage))
                {
                    Debug.Log("Not enough honey dew!");                    
                    ModalDialogManager.Create(OnInsufficientHoneyDewDialogResult, 
                                              ButtonConfigType.Ok, 
                                              ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message);

                }
            }
        }
        
        private void OnInsufficientHoneyDewDialogResult(ModalDialog in_Dialog, 
                                                        ModalDialogResult in_Result)
        {
            // Expects the shop to be the active menu; otherwise the as-cast gives null.
            ShopMenu shopMenu = MenuManager.Instance().GetActiveMenu() as ShopMenu;            
            shopMenu.OpenTab(0);            
        }
        
        public override void OnClicked()
        {
            ItemPurchaseConfirmation confirmationDialog = 
                ModalDialogManager.Create(ModalDialogType.ItemPurchaseConfirmation,
                                          OnConfirmationDialogResult, 
                                          ButtonConfigType.None, 
                                          string.Empty) as ItemPurchaseConfirmation;
            
            // The package is handed to the dialog after it is created so the dialog can display
            // it.
            confirmationDialog.itemData = m_ItemPackage;            
        }
    }
}
