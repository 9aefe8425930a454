/*
 * Runs one tutorial or level script as an Animator state machine and tracks the BaseState
 * behaviours the current animator state has reported as active. Each SetActiveStateBehaviour
 * raises a counter and each DeactivateState lowers it. When the counter returns to zero, the list
 * is cleared and the Animator receives the Next trigger, or that trigger is held until
 * SetPause(false) if the sequence is paused. An interaction is allowed only when every active
 * state allows it. A static event reports whether any active state is skippable.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	[RequireComponent(typeof(Animator))]
	public class ScriptSequence : MonoBehaviour
	{
		public delegate void DelegateOnScriptSequenceIsSkipable(bool in_Skipable);
		public static event DelegateOnScriptSequenceIsSkipable OnScriptSequenceIsSkipable;

		public delegate void DelegateOnInteruptable();
		public event DelegateOnInteruptable OnInteruptable;

		public static bool m_StartTestRoutine = false;

		private RuntimeAnimatorController m_ScriptSequence;
		private Animator m_Animator;
		/// <summary>
		/// Counts active states since the last release or branch, and SetBranchTrigger resets it to
		/// zero.
		/// </summary>
		private int m_StateCounter = 0;

		// handling next click, if we are interrupting the sequence
		private bool m_SkipDialog = false;
		private bool m_WasDialogSkipped = false;

		private List<BaseState> m_ActiveState = new List<BaseState>();

		/// <summary>
		/// Set when the counter reaches zero while the Animator is disabled, so the Next trigger is
		/// delivered on unpause instead of being lost.
		/// </summary>
		private bool m_TriggerNextAfterPlay = false;
		
		public void SetPause(bool in_Pause)
		{
			// in_Pause -> pause script sequence.
			if(in_Pause)
			{
				m_Animator.enabled = false;
			}
			else
			{
				m_Animator.enabled = true;
				if(m_TriggerNextAfterPlay)
				{
					m_TriggerNextAfterPlay = false;
					m_Animator.SetTrigger("Next");
				}
			}
		}

		public bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
		{
			// nobody cares
			if(m_ActiveState.Count == 0)	
				return true;

			bool interactionAllowed = true;
			for(int i = 0; i < m_ActiveState.Count; ++i)
			{
				interactionAllowed = interactionAllowed && m_ActiveState[i].ValidateInteraction(in_Type, in_Data);
			}

			return interactionAllowed;
		}

		public bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
		{
			// nobody cares
			if(m_ActiveState.Count == 0)	
				return true;

			bool interactionAllowed = true;
			for(int i = 0; i < m_ActiveState.Count; ++i)
			{
				interactionAllowed = interactionAllowed && m_ActiveState[i].IsInteractionPossible(in_Type, in_Data);
			}
			
			return interactionAllowed;
		}

		public bool IsInteractionPossible(InteractionType in_Type)
		{
			// nobody cares
			if(m_ActiveState.Count == 0)	
				return true;
			
			bool interactionAllowed = true;
			for(int i = 0; i < m_ActiveState.Count; ++i)
			{
				interactionAllowed = interactionAllowed && m_ActiveState[i].IsInteractionPossible(in_Type);
			}

			return interactionAllowed;
		}
		
		public void SetScriptSequence(RuntimeAnimatorController in_Sequence)
		{
			// Fetched on first use; SetPause and the trigger methods use m_Animator without a null
			// check, so this must run before them.
			if(m_Animator == null)
			{
				m_Animator = GetComponent<Animator>();
			}

			m_Animator.runtimeAnimatorController = in_Sequence;
		}
		
		public void SetActiveStateBehaviour(BaseState in_State)
		{
			if(in_State.skipable && OnScriptSequenceIsSkipable != null)
			{
				OnScriptSequenceIsSkipable(true);
			}

			m_StateCounter++;
			m_ActiveState.Add(in_State);
			in_State.SetScriptSequence(this);
		}

		public void SetBranchTrigger(string in_Trigger)
		{
			m_StateCounter = 0;

			for(int i=0; i<m_ActiveState.Count;++i)
			{
				m_ActiveState[i].DeactivateNextTrigger();
			}
			m_ActiveState.Clear();

			m_Animator.SetTrigger(in_Trigger);
		}

		public void SetTrigger(string in_Trigger)
		{
			m_Animator.SetTrigger(in_Trigger);
		}
		
		public void DeactivateState(BaseState in_State)
		{
			bool hasSkipable = false;
			// Active states stay in the list until the counter reaches zero, so this scan still
			// includes the state being deactivated.
			for(int i = 0; i < m_ActiveState.Count; ++i)
			{
				hasSkipable = hasSkipable | m_ActiveState[i].skipable;
			}

			if(!hasSkipable && OnScriptSequenceIsSkipable != null)
			{
				OnScriptSequenceIsSkipable(false);
			}

			m_StateCounter--;
			// Example: two registered states give a count of 2. The first DeactivateState leaves 1
			// and nothing advances; the second reaches 0 and fires Next.
			if(m_StateCounter == 0)
			{
				if(OnScriptSequenceIsSkipable != null)
				{
					OnScriptSequenceIsSkipable(false);
				}

				m_ActiveState.Clear();

				if(OnInteruptable != null)
				{
					// The check runs 0.1 seconds after the list was cleared, by which time the
					// next animator state may have registered new active states.
					StartCoroutine(CheckInteruptable());
				}

				// A pending skip carries into the next state only if DialogSkipped was called in
				// this cycle; otherwise it is dropped.
				if(!m_WasDialogSkipped)
				{
					m_SkipDialog = false;
				}
				m_WasDialogSkipped = false;

				if(m_Animator.enabled)
				{
					m_Animator.SetTrigger("Next");
				}
				else
				{
					m_TriggerNextAfterPlay = true;
				}
			}
			
			if(m_StateCounter < 0)
			{
				Debug.LogError("Invalid state counter by state " + in_State.GetType().Name);
			}
		}

		private IEnumerator CheckInteruptable()
		{
			yield return new WaitForSeconds(0.1f);

			if(OnInteruptable != null && IsCurrentlyInteruptable())
			{
				OnInteruptable();
			}

			yield break;
		}

		public bool IsCurrentlyInteruptable()
		{
			// An empty list counts as not interruptible, and cinema mode overrides a true result.
			if(m_ActiveState.Count == 0)
				return false;

			bool interuptable = true;
			for(int i = 0; i < m_ActiveState.Count; ++i)
			{
				interuptable &= m_ActiveState[i].IsInteruptable();
			}
			
			if(DorneBex.BaF.UI.CinemaModeController.IsEnabled())
				return false;

			return interuptable;
		}

		public void DialogSkipped()
		{
			m_WasDialogSkipped = true;
		}
		
		public void SkipDialog()
		{
			m_SkipDialog = true;
		}
		
		public bool skipDialog
		{
			get{ return m_SkipDialog;}
		}
	}
}
