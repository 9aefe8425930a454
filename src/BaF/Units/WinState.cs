/*
 * Plays the win animation after a random delay of up to 3 seconds, clearing the Idle, Collect and
 * Fly triggers first so they cannot take over from Win; leaving the state cancels the delay and
 * clears those triggers again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class WinState : UnitAIFSMState
	{
		public override void OnEnter()
		{
			base.OnEnter();

			// Started once on each entry; OnExit stops it, so a left state fires no late Win.
			base.StartCoroutine(StartWinPlayBack());
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public override void OnExit()
		{
			base.StopAllCoroutines();

			m_AIController.animator.ResetTrigger("Idle");
			m_AIController.animator.ResetTrigger("Collect");
			m_AIController.animator.ResetTrigger("Fly");
			m_AIController.animator.ResetTrigger("Idle");

			base.OnExit();
		}

		private IEnumerator StartWinPlayBack()
		{
			// Each instance draws its own delay, so several units do not start Win in the same
			// frame.
			float time = UnityEngine.Random.value * 3f;

			yield return new WaitForSeconds(time);

			m_AIController.animator.ResetTrigger("Idle");
			m_AIController.animator.ResetTrigger("Collect");
			m_AIController.animator.ResetTrigger("Fly");
			m_AIController.animator.ResetTrigger("Idle");

			m_AIController.animator.SetTrigger("Win");
		}
	}
}
