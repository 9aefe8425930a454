using DorneBex.BaF.Premium;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Asks whether to finish a running research now; the price follows from the time left.
	/// </summary>
	public class SkipResearchConfirmation : ModalDialog
	{
		[SerializeField]
		private Text m_PriceLabel;

		/// <summary>
		/// In seconds.
		/// </summary>
		public int remainingResearchTime
		{
			set
			{
				m_PriceLabel.text = PremiumPurchaseManager.GetResearchSkipPrice(value).ToString();
			}
		}
	}
}
