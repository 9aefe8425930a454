using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Branches on a value of the running level: when the check passes, the branch trigger leads
	/// elsewhere, otherwise the sequence goes on with "Next".
	/// </summary>
	public class LevelBranchState : BaseState
	{
		public enum LevelValue
		{
			/// <summary>
			/// The number of levels after this one; 0 for the last level.
			/// </summary>
			Successors,
			/// <summary>
			/// 1 when the level file names its own script sequence, else 0.
			/// </summary>
			ScriptSequence
		}

		[SerializeField]
		private LevelValue m_Value;

		[SerializeField]
		private ValidateFunction m_Function;

		[SerializeField]
		private float m_Reference;

		[SerializeField]
		private string m_BranchTrigger;

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			LevelFile level = Level.Instance().CurrentLevelFile;
			float value = m_Value == LevelValue.Successors ? level.successors.Length : (level.scriptSequence != null ? 1f : 0f);
			if (WaitForInteractionState.Validate(m_Function, value, m_Reference))
			{
				m_ScriptSequence.SetBranchTrigger(m_BranchTrigger);
			}
			else
			{
				Finish();
			}
		}
	}
}
