/*
 * Base for shop entries: it holds the serialized icon, description and price UI references, and
 * when Unity calls Start it runs the subclass's Initialise once; subclasses also supply OnClicked
 * to react to a click.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public abstract class AbstractShopItemController : MonoBehaviour
    {
        /// <summary>
        /// protected fields
        /// </summary>
        [SerializeField]
        protected Image m_Icon;

        [SerializeField]
        protected Text m_DescriptionLabel;

        [SerializeField]
        protected Text m_PriceLabel;

        /// <summary>
        /// abstract methods
        /// </summary>
        protected abstract void Initialise();
        public abstract void OnClicked();

        private void Start()
        {
            Initialise();
        }
    }
}
