/*
 * Staggers the appearance of the enemy help buttons each time the tab is enabled. It plays the
 * open sound, hides every button, waits 0.2 s, then shows them one at a time 0.03 s apart. With 10
 * buttons, button i appears at 0.2 + i × 0.03 s, so the last one at 0.47 s.
 */
using DorneBex.BaF.Audio;
using DorneBex.Utils;
using System.Collections;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class EnemyHelpTabController : MonoBehaviour
    {
        /// <summary>
        /// enemy help buttons
        /// </summary>
        [SerializeField]
        private EnemyHelpButton[] m_EnemyHelpButtons;

        private float m_ButtonActivationDelay = 0.03f;

        private void OnEnable()
        {
            StartCoroutine(AnimateButtons());
        }

        private IEnumerator AnimateButtons()
        {
            AudioManager.PlaySound(SoundType.UI_HexMenu_Open, false, 1.0f);

            // hide all buttons
            for (int i = 0; i < m_EnemyHelpButtons.Length; i++)
            {
                m_EnemyHelpButtons[i].gameObject.SetActive(false);
            }

            // Unscaled waits keep the animation running even when the time scale is zero.
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.2f));

            for (int i = 0; i < m_EnemyHelpButtons.Length; i++)
            {
                m_EnemyHelpButtons[i].gameObject.SetActive(true);
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_ButtonActivationDelay));
            }
        }
    }
}
