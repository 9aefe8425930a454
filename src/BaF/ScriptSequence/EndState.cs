using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Ends its controller: the sequence is taken off the stack and the one below resumes.
	/// </summary>
	public class EndState : BaseState
	{
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			ScriptSequenceManager.ControllerFinished();
		}
	}
}
