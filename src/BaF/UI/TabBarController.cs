/*
 * Switches between tabs. Each tab button is paired by array index with a content container. The
 * pairing and click subscriptions are set up in Awake, and the first tab is selected then.
 * Clicking a tab, or calling ActivateTab, marks that button active and the others inactive, and
 * shows only its container.
 */
using System;
using System.Collections.Generic;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class TabBarController : MonoBehaviour
    {
        /// <summary>
        /// private members
        /// </summary>
        [SerializeField]
        private TabButtonController[] m_TabButtons;

        [SerializeField]
        private GameObject[] m_ContentContainers;

        /// <summary>
        /// Built in Initialise from the two arrays by index; a button with no container at its
        /// index is left out and its clicks do nothing.
        /// </summary>
        private Dictionary<TabButtonController, GameObject> m_ButtonMapping = new Dictionary<TabButtonController, GameObject>();

        private void Awake()
        {
            Initialise();

            // at game start, select first tab
            HandleOnTabButtonClicked(m_TabButtons[0]);
        }

        public void ActivateTab(int in_Index)
        {
            // Out-of-range indexes are ignored, so ActivateTab(-1) or ActivateTab(Length) changes
            // nothing.
            if (in_Index >= 0 && in_Index < m_TabButtons.Length)
            {
                HandleOnTabButtonClicked(m_TabButtons[in_Index]);
            }
        }

        private void Initialise()
        {
            for (int i = 0; i < m_TabButtons.Length; i++)
            {
                m_TabButtons[i].OnTabButtonClicked += new TabButtonController.DelegateTabButtonClicked(HandleOnTabButtonClicked);

                if (i < m_ContentContainers.Length)
                {
                    // Dictionary.Add throws if the same button appears twice in m_TabButtons.
                    m_ButtonMapping.Add(m_TabButtons[i], m_ContentContainers[i]);
                }
            }
        }

        private void ShowContentContainer(GameObject in_Container)
        {
            // first deactivate all containers
            for (int i = 0; i < m_ContentContainers.Length; i++)
            {
                // Every container is hidden before the chosen one is shown, so exactly one is
                // visible afterwards.
                m_ContentContainers[i].SetActive(false);
            }

            // then activate the supplied container
            in_Container.SetActive(true);
        }

        private void HandleOnTabButtonClicked(TabButtonController in_Button)
        {
            try
            {
                // Unmapped buttons are ignored, so the current tab stays selected.
                if (m_ButtonMapping.ContainsKey(in_Button))
                {
                    // set tab to active
                    in_Button.isActive = true;

                    // show the content container corresponding to the
                    // activated tab button
                    ShowContentContainer(m_ButtonMapping[in_Button]);

                    // deactivate all other tab buttons
                    for (int i = 0; i < m_TabButtons.Length; i++)
                    {
                        if (m_TabButtons[i] != in_Button)
                        {
                            m_TabButtons[i].isActive = false;
                        }
                    }
                }
            }
            catch(Exception inEx)
            {
                // Any exception here goes to the exception handler rather than propagating out of
                // the click.
                ExceptionHandler.HandleException(inEx);
            }
        }
    }
}
