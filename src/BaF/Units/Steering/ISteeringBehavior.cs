/*
 * A steering behavior writes its part into a shared SteeringOutput passed by reference, and
 * exposes a weight, debug colour and hex-grid hook.
 */
using UnityEngine;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Units.Steering
{
	public interface ISteeringBehavior
	{
		void GetSteering(ref SteeringOutput in_SteeringOutput);
		float weight { get; }
		bool IsVisualDebuggingEnabled();
		Color GetDebugColor();
		void SetHexGrid(Hex.HexGrid in_HexGrid);
	}
}
