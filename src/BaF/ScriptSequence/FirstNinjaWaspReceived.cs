/*
 * Grants one BlackNinjaWasp premium item the first time level 14 is reached, without subscribing
 * to any event. Register checks the level immediately if a level instance exists. The persisted
 * triggered flag is written before the item is added, so later registrations find it and skip the
 * grant.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.ScriptSequence
{
	public class FirstNinjaWaspReceived : TutorialEvent
	{
		public FirstNinjaWaspReceived()
		{
		
		}

		protected override void Register ()
		{
			if(Game.Level.Instance() != null)
			{
				HandleLevelWasLoaded();
			}
		}
		
		protected override void Unregister ()
		{
		}

		private void HandleLevelWasLoaded()
		{
			try
			{
				if(Game.Level.Instance().CurrentLevelFile.levelNumber == 14)
				{
					if(!PersistenceManager.WasTutorialEventTriggered(TutorialEvent.TutorialEventType.FirstNinjaWaspReceived))
					{
						PersistenceManager.SetTutorialEventTriggered(TutorialEventType.FirstNinjaWaspReceived, true);
						PersistenceManager.AddPremiumItems(DorneBex.BaF.Premium.PremiumItemType.BlackNinjaWasp, 1);
					}
				}
			}catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
