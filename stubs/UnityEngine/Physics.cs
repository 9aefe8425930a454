// Stand-in for Unity's physics: sphere and box colliders, trigger messages from overlapping volumes
// (Physics.Step, run once a frame by the player loop), Raycast, OverlapSphere, RaycastHit and
// LayerMask with the game's fixed layer table. No rigid bodies, forces or collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		private static int g_NextId;

		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;

		// Orders the collider in trigger pairs.
		internal readonly int m_Id;

		protected Collider()
		{
			m_Id = ++g_NextId;
			Physics.Register(this);
		}

		// A disabled collider sends no trigger messages and is not hit by queries.
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The world-space box around the collider.
		public abstract Bounds bounds { get; }

		// The point of the volume nearest to in_Point (in_Point itself when inside).
		internal abstract Vector3 ClosestPoint(Vector3 in_Point);

		// Distance along the ray to where it enters the volume; false when it misses or starts inside.
		internal abstract bool Raycast(Ray in_Ray, out float out_Distance);
	}

	public class SphereCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		private Vector3 WorldCenter => transform.position + transform.rotation * Vector3.Scale(m_Center, transform.lossyScale);

		// The radius grows with the largest axis of the scale.
		private float WorldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			}
		}

		public override Bounds bounds
		{
			get
			{
				float radius = WorldRadius;
				return new Bounds(WorldCenter, new Vector3(radius, radius, radius) * 2f);
			}
		}

		internal override Vector3 ClosestPoint(Vector3 in_Point)
		{
			Vector3 center = WorldCenter;
			float radius = WorldRadius;
			Vector3 offset = in_Point - center;
			return offset.sqrMagnitude <= radius * radius ? in_Point : center + offset.normalized * radius;
		}

		internal override bool Raycast(Ray in_Ray, out float out_Distance)
		{
			Vector3 offset = in_Ray.origin - WorldCenter;
			float radius = WorldRadius;
			float along = Vector3.Dot(offset, in_Ray.direction);
			float discriminant = along * along - (offset.sqrMagnitude - radius * radius);
			out_Distance = -along - (float)Math.Sqrt(Math.Max(discriminant, 0f));
			return offset.sqrMagnitude > radius * radius && discriminant >= 0f && out_Distance >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// The box in world space: its centre, its three unit axes and its half size along each.
		private void GetWorldBox(out Vector3 out_Center, out Vector3[] out_Axes, out Vector3 out_HalfSize)
		{
			Vector3 scale = transform.lossyScale;
			Quaternion rotation = transform.rotation;
			out_Center = transform.position + rotation * Vector3.Scale(m_Center, scale);
			out_Axes = new Vector3[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
			Vector3 half = Vector3.Scale(m_Size, scale) * 0.5f;
			out_HalfSize = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
		}

		public override Bounds bounds
		{
			get
			{
				GetWorldBox(out Vector3 center, out Vector3[] axes, out Vector3 half);
				Vector3 extents = Vector3.zero;
				for (int i = 0; i < 3; ++i)
				{
					float h = i == 0 ? half.x : (i == 1 ? half.y : half.z);
					extents += new Vector3(Math.Abs(axes[i].x), Math.Abs(axes[i].y), Math.Abs(axes[i].z)) * h;
				}
				return new Bounds(center, extents * 2f);
			}
		}

		internal override Vector3 ClosestPoint(Vector3 in_Point)
		{
			GetWorldBox(out Vector3 center, out Vector3[] axes, out Vector3 half);
			Vector3 result = center;
			for (int i = 0; i < 3; ++i)
			{
				float h = i == 0 ? half.x : (i == 1 ? half.y : half.z);
				result += axes[i] * Mathf.Clamp(Vector3.Dot(in_Point - center, axes[i]), -h, h);
			}
			return result;
		}

		// Slab test in the box's own axes.
		internal override bool Raycast(Ray in_Ray, out float out_Distance)
		{
			GetWorldBox(out Vector3 center, out Vector3[] axes, out Vector3 half);
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			out_Distance = 0f;
			for (int i = 0; i < 3; ++i)
			{
				float h = i == 0 ? half.x : (i == 1 ? half.y : half.z);
				float origin = Vector3.Dot(in_Ray.origin - center, axes[i]);
				float direction = Vector3.Dot(in_Ray.direction, axes[i]);
				if (Math.Abs(direction) < 1e-8f)
				{
					if (Math.Abs(origin) > h)
					{
						return false;
					}
					continue;
				}
				float near = (-h - origin) / direction;
				float far = (h - origin) / direction;
				enter = Math.Max(enter, Math.Min(near, far));
				exit = Math.Min(exit, Math.Max(near, far));
			}
			out_Distance = enter;
			return enter <= exit && enter > 0f;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	[Serializable]
	public struct LayerMask
	{
		// Index = layer number; the engine's built-in layers, then the game's own from 8 on.
		private static readonly string[] g_LayerNames =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"WorkerBee", "Building", "Ground", "DungBeetleBall", "Pickup", "Cage", "CameraGround", "EnemyUnit", "EnemyUnitCloaked"
		};

		[SerializeField] private int m_Mask;

		// One bit per layer.
		public int value { get { return m_Mask; } set { m_Mask = value; } }

		// -1 for a name that is no layer.
		public static int NameToLayer(string in_LayerName)
		{
			return string.IsNullOrEmpty(in_LayerName) ? -1 : Array.IndexOf(g_LayerNames, in_LayerName);
		}
	}

	public static class Physics
	{
		// Every collider made so far; destroyed ones are dropped as they are met.
		private static readonly List<Collider> g_Colliders = new List<Collider>();
		// Overlapping pairs with a trigger as of the last step, keyed by their ids.
		private static Dictionary<long, Collider[]> g_TriggerPairs = new Dictionary<long, Collider[]>();

		// The engine's "Queries Hit Triggers" setting: whether Raycast and OverlapSphere see triggers.
		public static bool queriesHitTriggers = true;

		internal static void Register(Collider in_Collider)
		{
			g_Colliders.Add(in_Collider);
		}

		// Enabled, on a live scene object (active, not destroyed, not an asset).
		private static bool IsLive(Collider in_Collider)
		{
			return in_Collider != null && in_Collider.enabled && Lifecycle.IsLive(in_Collider.gameObject);
		}

		private static List<Collider> LiveColliders()
		{
			g_Colliders.RemoveAll(in_Collider => in_Collider == null);
			return g_Colliders.FindAll(IsLive);
		}

		private static bool Overlap(Collider in_A, Collider in_B)
		{
			SphereCollider sphere = in_A as SphereCollider ?? in_B as SphereCollider;
			if (!ReferenceEquals(sphere, null))
			{
				Collider other = ReferenceEquals(sphere, in_A) ? in_B : in_A;
				Bounds sphereBounds = sphere.bounds;
				float radius = sphereBounds.extents.x;
				return (other.ClosestPoint(sphereBounds.center) - sphereBounds.center).sqrMagnitude <= radius * radius;
			}
			// Two boxes: their world-space bounds are compared.
			Bounds a = in_A.bounds;
			Bounds b = in_B.bounds;
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		// Sends OnTriggerEnter, OnTriggerStay and OnTriggerExit (Collider other) to both objects of
		// every pair of live colliders of which at least one is a trigger. A pair whose collider was
		// disabled, deactivated or destroyed is forgotten without an exit.
		internal static void Step()
		{
			List<Collider> live = LiveColliders();
			Dictionary<long, Collider[]> current = new Dictionary<long, Collider[]>();
			for (int i = 0; i < live.Count; ++i)
			{
				for (int j = i + 1; j < live.Count; ++j)
				{
					Collider a = live[i];
					Collider b = live[j];
					if ((a.isTrigger || b.isTrigger) && Overlap(a, b))
					{
						current[PairKey(a, b)] = a.m_Id < b.m_Id ? new Collider[] { a, b } : new Collider[] { b, a };
					}
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in g_TriggerPairs)
			{
				if (!current.ContainsKey(pair.Key))
				{
					Send(pair.Value, "OnTriggerExit");
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in current)
			{
				Send(pair.Value, g_TriggerPairs.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			g_TriggerPairs = new Dictionary<long, Collider[]>();
			foreach (KeyValuePair<long, Collider[]> pair in current)
			{
				if (IsLive(pair.Value[0]) && IsLive(pair.Value[1]))
				{
					g_TriggerPairs.Add(pair.Key, pair.Value);
				}
			}
		}

		private static long PairKey(Collider in_A, Collider in_B)
		{
			int low = Math.Min(in_A.m_Id, in_B.m_Id);
			int high = Math.Max(in_A.m_Id, in_B.m_Id);
			return ((long)low << 32) | (uint)high;
		}

		// Each side is told about the other, while both are still live.
		private static void Send(Collider[] in_Pair, string in_Message)
		{
			if (IsLive(in_Pair[0]) && IsLive(in_Pair[1]))
			{
				Host.SendMessage(in_Pair[0].gameObject, in_Message, in_Pair[1], true);
			}
			if (IsLive(in_Pair[0]) && IsLive(in_Pair[1]))
			{
				Host.SendMessage(in_Pair[1].gameObject, in_Message, in_Pair[0], true);
			}
		}

		private static bool IsQueried(Collider in_Collider, int in_LayerMask)
		{
			return (in_LayerMask & (1 << in_Collider.gameObject.layer)) != 0 && (queriesHitTriggers || !in_Collider.isTrigger);
		}

		// The nearest collider on the mask's layers that the ray enters within in_MaxDistance.
		public static bool Raycast(Ray in_Ray, out RaycastHit out_HitInfo, float in_MaxDistance, int in_LayerMask)
		{
			out_HitInfo = new RaycastHit();
			float nearest = in_MaxDistance;
			bool hit = false;
			foreach (Collider collider in LiveColliders())
			{
				if (IsQueried(collider, in_LayerMask) && collider.Raycast(in_Ray, out float distance) && distance <= nearest)
				{
					nearest = distance;
					hit = true;
					out_HitInfo.collider = collider;
					out_HitInfo.point = in_Ray.GetPoint(distance);
				}
			}
			return hit;
		}

		// Every collider on the mask's layers that touches or lies inside the sphere.
		public static Collider[] OverlapSphere(Vector3 in_Position, float in_Radius, int in_LayerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in LiveColliders())
			{
				if (IsQueried(collider, in_LayerMask) && (collider.ClosestPoint(in_Position) - in_Position).sqrMagnitude <= in_Radius * in_Radius)
				{
					result.Add(collider);
				}
			}
			return result.ToArray();
		}
	}
}
