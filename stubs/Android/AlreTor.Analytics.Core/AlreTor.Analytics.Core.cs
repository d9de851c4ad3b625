// Stands in for the AlreTor.Analytics binding: a screen view is written to the console, nothing is sent.
using System;

namespace AlreTor.Analytics.Core
{
    public class AnalyticsTrackingParameter
    {
        public AnalyticsTrackingParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; }
        internal object Value { get; }
    }

    public class TrackingInfo
    {
        public TrackingInfo(string pageName, AnalyticsTrackingParameter[] parameters = null)
        {
            PageName = pageName;
            Parameters = parameters ?? new AnalyticsTrackingParameter[0];
        }

        internal string PageName { get; }
        internal AnalyticsTrackingParameter[] Parameters { get; }
    }

    public static class TrackingConfig
    {
        public static string PathPrefix1 { get; set; }
        public static string PathPrefix2 { get; set; }
        public static string ScreenEventName { get; set; }
        public static bool Trace { get; set; }
    }

    public static class AnalyticsTracker
    {
        public static void LogScreen(TrackingInfo info)
        {
            var parameters = Array.ConvertAll(info.Parameters, p => p.Name + "=" + p.Value);
            Console.WriteLine("{0}: {1}{2}", TrackingConfig.ScreenEventName, info.PageName, parameters.Length == 0 ? "" : " (" + string.Join(", ", parameters) + ")");
        }
    }
}

namespace AlreTor.Analytics.Core.Events
{
    // Only named by a `using`; a namespace needs a type to be seen from another assembly.
    internal static class UsingOnly
    {
    }
}

namespace AlreTor.Analytics.Firebase.Droid
{
    // Only named by a `using`; a namespace needs a type to be seen from another assembly.
    internal static class UsingOnly
    {
    }
}
