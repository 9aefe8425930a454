using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Switches the level's rules for a scripted part: whether defeating all waves completes it,
	/// whether losing all honey loses it, and whether enemies spawn.
	/// </summary>
	public class LevelSettingsState : BaseState
	{
		[SerializeField]
		private bool m_CompletedAtWavesDefeated = true;

		[SerializeField]
		private bool m_LooseIfHoneyEmpty = true;

		[SerializeField]
		private bool m_SpawnUpdatingEnabled = true;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			Level.Instance().levelCompletedAtWavesDefeated = m_CompletedAtWavesDefeated;
			Level.Instance().levelLooseIfHoneyEmpty = m_LooseIfHoneyEmpty;
			Level.Instance().SetSpawnUpdatingEnabled(m_SpawnUpdatingEnabled);
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Finish();
		}
	}
}
