using System;
using UnityEngine;
using DorneBex.BaF.Premium;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// Every research item of the game: permanent upgrades and tower upgrades.
	/// </summary>
	[Serializable]
	public class PremiumItemDatabase : ScriptableObject
	{
		[SerializeField]
		private ResearchItem[]			m_ResearchItems = new ResearchItem[0];

		public ResearchItem[] allResearchItems
		{
			get { return m_ResearchItems; }
		}

		/// <summary>
		/// Null when no item has the id.
		/// </summary>
		public ResearchItem GetResearchItem(string in_ID)
		{
			return Array.Find(m_ResearchItems, in_Item => in_Item != null && in_Item.id == in_ID);
		}

		/// <summary>
		/// Null when no permanent upgrade has the type.
		/// </summary>
		public PermanentUpgradeItem GetPermanentUpgradeItem(PermanentUpgradeType in_UpgradeType)
		{
			foreach (ResearchItem item in m_ResearchItems)
			{
				PermanentUpgradeItem upgradeItem = item as PermanentUpgradeItem;
				if (upgradeItem != null && upgradeItem.upgradeType == in_UpgradeType)
				{
					return upgradeItem;
				}
			}
			return null;
		}
	}
}
