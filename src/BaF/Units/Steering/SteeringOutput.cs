using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
	/// <summary>
	/// What a steering behaviour asks for: the direction to move in (not yet weighted).
	/// </summary>
	public struct SteeringOutput
	{
		public Vector3 linear;
	}
}
