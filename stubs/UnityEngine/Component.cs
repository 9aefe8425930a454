// Stand-in for UnityEngine.Component and UnityEngine.Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;

		public Transform transform => m_GameObject?.m_Transform;

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool in_IncludeInactive = false)
		{
			return m_GameObject.GetComponentInChildren<T>(in_IncludeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool in_IncludeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(in_IncludeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (this is MonoBehaviour behaviour)
				{
					Lifecycle.EnabledChanged(behaviour);
				}
			}
		}
	}
}
