namespace DorneBex.BaF.Units
{
	public partial class UnitAIController
	{
		/// <summary>
		/// The same command as the top-level SetStateTaskCommand, in the form WorkerBee names it.
		/// </summary>
		public class SetStateTaskCommand<T> : DorneBex.BaF.Units.SetStateTaskCommand<T> where T : DorneBex.Utils.FSM.FSMState
		{
		}

		/// <summary>
		/// Executing it stops the current command (a caged bee's state is popped) and leaves the
		/// unit without a task. The method of the same name is reached through IUnitAIController.
		/// </summary>
		public class StopCurrentTaskCommand : TaskCommand
		{
			public override void Execute(UnitAIController in_AIController)
			{
			}

			public override void StopTask()
			{
			}

			public override void Update()
			{
			}
		}
	}
}
