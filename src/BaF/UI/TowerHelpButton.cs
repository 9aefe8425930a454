using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A tower in the help book (for example an enemy's best defense); it opens the tower help.
	/// </summary>
	public class TowerHelpButton : UnitHelpButton
	{
		protected override void OnEnabled()
		{
			base.OnEnabled();
			m_Icon = transform.FindChild("IconOutline").FindChild("UnitIcon").GetComponent<Image>();
		}

		protected override void HandleClick()
		{
			base.HandleClick();
			TowerHelpMenu helpMenu = MenuManager.Instance().OpenMenu(MenuID.TowerHelp) as TowerHelpMenu;
			if (helpMenu != null)
			{
				helpMenu.Initialise(m_UnitType);
			}
		}

		public override void Initialise(UnitManager.UnitType in_UnitType)
		{
			base.Initialise(in_UnitType);

			if (in_UnitType != UnitManager.UnitType.NONE)
			{
				m_UnitType = in_UnitType;

				FriendlyUnitAttributeContainer towerData = GameParams.unitDB.GetFriendlyUnitData(m_UnitType);
				if (towerData != null)
				{
					m_Icon.sprite = towerData.icon;
				}

				// Towers not yet unlocked cannot be looked up.
				GetComponent<Button>().interactable = PersistenceManager.IsTowerUnlocked(m_UnitType);
			}
		}
	}
}
