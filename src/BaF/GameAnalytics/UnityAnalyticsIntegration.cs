/*
 * Holds the event names and parameter keys as constants and forwards events to
 * Analytics.CustomEvent. Parameters go as a dictionary keyed by the PARAMETER_ names, which
 * callers build themselves. A result other than Ok is only logged, and the caller gets nothing
 * back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace DorneBex.BaF.GameAnalytics
{
	/// <summary>
	/// The game's analytics events and parameter names, sent through Unity Analytics.
	/// </summary>
	public static class UnityAnalyticsIntegration
	{
		/// <summary>
		/// These strings are sent as the event names exactly as written, so renaming one starts a
		/// separate event in the collected data.
		/// </summary>
		public const string EVENT_LEVEL_STARTED = "LevelStarted";
		public const string EVENT_LEVEL_COMPLETED = "LevelCompleted";
		public const string EVENT_LEVEL_FAILED = "LevelFailed";
		public const string EVENT_WORKER_BEE_BUILT = "WorkerBeeBuilt";
		public const string EVENT_TOWER_BUILT = "TowerBuilt";
		public const string EVENT_TOWER_UPGRADED = "TowerUpgraded";
		public const string EVENT_TOWER_DESTROYED = "TowerDestroyed";
		public const string EVENT_TOWER_UPGRADE_UNLOCKED = "TowerUpgradeUnlocked";
		public const string EVENT_BLACK_NINJA_WASP = "BlackNinjaWasp";
		public const string EVENT_BLACK_NINJA_WASP_PURCHASED = "BlackNinjaWaspPurchased";
		public const string EVENT_DUNG_BEETLE_BALL_PURCHASED = "DungBeetleBallPurchased";
		public const string EVENT_KEYS_PURCHASED = "KeysPurchased";
		public const string EVENT_PERMANENT_UPGRADE_RESEARCH_TIME_SKIPPED = "PermanentUpgradeResearchTimeSkipped";
		public const string EVENT_TOWER_UPGRADE_RESEARCH_TIME_SKIPPED = "TowerUpgradeResearchTimeSkipped";

		/// <summary>
		/// Keys for the parameter dictionaries passed to CustomEvent; their exact text is what gets
		/// recorded.
		/// </summary>
		public const string PARAMETER_LEVEL_ID = "LevelID";
		public const string PARAMETER_WAVE_INDEX = "WaveIndex";
		public const string PARAMETER_SUBWAVE_INDEX = "SubWaveIndex";
		public const string PARAMETER_TOWER_TYPE = "TowerType";
		public const string PARAMETER_TOWER_LEVEL = "TowerLevel";
		public const string PARAMETER_TOWER_UPGRADE_TYPE = "TowerUpgradeType";
		public const string PARAMETER_LEVEL_PROGRESS = "LevelProgress";
		public const string PARAMETER_PERMANENT_UPGRADE_TYPE = "PermanentUpgradeType";
		public const string PARAMETER_AMOUNT = "Amount";

		public static void CustomEvent(string in_EventName, Dictionary<string, object> in_Parameters)
		{
			// The result tells whether the event was accepted; a value such as AnalyticsDisabled
			// means it was not.
			AnalyticsResult result = Analytics.CustomEvent(in_EventName, in_Parameters);
			if (result != AnalyticsResult.Ok)
			{
				// The event is not retried or queued here.
				Debug.Log("Analytics event " + in_EventName + " was not sent: " + result);
			}
		}
	}
}
