using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// UnitAIController interface needed for UnitAIFSMState base class and the AIController of the unit.
	/// </summary>
	public interface IUnitAIController
	{
		IUnitMovementController movementController { get; }
		UnitData unitData { get; }
		Unit unit { get; }
		Animator animator { get; }
		/// <summary>
		/// WorkerBee sets this true while caged and false on release.
		/// </summary>
		bool isIdle { get; set; }
		UnitAIFSMState GetCurrentState();
		void ExecuteTaskCommand(UnitAIController.TaskCommand in_TaskCommand);
		void StopCurrentTaskCommand ();
		void Reset();
	}
}
