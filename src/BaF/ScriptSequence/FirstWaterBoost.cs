/*
 * Starts the tutorial controller each time the level reports that a boost level was reached. The
 * constructor reads the current level file, so a level instance must exist when the object is
 * built. When that file's id is Desert, the constructor sets m_TriggerOnlyOnce to false.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.ScriptSequence
{


	public class FirstWaterBoost : TutorialEvent
	{
		public FirstWaterBoost()
		{
			if(Level.Instance().CurrentLevelFile.id == "Desert")
				m_TriggerOnlyOnce = false;
		}

		protected override void Register ()
		{
			Level.OnBoostLevelReached -= OnBoostLevelReached;
			Level.OnBoostLevelReached += OnBoostLevelReached;
		}

		protected override void Unregister ()
		{
			Level.OnBoostLevelReached -= OnBoostLevelReached;
		}

		private void OnBoostLevelReached()
		{
			try
			{
				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}




	}
}
