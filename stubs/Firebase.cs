// Stand-in for Firebase (Firebase, Firebase.Analytics): it starts here, and each analytics event is kept and printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        /// <summary>
        /// Always answers Available at once, where Firebase checks the platform's dependencies and
        /// may try to fix them first.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventViewItem = "view_item";
        public const string ParameterLevelName = "level_name";
        public const string ParameterItemName = "item_name";
        public static readonly List<string> events = new List<string>();

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            string line = name + " " + parameterName + "=" + parameterValue;
            events.Add(line);
            Console.WriteLine("analytics: " + line);
        }
    }
}
