/*
 * Drives one dialogue portrait and its speech box. Initialise copies a config's sprite, colours,
 * offset, scale and voice settings onto the UI. Talk starts AnimateTalk, which slides the
 * character and box in, splits the text into pages that fit the label height, types each page out
 * and waits for a tap before the next page. Animator triggers start the movements, and animation
 * events come back through the OnSpeechBox…Finished methods to set m_SpeechBoxVisible, which
 * AnimateTalk polls before typing. Taps from Update or OnSpeechBoxClicked set m_TapDetected, which
 * AnimateTalk clears before typing and uses to skip typing or to advance.
 */
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class Character : MonoBehaviour, ICharacterAnimationEventListener
	{
		#region Serialized Member Variables

		[SerializeField] private Image			m_CharacterImage;
		[SerializeField] private Text			m_SpeechBoxLabel;
		[SerializeField] private Image			m_SpeechBoxImage;
		[SerializeField] private Animator		m_CharacterAnimator;
		[SerializeField] private Animator		m_SpeechBoxAnimator;
		[SerializeField] private CharacterConfig m_Config;

		[SerializeField] private float m_VoicePitch = 0.9f;

		/// <summary>
		/// Sound type whose playing instances are stopped at each sentence end and after each page;
		/// Initialise replaces it from the config.
		/// </summary>
		[SerializeField] private SoundType m_VoiceSound = SoundType.UI_NPC_Voice; 

		#endregion

		#region Member Variables

		private bool  m_CharacterVisible;
		private bool  m_SpeechBoxVisible;
		/// <summary>
		/// Set by Update or OnSpeechBoxClicked and cleared by AnimateTalk before each page and
		/// after typing, so only a tap made after that point counts.
		/// </summary>
		private bool  m_TapDetected;
		private bool  m_SkipTalkAnim;

		/// <summary>
		/// Real-time seconds waited after each typed character.
		/// </summary>
		private float m_CharacterDelay = 0.025f;
		/// <summary>
		/// Wait used instead after '.', '?' or '!'.
		/// </summary>
		private float m_SentenceDelay  = 0.5f;

		#endregion

		#region Events

		public delegate void DelegateTalkStarted( Character in_Character );
		public event DelegateTalkStarted OnTalkStarted;

		public delegate void DelegateTalkEnded( Character in_Character );
		public event DelegateTalkEnded OnTalkEnded;

		#endregion

		#region Unity Callbacks

		//----------------------------------------------------------------------

		private void OnEnable()
		{
			// Removing before adding keeps a single subscription even if OnEnable runs again
			// without an OnDisable in between.
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GestureManager.OnGestureDetected += OnGestureDetected;
		}

		//----------------------------------------------------------------------

		private void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;

			// Deactivate goes through here, so a reactivated character starts with the box
			// considered hidden and no pending tap.
			m_CharacterVisible = false;
			m_SpeechBoxVisible = false;
			m_TapDetected      = false;
			m_SkipTalkAnim     = false;
		}

		//----------------------------------------------------------------------

		private void Update()
		{
			// Mouse input is polled only while no tap is pending and the game isn't paused.
			// Requiring the Began phase means a held button counts once, not every frame.
			if( !m_TapDetected && !PauseManager.IsPaused( PauseManager.PauseType.GamePaused ) )
			{
				TouchProxy touch = GestureManager.Instance().GetMouseTouch();
				if( touch.mouseButtonDown &&
					touch.phase == TouchPhase.Began )
				{
					m_TapDetected = true;
				}
			}
		}

		#endregion

		#region Public Interface

		//----------------------------------------------------------------------

		public void Initialise( CharacterConfig in_Config )
		{
			m_Config = in_Config;

			m_CharacterImage.sprite = m_Config.sprite;

			// Only the RGB comes from the config; the current alpha is kept, so the box's existing
			// fade state survives re-initialising.
			float prevAlpha = m_SpeechBoxImage.color.a;
			m_SpeechBoxImage.color = new Color( in_Config.speechBoxColor.r, in_Config.speechBoxColor.g, in_Config.speechBoxColor.b, prevAlpha );
			m_SpeechBoxLabel.color = in_Config.fontColor;

			if( in_Config.sprite != null )
			{
				m_CharacterImage.enabled = true;
				// Sizes the image to the sprite's pixel size: a sprite 2 by 3 units at 100 pixels
				// per unit gets a 200 by 300 size delta.
				m_CharacterImage.rectTransform.sizeDelta = new Vector2( m_Config.sprite.bounds.size.x * m_Config.sprite.pixelsPerUnit, m_Config.sprite.bounds.size.y * m_Config.sprite.pixelsPerUnit );
				m_CharacterImage.rectTransform.localPosition = new Vector3( in_Config.offset, 0.0f, 0.0f );
			}
			else
			{
				// A config without a sprite keeps the character's colours and voice but shows no
				// portrait.
				m_CharacterImage.enabled = false;
			}

			m_VoicePitch = m_Config.voicePitch;
			m_VoiceSound = m_Config.voiceSound;
			// Uniform scale goes on the animator's transform, so it also scales anything parented
			// under it.
			m_CharacterAnimator.transform.localScale = new Vector3( in_Config.scale, in_Config.scale, in_Config.scale );
		}

		//----------------------------------------------------------------------

		public void Activate()
		{
			gameObject.SetActive( true );
			// The speech box collapses to zero scale, and the character is put at a fixed x with
			// its y and z kept.
			m_SpeechBoxAnimator.transform.localScale = Vector3.zero;
			m_CharacterAnimator.transform.localPosition = new Vector3( 1576.0f, m_CharacterAnimator.transform.localPosition.y, m_CharacterAnimator.transform.localPosition.z );
		}

		//----------------------------------------------------------------------

		public void Deactivate()
		{
			// Disabling the object runs OnDisable, which resets the flags, and Unity stops this
			// component's coroutines, so a running Talk never raises OnTalkEnded.
			gameObject.SetActive( false );
			m_SpeechBoxAnimator.transform.localScale = Vector3.zero;
			m_CharacterAnimator.transform.localPosition = new Vector3( 1576.0f, m_CharacterAnimator.transform.localPosition.y, m_CharacterAnimator.transform.localPosition.z );
		}

		//----------------------------------------------------------------------

		public void EndTalk()
		{
			// Stopping AnimateTalk here means OnTalkEnded is not raised for the interrupted talk.
			StopAllCoroutines();

			MoveOutSpeechBox();
		}

		//----------------------------------------------------------------------

		public void MoveIn()
		{
			// Marked visible at once, before the move-in animation finishes.
			m_CharacterVisible = true;

			m_CharacterAnimator.SetTrigger( "MoveIn" );
			// Clearing the opposite trigger stops a queued MoveOut from firing right after the
			// move-in.
			m_CharacterAnimator.ResetTrigger( "MoveOut" );
		}

		//----------------------------------------------------------------------

		public void MoveOut()
		{
			// The animation plays only if the character was visible. Coroutines are always
			// stopped, so an active talk ends without OnTalkEnded.
			if( m_CharacterVisible )
			{
				m_CharacterAnimator.SetTrigger( "MoveOut" );
				m_CharacterAnimator.ResetTrigger( "MoveIn" );

				MoveOutSpeechBox();
			}
			m_CharacterVisible = false;

			StopAllCoroutines();
		}

		//----------------------------------------------------------------------

		public void Talk( string in_Text )
		{
			// Each call starts its own AnimateTalk; earlier ones keep running unless EndTalk or
			// MoveOut stopped them.
			StartCoroutine( AnimateTalk( in_Text ) );
		}

		#endregion

		#region Helper Methods

		//----------------------------------------------------------------------

		private void MoveInSpeechBox()
		{
			// Clears the label so old text isn't shown while the box animates in.
			m_SpeechBoxLabel.text = string.Empty;

			m_SpeechBoxAnimator.SetTrigger( "MoveIn" );
			m_SpeechBoxAnimator.ResetTrigger( "MoveOut" );
		}

		//----------------------------------------------------------------------

		private void MoveOutSpeechBox()
		{
			m_SpeechBoxAnimator.SetTrigger( "MoveOut" );
			m_SpeechBoxAnimator.ResetTrigger( "MoveIn" );
		}

		//----------------------------------------------------------------------

		private IEnumerator AnimateTalk( string in_Text )
		{
			// This part runs at once inside StartCoroutine, so OnTalkStarted fires before Talk
			// returns.
			if( OnTalkStarted != null )
			{
				OnTalkStarted( this );
			}

			if( !m_CharacterVisible )
			{
				MoveIn();
			}

			// Fixed waits in real time: 0.5 s for the move-in, then 0.25 s more before the box.
			yield return StartCoroutine( Pause( 0.5f ) );

			m_CharacterVisible = true;

			yield return StartCoroutine( Pause( 0.25f ) );

			if( !m_SpeechBoxVisible )
			{
				MoveInSpeechBox();
			}

			// Continues only after OnSpeechBoxMoveInFinished has set the flag, so the box's
			// move-in animation must raise that event.
			while (!m_SpeechBoxVisible)
			    yield return new WaitForEndOfFrame();

			float minHeight = 160;
			float maxHeight = 280;
			int currentWordIndex = 0; 
			// Both space and '|' separate words. Consecutive separators give empty words, which
			// add only an extra space.
			string[] words = in_Text.Split(new char[] { ' ', '|' });
			string pageText = string.Empty;

			var scaler = GetComponentInParent<CanvasScaler>();
			// Converts measured heights into reference-resolution units: on a 2160-wide screen
			// with a 1080 reference, the factor is 2, so a measured 600 becomes 300, which is over
			// maxHeight.
			float scaleFactor = Screen.width / scaler.referenceResolution.x;
			Vector2 extents = m_SpeechBoxLabel.GetComponent<RectTransform>().rect.size;
			var textGenerationSettings = m_SpeechBoxLabel.GetGenerationSettings(extents);
			textGenerationSettings.generateOutOfBounds = false;

			// Each pass adds one word to the page under construction and measures it. A page is
			// emitted when it overflows or when the last word is reached.
			while( currentWordIndex < words.Length )
			{
				string previousPageText = pageText;
				pageText += words[ currentWordIndex ] + " ";
				float height = m_SpeechBoxLabel.cachedTextGenerator.GetPreferredHeight(pageText, textGenerationSettings) / scaleFactor;

				if ( height > maxHeight || currentWordIndex == words.Length - 1 )
				{
					// On overflow the word just added is removed and the index stepped back, so
					// the ++ at the loop end makes that word start the next page. A last word that
					// fits stays on the page.
					if ( currentWordIndex < words.Length - 1 || height > maxHeight )
					{
						currentWordIndex--;
						pageText = previousPageText;
					}

					string pageToType    = pageText;
					m_SpeechBoxLabel.text = string.Empty;
					pageText = string.Empty;
					// Clears any tap left over from the previous page so it doesn't skip this one.
					m_TapDetected = false;

					for( int i = 0; i < pageToType.Length; ++i )
					{
						// Typing freezes while any of the three pause types is active.
						while( PauseManager.IsPaused( PauseManager.PauseType.GamePaused ) ||
							   PauseManager.IsPaused( PauseManager.PauseType.NonExclusiveMenu ) ||
							   PauseManager.IsPaused( PauseManager.PauseType.ModalDialog ) )
						{
							yield return new WaitForEndOfFrame();
						}

						// A tap during typing shows the whole page at once.
						if( m_TapDetected )
						{
							m_SpeechBoxLabel.text = pageToType;
							break;
						}
						else
						{
							m_SpeechBoxLabel.text = pageToType.Substring( 0, i + 1 );

							char character = pageToType[ i ];
							// "Hi. Go" waits 0.5 s after '.' and 0.025 s after every other
							// character.
							bool endOfSentence = ( character == '.' ) || ( character == '?' ) || ( character == '!' );
							if (endOfSentence)
							{
								// interrupt previous sound on new sentence
								AudioManager.StopAllSounds(m_VoiceSound);
							}
							yield return StartCoroutine( Pause( endOfSentence ? m_SentenceDelay : m_CharacterDelay ) );
						}
					}

					// interrupt sound at the end of the text
					AudioManager.StopAllSounds( m_VoiceSound );

					// Clears the tap that may have skipped typing, so advancing needs a fresh tap.
					m_TapDetected = false;

					while( !m_TapDetected )
					{
						yield return new WaitForEndOfFrame();
					}
				}

				currentWordIndex ++; 
			}

			// Only hides the box if the move-out event hasn't already marked it hidden.
			if( m_SpeechBoxVisible )
			{
				MoveOutSpeechBox();
			}

			// Gives the box 0.2 s of its move-out before OnTalkEnded is raised.
			yield return StartCoroutine( Pause( 0.2f ) );

			if( OnTalkEnded != null )
			{
				OnTalkEnded( this );
			}
		}

		//----------------------------------------------------------------------

		private IEnumerator Pause( float in_Seconds )
		{
			// Uses real time, so the wait is independent of Time.timeScale. It yields one frame at
			// a time until the end time passes.
			float pauseEndTime = Time.realtimeSinceStartup + in_Seconds;
			while( Time.realtimeSinceStartup < pauseEndTime )
			{
				yield return 0;
			}
		}

		//----------------------------------------------------------------------

		private void OnGestureDetected( Gesture in_Gesture )
		{
			try
			{
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		#endregion

		#region Notifications & Animation Event Listeners

		//----------------------------------------------------------------------

		public void OnSpeechBoxClicked()
		{
			try
			{
				// A click on the box counts as a tap even while the game is paused, unlike the
				// polling in Update.
				m_TapDetected = true;
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		public void OnCharacterMoveInFinished()
		{
			try
			{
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
				// This is the flag AnimateTalk waits on before typing.
				m_SpeechBoxVisible = true;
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
				m_SpeechBoxVisible = false;
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		#endregion
	}
}
