using DorneBex.BaF.Config;
using DorneBex.BaF.UI;
using I2.Loc;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Says one line of a character dialog (a localization term) and finishes when the talk ends.
	/// A skip request ends the talk at once, and every dialog state after it in the same run.
	/// While the line is said the player's interactions are refused.
	/// </summary>
	public class TalkState : BaseState
	{
		[SerializeField]
		private CharacterConfig m_LeftCharacter;

		[SerializeField]
		private CharacterConfig m_RightCharacter;

		[SerializeField]
		private CharacterDialog.Side m_Side;

		[SerializeField]
		private string m_Text;

		/// <summary>
		/// The last line of a dialog hides the characters when it ends.
		/// </summary>
		[SerializeField]
		private bool m_EndDialog = true;

		private bool m_Talking;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			if (m_ScriptSequence.skipDialog)
			{
				m_ScriptSequence.DialogSkipped();
				Finish();
				return;
			}
			CharacterDialog.StartDialog(m_LeftCharacter, m_RightCharacter);
			CharacterDialog.Show(m_Side);
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
			CharacterDialog.OnTalkEnded += OnTalkEnded;
			CharacterDialog.Talk(m_Side, LocalizationManager.GetTermTranslation(m_Text));
			m_Talking = true;
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (m_Talking && m_ScriptSequence.skipDialog)
			{
				m_ScriptSequence.DialogSkipped();
				CharacterDialog.EndTalk(m_Side);
				EndTalk(true);
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
		}

		public override bool IsInteractionPossible(InteractionType in_Type)
		{
			return false;
		}

		private void OnTalkEnded(CharacterDialog.Side in_Side)
		{
			EndTalk(m_EndDialog);
		}

		private void EndTalk(bool in_EndDialog)
		{
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
			m_Talking = false;
			if (in_EndDialog)
			{
				CharacterDialog.EndDialog();
			}
			Finish();
		}
	}
}
