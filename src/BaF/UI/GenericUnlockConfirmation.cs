using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Asks whether to unlock something for a honey dew price.
	/// </summary>
	public class GenericUnlockConfirmation : ModalDialog
	{
		[SerializeField]
		private Text m_TextLabel;

		[SerializeField]
		private Text m_PriceLabel;

		public void Initialise(string in_Text, int in_Price)
		{
			m_TextLabel.text = in_Text;
			m_PriceLabel.text = in_Price.ToString();
		}
	}
}
