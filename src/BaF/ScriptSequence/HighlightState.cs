using DorneBex.BaF.UI;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Highlights an object of the level (by name) while its Animator state lasts, and optionally
	/// turns cinema mode on for it. It finishes at once, so it runs beside the state's other steps.
	/// </summary>
	public class HighlightState : BaseState
	{
		[SerializeField]
		private string m_Target;

		[SerializeField]
		private float m_Radius = 0.5f;

		[SerializeField]
		private bool m_CinemaMode;

		private HighlightController.Highlight m_Highlight;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			m_Highlight = HighlightController.Instance.GetGameObjectHighlight(GameObject.Find(m_Target), m_Radius);
			m_Highlight.LoopedPlink();
			if (m_CinemaMode)
			{
				CinemaModeController.CinemaOn(false);
			}
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Finish();
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_Highlight.Deactivate();
			if (m_CinemaMode)
			{
				CinemaModeController.CinemaOff();
			}
		}
	}
}
