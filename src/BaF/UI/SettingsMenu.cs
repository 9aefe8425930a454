/*
 * A settings screen that shows the saved sound and music states on entry and writes each toggle
 * change straight back through PersistenceManager. Back plays the Close animation, and only the
 * end of that animation returns to the previous menu.
 */
using System;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Sound and music toggles, saved through the PersistenceManager, whose events the AudioManager
	/// follows; the credits open from here.
	/// </summary>
	public class SettingsMenu : MenuBaseComponent
	{
		[SerializeField]
		private ToggleButton m_SoundToggle;

		[SerializeField]
		private ToggleButton m_MusicToggle;


		public override void OnEnter()
		{
			base.OnEnter();

			// These are set before the handlers are attached, so any OnToggled raised by these
			// assignments reaches no handler of this menu.
			m_SoundToggle.active = PersistenceManager.IsSoundEnabled();
			m_MusicToggle.active = PersistenceManager.IsMusicEnabled();

			m_SoundToggle.OnToggled += HandleSoundToggled;
			m_MusicToggle.OnToggled += HandleMusicToggled;
		}


		public void OnCreditsPressed()
		{
			MenuManager.Instance().OpenMenu( MenuID.Credits );
		}


		public void OnBackPressed()
		{
			GetComponent<Animator>().SetTrigger( "Close" );
		}


		/// <summary>
		/// GoBack runs only once the animation reports it has finished; any exception is passed to
		/// ExceptionHandler instead of propagating.
		/// </summary>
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


		private void HandleSoundToggled( ToggleButton in_ToggleButton, bool in_Value )
		{
			PersistenceManager.SetSoundEnabled( in_Value );
		}


		private void HandleMusicToggled( ToggleButton in_ToggleButton, bool in_Value )
		{
			PersistenceManager.SetMusicEnabled( in_Value );
		}
	}
}
