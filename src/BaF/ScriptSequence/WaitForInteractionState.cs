using DorneBex.BaF.UI;
using I2.Loc;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Waits for the player's step: the one interaction it allows, done with a value that passes
	/// the check (e.g. the camera dragged far enough). The step is shown as the player's task and
	/// checked off when done. Every other interaction is refused.
	/// </summary>
	public class WaitForInteractionState : BaseState
	{
		[SerializeField]
		private InteractionType m_Interaction;

		[SerializeField]
		private ValidateFunction m_Function = ValidateFunction.Greater;

		[SerializeField]
		private float m_Value = -1f;

		[SerializeField]
		private string m_Task;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			if (!string.IsNullOrEmpty(m_Task) && PlayerTaskOverviewController.Instance != null)
			{
				PlayerTaskOverviewController.Instance.Show(LocalizationManager.GetTermTranslation(m_Task));
			}
		}

		public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
		{
			if (in_Type == m_Interaction && Validate(m_Function, in_Data.fValue, m_Value))
			{
				if (!string.IsNullOrEmpty(m_Task) && PlayerTaskOverviewController.Instance != null)
				{
					PlayerTaskOverviewController.Instance.MarkTaskAsDone(1f);
				}
				Finish();
			}
			return base.ValidateInteraction(in_Type, in_Data);
		}

		public override bool IsInteractionPossible(InteractionType in_Type)
		{
			return in_Type == m_Interaction;
		}

		public static bool Validate(ValidateFunction in_Function, float in_Value, float in_Reference)
		{
			switch (in_Function)
			{
				case ValidateFunction.Equal:
					return in_Value == in_Reference;
				case ValidateFunction.NonEqual:
					return in_Value != in_Reference;
				case ValidateFunction.Greater:
					return in_Value > in_Reference;
				default:
					return in_Value < in_Reference;
			}
		}
	}
}
