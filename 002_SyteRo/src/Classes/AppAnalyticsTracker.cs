using AlreTor.Analytics.Core;
using SyteRo.Utilities;

namespace SyteRo.Classes
{
	/// <summary>
	/// Used for wrapping page view tracking.
	/// </summary>
	public static class AppAnalyticsTracker
	{
		/// <summary>
		/// Forwards to AnalyticsUtils.
		/// </summary>
		public static void TrackPageView (string pageName, params AnalyticsTrackingParameter[] parameters)
		{
			AnalyticsUtils.TrackPageView (pageName, parameters);
		}
	}
}
