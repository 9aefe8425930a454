/*
 * Shows a level icon in one of four states by enabling exactly one of four child images, with an
 * optional text label. The child images and the label are looked up by name in OnEnable. Setting
 * state refreshes the images right away, so the state, text and textColor accessors need OnEnable
 * to have run first.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DorneBex
{
    public class LevelIconController : MonoBehaviour
    {
        /****************************************************************************************************
         * Members
         ****************************************************************************************************/
        public enum State
        {
            Empty,
            Highlighted,
            Filled,
            FilledFinal
        }

        /// <summary>
        /// Serialized so the starting state can be set in the inspector; OnEnable applies it.
        /// </summary>
        [SerializeField]
        private State m_State;

        // components
        private Image m_EmptyIcon;
        private Image m_HighlightedIcon;
        private Image m_FilledIcon;
        private Image m_FilledFinalIcon;
        private Text m_Label;

        /// <summary>
        /// Unity methods
        /// </summary>
        private void OnEnable()
        {
            // The lookups depend on the children being named EmptyIcon, HighlightedIcon,
            // FilledIcon, FilledFinalIcon and Label.
            m_EmptyIcon = transform.FindChild("EmptyIcon").GetComponent<Image>();
            m_HighlightedIcon = transform.FindChild("HighlightedIcon").GetComponent<Image>();
            m_FilledIcon = transform.FindChild("FilledIcon").GetComponent<Image>();
            m_FilledFinalIcon = transform.FindChild("FilledFinalIcon").GetComponent<Image>();
            m_Label = transform.FindChild("Label").GetComponent<Text>();

            UpdateIcon();
        }

        /****************************************************************************************************
         * Public functions
         ****************************************************************************************************/
        public void UpdateIcon()
        {
            // Each image is enabled only when its state matches, so exactly one is visible; for
            // example Filled enables only FilledIcon.
            m_EmptyIcon.enabled = (m_State == State.Empty);
            m_HighlightedIcon.enabled = (m_State == State.Highlighted);
            m_FilledIcon.enabled = (m_State == State.Filled);
            m_FilledFinalIcon.enabled = (m_State == State.FilledFinal);
        }

        /****************************************************************************************************
         * Properties
         ****************************************************************************************************/
        public State state
        {
            get
            {
                return this.m_State;
            }

            set
            {
                this.m_State = value;

                UpdateIcon();
            }
        }

        /// <summary>
        /// The text and textColor accessors pass straight through to the Label child.
        /// </summary>
        public string text
        {
            get
            {
                return m_Label.text;
            }
            set
            {
                m_Label.text = value;
            }
        }

        public Color textColor
        {
            get
            {
                return m_Label.color;
            }
            set
            {
                m_Label.color = value;
            }
        }
    }
}
