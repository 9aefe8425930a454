using DorneBex.BaF.Units;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Base of the help book's unit buttons: a unit type, its icon and a click handler.
	/// </summary>
	public class UnitHelpButton : MonoBehaviour
	{
		[SerializeField]
		protected UnitManager.UnitType m_UnitType;

		protected Image m_Icon;

		private void Awake()
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(() => HandleClick());
			}
		}

		private void OnEnable()
		{
			OnEnabled();
		}

		protected virtual void OnEnabled()
		{
		}

		protected virtual void HandleClick()
		{
		}

		/// <summary>
		/// Subclasses show the unit of the given type; NONE keeps the current one.
		/// </summary>
		public virtual void Initialise(UnitManager.UnitType in_UnitType)
		{
		}
	}
}
