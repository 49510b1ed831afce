// Stand-in for Unity Analytics: a custom event is recorded (name and parameters) and printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static readonly List<string> recorded = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string line = customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			recorded.Add(line);
			Debug.Log("Analytics " + line);
			return AnalyticsResult.Ok;
		}
	}
}
