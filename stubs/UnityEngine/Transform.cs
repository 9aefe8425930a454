// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform: local and world position, rotation
// and scale with parenting, and child lookup.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		/// <summary>
		/// Each axis is the product of the local scales along the parent chain, ignoring rotation.
		/// Unity derives it from the world matrix, so the two differ for a rotated child of a
		/// non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 in_Point)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, in_Point);
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 in_Point)
		{
			Vector3 local = m_Parent == null ? in_Point : m_Parent.InverseTransformPoint(in_Point);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
			return new Vector3(Divide(v.x, m_LocalScale.x), Divide(v.y, m_LocalScale.y), Divide(v.z, m_LocalScale.z));
		}

		private static float Divide(float in_A, float in_B)
		{
			return in_B == 0f ? 0f : in_A / in_B;
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		// Keeps the world position, rotation and scale, like Unity's one-argument form.
		public void SetParent(Transform in_Parent)
		{
			if ((object)in_Parent == (object)m_Parent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = (object)in_Parent == null || in_Parent.m_Destroyed ? null : in_Parent;
			m_Parent?.m_Children.Add(this);
			position = worldPosition;
			rotation = worldRotation;
			Vector3 parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
			m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			Lifecycle.ActiveChanged(m_GameObject, wasActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int in_Index)
		{
			return m_Children[in_Index];
		}

		// The deprecated Unity name of Find: a direct child by name, or a path "a/b".
		public Transform FindChild(string in_Name)
		{
			Transform current = this;
			foreach (string part in in_Name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.m_GameObject.m_Name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public void LookAt(Vector3 in_WorldPosition)
		{
			Vector3 direction = in_WorldPosition - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}

		// Puts in_New in this transform's place (AddComponent<RectTransform> on a plain object).
		internal void ReplaceWith(Transform in_New)
		{
			in_New.m_LocalPosition = m_LocalPosition;
			in_New.m_LocalRotation = m_LocalRotation;
			in_New.m_LocalScale = m_LocalScale;
			in_New.m_Parent = m_Parent;
			if (m_Parent != null)
			{
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = in_New;
			}
			foreach (Transform child in m_Children)
			{
				child.m_Parent = in_New;
				in_New.m_Children.Add(child);
			}
			m_Children.Clear();
			GameObject go = m_GameObject;
			in_New.m_GameObject = go;
			go.m_Components[go.m_Components.IndexOf(this)] = in_New;
			go.m_Transform = in_New;
			m_Destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 m_SizeDelta = Vector2.zero;
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		// Anchors are kept at the parent's centre, so the anchored position is the local x and y.
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Rect rect => new Rect(-m_SizeDelta.x * m_Pivot.x, -m_SizeDelta.y * m_Pivot.y, m_SizeDelta.x, m_SizeDelta.y);
	}
}
