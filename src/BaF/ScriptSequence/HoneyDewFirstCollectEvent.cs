/*
 * Starts the tutorial controller when a level resource update reports HoneyDew. Updates of other
 * resource types are ignored, as is the amount. The handler is attached in Register and detached
 * in Unregister.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.ScriptSequence
{
	public class HoneyDewFirstCollectEvent : TutorialEvent
	{
		public HoneyDewFirstCollectEvent()
		{

		}

		protected override void Register ()
		{
			Level.OnResourcesUpdated += OnResourceUpdated;
		}

		protected override void Unregister ()
		{
			Level.OnResourcesUpdated -= OnResourceUpdated;
		}
		
		private void OnResourceUpdated(FieldResource.ResourceType in_Type, float in_Amount)
		{
			try
			{
				if(in_Type != FieldResource.ResourceType.HoneyDew)
					return;

				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
