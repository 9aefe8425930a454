using System.Collections;
using UnityEngine;

namespace DorneBex.Utils
{
	public static class TimeUtils
	{
		/// <summary>
		/// Waits in unscaled time, so it runs on while the game is paused; use with StartCoroutine.
		/// </summary>
		public static IEnumerator WaitForSecondsUnscaled(float in_Seconds)
		{
			float elapsed = 0.0f;
			while (elapsed < in_Seconds)
			{
				yield return null;
				elapsed += Time.unscaledDeltaTime;
			}
		}

		/// <summary>
		/// Minutes and seconds, for example 125 gives "2:05".
		/// </summary>
		public static string GetFormattedTime(int in_Seconds)
		{
			return (in_Seconds / 60) + ":" + (in_Seconds % 60).ToString("00");
		}

		/// <summary>
		/// A duration in words, largest units first, for example 5400 gives "1h 30m" and 45 gives
		/// "45s".
		/// </summary>
		public static string GetFormattedTextTime(int in_Seconds)
		{
			int hours = in_Seconds / 3600;
			int minutes = (in_Seconds % 3600) / 60;
			int seconds = in_Seconds % 60;
			string text = string.Empty;
			if (hours > 0)
			{
				text += hours + "h ";
			}
			if (minutes > 0)
			{
				text += minutes + "m ";
			}
			if (seconds > 0 || text.Length == 0)
			{
				text += seconds + "s";
			}
			return text.Trim();
		}

		/// <summary>
		/// A running countdown as "hh:mm:ss", for example 3725 gives "01:02:05"; without hours
		/// "mm:ss" unless in_ShowHours.
		/// </summary>
		public static string GetFormattedCountdownTime(int in_Seconds, bool in_ShowHours)
		{
			if (in_Seconds < 0)
			{
				in_Seconds = 0;
			}
			int hours = in_Seconds / 3600;
			string minutesAndSeconds = ((in_Seconds % 3600) / 60).ToString("00") + ":" + (in_Seconds % 60).ToString("00");
			return hours > 0 || in_ShowHours ? hours.ToString("00") + ":" + minutesAndSeconds : minutesAndSeconds;
		}
	}
}
