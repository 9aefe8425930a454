/*
 * Starts the tutorial controller whenever NectarShortage raises its low-nectar warning,
 * subscribing in Register and unsubscribing in Unregister. Exceptions thrown while starting are
 * routed to ExceptionHandler so they do not reach the raiser.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;


namespace DorneBex.BaF.ScriptSequence
{


	public class FirstNectarShort : TutorialEvent
	{
		public FirstNectarShort()
		{

		}

		protected override void Register ()
		{
			NectarShortage.OnLowNectarWarningStarted -= OnNectarShort;
			NectarShortage.OnLowNectarWarningStarted += OnNectarShort;
		}

		protected override void Unregister ()
		{
			NectarShortage.OnLowNectarWarningStarted -= OnNectarShort;
		}

		private void OnNectarShort()
		{
			try
			{
				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
