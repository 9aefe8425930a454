using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Keeps the active pause reasons. While any is active the time scale is 0; when the last one
	/// ends, the scale from before the pause comes back (which may be the fast forward scale).
	/// A time scale set back to non-zero from outside (MenuManager does so after a scene load)
	/// ends every pause reason, so a level left while paused does not start paused.
	/// </summary>
	public static class PauseManager
	{
		public enum PauseType
		{
			GamePaused,
			NonExclusiveMenu,
			ModalDialog
		}

		private static HashSet<PauseType> g_ActivePauses = new HashSet<PauseType>();
		private static float g_TimeScaleBeforePause = 1.0f;

		public static void SetPauseEnabled(PauseType in_Type, bool in_Enabled)
		{
			DropStalePauses();
			bool wasPaused = g_ActivePauses.Count > 0;
			if (in_Enabled)
			{
				g_ActivePauses.Add(in_Type);
			}
			else
			{
				g_ActivePauses.Remove(in_Type);
			}

			if (!wasPaused && g_ActivePauses.Count > 0)
			{
				g_TimeScaleBeforePause = Time.timeScale;
				Time.timeScale = 0.0f;
			}
			else if (wasPaused && g_ActivePauses.Count == 0)
			{
				Time.timeScale = g_TimeScaleBeforePause;
			}
		}

		public static bool IsPaused()
		{
			DropStalePauses();
			return g_ActivePauses.Count > 0;
		}

		public static bool IsPaused(PauseType in_Type)
		{
			DropStalePauses();
			return g_ActivePauses.Contains(in_Type);
		}

		private static void DropStalePauses()
		{
			if (g_ActivePauses.Count > 0 && Time.timeScale != 0.0f)
			{
				g_ActivePauses.Clear();
			}
		}
	}
}
