// Stand-in for the engine's Animator and animation-controller types. No animation is played: the
// Animator keeps its parameters, and the animation events of clips (asset content) are registered
// by the host per object and trigger with RegisterEvent. A controller the game runs as a state
// machine holds states with their StateMachineBehaviours and transitions on triggers.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An animator controller asset. The host builds its states like prefab content; the first state
	/// added is the default one. A controller without states only names itself.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		public class State
		{
			public string name;
			public StateMachineBehaviour[] behaviours;
			public readonly Dictionary<string, State> transitions = new Dictionary<string, State>();
		}

		public readonly List<State> states = new List<State>();

		public State AddState(string in_Name, params StateMachineBehaviour[] in_Behaviours)
		{
			State state = new State { name = in_Name, behaviours = in_Behaviours };
			states.Add(state);
			return state;
		}

		public void AddTransition(State in_From, string in_Trigger, State in_To)
		{
			in_From.transitions[in_Trigger] = in_To;
		}
	}

	public struct AnimatorStateInfo
	{
	}

	/// <summary>
	/// A behaviour on an animator-controller state; each Animator runs its own copies.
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
		private static readonly List<Animator> g_StateMachines = new List<Animator>();

		[SerializeField]
		private RuntimeAnimatorController m_Controller;

		[SerializeField]
		private float m_Speed = 1f;

		// Triggers are kept with the bools, as in the engine's parameter table: set until reset or
		// consumed.
		private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		// The running state machine: the current state, this Animator's copies of the behaviours, and
		// the frame the controller was set in (the default state is entered on a later frame).
		private RuntimeAnimatorController.State m_State;
		private Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> m_Behaviours;
		private int m_ControllerFrame;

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
				m_State = null;
				m_Behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
				m_ControllerFrame = Time.frameCount;
				if (value != null && value.states.Count > 0)
				{
					foreach (RuntimeAnimatorController.State state in value.states)
					{
						m_Behaviours[state] = System.Array.ConvertAll(state.behaviours, b => Instantiate(b));
					}
					g_StateMachines.Remove(this);
					g_StateMachines.Add(this);
				}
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
		/// Runs once a frame, after Update: an enabled, active Animator enters its default state, takes
		/// the transition of a trigger that is set (consuming it), or sends OnStateUpdate.
		/// </summary>
		internal static void StepStateMachines()
		{
			g_StateMachines.RemoveAll(a => a == null);
			foreach (Animator animator in g_StateMachines.ToArray())
			{
				if (animator.enabled && animator.gameObject.activeInHierarchy && animator.m_Controller != null && animator.m_Controller.states.Count > 0
					&& Time.frameCount != animator.m_ControllerFrame)
				{
					animator.StepStateMachine();
				}
			}
		}

		private void StepStateMachine()
		{
			if (m_State == null)
			{
				Enter(m_Controller.states[0]);
				return;
			}
			foreach (KeyValuePair<string, RuntimeAnimatorController.State> transition in m_State.transitions)
			{
				if (GetBool(transition.Key))
				{
					m_Bools[transition.Key] = false;
					Send(m_State, (b, a) => b.OnStateExit(a, new AnimatorStateInfo(), 0));
					Enter(transition.Value);
					return;
				}
			}
			Send(m_State, (b, a) => b.OnStateUpdate(a, new AnimatorStateInfo(), 0));
		}

		private void Enter(RuntimeAnimatorController.State in_State)
		{
			m_State = in_State;
			Send(in_State, (b, a) => b.OnStateEnter(a, new AnimatorStateInfo(), 0));
		}

		// Each behaviour gets the message; an exception is reported and the others go on, as in Unity.
		private void Send(RuntimeAnimatorController.State in_State, System.Action<StateMachineBehaviour, Animator> in_Message)
		{
			RuntimeAnimatorController controller = m_Controller;
			foreach (StateMachineBehaviour behaviour in m_Behaviours[in_State])
			{
				if (m_Controller != controller)
				{
					return;
				}
				try
				{
					in_Message(behaviour, this);
				}
				catch (System.Exception e)
				{
					Host.ReportException(e);
				}
			}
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
