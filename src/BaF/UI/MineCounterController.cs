/*
 * Shows how many mines are ready to throw by copying the count from the throw state into the text
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.UI
{
    public class MineCounterController : MonoBehaviour
    {
        [SerializeField]
        private MineThrowState m_MineThrowState;

        [SerializeField]
        private Text m_Text;

		/// <summary>
		/// LateUpdate runs after every Update in the frame, so the label shows the count after this
		/// frame's changes.
		/// </summary>
		private void LateUpdate()
		{
            m_Text.text = m_MineThrowState.readyMines.ToString();
		}
	}
}
