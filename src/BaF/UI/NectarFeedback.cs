/*
 * Shows a low-nectar or no-nectar feedback object based on the nectar shortage state, and
 * refreshes it whenever a low-nectar warning or starvation starts or ends. All four events lead to
 * the same refresh method.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// User feedback concerning nectar shortage
    /// </summary>
    public class NectarFeedback : MonoBehaviour
    {
        #region serialised fields

        [SerializeField] private GameObject m_LowNectarFeedback;
        [SerializeField] private GameObject m_NoNectarFeedback;

        #endregion

        #region Unity event methods

        private void OnEnable()
        {
            // Refreshes at once so the objects are correct even if the state changed while this
            // component was disabled.
            UpdateFeedback();
            // Each handler is removed before it is added, so enabling the component again does not
            // subscribe it twice.
            NectarShortage.OnLowNectarWarningStarted -= UpdateFeedback;
            NectarShortage.OnLowNectarWarningStarted += UpdateFeedback;
            NectarShortage.OnLowNectarWarningEnded -= UpdateFeedback;
            NectarShortage.OnLowNectarWarningEnded += UpdateFeedback;
            NectarShortage.OnStarvationStarted -= UpdateFeedback;
            NectarShortage.OnStarvationStarted += UpdateFeedback;
            NectarShortage.OnStarvationEnded -= UpdateFeedback;
            NectarShortage.OnStarvationEnded += UpdateFeedback;
        }

        private void OnDisable()
        {
            NectarShortage.OnLowNectarWarningStarted -= UpdateFeedback;
            NectarShortage.OnLowNectarWarningEnded -= UpdateFeedback;
            NectarShortage.OnStarvationStarted -= UpdateFeedback;
            NectarShortage.OnStarvationEnded -= UpdateFeedback;
        }

        #endregion

        private void UpdateFeedback()
        {
            // The low-nectar object is hidden while there is no nectar at all, so both objects
            // never show together.
            m_LowNectarFeedback.SetActive(NectarShortage.Instance().lowNectar && !NectarShortage.Instance().noNectar);
            m_NoNectarFeedback.SetActive(NectarShortage.Instance().noNectar);
        }
    }
}
