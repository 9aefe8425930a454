/*
 * A help-menu button for one enemy type. When enabled it finds its icon and lock overlay under the
 * "IconOutline" child, then fills them from the enemy unit data. Unlocked enemies show their icon;
 * locked ones stay covered and become non-interactable. A click opens the enemy help menu and
 * passes it this button's unit type.
 */
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;
using static DorneBex.BaF.Units.UnitManager;

namespace DorneBex.BaF.UI
{
    public class EnemyHelpButton : UnitHelpButton
    {
        private GameObject m_LockedImage;

        protected override void OnEnabled()
        {
            base.OnEnabled();
            // Both lookups depend on the child hierarchy IconOutline/UnitIcon and
            // IconOutline/LockedImage; renaming either child breaks this.
            m_Icon = transform.FindChild("IconOutline").FindChild("UnitIcon").GetComponent<Image>();
            m_LockedImage = transform.FindChild("IconOutline").FindChild("LockedImage").gameObject;
            Initialise(m_UnitType);
        }

        protected override void HandleClick()
        {
            base.HandleClick();
            Debug.Log("Enemy Button clicked: " + m_UnitType);

            // The "as" cast yields null if the opened menu is not an EnemyHelpMenu, so the null
            // check skips initialising it.
            EnemyHelpMenu helpMenu = MenuManager.Instance().OpenMenu(MenuID.EnemyHelp) as EnemyHelpMenu;

            if (helpMenu != null)
            {
                helpMenu.Initialise(m_UnitType);
            }
        }

        public override void Initialise(UnitType in_UnitType)
        {
            base.Initialise(in_UnitType);

            // NONE is skipped, so an unassigned button keeps its default look and stays clickable.
            if (in_UnitType != UnitType.NONE)
            {
                m_UnitType = in_UnitType;

                Config.EnemyUnitAttributeContainer enemyUnitData = Config.GameParams.unitDB.GetEnemyUnitData(m_UnitType);

                if (enemyUnitData != null)
                {
                    if (Persistence.PersistenceManager.IsEnemyUnlocked(in_UnitType) == true)
                    {
                        m_Icon.sprite = enemyUnitData.icon;
                        m_LockedImage.SetActive(false);
                    }
                    else
                    {
                        // Locked enemies keep the lock image visible; the button is made
                        // non-interactable and its animator plays "Disabled".
                        GetComponent<Button>().interactable = false;
                        GetComponent<Animator>().SetTrigger("Disabled");
                    }
                }
            }
        }
    }
}
