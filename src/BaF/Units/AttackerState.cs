namespace DorneBex.BaF.Units
{
	/// <summary>
	/// The basic enemy AI: the unit moves along the path its spawner gave to its movement
	/// controller (FollowPath) towards the hive. An enemy without a path stays where it was put.
	/// </summary>
	public class AttackerState : UnitAIFSMState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			if (m_AIController.movementController != null)
			{
				m_AIController.movementController.StartMovement();
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			if (m_AIController != null && m_AIController.movementController != null)
			{
				m_AIController.movementController.StopMovement();
			}
		}
	}
}
