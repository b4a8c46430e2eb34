// Stand-in for Unity Analytics: CustomEvent prints the event and its parameters and keeps them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Record for tests: every event sent, with a copy of its parameters (empty when null).
        public static readonly List<(string Name, Dictionary<string, object> Parameters)> Events = new List<(string, Dictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var d = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            Events.Add((customEventName, d));
            Engine.Print("[Analytics] " + customEventName + " {" + string.Join(", ", d.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
