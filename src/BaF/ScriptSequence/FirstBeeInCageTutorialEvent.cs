/*
 * Starts this tutorial's controller whenever a worker bee reports being put in a cage, through the
 * static WorkerBee event held between Register and Unregister. Exceptions from starting go to
 * ExceptionHandler rather than back to the event source.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;


namespace DorneBex.BaF.ScriptSequence
{


	public class FirstBeeInCageTutorialEvent : TutorialEvent
	{
		public FirstBeeInCageTutorialEvent()
		{

		}

		protected override void Register ()
		{
			// waiting for interruaption might cause starving
			m_WaitForInteruptable = false;
			Units.WorkerBee.OnBeeInCage -= OnBeeInCage;
			Units.WorkerBee.OnBeeInCage += OnBeeInCage;
		}

		protected override void Unregister ()
		{
			Units.WorkerBee.OnBeeInCage -= OnBeeInCage;
		}

		private void OnBeeInCage(Units.WorkerBee in_Worker)
		{
			try
			{
				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
		
	}
}
