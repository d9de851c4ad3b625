/*
 * Sets up and uses screen tracking. InitAnalytics writes fixed values into the static
 * TrackingConfig and prints a version line. TrackPageView wraps a page name and its optional
 * parameters in a TrackingInfo and passes it to AnalyticsTracker.LogScreen.
 */
using SyteRo.Helper;
using AlreTor.Analytics;
using AlreTor.Analytics.Core;
using System;

namespace SyteRo.Utilities
{
    public static class AnalyticsUtils
    {
        public static void InitAnalytics(Android.Content.Context context)
        {
            Console.WriteLine("AlreTor.Analytics - Initializing - Lib version: 8");

            TrackingConfig.ScreenEventName = "jallalix_screen";
            TrackingConfig.PathPrefix1 = "haan";
            TrackingConfig.PathPrefix2 = "and";
            TrackingConfig.Trace = true;
        }

        /// <summary>
        /// Tracks a page view.
        /// </summary>
        /// <param name="pageName">Page name to track.</param>
        /// <param name="parameters">Parameters to track.</param>
        public static void TrackPageView(string pageName, AnalyticsTrackingParameter[] parameters = null)
        {
            // Any exception from logging is caught and its message printed, so a tracking failure
            // never reaches the caller.
            try
            {
                AnalyticsTracker.LogScreen(new TrackingInfo(pageName: pageName, parameters: parameters));
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Exception in AppAnalyticsTracker: " + ex.Message);
            }
        }
    }
}
