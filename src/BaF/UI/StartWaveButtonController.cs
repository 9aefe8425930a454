/*
 * Lets the player start the next wave, but only when the script sequence manager accepts a
 * StartWave interaction and a level with wave logic exists. The button becomes non-interactable
 * when a wave starts. It becomes interactable again when a wave completes, but only while waves
 * remain, so it stays disabled after the last wave.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controller for the main menu button which lets the player start a new wave.
	/// </summary>
	public class StartWaveButtonController : MonoBehaviour
	{

        #region Unity event methods

        private void OnEnable()
        {
            // Each handler is removed before it is added, so enabling the component again does not
            // register it twice.
            Level.OnWaveStarted -= OnWaveStarted;
            Level.OnWaveStarted += OnWaveStarted;
            Level.OnWaveCompleted -= OnWaveCompleted;
            Level.OnWaveCompleted += OnWaveCompleted;
        }

        private void OnDisable()
        {
            Level.OnWaveStarted -= OnWaveStarted;
            Level.OnWaveCompleted -= OnWaveCompleted;
        }

        #endregion

        #region Control methods

        public void OnButtonClicked()
        {
            try
            {
                // Validation comes first, so the script sequence can block the start of a wave.
                if (ScriptSequenceManager.ValidateInteraction(InteractionType.StartWave, new InteractionData()))
                {
                    if (Level.Instance() != null && Level.Instance().waveLogic != null)
                    {
                        Level.Instance().waveLogic.StartNextWave();
                    }
                }
            }
            catch (Exception e)
            {
               ExceptionHandler.HandleException(e);
            }
        }
        #endregion

        #region Private methods
        private void OnWaveStarted(int in_Wave)
        {
            try
            {
                GetComponent<Button>().interactable = false;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnWaveCompleted(int in_Wave)
        {
            try
            {
                // For example, after the final wave numberOfWavesLeft is 0, so the button is left
                // non-interactable.
                if (Level.Instance() != null && Level.Instance().waveLogic != null
                &&  Level.Instance().waveLogic.numberOfWavesLeft > 0)
                {
                    GetComponent<Button>().interactable = true;
                }
            }
            catch (Exception e)
            {
              ExceptionHandler.HandleException(e);
            }
        }
        #endregion
    }
}
