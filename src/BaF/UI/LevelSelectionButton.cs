using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Script used by the Level Selection map scene buttons
    /// </summary>
    public class LevelSelectionButton : MonoBehaviour
    {
        LevelFile m_Level;

        [SerializeField]
        Text m_Text;

        [SerializeField]
        Image m_Image;

        [SerializeField]
        Image m_NotActiveImage;

        bool m_Active = true;

        /// <summary>
        /// Initialize a level selection button
        /// </summary>
        /// <param name="in_Sprite">The Sprite for this button</param>
        /// <param name="in_LevelNumber">The number shown on this button</param>
        /// <param name="in_Level">The Level this button is connected to</param>
        public void Initialize(Sprite in_Sprite, int in_LevelNumber, LevelFile in_Level)
        {
            m_Image.sprite = in_Sprite;
            m_Text.text = in_LevelNumber.ToString();
            m_Level = in_Level;

            // Check with Persistence Manager for progression
            int levelProgress = PersistenceManager.GetLevelProgress();

            // levelNumber counts from 1, while the progress value counts completed levels; with
            // progress 2, levels 1 to 3 stay active and level 4 is deactivated.
            if (in_Level.levelNumber - 1 > levelProgress)
            {
                // Deactivation is one way; a later Initialize call does not reactivate the button.
                Deactivate();
            }
        }

        private void Deactivate()
        {
            m_NotActiveImage.enabled = true;
            m_Active = false;
        }

        public void OnClicked()
        {
            // Find Level Manager and call LoadLevel to the desired level
            if (m_Active == true)
            {
                LevelManager.Instance.LoadLevel(m_Level, false);
            }
        }
    }
}
