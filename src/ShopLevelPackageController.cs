/*
 * Shows a shop entry for a level package paid for with honey dew. OnEnable writes the price and
 * switches to the unlocked look if persistence reports the package as already unlocked. A purchase
 * click opens a generic confirmation titled with the level-pack text and the price. On Yes, the
 * balance is checked, the price is removed, the package is unlocked and the look is updated;
 * otherwise an insufficient-honey-dew dialog opens and its OK shows the shop's first tab.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using I2.Loc;

namespace DorneBex
{
	public class ShopLevelPackageController : MonoBehaviour 
	{
		[SerializeField]
		private Text m_PriceLabel = null;
				
		[SerializeField]
		private Text m_DescriptionLabel = null;

		[SerializeField]
		private LevelPackage m_LevelPackage = null;

		[SerializeField]
		private GameObject m_UnlockedBackground = null;
		
		[SerializeField]
		private GameObject m_UnlockButton = null;
		
		[SerializeField]
		private Color m_UnlockedDescriptionColor;				
							
		void OnEnable()
		{
			// The price is written with digit separators on every enable.
			m_PriceLabel.text = MathUtils.GetNumberStringWithSeparators(m_LevelPackage.price);

			if(PersistenceManager.IsLevelPackageUnlocked())
			{
				Unlock();
			}
		}

		void Update()
		{
			
		}

		void ShowInsufficientHoneyDewMessage()
		{
			ModalDialogManager.Create(HandleInsufficientHoneyDewDialogResult, ButtonConfigType.Ok, 
				ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message);
		}

		/// <summary>
		/// Only switches the visuals to the unlocked state. Nothing in this class switches them
		/// back.
		/// </summary>
		void Unlock()
		{
			m_UnlockedBackground.SetActive(true);
			m_UnlockButton.SetActive(false);
			
			m_DescriptionLabel.color = m_UnlockedDescriptionColor;						
		}
						
		public void HandlePurchaseButtonClicked()
		{
			GenericUnlockConfirmation unlockDialog = ModalDialogManager.Create(
				ModalDialogType.GenericUnlockConfirmation, HandleUnlockConfirmationResult,
				ButtonConfigType.None, string.Empty)
					as GenericUnlockConfirmation;

			unlockDialog.Initialise(ScriptLocalization.LevelPacks.UnlockLevelPack, m_LevelPackage.price);
		}

		void HandleUnlockConfirmationResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			if(in_Result == ModalDialogResult.Yes)
			{						
				// The price is paid here before unlocking the level package.
				if(PersistenceManager.GetHoneyDewAmount() >= m_LevelPackage.price)
				{
					// Removal happens before UnlockLevelPackage, so the unlock is only recorded
					// after payment.
					PersistenceManager.RemoveHoneyDew(m_LevelPackage.price);
					PersistenceManager.UnlockLevelPackage();

					Unlock();
				}
				else 
				{
						ShowInsufficientHoneyDewMessage();
				}
			}
		}

		void HandleInsufficientHoneyDewDialogResult(ModalDialog in_Dialog, 
				ModalDialogResult in_Result)
		{
			(MenuManager.Instance().GetActiveMenu() as ShopMenu).OpenTab(0);
		}		
	}
}
