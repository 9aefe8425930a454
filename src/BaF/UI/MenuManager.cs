/*
 * Keeps a single MenuManager that owns the life of every menu. Menus are prefabs looked up by
 * MenuID in m_Menus, instantiated under this transform and pushed onto m_ActiveMenus, and only the
 * top one gets OnUpdate. Opening an exclusive menu exits and destroys the current top, while a
 * non-exclusive one is stacked over it. m_History keeps the IDs of history-enabled menus that were
 * left, and GoBack (also bound to Escape) uses it to return. After each scene load the active menu
 * is closed unless it is the loading screen, and the target menu is opened again in the "menu"
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorneBex.BaF.UI
{
	public class MenuManager : MonoBehaviour
	{
		public delegate void DelegateMenuClosed( MenuID in_MenuID );
		
		public delegate void DelegateMenuOpened( MenuID in_MenuID ); 
		
		public static event DelegateMenuOpened OnMenuOpened;
		
		public static event DelegateMenuClosed OnMenuClosed;
		
		
		
		public MenuID targetMenuID
		{
			get { return m_TargetMenuID; }
			set { m_TargetMenuID = value; }
		}
		
		/// <summary>
		/// True while at least one menu is on the stack, including covered non-exclusive ones.
		/// </summary>
		public bool isMenuActive
		{
			get { return ( m_ActiveMenus.Count > 0 ); }
		}
		
		
		
		/// <summary>
		/// ID of the menu most recently opened or now on top; set to NONE when the last menu
		/// closes. OpenMenu compares against it to ignore repeated requests.
		/// </summary>
		private MenuID m_ActiveMenuID;
		
		[SerializeField]
		private MenuID m_TargetMenuID = MenuID.MainMenu;
		
		[SerializeField]
		private List<MenuData> m_Menus = new List<MenuData>();
		
		private Stack<MenuBaseComponent> m_ActiveMenus = new Stack<MenuBaseComponent>();
		
		private Stack<MenuID> m_History = new Stack<MenuID>();
		
		/// <summary>
		/// Set by the first instance to wake; later instances disable themselves, and the field is
		/// cleared only when this instance is destroyed.
		/// </summary>
		private static MenuManager g_Instance = null;



        public static MenuManager Instance()
		{
			return g_Instance;
		}



        private void Awake()
		{
			if( g_Instance == null )
			{
				g_Instance = this;
			}
			else
			{
				this.enabled = false;
			}
		}
		
		
		private void Start()
		{
			// Children are taken from the end and unparented before Destroy, because Destroy takes
			// effect later in the frame. Unparenting drops childCount at once, so the loop ends.
			while( transform.childCount > 0 )
			{
				GameObject childGO = transform.GetChild( transform.childCount - 1 ).gameObject;
				
				childGO.transform.SetParent( null );
				
				Destroy( childGO );
			}
			
			if( SceneManager.GetActiveScene().name == "menu" )
			{
				OpenMenu( m_TargetMenuID );
			}
		}
		
		
		private void Update()
		{
			// Only the top menu is updated; menus covered by a non-exclusive one do not run
			// OnUpdate.
			if( m_ActiveMenus.Count > 0 && m_ActiveMenus.Peek() != null )
			{
				IMenu menu = m_ActiveMenus.Peek();
				
				if( menu != null )
				{
					menu.OnUpdate( );
				}
			}
			
			// Escape goes back only while a menu is open, the active menu is not the main menu and
			// there is history to return to.
			if( Input.GetKeyUp( KeyCode.Escape ) && m_ActiveMenus.Count > 0 && m_ActiveMenus.Peek() != null && m_ActiveMenuID !=  MenuID.MainMenu && m_History.Count > 0 )
			{
				GoBack();
			}
		}
		
		
		private void OnDestroy()
		{
			// The check keeps a destroyed duplicate from clearing the reference to the live
			// instance.
			if( g_Instance == this )
			{
				g_Instance = null;
			}
		}
		
		
		private void OnLevelWasLoaded( int in_Level )
		{
			try
			{
				StartCoroutine( LevelWasLoadedRoutine() );
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}


        private IEnumerator LevelWasLoadedRoutine()
        {
            // Closing and reopening menus waits until the end of the frame after the scene load.
            yield return new WaitForEndOfFrame();

            // The loading screen is left open across the load, while any other top menu is closed.
            if (this.m_ActiveMenuID != MenuID.LoadingScreen)
            {
                this.CloseActiveMenu();
            }

            if (SceneManager.GetActiveScene().name == "menu")
            {
                this.OpenMenu(this.m_TargetMenuID);
            }

            // Every scene load resets timeScale to 1, undoing any pause-related time scaling.
            Time.timeScale = 1f;
        }
		
		
		public MenuBaseComponent OpenMenu( MenuID in_MenuID )
		{
			//already active
			if( m_ActiveMenuID == in_MenuID )
			{
				return null;
			}

			MenuData menuData = GetMenuData( in_MenuID );
			
			if( menuData != null && menuData.prefab != null )
			{
				IMenu currActiveMenu = m_ActiveMenus.Count > 0 ? m_ActiveMenus.Peek() : null;
				
				if( currActiveMenu != null )
				{
					// The current menu's ID is recorded whether or not the new menu replaces it.
					if( currActiveMenu.IsHistoryEnabled() )
					{
						m_History.Push( currActiveMenu.GetID() );
					}
					
					// Exclusivity is read from the new menu's prefab, not from the menu being
					// covered.
					if( menuData.prefab.GetComponent<MenuBaseComponent>().IsExclusive() )
					{
						currActiveMenu.OnExit();
						
						Destroy( m_ActiveMenus.Pop().gameObject );
					}
				}
				
				m_ActiveMenuID = in_MenuID;
				
				MenuBaseComponent newMenu = Instantiate( menuData.prefab ).GetComponent<MenuBaseComponent>();
				
				m_ActiveMenus.Push( newMenu );
				
				newMenu.transform.SetParent( this.transform );
				newMenu.transform.localPosition = Vector3.zero;
				newMenu.transform.localScale = Vector3.one;
				
				RectTransform rect = newMenu.GetComponent<RectTransform>();
				
				// The new menu is sized to match the manager's RectTransform.
				rect.sizeDelta = new Vector2( GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().sizeDelta.y );
				
				newMenu.OnEnter();
				
				if( OnMenuOpened != null )
				{
					OnMenuOpened( in_MenuID );
				}
				
				return newMenu;
			}
			
			return null;
		}
		
		
		public void CloseActiveMenu()
		{
			if( m_ActiveMenus.Count > 0 )
			{
				MenuBaseComponent menu = m_ActiveMenus.Pop();
				
				if( menu != null )
				{
					menu.OnExit();
					
					if( OnMenuClosed != null )
					{
						OnMenuClosed( menu.GetID() );
					}
					
					// Any close clears the whole history, so GoBack after a close has nothing to
					// return to.
					m_History.Clear();
					
					Destroy( menu.gameObject );
					
					// After the pop the active ID follows the new top menu, or becomes NONE when
					// the stack is empty.
					if( m_ActiveMenus.Count != 0 && m_ActiveMenus.Peek() != null )
					{
						m_ActiveMenuID = m_ActiveMenus.Peek().GetID();
					}
					else
					{
						m_ActiveMenuID = MenuID.NONE;
					}
				}
			}
		}
		
		
		public void CloseAllMenus()
		{
			if( m_ActiveMenus.Count > 0 )
			{
				// The loop also stops if the top entry is null, which can leave entries on the
				// stack.
				while( m_ActiveMenus.Count != 0 && m_ActiveMenus.Peek() != null )
				{
					CloseActiveMenu();
				}
			}
		}
		
		
		public MenuID GetActiveMenuID()
		{
			return m_ActiveMenuID;
		}

        public MenuBaseComponent GetActiveMenu()
        {
            // Throws when no menu is open, since Stack.Peek does on an empty stack.
            return m_ActiveMenus.Peek();
        }
		
		public void GoBack()
		{
			if( m_ActiveMenus.Count > 0 )
			{
				if( m_History.Count > 0 )
				{
					// Nothing happens when the top history entry equals the active menu.
					if( m_History.Peek() != m_ActiveMenuID )
					{
						if( m_ActiveMenus.Peek().IsExclusive() )
						{
							// With history [MainMenu] and an exclusive, history-enabled Help menu
							// active: the pop leaves 0 entries, OpenMenu(MainMenu) pushes Help to
							// make 1, and that entry is then removed.
							MenuID menuID = m_History.Pop();
							int historyCount = m_History.Count;
							OpenMenu( menuID );
							
							// The menu left by going back is not one to return to.
							if( m_History.Count > historyCount )
							{
								m_History.Pop();
							}
						}
						else
						{
							// A non-exclusive menu is closed so the one beneath shows again, which
							// also clears the history.
							CloseActiveMenu();
						}
					}
				}
				else
				{
					// Without history, going back simply closes the top menu.
					CloseActiveMenu();
				}
			}
		}
		
		
		
		
		/// <summary>
		/// Linear search; with duplicate IDs the first entry wins, and an unknown ID gives null.
		/// </summary>
		private MenuData GetMenuData( MenuID in_MenuID )
		{
			foreach( MenuData data in m_Menus )
			{
				if( data.id == in_MenuID )
				{
					return data;
				}
			}
			
			return null;
		}
	}
	
	
	/// <summary>
	/// Pairs a MenuID with its prefab; OpenMenu needs the prefab to carry a MenuBaseComponent and a
	/// RectTransform.
	/// </summary>
	[Serializable]
	public class MenuData
	{
		public MenuID id;
		
		public Transform prefab;
	}
}
