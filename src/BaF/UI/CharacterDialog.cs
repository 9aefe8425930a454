/*
 * Static front end over a single instance holding a left and a right Character. StartDialog sets
 * up and activates the sides. Talk starts a character talking and subscribes once to its
 * OnTalkEnded, which is re-raised as the static OnTalkEnded with the side and clears m_IsActive.
 * Every static member dereferences g_Instance, so one instance must have run Awake first. While
 * the game loop reports paused, the canvas sorting order is raised and then restored.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using System;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class CharacterDialog : MonoBehaviour
	{
		#region SubTypes

		//----------------------------------------------------------------------

		public enum Side
		{
			Left,
			Right
		};

		/// <summary>
		/// True from StartDialog or Talk until the talk ends or EndTalk or EndDialog runs.
		/// </summary>
		public static bool isActive { get { return g_Instance.m_IsActive; } }

		#region Events

		public delegate void DelegateTalkStarted( Side in_Side );
		public static event DelegateTalkStarted OnTalkStarted;

		public delegate void DelegateTalkEnded( Side in_Side );
		public static event DelegateTalkEnded OnTalkEnded;

		#endregion

		#region Singleton

		/// <summary>
		/// The first instance to wake becomes the singleton; any later one disables its own object.
		/// </summary>
		private static CharacterDialog g_Instance = null;

		private void Awake()
		{ 
			if( g_Instance == null )
			{
				g_Instance = this;
			}
			else
			{
				gameObject.SetActive( false );
			}
		}

		#endregion
		#endregion

		#region Serialized Member Variables

		[SerializeField] private Character m_LeftCharacter;
		[SerializeField] private Character m_RightCharacter;

		#endregion
 
		#region Member Variables

		private Canvas m_Canvas;
		private int m_SortingOrder;
		private bool m_IsActive;

		#endregion

		#region Unity Callbacks

		//----------------------------------------------------------------------

		private void Start()
		{
			m_Canvas = GetComponent<Canvas>();
			// The sorting order at Start is the value restored when the game unpauses.
			m_SortingOrder = m_Canvas.sortingOrder;
		}

		//----------------------------------------------------------------------

		private void Update()
		{
			if( GameLoop.Instance() != null )
			{
				if( GameLoop.Instance().IsPaused() )
				{
					// The order is written only when it differs, so it changes once per pause
					// rather than every frame.
					if( m_Canvas.sortingOrder == m_SortingOrder )
					{
						m_Canvas.sortingOrder = 7;
					}
				}
				else if(m_Canvas.sortingOrder != m_SortingOrder)
				{
					m_Canvas.sortingOrder = m_SortingOrder;
				}
			}
		}

		#endregion

		//----------------------------------------------------------------------

		private void OnLevelWasLoaded( int in_Level )
		{
			try
			{
				// Each level load closes any dialogue still showing.
				EndDialog();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		#region Public Interface

		//----------------------------------------------------------------------

		public static void StartDialog( CharacterConfig in_LeftConfig = null, CharacterConfig in_RightConfig = null )
		{
			// Ignored while a dialogue is active. A null config leaves that side as it was,
			// because SetCharacter skips it.
			if( g_Instance.m_IsActive == false )
			{
				SetCharacter( Side.Left, in_LeftConfig );
				SetCharacter( Side.Right, in_RightConfig );

				g_Instance.m_IsActive = true;
			}
		}

		//----------------------------------------------------------------------

		public static void EndDialog()
		{
			// Deactivate disables the characters, which stops their talk coroutines, so the static
			// OnTalkEnded is not raised for a talk cut off here.
			GetCharacter( Side.Left ).Deactivate();
			GetCharacter( Side.Right ).Deactivate();

			GetCharacter( Side.Left ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;
			GetCharacter( Side.Right ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;

			g_Instance.m_IsActive = false;
		}

		//----------------------------------------------------------------------

		public static void EndTalk( Side in_Side )
		{
			// Unsubscribes before ending, so the static OnTalkEnded is not raised for this side.
			GetCharacter( in_Side ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;
			GetCharacter( in_Side ).EndTalk();
			g_Instance.m_IsActive = false;
		}

		//----------------------------------------------------------------------

		public static void SetCharacter( Side in_Side, CharacterConfig in_Config )
		{
			if( in_Config != null )
			{
				GetCharacter( in_Side ).Initialise( in_Config );
				GetCharacter( in_Side ).Activate();
			}
		}

		//----------------------------------------------------------------------

		public static void Talk( Side in_Side, string in_Text )
		{
			// Sets the flag even without StartDialog. Character.Talk raises the character's own
			// OnTalkStarted before the static one below.
			g_Instance.m_IsActive = true;
			GetCharacter( in_Side ).Talk( in_Text );
			// Removing before adding keeps one subscription across repeated Talk calls.
			GetCharacter( in_Side ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;
			GetCharacter( in_Side ).OnTalkEnded += g_Instance.OnCharacterTalkEnded;

			if( OnTalkStarted != null )
			{
				OnTalkStarted( in_Side );
			}
		}

		//----------------------------------------------------------------------

		public static void Show( Side in_Side )
		{
			GetCharacter( in_Side ).MoveIn();
		}

		//----------------------------------------------------------------------

		public static void Hide( Side in_Side )
		{
			GetCharacter( in_Side ).MoveOut();
		}

		//----------------------------------------------------------------------

		#endregion

		#region Helper Methods

		//----------------------------------------------------------------------

		private static Character GetCharacter( Side in_Side )
		{
			// Any side other than Left resolves to the right character.
			return in_Side == Side.Left ? g_Instance.m_LeftCharacter : g_Instance.m_RightCharacter;
		}

		//----------------------------------------------------------------------

		#endregion

		#region Notifications

		//----------------------------------------------------------------------

		private void OnCharacterTalkEnded( Character in_Character )
		{
			try
			{
				// Handler is one-shot; Talk subscribes again for the next line.
				in_Character.OnTalkEnded -= OnCharacterTalkEnded;

				// Any character other than the left one is reported as Right.
				Side side = in_Character == m_LeftCharacter ? Side.Left : Side.Right;
				m_IsActive = false;

				if( OnTalkEnded != null )
				{
					OnTalkEnded( side );
				}
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		#endregion
	}
}
