using System;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A menu of tabs with Back: the shop (tab 0 sells honey dew packs, the middle tabs item packs,
	/// tab 4 the level pack) and the research screen (its permanent upgrades tab).
	/// </summary>
	public class ShopMenu : MenuBaseComponent
	{
		[SerializeField]
		private TabBarController m_TabBar;


		public void OpenTab( int in_Index )
		{
			m_TabBar.ActivateTab( in_Index );
		}


		public void OnBackPressed()
		{
			GetComponent<Animator>().SetTrigger( "Close" );
		}


		/// <summary>
		/// Invoked by the close animation, so GoBack runs after the Close trigger finishes.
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
	}
}
