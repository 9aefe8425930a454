/*
 * Starts the tutorial controller whenever NectarShortage raises its starvation-started event. It
 * subscribes in Register and removes the handler in Unregister, and exceptions are passed to
 * ExceptionHandler instead of reaching the event's raiser.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.ScriptSequence
{
	public class FirstNectarEmpty : TutorialEvent
	{
		public FirstNectarEmpty()
		{

		}

		protected override void Register ()
		{
			NectarShortage.OnStarvationStarted -= OnStarvationStart;
			NectarShortage.OnStarvationStarted += OnStarvationStart;
		}
		
		protected override void Unregister ()
		{
			NectarShortage.OnStarvationStarted -= OnStarvationStart;
		}

		private void OnStarvationStart()
		{
			try
			{
				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
		

	}
}
