/*
 * Starts the tutorial controller when neighbour pollination begins on any hex tile, ignoring which
 * tile it is. Register clears m_WaitForInteruptable before subscribing to the static
 * PollinateNeighbor start event.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.ScriptSequence
{
	public class FirstPollinateEvent : TutorialEvent
	{
		public FirstPollinateEvent()
		{

		}

		protected override void Register ()
		{
			// waiting for interruaption might cause starving
			m_WaitForInteruptable = false;
			PollinateNeighbor.OnPollinationStart -= OnPollinate;
			PollinateNeighbor.OnPollinationStart += OnPollinate;
		}

		protected override void Unregister ()
		{
			PollinateNeighbor.OnPollinationStart -= OnPollinate;
		}

		private void OnPollinate(Hex.HexTile in_Hextile)
		{
			try
			{
				StartController();
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
