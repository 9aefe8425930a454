/*
 * Opens the pause menu when the in-game pause button is clicked. Any exception from the menu
 * manager is passed to the shared exception handler instead of escaping the click callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DorneBex.BaF;
using DorneBex.BaF.Audio;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controller for the in game Pause button
	/// </summary>
	public class PauseButtonController : MonoBehaviour
	{
        #region Private fields

        private bool m_GamePaused;

        #endregion

		private void Start ()
		{
        }

        private void OnDestroy()
        {
        }

        #region Control methods

        public void OnPauseButtonClicked()
        {
            try
            {
                MenuManager.Instance().OpenMenu(MenuID.Pause);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
		#endregion
	}
}
