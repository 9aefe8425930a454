/*
 * Runs the tabbed help screen: OpenTab passes an index to the tab bar, cancel plays the Close
 * animation, and the animation's end goes back in menu history, with exceptions passed to
 * ExceptionHandler.
 */
using System;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class HelpMenu : MenuBaseComponent
	{
		[SerializeField]
		private TabBarController m_TabBar;
		
		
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
		}
		
		
		/// <summary>
		/// Does no range check; the index is whatever m_TabBar.ActivateTab accepts.
		/// </summary>
		public void OpenTab( int in_Index )
		{
			m_TabBar.ActivateTab( in_Index );
		}
		
		
		public void OnCancelPressed()
		{
			GetComponent<Animator>().SetTrigger( "Close" );	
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
