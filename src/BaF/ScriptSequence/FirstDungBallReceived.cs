/*
 * Grants one dung beetle ball premium item the first time level 8 is reached, without any event
 * subscription. Register checks the level immediately if a level instance exists. The persisted
 * triggered flag is set before the item is added, so later registrations find it set and skip the
 * grant.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.ScriptSequence
{
	public class FirstDungBallReceived : TutorialEvent
	{
		public FirstDungBallReceived()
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
				if(Game.Level.Instance().CurrentLevelFile.levelNumber == 8)
				{
					if(!PersistenceManager.WasTutorialEventTriggered(TutorialEvent.TutorialEventType.FirstDungBallReceived))
					{
						PersistenceManager.SetTutorialEventTriggered(TutorialEventType.FirstDungBallReceived, true);
						PersistenceManager.AddPremiumItems(DorneBex.BaF.Premium.PremiumItemType.DungBeetleBall, 1);
					}
				}
			}catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
