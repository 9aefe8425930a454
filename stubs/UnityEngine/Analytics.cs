// Stand-in for UnityEngine.Analytics: custom events are kept in a list the host can read instead
// of being sent to an analytics service.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		/// <summary>
		/// Every custom event in the order it was sent, with its parameters.
		/// </summary>
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> customEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string in_CustomEventName, IDictionary<string, object> in_EventData)
		{
			customEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(in_CustomEventName, in_EventData));
			return AnalyticsResult.Ok;
		}
	}
}
