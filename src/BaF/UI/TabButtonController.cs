/*
 * A tab button that raises OnTabButtonClicked when its UI Button is clicked and is interactable.
 * The tab bar then sets isActive, and each real change of that flag plays the matching Activate or
 * Deactivate animator trigger.
 */
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class TabButtonController : MonoBehaviour
    {
        /// <summary>
        /// private members
        /// </summary>
        private bool m_IsActive;
        private Animator m_Animator;

        /// <summary>
        /// public delegates
        /// </summary>
        public delegate void DelegateTabButtonClicked(TabButtonController in_ClickedButton);

        /// <summary>
        /// public fields
        /// </summary>
        public event DelegateTabButtonClicked OnTabButtonClicked;

        void Start()
        {
            Button myButton = this.GetComponent<Button>();

            if (myButton != null)
            {
                // The listener is added only if a Button component is present.
                myButton.onClick.AddListener(() => OnClick());
            }
        }

        public void OnClick()
        {
            Button myButton = this.GetComponent<Button>();

            // Clicks on a non-interactable button raise no event.
            if (myButton.IsInteractable())
            {
                if (OnTabButtonClicked != null)
                {
                    OnTabButtonClicked.Invoke(this);
                }
            }
        }

        /// <summary>
        /// public properties
        /// </summary>
        public bool isActive
        {
            get
            {
                return m_IsActive;
            }
            set
            {
                // The trigger fires only when the value actually changes, so setting the same
                // state again does not replay the animation.
                if (m_IsActive != value)
                {
                    GetComponent<Animator>().SetTrigger(value == true ? "Activate" : "Deactivate");
                }

                m_IsActive = value;
            }
        }
    }
}
