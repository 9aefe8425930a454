/*
 * Runs the credits screen, which scrolls its content upward every frame until it reaches a fixed
 * height. It also routes button presses: close plays the Close animation, whose end goes back in
 * menu history. The privacy button opens the privacy menu, and another button opens an external
 * web page. Navigation calls pass any exception to ExceptionHandler instead of letting it escape.
 */
using System;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class CreditsMenu : MenuBaseComponent
	{
		[SerializeField]
		private float m_ScrollSpeed;
		
		[SerializeField]
		private ScrollRect m_ScrollRect;
		
		[SerializeField]
		private RectTransform m_ScrollContent;
		
		private UnityEvent<Vector2> m_ScrollEvent;
		
		private UnityAction<Vector2> m_Action;
		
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
			
			// The content moves m_ScrollSpeed units per frame, not per second, so the speed
			// depends on frame rate. Scrolling stops once y is at or above 6840.
			if( m_ScrollContent.anchoredPosition.y < 6840.0f )
			{
				m_ScrollContent.anchoredPosition += Vector2.up * m_ScrollSpeed;
			}
		}
		
		
		public void OnCloseButtonPressed()
		{
			GetComponent<Animator>().SetTrigger( "Close" );
		}
		
		
		/// <summary>
		/// Going back is meant to follow the Close animation started by OnCloseButtonPressed, not
		/// the button press itself.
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
		
		
		public void OnPrivacyButtonPressed()
		{
			try
			{
				MenuManager.Instance().OpenMenu( MenuID.PrivacyPolicy );
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
		
		
		public void OnDeutschlandSummtButtonPressed() {
			try {
				// Application.OpenURL hands the address to the platform, which normally opens it
				// in the default browser.
				Application.OpenURL( "http://www.deutschland-summt.de/" );
			}
			catch( Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}
	}
}
