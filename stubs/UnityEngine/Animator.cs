// Stand-in for the engine's Animator and animation-controller types. No animation is played: the
// Animator keeps its parameters, and the animation events of clips (asset content) are registered
// by the host per object and trigger with RegisterEvent.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An animator controller asset. Its states and transitions are not modelled.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
	}

	/// <summary>
	/// A behaviour on an animator-controller state. Nothing drives these messages here, since no
	/// controller runs; the game's own code calls them.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator in_Animator, AnimatorStateInfo in_StateInfo, int in_LayerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator in_Animator, AnimatorStateInfo in_StateInfo, int in_LayerIndex)
		{
		}

		public virtual void OnStateExit(Animator in_Animator, AnimatorStateInfo in_StateInfo, int in_LayerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		private class AnimationEvent
		{
			public GameObject m_Object;
			public string m_Trigger;
			public string m_Method;
			public float m_Delay;
		}

		private static readonly List<AnimationEvent> g_Events = new List<AnimationEvent>();

		[SerializeField]
		private RuntimeAnimatorController m_Controller;

		[SerializeField]
		private float m_Speed = 1f;

		// Triggers are kept with the bools, as in the engine's parameter table: set until reset or
		// consumed.
		private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		/// <summary>
		/// Says that SetTrigger(in_Trigger) on the Animator of in_Object, or of a clone of it, calls
		/// in_Method on the components of the Animator's GameObject after in_Delay unscaled seconds
		/// (at speed 1). Registering the same object, trigger and method again replaces the delay.
		/// </summary>
		public static void RegisterEvent(GameObject in_Object, string in_Trigger, string in_Method, float in_Delay)
		{
			g_Events.RemoveAll(e => e.m_Object == null || (ReferenceEquals(e.m_Object, in_Object) && e.m_Trigger == in_Trigger && e.m_Method == in_Method));
			g_Events.Add(new AnimationEvent { m_Object = in_Object, m_Trigger = in_Trigger, m_Method = in_Method, m_Delay = in_Delay });
		}

		/// <summary>
		/// Setting a controller starts it afresh: all parameters are cleared.
		/// </summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_Bools.Clear();
				m_Floats.Clear();
			}
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		/// <summary>
		/// A trigger with registered events is consumed at once, as by a transition, and its events
		/// are scheduled. A disabled or inactive Animator only records it.
		/// </summary>
		public void SetTrigger(string in_Name)
		{
			m_Bools[in_Name] = true;
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return;
			}

			foreach (AnimationEvent animationEvent in g_Events.ToArray())
			{
				if (animationEvent.m_Trigger == in_Name && IsInstanceOf(animationEvent.m_Object))
				{
					m_Bools[in_Name] = false;
					string method = animationEvent.m_Method;
					float delay = m_Speed > 0f ? animationEvent.m_Delay / m_Speed : animationEvent.m_Delay;
					Host.After(delay, () =>
					{
						// The clip stops with its Animator, so the event is lost then.
						if (this != null && enabled && gameObject.activeInHierarchy)
						{
							Host.SendMessage(gameObject, method, null, true);
						}
					});
				}
			}
		}

		public void ResetTrigger(string in_Name)
		{
			m_Bools[in_Name] = false;
		}

		public void SetBool(string in_Name, bool in_Value)
		{
			m_Bools[in_Name] = in_Value;
		}

		/// <summary>
		/// A bool or a trigger; false when never set.
		/// </summary>
		public bool GetBool(string in_Name)
		{
			bool value;
			return m_Bools.TryGetValue(in_Name, out value) && value;
		}

		public void SetFloat(string in_Name, float in_Value)
		{
			m_Floats[in_Name] = in_Value;
		}

		public float GetFloat(string in_Name)
		{
			float value;
			return m_Floats.TryGetValue(in_Name, out value) ? value : 0f;
		}

		/// <summary>
		/// True for the registered object itself and for clones of it (and clones of those).
		/// </summary>
		private bool IsInstanceOf(GameObject in_Object)
		{
			for (GameObject source = gameObject; !ReferenceEquals(source, null); source = source.prefabSource)
			{
				if (ReferenceEquals(source, in_Object))
				{
					return true;
				}
			}
			return false;
		}
	}
}
