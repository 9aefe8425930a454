/*
 * Test component that listens to CharacterDialog's static talk events. m_CanContinue goes false
 * when a talk starts and true when one ends. Start subscribes and launches DialogTest, which
 * yields one frame and finishes. OnDestroy removes the subscriptions.
 */
using DorneBex.BaF.Config;
using DorneBex.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class CharacterDialogSystemTest : MonoBehaviour
	{
		#region Serialized Member Variables

		/// <summary>
		/// Character configs assigned in the Inspector.
		/// </summary>
		[SerializeField] private CharacterConfig m_MonaLisa;
		[SerializeField] private CharacterConfig m_JosephMocking;
		[SerializeField] private CharacterConfig m_JosephYawning;

		#endregion

		#region Member Variables

		private Character m_Character;
		private bool m_CanContinue;

		#endregion

		#region Unity Callbacks

		//----------------------------------------------------------------------

		private void Start()
		{
			// Remove-then-add keeps a single subscription if Start logic runs again.
			CharacterDialog.OnTalkEnded   -= OnTalkEnded;
			CharacterDialog.OnTalkEnded   += OnTalkEnded;
			CharacterDialog.OnTalkStarted -= OnTalkStarted;
			CharacterDialog.OnTalkStarted += OnTalkStarted;

			StartCoroutine( DialogTest() );
		}

		//----------------------------------------------------------------------

		private void OnDestroy()
		{
			// The events are static and keep a reference to this component, so without this its
			// handlers would still run after it is destroyed.
			CharacterDialog.OnTalkEnded   -= OnTalkEnded;
			CharacterDialog.OnTalkStarted -= OnTalkStarted;
		}

		//----------------------------------------------------------------------

		#endregion

		#region Helper Methods

		//----------------------------------------------------------------------

		private IEnumerator DialogTest()
		{
			yield return null;
		}

		//----------------------------------------------------------------------

		private IEnumerator Pause( float in_Seconds )
		{
			// Real-time wait, independent of Time.timeScale, yielding one frame at a time.
			float pauseEndTime = Time.realtimeSinceStartup + in_Seconds;
			while( Time.realtimeSinceStartup < pauseEndTime )
			{
				yield return 0;
			}
		}

		#endregion

		#region Notifications

		//----------------------------------------------------------------------

		private void OnTalkEnded( CharacterDialog.Side in_Side )
		{
			try
			{
				// Set once any side finishes talking, whichever side it is.
				m_CanContinue = true;
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		private void OnTalkStarted( CharacterDialog.Side in_Side )
		{
			try
			{
				m_CanContinue = false;
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		#endregion
	}
}
