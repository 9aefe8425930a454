/*
 * On an object at or below a Character, it passes each of the four character animation-event
 * callbacks it receives to that Character. Each call is wrapped in the shared exception handler.
 */
using DorneBex.Utils;
using System;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class CharacterAnimationEventRelay : MonoBehaviour, ICharacterAnimationEventListener
	{
		#region Member Variables

		private Character m_Character;

		#endregion

		#region Unity Callbacks

		//----------------------------------------------------------------------

		private void Awake()
		{
			// Searches this object and its parents. If nothing is found, the error is logged, and
			// each later callback throws a NullReferenceException that the handler catches.
			m_Character = GetComponentInParent<Character>();
			if( m_Character == null )
			{
				Debug.LogError( "No character component found!" );
			}
		}

		//----------------------------------------------------------------------

		#endregion

		#region Notifications & Animation Event Listeners

		//----------------------------------------------------------------------

		public void OnCharacterMoveInFinished()
		{
			try
			{
				// Each callback only forwards to the Character's method of the same name. The
				// calls to OnSpeechBoxMoveInFinished and OnSpeechBoxMoveOutFinished set the
				// visibility flag that Character's talk coroutine polls.
				m_Character.OnCharacterMoveInFinished();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		public void OnCharacterMoveOutFinished()
		{
			try
			{
				m_Character.OnCharacterMoveOutFinished();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		public void OnSpeechBoxMoveInFinished()
		{
			try
			{
				m_Character.OnSpeechBoxMoveInFinished();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		public void OnSpeechBoxMoveOutFinished()
		{
			try
			{
				m_Character.OnSpeechBoxMoveOutFinished();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		#endregion
	}
}
