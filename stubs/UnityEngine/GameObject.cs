// Stand-in for UnityEngine.GameObject: components, activation, layer, tag and the static Find* lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_Held;
		internal bool m_DontDestroyOnLoad;
		internal bool m_Dying;
		// On a clone: the object it was cloned from (for clones of clones, the first original).
		internal GameObject prefabSource;

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string in_Name)
		{
			m_Name = in_Name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Host.Register(this);
		}

		public Transform transform => m_Transform;

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool in_Value)
		{
			if (m_ActiveSelf == in_Value || m_Destroyed)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = in_Value;
			Lifecycle.ActiveChanged(this, wasActive);
		}

		internal void Attach(Component in_Component)
		{
			in_Component.m_GameObject = this;
			m_Components.Add(in_Component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type in_Type)
		{
			if (in_Type == typeof(RectTransform) || in_Type == typeof(Transform))
			{
				if (in_Type == typeof(RectTransform) && !(m_Transform is RectTransform))
				{
					m_Transform.ReplaceWith(new RectTransform());
				}
				return m_Transform;
			}
			Component component = (Component)Activator.CreateInstance(in_Type, true);
			Attach(component);
			if (component is MonoBehaviour behaviour)
			{
				Lifecycle.Added(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type in_Type)
		{
			foreach (Component c in m_Components)
			{
				if (in_Type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T found)
				{
					result.Add(found);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool in_IncludeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, in_IncludeInactive, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool in_IncludeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, in_IncludeInactive, false);
			return found.ToArray();
		}

		private bool CollectInChildren<T>(List<T> in_Found, bool in_IncludeInactive, bool in_FirstOnly)
		{
			if (in_IncludeInactive || activeInHierarchy)
			{
				foreach (Component c in m_Components)
				{
					if (c is T found)
					{
						in_Found.Add(found);
						if (in_FirstOnly)
						{
							return true;
						}
					}
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.m_GameObject.CollectInChildren(in_Found, in_IncludeInactive, in_FirstOnly))
				{
					return true;
				}
			}
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (t.m_GameObject.activeInHierarchy)
				{
					T found = t.m_GameObject.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		public static GameObject Find(string in_Name)
		{
			foreach (GameObject go in Host.g_GameObjects)
			{
				if (go.m_Name == in_Name && Lifecycle.IsLive(go))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string in_Tag)
		{
			GameObject[] found = FindGameObjectsWithTag(in_Tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string in_Tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in Host.g_GameObjects)
			{
				if (go.tag == in_Tag && Lifecycle.IsLive(go))
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}
	}
}
