/*
 * Shows a preview of one level and is rebuilt whenever levelFile is assigned. Initialise compares
 * the player's total stars with the level's starsToUnlock, switches between locked and unlocked
 * content, and writes the title into every title label. A locked level shows the stars it needs.
 * An unlocked, completed level shows its earned stars, remaining honey pots over initial health,
 * play time and, from level index 3 on, its honey dew state with an optional countdown. An
 * unlocked, uncompleted level shows dashes. OnUpdate refreshes the countdown text each frame while
 * a countdown is loaded, and Play closes all menus and loads the level.
 */
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using DorneBex.Utils.SystemTime;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class LevelPreviewMenu : MenuBaseComponent
	{
		/// <summary>
		/// Assigning immediately rebuilds the panel from the new level, so the value must not be
		/// null.
		/// </summary>
		public LevelFile levelFile
		{
			get	{ return m_LevelFile; }
			set
			{
				m_LevelFile = value;
				Initialise();
			}
		}
		
		
		[SerializeField]
		private RectTransform m_UnlockedContent;
		
		[SerializeField]
		private RectTransform m_LockedContent;
		
		
		[SerializeField]
		private RectTransform m_HoneyDewRegeneratingContent;
		
		[SerializeField]
		private RectTransform m_HoneyDewFullContent;
		
		
		[SerializeField]
		private Text[] m_LevelTitleLabels;
		
		[SerializeField]
		private Text m_HoneyDewCountdownLabel;
		
		[SerializeField]
		private Text m_HoneyPotsLabel;
		
		[SerializeField]
		private Text m_PlayTimeLabel;
		
		[SerializeField]
		private Text m_RequiredStarsLabel;
		
		[SerializeField]
		private Image[] m_Stars;
		
		
		private LevelFile m_LevelFile;
		
		private LevelCompletionData m_LevelCompletionData;
		
		/// <summary>
		/// Set only when the level's honey dew countdown is active; OnUpdate uses it to redraw the
		/// countdown label.
		/// </summary>
		private Countdown m_Countdown;
		
		
		public override void OnEnter()
		{
			base.OnEnter();
		}
		
		
		public override void OnExit()
		{
			base.OnExit();	
		}
		
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		
			if (m_Countdown != null) {
				m_HoneyDewCountdownLabel.text = TimeUtils.GetFormattedCountdownTime(m_Countdown.GetRemainingSeconds(), true);
			}
		}


		private void Initialise()
		{
			int totalStarCount = PersistenceManager.GetTotalStarCount();
			
			// A level given before leaves no countdown and no stars behind.
			m_Countdown = null;
			for( int i = 0; i < m_Stars.Length; ++i )
			{
				m_Stars[i].gameObject.SetActive( false );
			}
			
			// With 12 total stars and starsToUnlock of 15 the level is locked and the
			// required-stars label shows 15.
			bool levelUnlocked = totalStarCount >= m_LevelFile.starsToUnlock;
			
			m_LockedContent.gameObject.SetActive( !levelUnlocked );
			m_UnlockedContent.gameObject.SetActive( levelUnlocked );

			for (int i = 0; i < m_LevelTitleLabels.Length; ++i) {
				m_LevelTitleLabels[i].text = LocalizationManager.GetTermTranslation(m_LevelFile.title, false);
			}
			
			if( levelUnlocked )
			{
				LevelCompletionData completionData;
				// The completion data is fetched for any unlocked level but read only when the
				// level counts as completed.
				PersistenceManager.GetLevelCompletionData( m_LevelFile.id, out completionData );
				
				if( PersistenceManager.IsLevelCompleted( m_LevelFile.id ) )
				{
					// Mathf.Max shows at least one star for a completed level: 0 stars shows 1, 3
					// shows 3. The star count must not exceed m_Stars.Length.
					for( int i = 0; i < Mathf.Max( 1, completionData.stars ); ++i )
					{
						m_Stars[i].gameObject.SetActive( true );
					}
					
					// Shows remaining honey pots over the level's initial health points, for
					// example "7/10".
					m_HoneyPotsLabel.text = completionData.remainigHoneyPots + "/" + m_LevelFile.config.inititialHealthPoints;
					m_PlayTimeLabel.text = TimeUtils.GetFormattedTime( completionData.playTime );
					
				    var levelIndex = LevelManager.Instance.GetLevelIndex(m_LevelFile);

				    // Levels at index 0, 1 and 2 never show either honey dew panel.
				    if (levelIndex >= 3)
				    {
				        var countdownActive = Countdown.IsLevelCountdownActive(m_LevelFile);
				        m_HoneyDewFullContent.gameObject.SetActive(!countdownActive);
				        m_HoneyDewRegeneratingContent.gameObject.SetActive(countdownActive);

				        if (countdownActive)
				        {
				            // If loading returns null, the label keeps its previous text and
				            // OnUpdate skips the refresh.
				            m_Countdown = Countdown.LoadLevelFileCountdown(m_LevelFile);

				            if (m_Countdown != null)
				            {
				                m_HoneyDewCountdownLabel.text =
				                    TimeUtils.GetFormattedCountdownTime(m_Countdown.GetRemainingSeconds(), true);
				            }
				        }
				    }
				    else
				    {
				        m_HoneyDewFullContent.gameObject.SetActive(false);
				        m_HoneyDewRegeneratingContent.gameObject.SetActive(false);
				    }
				}
				else
				{
					// An unlocked but unplayed level hides both honey dew panels and shows
					// placeholders for its results.
					m_HoneyDewFullContent.gameObject.SetActive(false);
                    m_HoneyDewRegeneratingContent.gameObject.SetActive(false);

                    m_HoneyPotsLabel.text = "---";
					m_PlayTimeLabel.text = "---";
				}
			}
			else
			{
				m_RequiredStarsLabel.text = m_LevelFile.starsToUnlock.ToString();
			}
		}
		
		
		public void OnPlayPressed()
		{
			// Menus are closed before loading so none stays on screen over the level.
			MenuManager.Instance().CloseAllMenus();
			LevelManager.Instance.LoadLevel(m_LevelFile, false);
		}
		
		
		public void OnBackPressed()
		{
			try
			{
				GetComponent<Animator>().SetTrigger( "Close" );
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
		
		
		public void OnCloseAnimationFinished()
		{
			try
			{
				MenuManager.Instance().GoBack();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
	}
}
