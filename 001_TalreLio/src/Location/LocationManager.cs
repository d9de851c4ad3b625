using System;
using System.Collections.Generic;

namespace TalreLio.Location
{
    /// <summary>
    /// Platform-neutral base of the device location service; the platform subclass talks to the
    /// device and reports back through the Raise methods.
    /// </summary>
    public abstract class LocationManager
    {
        /// <summary>
        /// Parsed from the platform's provider names, ignoring case.
        /// </summary>
        public enum Provider
        {
            NETWORK,
            GPS,
            PASSIVE,
            FUSED
        }

        public enum ServiceAvailability
        {
            AVAILABLE,
            OUT_OF_SERVICE,
            TEMP_UNAVAILABLE,
            CURRENT
        }

        protected long updateFrequencyMS;
        protected int movementThresholdMeters;

        public bool IsRunning { get; protected set; }
        public bool ServicesEnabled { get; protected set; }
        public List<Provider> AvailableProviders { get; protected set; }
        public Provider CurrentProvider { get; protected set; }
        public TalreLio.GeoCoding.GeoPoint Location { get; protected set; }

        public event Action<string> ProviderEnabled;
        public event Action<string> ProviderDisabled;
        public event Action<ServiceAvailability, string> StatusChanged;

        protected LocationManager()
        {
            AvailableProviders = new List<Provider>();
        }

        protected LocationManager(long updateFrequencyMS, int movementThresholdMeters) : this()
        {
            this.updateFrequencyMS = updateFrequencyMS;
            this.movementThresholdMeters = movementThresholdMeters;
        }

        public virtual void StartUpdating()
        {
        }

        public virtual void StopUpdating()
        {
        }

        public virtual void RequestUpdate()
        {
        }

        protected void RaiseProviderEnabled(string provider)
        {
            ProviderEnabled?.Invoke(provider);
        }

        protected void RaiseProviderDisabled(string provider)
        {
            ProviderDisabled?.Invoke(provider);
        }

        protected void RaiseStatusChanged(ServiceAvailability availability, string provider)
        {
            StatusChanged?.Invoke(availability, provider);
        }
    }
}
