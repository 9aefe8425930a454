using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units.Steering;
using DorneBex.Utils.PathFinding;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Moves its unit on the ground plane. With a target position set it heads there and raises
	/// OnArrivedAtTarget on arrival; otherwise it follows the weighted sum of its steering
	/// behaviours (such as FollowPath). The speed is maxSpeed times the slow-down factor, never
	/// below minSpeed, and the unit turns to face where it goes.
	/// </summary>
	public class UnitMovementController : MonoBehaviour, IUnitMovementController
	{
		public event DelegateArrivedAtTarget OnArrivedAtTarget;

		[SerializeField]
		private float m_MaxSpeed = 1.0f;
		[SerializeField]
		private float m_MinSpeed;
		[SerializeField]
		private float m_TurnSmoothing = 8.0f;

		private Transform m_UnitTransform;
		private SteeringBehavior[] m_Behaviors;
		private Vector3 m_Velocity;
		private Vector3 m_TargetPosition;
		private bool m_HasTarget;
		private bool m_IsMoving = true;
		private float m_SlowDownFactor = 1.0f;

		private void Awake()
		{
			m_UnitTransform = GetComponentInParent<Unit>().transform;
			m_Behaviors = GetComponents<SteeringBehavior>();
		}

		private void OnEnable()
		{
			if (Level.Instance() != null)
			{
				foreach (SteeringBehavior behavior in m_Behaviors)
				{
					behavior.SetHexGrid(Level.Instance().GetHexGrid());
				}
			}
		}

		/// <summary>
		/// A unit put away (into the pool or a tower) stands still; an order given while it is away
		/// (a bee sent off from its tower) is kept.
		/// </summary>
		private void OnDisable()
		{
			m_Velocity = Vector3.zero;
		}

		private void Update()
		{
			m_Velocity = Vector3.zero;
			if (!m_IsMoving)
			{
				return;
			}

			Vector3 position = m_UnitTransform.position;
			float step = currentMaxSpeed * Time.deltaTime;
			Vector3 direction = Vector3.zero;
			if (m_HasTarget)
			{
				Vector3 toTarget = m_TargetPosition - position;
				toTarget.y = 0.0f;
				if (toTarget.magnitude <= step)
				{
					m_UnitTransform.position = new Vector3(m_TargetPosition.x, position.y, m_TargetPosition.z);
					m_HasTarget = false;
					if (OnArrivedAtTarget != null)
					{
						OnArrivedAtTarget();
					}
					return;
				}
				direction = toTarget.normalized;
			}
			else
			{
				foreach (SteeringBehavior behavior in m_Behaviors)
				{
					if (behavior.enabled)
					{
						SteeringOutput output = new SteeringOutput();
						behavior.GetSteering(ref output);
						direction += output.linear * behavior.weight;
					}
				}
				direction.y = 0.0f;
				if (direction.magnitude < 0.001f)
				{
					return;
				}
				direction = direction.normalized;
			}

			m_Velocity = direction * currentMaxSpeed;
			m_UnitTransform.position = position + direction * step;
			m_UnitTransform.rotation = Quaternion.Lerp(m_UnitTransform.rotation, Quaternion.LookRotation(direction, Vector3.up), m_TurnSmoothing * Time.deltaTime);
		}

		public void ClearEventSubscriptions()
		{
			OnArrivedAtTarget = null;
		}

		public void StopMovement()
		{
			m_IsMoving = false;
			m_Velocity = Vector3.zero;
		}

		public void StartMovement()
		{
			m_IsMoving = true;
		}

		/// <summary>
		/// A factor on the speed, not added up: 1 restores the normal speed.
		/// </summary>
		public void SlowDown(float in_Value)
		{
			m_SlowDownFactor = in_Value;
		}

		public T GetBehavior<T>() where T : SteeringBehavior
		{
			return GetComponent<T>();
		}

		public void SetPath(List<Tile> in_Path)
		{
			FollowPath followPath = GetComponent<FollowPath>();
			if (followPath != null)
			{
				followPath.SetPath(in_Path);
			}
		}

		private float currentMaxSpeed
		{
			get { return Mathf.Max(m_MaxSpeed * m_SlowDownFactor, m_MinSpeed); }
		}

		/// <summary>
		/// Setting a target makes the unit head there until it arrives.
		/// </summary>
		public Vector3 targetPosition
		{
			get { return m_TargetPosition; }
			set
			{
				m_TargetPosition = value;
				m_HasTarget = true;
			}
		}

		public float speed
		{
			get { return m_Velocity.magnitude; }
		}

		public float maxSpeed
		{
			get { return m_MaxSpeed; }
			set { m_MaxSpeed = value; }
		}

		public float minSpeed
		{
			get { return m_MinSpeed; }
			set { m_MinSpeed = value; }
		}

		public Vector3 velocity
		{
			get { return m_Velocity; }
		}
	}
}
