/*
 * Runs one task command at a time for a unit's AI: starting a command first stops the one in
 * progress, and each frame's Update is forwarded to whichever command is current. It also gathers
 * the state machine, movement controller, data and unit it exposes, and keeps an idle flag that
 * only outside callers change.
 */
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.Utils.FSM;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
	public partial class UnitAIController : MonoBehaviour , IUnitAIController
	{
		/// <summary>
		/// A unit of work handed to ExecuteTaskCommand; Execute starts it, Update runs once per
		/// frame while it is current, and StopTask is called when it is replaced, stopped or reset.
		/// </summary>
		public abstract class TaskCommand
		{
			public abstract void Execute(UnitAIController in_AIController);
			public abstract void StopTask();
			public abstract void Update();
		}

		protected internal StackFSM FSM;
		private IUnitMovementController m_MovementController;
		private UnitData m_UnitData;
		private Unit m_Unit;
		private TaskCommand m_CurrentTaskCommand;
		private bool m_IsIdle = true;
		[SerializeField]
		private Animator m_Animator;

		void Awake()
		{
			// Get all necessary components.
			FSM = GetComponent<StackFSM>();
			// Searches from the parent so a movement controller on a sibling object is found,
			// which means this object must have a parent.
			m_MovementController = transform.parent.GetComponentInChildren<UnitMovementController>();
			m_UnitData = transform.GetComponentInParent<UnitData>();
			m_Unit = transform.GetComponentInParent<Unit>();
		}

		void Update()
		{
			if (m_CurrentTaskCommand != null)
			{
				m_CurrentTaskCommand.Update();
			}
		}

		public void DestroyStack()
		{
			FSM.DestroyStack();
		}

		public void Reset()
		{
			if (m_CurrentTaskCommand != null)
			{
				m_CurrentTaskCommand.StopTask();
			}
			m_CurrentTaskCommand = null;
		}

		public UnitAIFSMState GetCurrentState()
		{
			return FSM.GetCurrentState() as UnitAIFSMState;
		}

		public void ExecuteTaskCommand(TaskCommand in_TaskCommand)
		{
			// Stop current task if we got one.
			((IUnitAIController)this).StopCurrentTaskCommand();
			m_CurrentTaskCommand = in_TaskCommand;
			in_TaskCommand.Execute(this);
		}

		void IUnitAIController.StopCurrentTaskCommand()
		{
			if (m_CurrentTaskCommand != null)
			{
				m_CurrentTaskCommand.StopTask();
			}
			m_CurrentTaskCommand = null;
		}

		public IUnitMovementController movementController
		{
			get
			{
				return m_MovementController;
			}
		}

		public UnitData unitData
		{
			get
			{
				return m_UnitData;
			}
		}

		public Unit unit
		{
			get
			{
				return m_Unit;
			}
		}

		public bool isIdle
		{
			get
			{
				return m_IsIdle;
			}
			set
			{
				m_IsIdle = value;
			}
		}

		/// <summary>
		/// Gets the animator component of this unit.
		/// </summary>
		/// <value>The animator.</value>
		public Animator animator
		{
			get
			{
				return m_Animator;
			}
		}
	}
}
