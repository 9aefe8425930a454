using DorneBex.Utils.FSM;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Puts the unit's AI into state T (a new state component on top of the FSM) until the command
	/// is stopped, which pops it and returns to the state below: how a tower sleeps and a bee is
	/// caged.
	/// </summary>
	public class SetStateTaskCommand<T> : UnitAIController.TaskCommand where T : FSMState
	{
		private UnitAIController m_AIController;

		public override void Execute(UnitAIController in_AIController)
		{
			m_AIController = in_AIController;
			m_AIController.FSM.PushState<T>();
		}

		/// <summary>
		/// Pops only while T is still on top, so stopping twice pops once.
		/// </summary>
		public override void StopTask()
		{
			if (m_AIController != null && m_AIController.FSM.GetCurrentState() is T)
			{
				m_AIController.FSM.PopState();
			}
			m_AIController = null;
		}

		public override void Update()
		{
		}
	}
}
