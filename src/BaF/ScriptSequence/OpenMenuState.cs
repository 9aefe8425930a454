using DorneBex.BaF.UI;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Opens a menu (the level evaluation, the story) and finishes.
	/// </summary>
	public class OpenMenuState : BaseState
	{
		[SerializeField]
		private MenuID m_Menu;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			MenuManager.Instance().OpenMenu(m_Menu);
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Finish();
		}
	}
}
