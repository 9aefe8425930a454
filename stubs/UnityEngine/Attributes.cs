// Stand-in for the engine's inspector and component attributes.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The engine names this class SerializeField. Named SerializeFieldAttribute here so that both
	/// [SerializeField] and the game's [SerializeFieldAttribute] (GestureManager) bind to it.
	/// Instantiate copies private fields that carry it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string in_Tooltip)
		{
			tooltip = in_Tooltip;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float in_Min, float in_Max)
		{
			min = in_Min;
			max = in_Max;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type in_RequiredComponent)
		{
			m_Type0 = in_RequiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
