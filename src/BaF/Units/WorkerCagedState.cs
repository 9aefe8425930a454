/*
 * State with no behaviour of its own: enter, update and exit only run the base steps.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class WorkerCagedState : UnitAIFSMState
	{
		public override void OnEnter()
		{
			base.OnEnter();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public override void OnExit()
		{
			base.OnExit();
		}
	}
}
