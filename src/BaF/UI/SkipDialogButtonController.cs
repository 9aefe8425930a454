/*
 * Shows or hides the skip dialog button depending on whether the current script sequence can be
 * skipped, and asks the script sequence manager to skip the dialog when the button is clicked.
 * Visibility is switched on the two images, not on the game object, so OnDisable does not run and
 * the subscription stays in place.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;

using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controller for the skip dialog button in battle.
	/// </summary>
	public class SkipDialogButtonController : MonoBehaviour 
	{
		// Use this for initialization
		void Start () 
        {
            m_BackgroundImage = GetComponent<Image>();
            // The icon is taken from the first child, so this object needs at least one child that
            // has an Image.
            m_IconImage = transform.GetChild(0).gameObject.GetComponent<Image>();
            m_Button = GetComponent<Button>();
        }
        private void OnEnable()
        {
            // Removing the handler before adding it keeps repeated enables from subscribing it
            // twice.
            ScriptSequence.ScriptSequence.OnScriptSequenceIsSkipable -= OnScriptSequenceSkipable;
            ScriptSequence.ScriptSequence.OnScriptSequenceIsSkipable += OnScriptSequenceSkipable;
        }
        private void OnDisable()
        {
            ScriptSequence.ScriptSequence.OnScriptSequenceIsSkipable -= OnScriptSequenceSkipable;
        }

        #region Control methods

        public void OnButtonClicked()
        {
			try
			{
				ScriptSequenceManager.SkipDialog();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
        }

        private void OnScriptSequenceSkipable(bool in_Skipable)
        {
			try
			{
				m_BackgroundImage.enabled = in_Skipable;
				m_IconImage.enabled = in_Skipable;
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
        }
        #endregion

        #region Private fields

        private Button m_Button;
        private Image m_BackgroundImage;
        private Image m_IconImage;
        #endregion
    }
}
