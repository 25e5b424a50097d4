// Stand-in for Unity Analytics: custom events are kept in a list and logged instead of being sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, InvalidData }

    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> SentEvents = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            SentEvents.Add((customEventName, data));
            Debug.Log("Analytics: " + customEventName + (data.Count > 0 ? " " + string.Join(",", data.Select(kv => kv.Key + "=" + kv.Value)) : ""));
            return AnalyticsResult.Ok;
        }

        internal static void Reset() { SentEvents.Clear(); }
    }
}
