using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace DorneBex.Utils.FSM 
{
	/// <summary>
	/// Stack of state components; the top is the current state and gets OnUpdate each frame; the
	/// default state is kept at the bottom.
	/// </summary>
	public class StackFSM : MonoBehaviour 
	{
		[SerializeField] FSMState m_DefaultState;

		[SerializeField] FSMState m_CurrentState;

		Stack<FSMState> m_StateStack = new Stack<FSMState>();

		void OnEnable()
		{
			// Only seeds the stack when empty, so re-enabling keeps the states already pushed.
			if (m_StateStack.Count == 0)
			{
				PushState(m_DefaultState);
			}
		}

		void Update ()
		{
			
			m_CurrentState = GetCurrentState();
			if (m_CurrentState != null)
			{
				m_CurrentState.OnUpdate();
			}
		}

		public void PushState<T>() where T : FSMState
		{
			// Adds a new component of type T on this GameObject; PopState later destroys it.
			PushState(gameObject.AddComponent<T>());
		}

		public void PushState(FSMState in_State)
		{
			// Pushing onto an empty stack first slips the default state underneath, so it is never
			// lost.
			if (m_StateStack.Count == 0 && in_State != m_DefaultState)
			{
				// Put the default state on the bottom of the stack
				m_StateStack.Push(m_DefaultState);
			}

			// Null or already-stacked states are ignored, so a state is never on the stack twice
			// and gets no second OnEnter.
			if (!m_StateStack.Contains(in_State) && in_State != null)
			{
				if (GetCurrentState() != null)
				{
					// The outgoing state is exited but stays on the stack, to be entered again
					// when the new one is popped.
					GetCurrentState().OnExit();
				}

				m_StateStack.Push(in_State);
				in_State.OnEnter();
			}
		}

		public void PopState()
		{
			// With one state or none nothing happens, so the bottom state is never popped here.
			if (m_StateStack.Count > 1)
			{
				// We will always leave the bottom of the stack as the default state
				FSMState state = m_StateStack.Pop();

				if (state != null)
				{
					// The current state is on top of the stack, so call it's OnExit method
					state.OnExit();

					// Destroy the MonoBehaviour component
					Destroy(state);
				}

				// Call OnEnter of the next state in the stack
				if (GetCurrentState() != null)
				{
					GetCurrentState().OnEnter();
				}

			}
		}

		public void Clear()
		{
			// Stops at one state; if the top ever equals the default state with more below it,
			// nothing is popped and the loop never ends.
			while(m_StateStack.Count > 1)
			{
				// We will always leave the bottom of the stack as the default state
				if (m_StateStack.Peek() != m_DefaultState)
				{
					FSMState state = m_StateStack.Pop();

					// The current state is on top of the stack, so call it's OnExit method
					state.OnExit();

					// Destroy the MonoBehaviour component
					Destroy(state);

					// The default state, exited when covered, is current again.
					if (m_StateStack.Count == 1 && GetCurrentState() != null)
					{
						GetCurrentState().OnEnter();
					}
				}
			}
		}

		public void DestroyStack()
		{
			// Afterwards only the bottom state remains; it is exited and removed but not
			// destroyed.
			Clear();

			if(m_StateStack != null && m_StateStack.Count > 0)
			{
				FSMState state = m_StateStack.Pop();
				// The current state is on top of the stack, so call it's OnExit method
				state.OnExit();
			}
		}
		public FSMState GetCurrentState()
		{
			if (m_StateStack.Count != 0)
			{
				return m_StateStack.Peek();
			}
			return null;
		}

		public int GetNumberOfStatesOnStack()
		{
			return m_StateStack.Count;
		}

	}

} // namespace DorneBex.Utils.FSM
