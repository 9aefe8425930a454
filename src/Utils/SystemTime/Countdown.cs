using System;
using System.Globalization;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;

namespace DorneBex.Utils.SystemTime
{
	/// <summary>
	/// A countdown on the system clock, so it runs on while the game is closed. Saved under an
	/// id (a research item's id, a level's id) as its start time and length.
	/// </summary>
	public class Countdown
	{
		private const string KEY_PREFIX = "Countdown_";

		private DateTime m_StartTime;
		private int m_Seconds;

		public Countdown(int in_Seconds)
			: this(DateTime.UtcNow, in_Seconds)
		{
		}

		private Countdown(DateTime in_StartTime, int in_Seconds)
		{
			m_StartTime = in_StartTime;
			m_Seconds = in_Seconds;
		}

		/// <summary>
		/// Whole seconds left, rounded up; 0 once the time has run out.
		/// </summary>
		public int GetRemainingSeconds()
		{
			double remaining = m_Seconds - (DateTime.UtcNow - m_StartTime).TotalSeconds;
			return remaining > 0 ? (int)Math.Ceiling(remaining) : 0;
		}

		/// <summary>
		/// The elapsed part of the countdown, from 0 at the start to 1 at the end.
		/// </summary>
		public float GetNormalizedTimeFill()
		{
			if (m_Seconds <= 0)
			{
				return 1.0f;
			}
			double elapsed = (DateTime.UtcNow - m_StartTime).TotalSeconds / m_Seconds;
			return (float)Math.Max(0.0, Math.Min(1.0, elapsed));
		}

		public void Save(string in_ID)
		{
			PersistenceManager.Store(KEY_PREFIX + in_ID, m_StartTime.Ticks.ToString(CultureInfo.InvariantCulture) + ";" + m_Seconds.ToString(CultureInfo.InvariantCulture));
		}

		public void SaveLevelFileCountdown(LevelFile in_LevelFile)
		{
			Save(in_LevelFile.id);
		}

		/// <summary>
		/// Null when no countdown is saved under the id.
		/// </summary>
		public static Countdown LoadCountdown(string in_ID)
		{
			string value = PersistenceManager.GetString(KEY_PREFIX + in_ID);
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			string[] parts = value.Split(';');
			long ticks;
			int seconds;
			if (parts.Length != 2 || !long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
			{
				return null;
			}
			return new Countdown(new DateTime(ticks, DateTimeKind.Utc), seconds);
		}

		public static void DeleteSerializedCountdown(string in_ID)
		{
			PersistenceManager.Store(KEY_PREFIX + in_ID, string.Empty);
		}

		public static Countdown LoadLevelFileCountdown(LevelFile in_LevelFile)
		{
			return LoadCountdown(in_LevelFile.id);
		}

		/// <summary>
		/// True while a countdown is saved for the level and has time left.
		/// </summary>
		public static bool IsLevelCountdownActive(LevelFile in_LevelFile)
		{
			Countdown countdown = LoadLevelFileCountdown(in_LevelFile);
			return countdown != null && countdown.GetRemainingSeconds() > 0;
		}
	}
}
