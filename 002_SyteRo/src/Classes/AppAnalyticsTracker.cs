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
		/// Forwards to AnalyticsUtils. When only a page name is tracked, parameters are null.
		/// </summary>
		public static void TrackPageView (string pageName, AnalyticsTrackingParameter[] parameters = null)
		{
			AnalyticsUtils.TrackPageView (pageName, parameters);
		}
	}
}
