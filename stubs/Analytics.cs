// Stand-in for the outside analytics service (namespace Firebase.Analytics) that SaveData calls.
// A plain stand-in written for this project from its callers: LogEvent prints the event and keeps
// it in Events, in order. Reset() clears them for tests.
using System;
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public sealed record AnalyticsEvent(string Name, string Parameter, int Value);

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string ParameterLevel = "level";

        static readonly List<AnalyticsEvent> s_events = new List<AnalyticsEvent>();

        public static IReadOnlyList<AnalyticsEvent> Events { get; } = s_events.AsReadOnly();

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            s_events.Add(new AnalyticsEvent(name, parameterName, parameterValue));
            Console.WriteLine("[analytics] " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void Reset() { s_events.Clear(); }
    }
}
