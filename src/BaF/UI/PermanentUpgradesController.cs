/*
 * Builds a horizontal scroll list with one upgrade item per configured type the first time the
 * component is enabled. The content width and each item's x position come from the prefab width
 * plus a margin. The scroll position is saved when the component is disabled and restored when it
 * is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Units;
using UnityEngine.UI;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.UI
{
    public class PermanentUpgradesController : MonoBehaviour
    {
        [SerializeField] private List<PermanentUpgradeType> m_UpgradeTypes = null; 
        [SerializeField] private ScrollRect m_ScrollRect = null;
        [SerializeField] private RectTransform m_ScrollListRoot = null;
        [SerializeField] private PermanentUpgradeItemController m_PermanentUpgradeItemPrefab = null;
        [SerializeField] private float m_Margin = 1f;

        private float m_TargetScrollPos;
        /// <summary>
        /// Set after the first build so that re-enabling the component never creates the items
        /// twice.
        /// </summary>
        private bool m_IsInitialised = false;
        private float m_SlotWidth;

        private void OnEnable()
        {
            if (!m_IsInitialised)
            {
                SetWidth();
                CreateUpgradeGroups();    
                m_ScrollRect.horizontalNormalizedPosition = 0f;
                m_IsInitialised = true;
            }
            // Restores the position saved in OnDisable; on the first enable the saved value is
            // still 0.
            m_ScrollRect.horizontalNormalizedPosition = m_TargetScrollPos;
        }

        private void OnDisable()
        {
            m_TargetScrollPos = m_ScrollRect.horizontalNormalizedPosition;
        }

        private void Update()
        {

        }

        private void SetWidth()
        {
            // A slot is the prefab width plus one margin.
            m_SlotWidth = m_PermanentUpgradeItemPrefab.GetComponent<RectTransform>().rect.width + m_Margin;

            // Total width is slots × count + margin; for example, a 200-wide prefab with margin 1
            // and 4 types gives 201 × 4 + 1 = 805.
            float width = m_SlotWidth * m_UpgradeTypes.Count + m_Margin;
            m_ScrollListRoot.sizeDelta = new Vector2(width, m_ScrollListRoot.sizeDelta.y);
            m_ScrollListRoot.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Maps the unit type to its friendly unit data's base unit type and asks persistence
        /// whether that tower is unlocked.
        /// </summary>
        public bool IsUpgradeUnlocked(UnitManager.UnitType in_UnitType)
        {
            return PersistenceManager.IsTowerUnlocked(GameParams.unitDB.GetFriendlyUnitData(in_UnitType).baseUnit.unitType);
        }

        private void CreateUpgradeGroups()
        {
            for (int i = 0; i < m_UpgradeTypes.Count; i++)
            {
                CreateUpgradeGroup(i, m_UpgradeTypes[i], i == m_UpgradeTypes.Count - 1);
            }
        }

        private void CreateUpgradeGroup(int in_Position, PermanentUpgradeType in_UpgradeType, bool in_LastInList)
        {
            PermanentUpgradeItemController upgradeItemInstance = Instantiate(m_PermanentUpgradeItemPrefab);
            upgradeItemInstance.transform.SetParent(m_ScrollListRoot);
            // Places the item at the centre of its slot: margin + index × slot + slot / 2. With a
            // slot of 201 and margin 1, index 1 lands at 302.5.
            upgradeItemInstance.transform.localPosition = new Vector3(m_Margin + in_Position * m_SlotWidth + m_SlotWidth / 2, 0f, 0f);
            upgradeItemInstance.transform.localScale = Vector3.one;

            upgradeItemInstance.Initialise(in_UpgradeType);
        }
    }
}
