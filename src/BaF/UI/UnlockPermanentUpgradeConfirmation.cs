using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Asks whether to research the next level of a permanent upgrade, showing that level's price
	/// and research time.
	/// </summary>
	public class UnlockPermanentUpgradeConfirmation : ModalDialog
	{
		[SerializeField]
		private Image m_Icon;

		[SerializeField]
		private Text m_NameLabel;

		[SerializeField]
		private Text m_PriceLabel;

		[SerializeField]
		private Text m_TimeLabel;

		public PermanentUpgradeItem upgradeData
		{
			set
			{
				m_Icon.sprite = value.icon;
				m_NameLabel.text = LocalizationManager.GetTermTranslation(value.itemName);

				// The level after the ones already owned; a maxed upgrade has no research button.
				int level = PersistenceManager.GetUnlockedPermanentUpgradeLevel(value.upgradeType);
				if (level >= 0 && level < value.levels.Length)
				{
					// Shortened by the owned research speed, as StartResearch will do.
					int unlockTime = value.levels[level].unlockTime;
					unlockTime -= (int)(unlockTime * PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.ResearchSpeed).percentage);

					m_PriceLabel.text = value.levels[level].price.ToString();
					m_TimeLabel.text = TimeUtils.GetFormattedTextTime(unlockTime);
				}
			}
		}
	}
}
