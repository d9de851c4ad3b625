/*
 * Tracks when the app leaves and returns to the foreground through one lazily created shared
 * instance. Deactivate records the time and sets a pending flag, and a callback handed to
 * DelayedCall with 500 later copies that flag into IsAppInBackground and broadcasts
 * "AppMovedToBackground". An Activate that runs before the callback clears the flag, so a quick
 * deactivate and reactivate is not reported as background. The Activate overloads count
 * activations, broadcast "AppMovedToForeground" when the app was in the background, measure
 * standby time from the stored deactivation time and run the caller's actions.
 */
using System;
using System.Reactive;
using TalreLio;
using ReactiveUI;

namespace SyteRo.Utilities
{
    public class AppFocusManager
    {
        public int ActivationCount { get; private set; }

        public bool IsAppInBackground { get;  private set; }

        /// <summary>
        /// Set only by the three-action Activate overload, and kept until a later one replaces it.
        /// </summary>
        public TimeSpan DeactivatedDuration { get; private set; }

        private DateTime? timeActivated;
        /// <summary>
        /// Non-null only between a Deactivate and the next Activate; Pause and Terminate clear it
        /// so the next Activate returns before any standby checks.
        /// </summary>
        private DateTime? timeDeactivated;
        private TimeSpan inactiveMaxSplash;
        private TimeSpan inactiveMaxGetUser;
        private TimeSpan inactiveMaxExportMyTeams;
        /// <summary>
        /// Set by Deactivate and cleared by every Activate; the delayed callback reads it to decide
        /// whether the app really went to the background.
        /// </summary>
        private bool shouldMarkBackground;

        private static AppFocusManager instance;
        private static AppFocusManager GetInstance()
        {
            if (instance == null)
            {
                instance = new AppFocusManager();
            }
            return instance;
        }

        public static AppFocusManager Instance
        {
            get
            {
                return GetInstance();
            }
        }

        /// <summary>
        /// Drops the shared instance, so the next Instance access builds a new one with
        /// ActivationCount at zero and thresholds read again.
        /// </summary>
        public static void Terminate()
        {
            instance.timeActivated = null;
            instance.timeDeactivated = null;
            instance.inactiveMaxSplash = new TimeSpan();
            instance.inactiveMaxGetUser = new TimeSpan();
            instance.inactiveMaxExportMyTeams = new TimeSpan();
            instance = null;
        }

        /// <summary>
        /// Keeps the instance and its count but forgets both timestamps, so the next Activate runs
        /// no timed actions.
        /// </summary>
        public static void Pause()
        {
            instance.timeActivated = null;
            instance.timeDeactivated = null;
        }

        /// <summary>
        /// Developer builds use 15 seconds for all three thresholds; other builds use 10 minutes
        /// for splash and 5 minutes for the other two.
        /// </summary>
        public AppFocusManager()
        {
            inactiveMaxSplash = Global.Instance.AppVersion.IsDeveloper ? TimeSpan.FromSeconds(15) : TimeSpan.FromMinutes(10);
            inactiveMaxGetUser = Global.Instance.AppVersion.IsDeveloper ? TimeSpan.FromSeconds(15) : TimeSpan.FromMinutes(5);
            inactiveMaxExportMyTeams = Global.Instance.AppVersion.IsDeveloper ? TimeSpan.FromSeconds(15) : TimeSpan.FromMinutes(5);
        }

        public void Activate(Action splashAction, Action getUserAction, Action exportMyTeamsAction = null)
        {
            timeActivated = DateTime.Now;

            if (timeDeactivated != null)
            {
                DeactivatedDuration = (DateTime)timeActivated - (DateTime)timeDeactivated;
            }

            var appWasInBackground = IsAppInBackground;
            if (IsAppInBackground == true)
            {
                MessageBus.Current.SendMessage(true, "AppMovedToForeground");
            }

            ActivationCount++;
            IsAppInBackground = shouldMarkBackground = false;

            if (timeDeactivated == null)
            {
                return;
            }

            var standbyTime = (TimeSpan)(timeActivated - timeDeactivated);
            if (appWasInBackground)
            {
                Console.WriteLine("{0}: App moved to foreground. Standby time: {1}:{2}:{3}", timeActivated, standbyTime.TotalHours.ToInt().ToString("00"), standbyTime.Minutes.ToString("00"), standbyTime.Seconds.ToString("00"));
            }

            if (timeDeactivated != null)
            {
                // Comparisons are strictly greater: after 6 minutes away in a non-developer build,
                // getUserAction and exportMyTeamsAction run but splashAction does not, since it
                // needs over 10 minutes.
                if (standbyTime.TotalMilliseconds > inactiveMaxSplash.TotalMilliseconds)
                {
                    splashAction();
                }
                if (standbyTime.TotalMilliseconds > inactiveMaxGetUser.TotalMilliseconds)
                {
                    getUserAction();
                }
                
                if (exportMyTeamsAction != null && standbyTime.TotalMilliseconds > inactiveMaxExportMyTeams.TotalMilliseconds && Global.Instance.AppVersion.IsDeveloper == false)
                {
                    exportMyTeamsAction();
                }
            }

            // Cleared so a second Activate without a new Deactivate does not run the actions
            // again.
            timeDeactivated = null;
        }

        public void Activate()
        {
            Activate(null);
        }

        /// <summary>
        /// Runs instantAction after any stored deactivation, however short, and does not update
        /// DeactivatedDuration.
        /// </summary>
        public void Activate(Action instantAction)
        {
            var appWasInBackground = IsAppInBackground;
            if (IsAppInBackground == true)
            {
                MessageBus.Current.SendMessage(true, "AppMovedToForeground");
            }

            ActivationCount++;
            IsAppInBackground = shouldMarkBackground = false;
            timeActivated = DateTime.Now;

            if (timeDeactivated == null)
            {
                return;
            }

            var standbyTime = (TimeSpan)(timeActivated - timeDeactivated);
            if (appWasInBackground)
            {
                Console.WriteLine("{0}: App moved to foreground. Standby time: {1}:{2}:{3}", timeActivated, standbyTime.TotalHours.ToInt().ToString("00"), standbyTime.Minutes.ToString("00"), standbyTime.Seconds.ToString("00"));
            }

            if (timeDeactivated != null && instantAction != null)
            {
                instantAction();
            }

            timeDeactivated = null;
        }

        public void Deactivate()
        {
            try
            {
                timeDeactivated = DateTime.Now;
                shouldMarkBackground = true;
                new DelayedCall(500, () =>
                {
                    IsAppInBackground = shouldMarkBackground;
                    if (IsAppInBackground == true)
                    {
                        MessageBus.Current.SendMessage(true, "AppMovedToBackground");
                        Console.WriteLine("App moved to background");
                    }
                }).Execute();
            }
            catch
            {
                // If scheduling throws, the app is marked background at once and the deactivation
                // time is dropped, so the next Activate broadcasts foreground but runs no timed
                // actions.
                timeDeactivated = null;
                IsAppInBackground = true;
            }

            try
            {
                // Sent on every Deactivate; a failure here is only logged and does not undo the
                // steps above.
                MessageBus.Current.SendMessage((object)null, "LocationManager_StopUpdating");
            }
            catch (Exception except)
            {
                Console.WriteLine(except.Message);
            }
        }
    }
}
