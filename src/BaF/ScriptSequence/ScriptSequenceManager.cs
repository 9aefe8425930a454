/*
 * Keeps a stack of ScriptSequence objects under one static instance, so only the top sequence runs
 * while those beneath it are paused. Pushing instantiates the prefab as a child, assigns the
 * controller and pauses the previous top. ControllerFinished destroys the top sequence, resumes
 * the one below and blocks input for m_BlockFrameCount frames. Tutorial controllers are pushed at
 * once when the top sequence is interruptible. If their event waits for an interruptible moment,
 * they are queued until the top sequence raises OnInteruptable. Static interaction queries go to
 * the top sequence.
 */
using System.Collections;
using System.Collections.Generic;
using DorneBex.Utils;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	public class ScriptSequenceManager : MonoBehaviour
	{
		public delegate void DelegateOnScriptManagerDisabled (Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
		public static event DelegateOnScriptManagerDisabled OnScriptManagerDisabled;

		/// <summary>
		/// Set in Start, or looked up by SetLevelScriptSequence_ if that runs first; several static
		/// methods use it without a null check.
		/// </summary>
		private static ScriptSequenceManager g_Instance;
		private static RuntimeAnimatorController g_LevelController;
		
		[SerializeField]
		private RuntimeAnimatorController m_ScriptSequence;

		[SerializeField]
		private RuntimeAnimatorController m_VictorySequence;

		[SerializeField]
		private RuntimeAnimatorController m_FailedSequence;
		
		[SerializeField]
		private ScriptSequence m_ScriptSequencePrefab;

		private Stack<ScriptSequence> m_SequenceStack = new Stack<ScriptSequence>();
		private Queue<RuntimeAnimatorController> m_WaitingController = new Queue<RuntimeAnimatorController>();

		/// <summary>
		/// Number of end-of-frame waits during which input stays blocked after a sequence finishes
		/// and the one below resumes.
		/// </summary>
		private int m_BlockFrameCount = 50;
		
		private bool m_IsInputBlocked = false;
		
		private void Start()
		{
			g_Instance = this;
		}

		private void OnDisable()
		{
			if(OnScriptManagerDisabled != null)
			{
				// Listeners receive a null animator and a default AnimatorStateInfo here, so they
				// must not depend on those arguments.
				OnScriptManagerDisabled(null, new AnimatorStateInfo(), 0);
			}	
		}
		
		public static void LevelFailed()
		{
			g_Instance.PushScriptSequence(g_Instance.m_FailedSequence);
		}

		public static void LevelCompleted()
		{
			g_Instance.PushScriptSequence(g_Instance.m_VictorySequence);
		}

		public static void _PushScriptSequence(RuntimeAnimatorController in_AnimationController)
		{
			g_Instance.PushScriptSequence(in_AnimationController);
		}

		public static void SetLevelScriptSequence_(RuntimeAnimatorController in_Sequence)
		{
			g_LevelController = in_Sequence;
			if(g_Instance == null)
			{
				g_Instance = FindObjectOfType<ScriptSequenceManager>();
			}
			g_Instance.PushScriptSequence(in_Sequence);
		}
		
		/// <summary>
		/// The finished sequence's GameObject goes with it, so its Animator stops running the
		/// controller.
		/// </summary>
		public static void ControllerFinished()
		{
			// The finished sequence is assumed to be on top, and Pop on an empty stack throws.
			ScriptSequence destroyMe = g_Instance.m_SequenceStack.Pop();
			Destroy(destroyMe.gameObject);
			
			// When the last sequence ends, nothing resumes and input is not blocked.
			if(g_Instance.m_SequenceStack.Count == 0)
				return;
			
			g_Instance.m_SequenceStack.Peek().SetPause(false);
			
			g_Instance.Block();
		}

		private void Block()
		{
			StartCoroutine(BlockInput());
		}

		private IEnumerator BlockInput()
		{
			m_IsInputBlocked = true;

			// At 60 frames per second, the default 50 frames block input for about 0.83 seconds.
			for(int i=0;i<m_BlockFrameCount;++i)
			{
				yield return new WaitForEndOfFrame();
			}

			m_IsInputBlocked = false;
		}

		public static void SetTutorialEventControllerActive(RuntimeAnimatorController in_Controller, TutorialEvent in_Event)
		{
			// Peek throws on an empty stack, so a level sequence must already have been pushed.
			// Events that do not wait are dropped when the top sequence is busy, and
			// EventTriggered is not called for them.
			if(g_Instance.m_SequenceStack.Peek().IsCurrentlyInteruptable())
			{
				g_Instance.PushScriptSequence(in_Controller);
				if(in_Event != null)
				{
					in_Event.EventTriggered();
				}
			}
			else if(in_Event != null && in_Event.waitForInteruptable)
			{
				// there must be only one interruption handler registered.
				g_Instance.m_SequenceStack.Peek().OnInteruptable -= g_Instance.OnInteruptable;
				g_Instance.m_SequenceStack.Peek().OnInteruptable += g_Instance.OnInteruptable;
				// Waiting controllers keep their arrival order and are all pushed together once
				// the top sequence becomes interruptible.
				g_Instance.m_WaitingController.Enqueue(in_Controller);

				in_Event.EventTriggered();
			}
		}

		private void PushScriptSequence(RuntimeAnimatorController in_AnimationController)
		{
			if(in_AnimationController == null)
				return;

			ScriptSequence seq = Instantiate(m_ScriptSequencePrefab);
			seq.SetScriptSequence(in_AnimationController);
			seq.transform.parent = transform;
			seq.gameObject.name = in_AnimationController.name;

			// The old top sequence's Animator stays disabled until ControllerFinished resumes it.
			if(m_SequenceStack.Count != 0)
				m_SequenceStack.Peek().SetPause(true);
			
			m_SequenceStack.Push(seq);
		}

		public static bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
		{
			if(g_Instance == null)	// no instance so no valid levelSequence -> ALLOW
				return true;
			
			// Interaction is refused until the level has started and a sequence exists, and also
			// while input is blocked after a sequence finishes.
			if( !Level.Instance().isLevelStarted || g_Instance.m_SequenceStack.Count == 0)
				return false;

			if(g_Instance.m_IsInputBlocked)
				return false;
			
			if(g_Instance.m_SequenceStack.Count == 0)
				return true;

			return g_Instance.m_SequenceStack.Peek().ValidateInteraction(in_Type, in_Data);
		}

		public static bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
		{
			if(g_Instance == null)	// no instance so no valid levelSequence
				return true;

			// Unlike ValidateInteraction, this query allows the interaction when the stack is
			// empty.
			if(g_Instance.m_SequenceStack.Count == 0)
				return true;

			return g_Instance.m_SequenceStack.Peek().IsInteractionPossible(in_Type, in_Data);
		}

		public static void SkipDialog()
		{
			if(g_Instance == null)	// no instance so no valid levelSequence
				return;

			if(g_Instance.m_SequenceStack.Count == 0)
				return;

			g_Instance.m_SequenceStack.Peek().SkipDialog();
		}

		public static bool IsInteractionPossible(InteractionType in_Type)
		{
			if(g_Instance == null)	// no instance so no valid levelSequence
				return true;

			if(g_Instance.m_SequenceStack.Count == 0)
				return true;
			
			return g_Instance.m_SequenceStack.Peek().IsInteractionPossible(in_Type);
		}

		public static void SetActiveStateBehaviour(BaseState in_State)
		{
			// Active states attach to whichever sequence is on top when they report in.
			g_Instance.m_SequenceStack.Peek().SetActiveStateBehaviour(in_State);
		}

		// called by controller
		private void OnInteruptable()
		{
			// Detached first, so later interruptible moments of this sequence do not push the
			// queue again.
			m_SequenceStack.Peek().OnInteruptable -= OnInteruptable;

			// Each queued controller is pushed as it is: after the first push the top sequence has
			// no active state yet and would not count as interruptible.
			while(m_WaitingController.Count > 0)
			{
				PushScriptSequence(m_WaitingController.Dequeue());
			}
		}
		
	}
}
