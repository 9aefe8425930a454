using DorneBex.BaF.Config;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Asks whether to buy an item pack for honey dew; the pack is shown when itemData is set.
	/// </summary>
	public class ItemPurchaseConfirmation : ModalDialog
	{
		[SerializeField]
		private Image m_Icon;

		[SerializeField]
		private Text m_NameLabel;

		[SerializeField]
		private Text m_AmountLabel;

		[SerializeField]
		private Text m_PriceLabel;

		public PremiumItemPackage itemData
		{
			set
			{
				m_Icon.sprite = value.icon;
				m_NameLabel.text = LocalizationManager.GetTermTranslation(value.itemName);
				m_AmountLabel.text = value.amount.ToString() + "x";
				m_PriceLabel.text = value.price.ToString();
			}
		}
	}
}
