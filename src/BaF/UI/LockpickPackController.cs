using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Shows one lockpick pack offer: the caption, amount and price come from the inspector and are
    /// written to three labels in Start, with the amount shown as, say, "5x". The amount and price
    /// can only be read, while the caption property reads and writes the label directly.
    /// </summary>
    public class LockpickPackController : MonoBehaviour {
        /// <summary>
        /// private fields
        /// </summary>

        [SerializeField]
        private Text m_CaptionLabel;

        [SerializeField]
        private Text m_AmountLabel;

        [SerializeField]
        private Text m_PriceLabel;

        [SerializeField]
        private string  m_Caption;

        [SerializeField]
        private int m_Amount;

        [SerializeField]
        private int m_Price;

        public int amount
        {
            get
            {
                return m_Amount;
            }
        }

        public int price
        {
            get
            {
                return m_Price;
            }
        }

        /// <summary>
        /// This works on the label, not on m_Caption, so a value set before Start is replaced when
        /// Start writes m_Caption to the label.
        /// </summary>
        public string caption
        {
            get
            {
                return m_CaptionLabel.text;
            }
            set
            {
                m_CaptionLabel.text = value;
            }
        }

        private void Start()
        {
            m_CaptionLabel.text = m_Caption;
            // Concatenation gives the amount with a trailing "x", so 5 becomes "5x".
            m_AmountLabel.text = m_Amount + "x";
            m_PriceLabel.text = m_Price.ToString();
        }
    }
}
