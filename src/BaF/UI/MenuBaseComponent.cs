using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Base of every menu MenuManager opens. ID, exclusiveness and history come from the inspector,
	/// because MenuManager reads IsExclusive from the prefab before any message has run. Menus
	/// without their own logic use this class as it is.
	/// </summary>
	public class MenuBaseComponent : MonoBehaviour, IMenu
	{
		[SerializeField]
		private MenuID m_MenuID;

		/// <summary>
		/// An exclusive menu replaces the active one; a non-exclusive one is laid over it.
		/// </summary>
		[SerializeField]
		private bool m_IsExclusive = true;

		/// <summary>
		/// Whether GoBack may return to this menu after another one was opened from it.
		/// </summary>
		[SerializeField]
		private bool m_IsHistoryEnabled = true;


		public virtual void OnEnter()
		{
		}


		public virtual void OnExit()
		{
		}


		public virtual void OnUpdate()
		{
		}


		public MenuID GetID()
		{
			return m_MenuID;
		}


		public bool IsExclusive()
		{
			return m_IsExclusive;
		}


		public bool IsHistoryEnabled()
		{
			return m_IsHistoryEnabled;
		}
	}
}
