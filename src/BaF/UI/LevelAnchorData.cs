using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Marks one level spot on the map: the level asset is set in the inspector, and the path image
    /// and button anchor are looked up when the object is enabled.
    /// </summary>
    public class LevelAnchorData : MonoBehaviour
    {
        [SerializeField]
        private LevelFile m_LevelFile;

        private Image m_PathImage;
        private Transform m_ButtonAnchor;

        private void OnEnable()
        {
            // GetComponentInChildren also checks this object itself, so an Image on the root would
            // be taken first.
            m_PathImage = GetComponentInChildren<Image>();
            m_ButtonAnchor = transform.FindChild("ButtonAnchor");
        }

        /// <summary>
        /// The path image and button anchor stay null until OnEnable has run.
        /// </summary>
        public LevelFile levelFile
        {
            get
            {
                return m_LevelFile;
            }
        }

        public Image pathImage
        {
            get
            {
                return m_PathImage;
            }
        }

        public Transform buttonAnchor
        {
            get
            {
                return m_ButtonAnchor;
            }
        }
    }
}
