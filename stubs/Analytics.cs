// Stand-in for the outside analytics service (namespace Firebase.Analytics) that SaveData calls.
// A plain stand-in written for this project from its callers: LogEvent prints the event.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string ParameterLevel = "level";

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Console.WriteLine("[analytics] " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
