using System.Collections.Generic;
using DorneBex.BaF.Units;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Marks a unit whose hex menu can be opened and tells when it is selected or deselected. Unit
	/// types can be switched off (for tutorials); a new level switches them all on again.
	/// </summary>
	public class HexMenuContextObject : MonoBehaviour
	{
		public delegate void DelegateContextObjectSelection(HexMenuContextObject in_ContextObject);
		public event DelegateContextObjectSelection OnContextObjectSelected;
		public event DelegateContextObjectSelection OnContextObjectDeselected;

		private static HashSet<UnitManager.UnitType> g_DisabledObjectTypes = new HashSet<UnitManager.UnitType>();

		public static void ResetEnabledObjectTypes()
		{
			g_DisabledObjectTypes.Clear();
		}

		public bool isEnabled
		{
			get
			{
				Unit unit = GetComponent<Unit>();
				return unit == null || !g_DisabledObjectTypes.Contains(unit.unitType);
			}
		}

		public void Select()
		{
			if (OnContextObjectSelected != null)
			{
				OnContextObjectSelected(this);
			}
		}

		public void Deselect()
		{
			if (OnContextObjectDeselected != null)
			{
				OnContextObjectDeselected(this);
			}
		}
	}
}
