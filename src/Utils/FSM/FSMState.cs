/*
 * Abstract state for the StackFSM on this GameObject, whose reference is only set once Start runs.
 */
namespace DorneBex.Utils.FSM {
	using UnityEngine;

	[RequireComponent(typeof(StackFSM))]
	public abstract class FSMState : MonoBehaviour {
		protected StackFSM m_FSM;

		void Start() {
			m_FSM = GetComponent<StackFSM> ();
		}

		public abstract void OnEnter ();
		public abstract void OnUpdate ();
		public abstract void OnExit ();
	}
}
