/*
 * Pause menu shown during a level. On entering it pauses the game, hides the HUD and highlight,
 * and lowers active music to m_MusicVolume; on leaving it restores both. Resume, whether from the
 * button or Escape, plays the close animation and waits for its end event, up to one second,
 * before resuming the game and closing all menus. Restart and exit first ask for confirmation in a
 * yes/no dialog.
 */
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using I2.Loc;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class PauseMenu : MenuBaseComponent
    {
        /// <summary>
        /// Set once a close has started, so a second resume request during the close animation is
        /// ignored.
        /// </summary>
        private bool m_Exiting;
        /// <summary>
        /// Set by OnCloseAnimationFinished and read by the Close loop; both flags are reset in
        /// OnEnter.
        /// </summary>
        private bool m_CloseAnimationFinished;

        private int m_AudioSourceID = -1;
        [SerializeField]
        private float m_MusicVolume = 0.5f;

        private delegate void DelegateAction();

        public override void OnEnter()
        {
            GameLoop.Instance().PauseGame();
            m_CloseAnimationFinished = false;
            m_Exiting = false;
            GameHUD.Hide();
            // The highlight object is turned off while paused and back on in OnExit.
            HighlightController.Instance.gameObject.SetActive(false);

            if (PersistenceManager.IsMusicEnabled())
            {
                List<AudioSourceController> audioSourceControllers = AudioManager.GetActiveAudioSourceControllers(SoundCategory.CategoryType.Music);
                foreach (AudioSourceController asc in audioSourceControllers)
                {
                    // SetTemporaryVolume is paired with RestoreOriginalVolume in OnExit, and both
                    // run only when music is enabled.
                    asc.SetTemporaryVolume(m_MusicVolume);
                }
            }
        }

        public override void OnExit()
        {
            HighlightController.Instance.gameObject.SetActive(true);

            if (PersistenceManager.IsMusicEnabled())
            {
                List<AudioSourceController> audioSourceControllers = AudioManager.GetActiveAudioSourceControllers(SoundCategory.CategoryType.Music);
                foreach (AudioSourceController asc in audioSourceControllers)
                {
                    asc.RestoreOriginalVolume();
                }
            }
        }

        public override void OnUpdate()
        {
            // Escape counts as a resume request each frame the menu updates.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnResumeButtonClicked();
            }
        }

        IEnumerator Close(DelegateAction in_Action)
        {
            if (m_Exiting)
                yield break;

            m_Exiting = true;

            // play close animation
            GetComponent<Animator>().SetTrigger("Close");

            // wait for the close animation to finish
            float elapsedTime = 0.0f;
            // The wait stops when the animation event arrives or after 1 s of unscaled time, so a
            // missing event cannot block the menu; unscaled time still advances when the time
            // scale is zero.
            while (!m_CloseAnimationFinished && elapsedTime < 1.0f)
            {
                elapsedTime += Time.unscaledDeltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The action runs only after the animation has ended or the timeout has passed.
            in_Action.Invoke();
        }

        public void ResumeButtonAction()
        {
            GameLoop.Instance().ResumeGame();
            MenuManager.Instance().CloseAllMenus();
        }

        public void OnCloseAnimationFinished()
        {
            try
            {
                // This flag is what ends the wait loop in Close.
                m_CloseAnimationFinished = true;
            }
            catch (System.Exception inEx)
            {
                ExceptionHandler.HandleException(inEx);
            }
        }

        public void OnShopButtonClicked()
        {
            MenuManager.Instance().OpenMenu(MenuID.Shop);
        }

        public void OnResearchButtonClicked() {
            MenuManager.Instance().OpenMenu(MenuID.Research);
        }

        public void OnSettingsButtonClicked() {
            MenuManager.Instance().OpenMenu(MenuID.Settings);
        }

        public void OnExitButtonClicked()
        {
            ModalDialogManager.Create(
                new ModalDialog.DelegateModalDialogResult(OnExitDialogResult),
                ButtonConfigType.YesNo,
                ScriptLocalization.ModalDlg_ReturnToMenu.Message);
        }

        public void OnHelpButtonClicked() {
            MenuManager.Instance().OpenMenu(MenuID.Help);
        }

        public void OnRestartButtonClicked()
        {
            ModalDialogManager.Create(
               new ModalDialog.DelegateModalDialogResult(OnRestartDialogResult),
               ButtonConfigType.YesNo,
               ScriptLocalization.ModalDlg_RestartLevel.Message);
        }

        public void OnResumeButtonClicked()
        {
            // show the game hud
            GameHUD.Show();

            StartCoroutine(Close(ResumeButtonAction));
        }

        private void OnRestartDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
        {
            try
            {
                if (in_Result == ModalDialogResult.Yes)
                {
                    MenuManager.Instance().CloseAllMenus();
                    GameLoop.Instance().RestartLevel();
                }
            } catch (System.Exception inEx)
            {
                ExceptionHandler.HandleException(inEx);
            }
        }

        private void OnExitDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
        {
            if (in_Result == ModalDialogResult.Yes)
            {
                MenuManager.Instance().CloseAllMenus();
                GameLoop.Instance().ResumeGame();
                GameLoop.Instance().BackToMenu(MenuID.LevelSelection);
            }
        }
    }
}
