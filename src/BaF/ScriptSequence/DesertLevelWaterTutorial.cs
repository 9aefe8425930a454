/*
 * Plays a tutorial controller on the Desert level when the first wave completes. Register
 * subscribes to the wave-completed event only when the level instance is named Desert. The handler
 * ignores every wave count except 1.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.ScriptSequence
{
	public class DesertLevelWaterTutorial : TutorialEvent
	{
		public DesertLevelWaterTutorial()
		{
			m_TriggerOnlyOnce = false;
		}

		protected override void Register()
		{
			if(Game.Level.Instance().name == "Desert")
			{
				// Removing the handler before adding it keeps a single subscription if Register
				// runs more than once.
				Game.Level.OnWaveCompleted -= OnWaveCompleted;
				Game.Level.OnWaveCompleted += OnWaveCompleted;
			}
		}

		protected override void Unregister ()
		{
			Game.Level.OnWaveCompleted -= OnWaveCompleted;
		}

		private void OnWaveCompleted(int in_WaveCount)
		{
			try
			{
				if(in_WaveCount != 1)
					return;

				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
