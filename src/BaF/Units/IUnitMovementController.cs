/*
 * Contract for moving a unit: set a target position or a tile path, start, stop or slow it, read
 * its speeds and velocity, look up a steering behavior by type, and subscribe to
 * OnArrivedAtTarget, plus ClearEventSubscriptions.
 */
using System.Collections.Generic;
using DorneBex.Utils.PathFinding;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	public interface IUnitMovementController
	{
		event DelegateArrivedAtTarget OnArrivedAtTarget;

		void ClearEventSubscriptions();
		void StopMovement();
		void StartMovement ();
		void SlowDown(float in_Value);
		Vector3 targetPosition { get; set; }
		T GetBehavior<T>() where T : Steering.SteeringBehavior;
		void SetPath(List<Tile> in_Path);
		float speed { get; }
		float maxSpeed { get; set; }
		float minSpeed { get; set; }
		Vector3 velocity { get; }
	}
}
