/*
 * Shows a finished research's icon and translated name. Setting researchItem fills both, so it is
 * set after ModalDialogManager returns the dialog.
 */
using DorneBex.BaF.Config;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Tells that a research has finished.
	/// </summary>
	public class ResearchCompletedDialog : ModalDialog
	{
		[SerializeField]
		private Image m_Icon;

		[SerializeField]
		private Text m_NameLabel;

		public ResearchItem researchItem
		{
			set
			{
				m_Icon.sprite = value.icon;
				m_NameLabel.text = LocalizationManager.GetTermTranslation(value.itemName);
			}
		}
	}
}
