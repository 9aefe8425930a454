using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Base of the states in a script-sequence controller. A state reports to the running
	/// ScriptSequence when it is entered and calls Finish when its step is done; the sequence
	/// moves on once all its active states have finished. Meanwhile the state may refuse player
	/// interactions.
	/// </summary>
	public abstract class BaseState : StateMachineBehaviour
	{
		[SerializeField]
		private bool m_Skipable;

		[SerializeField]
		private bool m_Interuptable = true;

		protected ScriptSequence m_ScriptSequence;

		private bool m_NextTriggerActive;

		public bool skipable
		{
			get { return m_Skipable; }
		}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_NextTriggerActive = true;
			ScriptSequenceManager.SetActiveStateBehaviour(this);
		}

		public void SetScriptSequence(ScriptSequence in_ScriptSequence)
		{
			m_ScriptSequence = in_ScriptSequence;
		}

		public virtual bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
		{
			return IsInteractionPossible(in_Type, in_Data);
		}

		public virtual bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
		{
			return IsInteractionPossible(in_Type);
		}

		public virtual bool IsInteractionPossible(InteractionType in_Type)
		{
			return true;
		}

		/// <summary>
		/// After a branch trigger the state no longer reports its end.
		/// </summary>
		public void DeactivateNextTrigger()
		{
			m_NextTriggerActive = false;
		}

		public virtual bool IsInteruptable()
		{
			return m_Interuptable;
		}

		protected void Finish()
		{
			if (m_NextTriggerActive)
			{
				m_NextTriggerActive = false;
				m_ScriptSequence.DeactivateState(this);
			}
		}
	}
}
