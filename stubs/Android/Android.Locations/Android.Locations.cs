// Stands in for the Android API (Android.Locations): providers are on, and a location comes only when the host
// sets one through SetTestProviderLocation; from then on the device has that fix and reports it to each new listener.
using System.Collections.Generic;
using Android.OS;

namespace Android.Locations
{
    public enum Accuracy
    {
        Fine = 1,
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2,
    }

    public sealed class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        internal string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();
        readonly List<(string Provider, ILocationListener Listener)> listeners = new List<(string, ILocationListener)>();

        internal LocationManager() { }

        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { GpsProvider, NetworkProvider };
        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider;
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;
        public Location GetLastKnownLocation(string provider) => lastKnown.TryGetValue(provider, out var l) ? l : null;

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            if (!IsProviderEnabled(provider))
                throw new System.ArgumentException("provider doesn't exist: " + provider);
            listeners.Add((provider, listener));
            // A phone that has a fix reports it to the listener soon after.
            if (lastKnown.TryGetValue(provider, out var fix))
                new Handler(Looper.MainLooper).Post(() => { if (listeners.Contains((provider, listener))) listener.OnLocationChanged(fix); });
        }

        public void RemoveUpdates(ILocationListener listener) => listeners.RemoveAll(x => x.Listener == listener);

        // The host's way in: the fix becomes the provider's last known location and goes to its listeners.
        public void SetTestProviderLocation(string provider, Location loc)
        {
            lastKnown[provider] = loc;
            foreach (var l in listeners.ToArray())
                if (l.Provider == provider)
                    l.Listener.OnLocationChanged(loc);
        }
    }
}
