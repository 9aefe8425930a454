using System.Collections.Generic;
using DorneBex.Utils.PathFinding;
using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
	/// <summary>
	/// Steers the unit from tile to tile along its path (an enemy's way from its spawn point to
	/// the hive) and stops steering after the last tile.
	/// </summary>
	public class FollowPath : SteeringBehavior
	{
		[SerializeField]
		private float m_WaypointRadius = 0.5f;

		private Transform m_UnitTransform;
		private List<Tile> m_Path;
		private int m_CurrentIndex;

		private void Awake()
		{
			m_UnitTransform = GetComponentInParent<Unit>().transform;
		}

		public void SetPath(List<Tile> in_Path)
		{
			m_Path = in_Path;
			m_CurrentIndex = 0;
		}

		/// <summary>
		/// Gives another unit the same path and progress, so a unit spawned where this one died
		/// walks on from there.
		/// </summary>
		public void CopyValues(ref FollowPath in_Target)
		{
			in_Target.m_Path = m_Path;
			in_Target.m_CurrentIndex = m_CurrentIndex;
		}

		public override void GetSteering(ref SteeringOutput in_SteeringOutput)
		{
			if (m_Path == null || m_HexGrid == null)
			{
				return;
			}

			Vector3 position = m_UnitTransform.position;
			while (m_CurrentIndex < m_Path.Count)
			{
				Vector3 toWaypoint = m_HexGrid.ConvertAxialCoordsToWorldCoords(m_Path[m_CurrentIndex].coords) - position;
				toWaypoint.y = 0.0f;
				if (toWaypoint.magnitude > m_WaypointRadius)
				{
					in_SteeringOutput.linear = toWaypoint.normalized;
					return;
				}
				m_CurrentIndex++;
			}
		}
	}
}
