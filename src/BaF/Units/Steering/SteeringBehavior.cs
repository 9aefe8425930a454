using DorneBex.BaF.Hex;
using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
	/// <summary>
	/// A component next to a UnitMovementController that contributes a weighted direction to the
	/// unit's movement every frame.
	/// </summary>
	public abstract class SteeringBehavior : MonoBehaviour, ISteeringBehavior
	{
		[SerializeField]
		private float m_Weight = 1.0f;
		[SerializeField]
		private bool m_VisualDebugging;
		[SerializeField]
		private Color m_DebugColor = Color.white;

		protected HexGrid m_HexGrid;

		public abstract void GetSteering(ref SteeringOutput in_SteeringOutput);

		public float weight
		{
			get { return m_Weight; }
		}

		public bool IsVisualDebuggingEnabled()
		{
			return m_VisualDebugging;
		}

		public Color GetDebugColor()
		{
			return m_DebugColor;
		}

		public void SetHexGrid(HexGrid in_HexGrid)
		{
			m_HexGrid = in_HexGrid;
		}
	}
}
