/*
 * Main menu with navigation, a quit dialog and debug buttons that toggle persisted unlocks. On
 * entering, it shows the version, finds the blurred background in the scene by name, and shows
 * either the Rambee or the honey bee graphic depending on whether the "RambeeRises" level is
 * completed. The first time the menu opens in a run, the background appears at full alpha; on
 * later openings it fades in. The first Play ever fades the screen and loads the start level.
 * Later presses play the Close animation and fade the background out, and OnCloseAnimationFinished
 * opens m_TargetMenu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.Utils;
using I2.Loc;

namespace DorneBex.BaF.UI
{
    public class MainMenu: MenuBaseComponent 
    {
        // Private properties
        [SerializeField] private Text m_VersionLabel = null;
        [SerializeField] private MenuID m_TargetMenu;
        [SerializeField] private UnityEngine.Color m_ColorDefault = new UnityEngine.Color();
        [SerializeField] private UnityEngine.Color m_ColorDark = new UnityEngine.Color();
        [SerializeField] private GameObject m_HoneyBee = null;
        [SerializeField] private GameObject m_Rambee = null;
        [SerializeField] private Text m_UnlockLevelsLabel = null;
        [SerializeField] private Text m_UnlockShopLabel = null;
        [SerializeField] private Text m_UnlockResearchLabel = null;
		/// <summary>
		/// Hidden on every enter; nothing in this class shows it again.
		/// </summary>
		[SerializeField] private GameObject m_QuitButton = null;
        [SerializeField] private LevelFile m_TestLevelFile = null;

        /// <summary>
        /// Chooses the direction of AnimateBackgroundColor: false fades in, true fades out.
        /// </summary>
        private bool m_IsClosing = false;
        /// <summary>
        /// Stops Escape from stacking dialogs; it is cleared in OnQuitDialogResult whatever the
        /// answer.
        /// </summary>
        private bool m_QuitDialogActive;
        private bool m_LoadIntroLevel = false;
        private Image m_BackgroundImage;

        /// <summary>
        /// Static, so it stays false for every later opening within the same run of the app.
        /// </summary>
        private static bool g_FirstTimeOpened = true;

        public override void OnEnter()
        {
			m_QuitButton.SetActive (false);

            m_IsClosing = false;

            base.OnEnter();

            UpdateDebugButtonLabels();

            // Stays NONE until the Play path sets LevelSelection.
            m_TargetMenu = MenuID.NONE;
            m_VersionLabel.text = GameParams.globalParameters.appVersion;

            // Requires a scene object named "_MenuBackground" with a child "Background_Blurred"
            // that has an Image; otherwise this line throws.
            m_BackgroundImage = GameObject.Find("_MenuBackground").transform.FindChild("Background_Blurred").GetComponent<Image>();

            // Exactly one of the two graphics is active: Rambee once the level is completed, the
            // honey bee before that.
            bool isRambeeRisesCompleted = PersistenceManager.IsLevelCompleted("RambeeRises");
            m_Rambee.SetActive(isRambeeRisesCompleted);
            m_HoneyBee.SetActive(!isRambeeRisesCompleted);


            if (g_FirstTimeOpened)
            {
                g_FirstTimeOpened = false;

                // On the first opening the background is set opaque at once, with no fade.
                Color col = m_BackgroundImage.color;
                col.a = 1f;
                m_BackgroundImage.color = col;
            }
            else
            {
                StartCoroutine(AnimateBackgroundColor());
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ShowQuitDialog();
            }
        }

        private System.Collections.IEnumerator AnimateBackgroundColor()
        {
            Color col = m_BackgroundImage.color;
            // The start alpha is the opposite end of the fade, 1 when closing and 0 when opening.
            if (m_IsClosing)
            {
                col.a = 1f;
            }
            else
            {
                col.a = 0f;
            }
            m_BackgroundImage.color = col;

            float duration = 0.5f;
            float timer = duration;
            float interpolationValue = 0f;

            // Over 0.5 s of unscaled time, the alpha rises as 1 − timer/duration when opening and
            // falls as timer/duration when closing; with 0.25 s left it is 0.5 either way.
            while (timer > 0f)
            {
                if (!m_IsClosing)
                {
                    interpolationValue = 1.0f - timer / duration;
                }
                else
                {
                    interpolationValue = timer / duration;
                }

                col.a = Mathf.Lerp(0f, 1f, interpolationValue);
                m_BackgroundImage.color = col;
                yield return new WaitForEndOfFrame();
                timer -= Time.unscaledDeltaTime;
            }

            // The loop stops before the timer reaches exactly 0, so the end alpha is written
            // explicitly.
            if (m_IsClosing)
            {
                col.a = 0f;
            }
            else
            {
                col.a = 1f;
            }
            m_BackgroundImage.color = col;
        }

        private void GetTutorialValue()
        {
        }

        private void UpdateTutorialButton()
        {
            GetTutorialValue();
        }

        private void UpdateDebugButtonLabels()
        {
            
            // Each label names the action a press would take, e.g. "Lock Shop" while the shop is
            // unlocked.
            if (PersistenceManager.IsFeatureUnlocked(FeatureType.Shop))
            {
                m_UnlockShopLabel.text = "Lock Shop";
            }
            else
            {
                m_UnlockShopLabel.text = "Unlock Shop";
            }

            if (PersistenceManager.IsFeatureUnlocked(FeatureType.Research))
            {
                m_UnlockResearchLabel.text = "Lock Research";
            }
            else
            {
                m_UnlockResearchLabel.text = "Unlock Research";
            }

            // Any completed level at all makes the button offer "Lock All Levels".
            if (string.IsNullOrEmpty(PersistenceManager.GetCompletedLevelsString()))
            {
                m_UnlockLevelsLabel.text = "Unlock All Levels";
            }
            else
            {
                m_UnlockLevelsLabel.text = "Lock All Levels";
            }
        }

        public void ShowQuitDialog()
		{
			if (!m_QuitDialogActive)
			{
                m_QuitDialogActive = true;
				// OnQuitDialogResult receives the answer and resets the flag.
				ModalDialogManager.Create (OnQuitDialogResult, ButtonConfigType.YesNo,
					ScriptLocalization.ModalDlg_ExitGame.Message);
			}			
		}

        public void PlayTestLevelButtonPressed()
        {
            // Goes straight to the serialized test level, bypassing level selection.
            MenuManager.Instance().CloseAllMenus();
            LevelManager.Instance.LoadLevel(m_TestLevelFile, false);
        }

        public void UnlockLevelsButtonPressed()
        {
            // Uses the same empty-string test as the label, so the press always does what the
            // label says.
            if(string.IsNullOrEmpty(PersistenceManager.GetCompletedLevelsString()))
            {
                PersistenceManager.UnlockAllLevels();
            }
            else
            {
                PersistenceManager.LockAllLevels();
            }

            UpdateDebugButtonLabels();
        }

        public void AddHoneyDewButtonPressed()
        {
            PersistenceManager.AddHoneyDew(1000);
        }

        public void UnlockShopButtonPressed()
        {
            // Only the main Shop flag decides the direction; the three shop sub-features are
            // locked or unlocked together with it.
            if (PersistenceManager.IsFeatureUnlocked(FeatureType.Shop))
            {
                PersistenceManager.LockFeature(FeatureType.Shop);
                PersistenceManager.LockFeature(FeatureType.Shop_BlackNinjaWasp);
                PersistenceManager.LockFeature(FeatureType.Shop_DungBeetleBall);
                PersistenceManager.LockFeature(FeatureType.Shop_Keys);

            }
            else
            {
                PersistenceManager.UnlockFeature(FeatureType.Shop);
                PersistenceManager.UnlockFeature(FeatureType.Shop_BlackNinjaWasp);
                PersistenceManager.UnlockFeature(FeatureType.Shop_DungBeetleBall);
                PersistenceManager.UnlockFeature(FeatureType.Shop_Keys);
            }

            UpdateDebugButtonLabels();
        }

        public void UnlockResearchButtonPressed()
        {
            // The Research flag alone decides whether both research features are locked or
            // unlocked.
            if (PersistenceManager.IsFeatureUnlocked(FeatureType.Research))
            {
                PersistenceManager.LockFeature(FeatureType.Research);
                PersistenceManager.LockFeature(FeatureType.Research_Permanent);
            }
            else
            {
                PersistenceManager.UnlockFeature(FeatureType.Research);
                PersistenceManager.UnlockFeature(FeatureType.Research_Permanent);
            }

            UpdateDebugButtonLabels();
        }

        public void ResetProfileButtonPressed()
        {
            ModalDialogManager.Create (HandleResetProfileResult, ButtonConfigType.YesNo, "Reset all profile data?\n(You'll lose everything. Forever. Twice!)");
        }

        private void HandleResetProfileResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
        {
            try
            {
                if (in_Result == ModalDialogResult.Yes)
                {
                    // All PlayerPrefs are wiped first and the profile is then reset; the labels
                    // are refreshed to match.
                    PlayerPrefs.DeleteAll();
                    PersistenceManager.ResetProfile();
                    UpdateDebugButtonLabels();
                }
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public void OnPlayPressed()
        {
            try
            {
                // The persisted flag sends only the first press ever to the start level; every
                // later press goes to level selection.
                if (!PersistenceManager.GetBool("FirstTimePlayPressed"))
                {
                    ScreenFader.FadeOut();
                    // The handler removes itself once it runs, so this subscription serves a
                    // single fade.
                    ScreenFader.OnFadeComplete += HandleFadeOutComplete;
                    PersistenceManager.Store("FirstTimePlayPressed", true);
                }
                else
                {
                    m_TargetMenu = MenuID.LevelSelection;
                    GetComponent<Animator>().SetTrigger("Close");
                    // Set before the coroutine starts so that AnimateBackgroundColor fades out
                    // rather than in.
                    m_IsClosing = true;
                    StartCoroutine(AnimateBackgroundColor());
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void HandleFadeOutComplete()
        {
            MenuManager.Instance().CloseAllMenus();
            LevelManager.Instance.LoadLevel(LevelManager.Instance.startLevel, false);
            // Unsubscribing here keeps later fades from loading the level again.
            ScreenFader.OnFadeComplete -= HandleFadeOutComplete;
            ScreenFader.FadeIn();
        }

        public void OnTechPressed()
        {
            MenuManager.Instance().OpenMenu(MenuID.Research);
        }

        public void OnShopPressed()
        {
            MenuManager.Instance().OpenMenu(MenuID.Shop);
        }

        public void OnSettingsPressed()
        {
            MenuManager.Instance().OpenMenu(MenuID.Settings);
        }

        public void OnCloseAnimationFinished()
        {
            // Opens whatever target was set; only OnPlayPressed sets one, and OnEnter resets it to
            // NONE.
            MenuManager.Instance().OpenMenu(m_TargetMenu);
        }

        private void OnQuitDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType)
		{
            try
            {
                // Cleared before the answer is checked so that Escape can open the dialog again
                // after "No".
                m_QuitDialogActive = false;
                if (in_ResultType == ModalDialogResult.Yes)
                {
                    Application.Quit();
                }
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
