using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using DorneBex.Utils;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// basic gameloop that handles:
	/// 	- Switch between game and menu level
	/// 	- Pausing the game (not the menu)
	/// 	- Pausing the game when the application loses focus!!!
	/// HOW TO GET THE GAMELOOP:
	/// Add component to persistent GameObject "GameEngine"
	/// </summary>
	public class GameLoop : MonoBehaviour
	{
		/// <summary>
		/// Event for when the fast forward changes.
		/// </summary>
		/// <param name="in_Enabled">Whether it is enabled or not.</param>
		public delegate void DelegateFastForwardEnabled(bool in_Enabled);
		public static event DelegateFastForwardEnabled OnFastForwardEnabled;

		//singleton
		private static GameLoop g_Instance = null;

		//states
		public enum GameState
		{
			Intro,
			Ingame,	
			GameOver,	
			Outro,
			Paused,
			Menu
		}

	#region private members
		private bool		m_IsPaused = false;
		private bool		m_IsGameRunning = false;

		[SerializeField]
		private float		m_FastForwardTimeScale	= 1.5f;

		private float		m_CurrentTimeScale = 1f;
	#endregion

		//instance
		public static GameLoop Instance()
		{
			return g_Instance;
		}
		
		//init
		void Awake()
		{
			//make sure it's the only GameLoop
			if(g_Instance == null)
			{
				g_Instance = this;
			}
			else
			{
				// A second GameLoop only disables itself, so it still exists but never runs Update
				// or listens to level events.
				enabled = false;
			}
		}

		private void Start()
		{
			m_IsGameRunning = true;
		}

		private void OnEnable()
		{
			// Listen to the events for the level being loaded, completed and failed.
			Level.OnLevelCompleted -= OnLevelCompleted;
			// Removing before adding keeps one subscription if OnEnable runs more than once.
			Level.OnLevelCompleted += OnLevelCompleted;
			
			Level.OnLevelFailed -= OnLevelFailed;
			Level.OnLevelFailed	+= OnLevelFailed;

			Level.OnLevelLoaded -= OnLevelLoaded;
			Level.OnLevelLoaded += OnLevelLoaded;
		}

		private void OnDisable()
		{
			Level.OnLevelCompleted -= OnLevelCompleted;	
			Level.OnLevelFailed -= OnLevelFailed;
			Level.OnLevelLoaded -= OnLevelLoaded;
		}

		private void Update()
		{
			// ESCAPE key opens the pause menu while a level is running
			if(Input.GetKeyUp(KeyCode.Escape) && Level.Instance() != null && Level.Instance().running)
			{
				MenuManager.Instance().OpenMenu(MenuID.Pause);
			}
		}

		private void OnApplicationFocus(bool in_FocusStatus)
		{
			// Open the pause menu when the application loses focus during a running game.
			if (!in_FocusStatus && !MenuManager.Instance().isMenuActive && m_IsGameRunning)
			{
				MenuManager.Instance().OpenMenu(MenuID.Pause);
			}
		}	
		
		//game state handling
		public void PauseGame()
		{
			// The pause flag is tracked locally as well, so TogglePause relies on these two
			// methods being the only way to pause.
			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, true);
            m_IsPaused = true;
		}
		
		public void ResumeGame()
		{
			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, false);
            m_IsPaused = false;
		}
		
		public void RestartLevel()
		{
			// Scene level that the level restart will try to load
			LevelManager.Instance.AutoLoadLevel(Level.Instance().CurrentLevelFile);

			// Have to load scene level so that the loading scene is up for the modal dialog
			BackToMenu(MenuID.LoadingScreen);
		}
		
		public void TogglePause()
		{
			if(!m_IsPaused)
			{
				PauseGame();
			}
			else
			{
				ResumeGame();
			}
		}

		public void ToggleFastForward()
		{
			// A time scale of 0 means paused; fast forward is refused so resuming isn't overridden
			// by a stale scale.
			if(Time.timeScale == 0.0f)
			{
				// Don't fast forward when the game is paused.
				return;
			}

			// Switches between 1 and the fast forward scale, e.g. 1 -> 1.5 -> 1; listeners get
			// true whenever the result is not 1.
			m_CurrentTimeScale = (m_CurrentTimeScale == 1.0f ? m_FastForwardTimeScale : 1.0f);

			Time.timeScale = m_CurrentTimeScale;

			if(OnFastForwardEnabled != null)
			{
				OnFastForwardEnabled(m_CurrentTimeScale != 1.0f);
			}
		}

		public void EnableFastForward()
		{
			if(Time.timeScale == 0.0f)
			{
				// Don't fast forward when the game is paused.
				return;
			}
			
			m_CurrentTimeScale = m_FastForwardTimeScale;
			
			Time.timeScale = m_CurrentTimeScale;
			
			if(OnFastForwardEnabled != null)
			{
				OnFastForwardEnabled(true);
			}
		}

		public void DisableFastForward()
		{
			// Listeners are told fast forward is off even when paused, but the stored scale stays
			// unchanged in that case.
			if(OnFastForwardEnabled != null)
			{
				OnFastForwardEnabled(false);
			}

			// While paused the time scale is left at 0, so m_CurrentTimeScale may still hold the
			// fast forward value.
			if(Time.timeScale == 0.0f)
			{
				// Don't fast forward when the game is paused
				return;
			}
			
			m_CurrentTimeScale = 1.0f;
			
			Time.timeScale = m_CurrentTimeScale;

		}
		
		public void BackToMenu( MenuID in_Menu = MenuID.MainMenu )
		{
			// Reset the unit manager state
			if (UnitManager.Instance() != null)
			{
				UnitManager.Instance().Reset();
			}
			else
			{
				Debug.Log("GameLoop.BackToMenu(): UnitManager is gone. :(");
			}

			if (MenuManager.Instance() != null)
			{
				MenuManager.Instance().targetMenuID = in_Menu;
			}
			else
			{
				Debug.Log("GameLoop.BackToMenu(): MenuManager is gone. :(");
			}

			// UnitManager is reset and the target menu is set before the load, so the menu scene
			// picks the requested menu on arrival.
			SceneManager.LoadScene("menu");
		}

		
		//**********************
		//      PRIVATE
		//**********************
		
		//modal dialog handling stuff
		private void OnQuitDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType)
		{
			try
			{
				//resume game
				ResumeGame();
				
				//going back to menu
				if(in_ResultType == ModalDialogResult.Yes)
				{
					BackToMenu(MenuID.MainMenu);
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
		
		private void OnLevelLoaded()
		{
			try
			{
				m_IsGameRunning = true;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnLevelCompleted()
		{
			try
			{
				Debug.Log("Victory!!");
				m_IsGameRunning = false;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e); 
			}
		}

		private void OnLevelFailed()
		{
			try
			{
				m_IsGameRunning = false;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		public bool IsPaused()
		{
			return m_IsPaused;
		}
		
		//gets the game running state.  Used by AnimalBluePrint to check if it should remove itself
		public bool IsGameRunning()
		{
			// A paused game counts as not running even while a level is in progress.
			return !m_IsPaused && m_IsGameRunning;
		}
	}
}
