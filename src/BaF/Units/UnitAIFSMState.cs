using DorneBex.Utils.FSM;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A state of a unit's AI, on the StackFSM next to the UnitAIController; as it is, a plain
	/// idle state (a worker bee's default: its work comes as task commands). The controller is
	/// fetched on entering, because the FSM may enter its default state before this Awake runs.
	/// </summary>
	public class UnitAIFSMState : FSMState
	{
		protected IUnitAIController m_AIController;
		protected bool m_IsActive;

		public override void OnEnter()
		{
			if (m_AIController == null)
			{
				m_AIController = GetComponent<UnitAIController>();
			}
			m_IsActive = true;
		}

		public override void OnUpdate()
		{
		}

		public override void OnExit()
		{
			m_IsActive = false;
		}
	}
}
