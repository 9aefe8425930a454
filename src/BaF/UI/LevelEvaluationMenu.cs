/*
 * Shows the end-of-level results. On entry it stops all sounds and enables non-exclusive menu
 * pause, which OnExit turns off again. It shows an intro panel for the intro level, otherwise
 * victory or defeat based on Level.completed. Continue is disabled after a win with no following
 * level. The buttons return to level selection, restart the level, or continue to the first
 * successor. Continuing goes to the purchase menu when the next level lies beyond index 10 and the
 * level package is locked, otherwise it loads that level through the loading screen.
 */
using System;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class LevelEvaluationMenu : MenuBaseComponent
	{
		[SerializeField]
		private MenuID m_TargetMenu;
		
		[SerializeField]
		private GameObject m_IntroGO;
		
		[SerializeField]
		private GameObject m_VictoryGO;
		
		[SerializeField]
		private GameObject m_DefeatGO;
		
		[SerializeField]
		private Button m_ContinueButton;
		
		
		public override void OnEnter()
		{
			base.OnEnter();
			AudioManager.StopAllSounds();
			PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, true);
			// The intro level is recognised only by its id string, and both results panels stay
			// hidden for it.
			if (Level.Instance().CurrentLevelFile.id == "IntroLevel") {
				m_VictoryGO.SetActive( false );
				m_DefeatGO.SetActive( false );
				m_IntroGO.SetActive( true );
			} else {
				m_VictoryGO.SetActive( Level.Instance().completed );
				m_DefeatGO.SetActive( !Level.Instance().completed );
				m_IntroGO.SetActive( false );
				// Continue is disabled only after a win with no successor; after a defeat it stays
				// enabled.
				if (Level.Instance().completed && Level.Instance().CurrentLevelFile.successors.Length == 0)
				{
					m_ContinueButton.interactable = false;
				}
			}
		}
		
		
		public override void OnExit()
		{
			PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, false);
			base.OnExit();
		}
		
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		
		public void OnLevelSelectionButtonPressed()
		{
			try
			{
			    GameLoop.Instance().BackToMenu(MenuID.LevelSelection);
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}


        public void OnReplayButtonPressed()
        {
            GameLoop.Instance().RestartLevel();
        }
		
		
		public void OnContinueButtonPressed()
		{
			// Only the first successor is ever used as the next level.
			if (Level.Instance().CurrentLevelFile != null && Level.Instance().CurrentLevelFile.successors.Length > 0) {
				LevelFile nextLevelFile = Level.Instance().CurrentLevelFile.successors [0];
				// A next level at index 11 requires the unlocked package, while index 10 does not.
				if (LevelManager.Instance.GetLevelIndex (nextLevelFile) > 10 && !PersistenceManager.IsLevelPackageUnlocked()){
					PurchaseLevelPackMenu menu = MenuManager.Instance().OpenMenu(MenuID.PurchaseLevelPack) as PurchaseLevelPackMenu;
				} else {
					// The next level is handed to LevelManager first, then the game returns to the
					// loading screen menu.
					LevelManager.Instance.AutoLoadLevel( nextLevelFile );
					GameLoop.Instance().BackToMenu(MenuID.LoadingScreen);
				}
			}
		}
		
		
		
		
		
		
		
		
		/// <summary>
		/// Unlike the other menus, the close animation's end opens m_TargetMenu instead of going
		/// back in history.
		/// </summary>
		public void OnCloseAnimationFinished()
		{
			try
			{
				MenuManager.Instance().OpenMenu( m_TargetMenu );
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
		
		
		/// <summary>
		/// Quits the application only on a Yes result; any other result does nothing.
		/// </summary>
		private void OnQuitDialogResult( ModalDialog in_Dialog, ModalDialogResult in_ResultType )
		{
			try
			{
				if( in_ResultType == ModalDialogResult.Yes )
				{
					Application.Quit();
				}
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
	}
}
