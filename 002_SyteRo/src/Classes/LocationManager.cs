/*
 * Adapts Android's location service to the TalreLio location manager base class and delivers
 * one-shot position fixes. Initialize, run from both constructors, records which providers are
 * enabled and builds a scan list of fine-accuracy providers, network first and then GPS.
 * StartUpdating or RequestUpdate registers this object as the Android listener for the current or
 * next provider. The first fix is stored in Location, announced through LocationChangedX, and the
 * listener is removed. Provider and status changes reach the base class events only through the
 * public Set* relay methods; the listener callbacks here only log.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Locations;
using TalreLio;
using TalreLio.GeoCoding;



namespace SyteRo.Classes
{
    public class LocationManager : TalreLio.Location.LocationManager, ILocationListener
    {

        private Android.Locations.LocationManager locMgr = null;
        private Handler requestLoopHandler = null;
        /// <summary>
        /// Providers not yet tried. RequestUpdate removes each one as it is used, so each is tried
        /// at most once.
        /// </summary>
        private List<TalreLio.Location.LocationManager.Provider> scanLocationProviders = null;            
        private Context context = null;

        public bool GpsAvailable { get; private set; }
        public bool NetworkAvailable { get; private set; }


        public event EventHandler<TalreLio.Location.LocationManagerEventArgs> LocationChangedX;
        protected void RaiseLocationChangedX(GeoPoint location)
        {
            EventHandler<TalreLio.Location.LocationManagerEventArgs> handler = LocationChangedX;
            if (handler != null)
            {
                handler(this, new TalreLio.Location.LocationManagerEventArgs(location));
            }
        }

        /// <summary>
        /// Gives the longer message, which suggests enabling network location, only when the
        /// network provider was disabled at initialization time.
        /// </summary>
        public string MissingLocationMessage
        {
            get
            {
                if (NetworkAvailable == false)
                {
                    return "Enheden har endnu ikke fundet din placering. Prøv at aktivere lokalitetstjeneste via netværk.";
                }

                return "Enheden har endnu ikke fundet din placering.";
            }
        }


        public LocationManager(Context listenerContext) 
            : base()
        {
            context = listenerContext;
            Initialize();
        }

        public LocationManager(long updateFrequencyMS, int movementThresholdMeters, Context listenerContext)
            : base(updateFrequencyMS, movementThresholdMeters)
        {
            context = listenerContext;
            Initialize();
        }
        
        /// <summary>
        /// The guard prevents registering the listener twice while a request is active.
        /// </summary>
        public override void StartUpdating()
        {
            if (IsRunning) { return; }

            IsRunning = true;
            RequestUpdate();
        }

        /// <summary>
        /// If RemoveUpdates throws, the assignment below is skipped and IsRunning stays true.
        /// </summary>
        public override void StopUpdating()
        {
            try
            {
                if (IsRunning)
                {
                    locMgr.RemoveUpdates(this);
                }

                IsRunning = false;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Needs a valid context, since the system location service is fetched from it.
        /// Availability flags are read once, so later provider changes are not reflected here.
        /// </summary>
        private void Initialize()
        {
            locMgr = context.GetSystemService("location") as Android.Locations.LocationManager;
            GpsAvailable = locMgr.IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);
            NetworkAvailable = locMgr.IsProviderEnabled(Android.Locations.LocationManager.NetworkProvider);

            ServicesEnabled = GpsAvailable || NetworkAvailable;

            Criteria criteria = new Criteria { Accuracy = Accuracy.Fine };
            // Passing true limits the list to providers that are currently enabled and match fine
            // accuracy. Each name is converted to the Provider enum.
            IList<string> providers = locMgr.GetProviders(criteria, true);
            AvailableProviders = new List<TalreLio.Location.LocationManager.Provider>();
            providers.ForEachIfNotNull(x => AvailableProviders.Add(x.ToEnum<TalreLio.Location.LocationManager.Provider>(true)));

            // Order matters: network is added before GPS, so RequestUpdate tries network first.
            scanLocationProviders = new List<TalreLio.Location.LocationManager.Provider>();
            if (AvailableProviders.NotNullAndAny() == true)
            {
                if (AvailableProviders.Contains(TalreLio.Location.LocationManager.Provider.NETWORK) == true)
                {
                    scanLocationProviders.Add(TalreLio.Location.LocationManager.Provider.NETWORK);
                }

                if (AvailableProviders.Contains(TalreLio.Location.LocationManager.Provider.GPS) == true)
                {
                    scanLocationProviders.Add(TalreLio.Location.LocationManager.Provider.GPS);
                }
            }
            else if ((ServicesEnabled == true) && (scanLocationProviders.NullOrEmpty() == true))
            {
                Toast.MakeText(context, "Ingen lokalitetstjenester er aktive på denne enhed", ToastLength.Long).Show();
            }
        }




        public void SetProviderDisabled(string provider)
        {
            RaiseProviderDisabled(provider);
        }

        public void SetProviderEnabled(string provider)
        {
            RaiseProviderEnabled(provider);
        }

        /// <summary>
        /// Maps Android's Availability to the TalreLio ServiceAvailability enum before raising the
        /// base event. Any value not listed becomes CURRENT.
        /// </summary>
        public void SetStatusChanged(string provider, Availability status, Bundle extras)
        {
            TalreLio.Location.LocationManager.ServiceAvailability sa;

            switch (status)
            {
                case Availability.OutOfService:
                    sa = TalreLio.Location.LocationManager.ServiceAvailability.OUT_OF_SERVICE;
                    break;

                case Availability.Available:
                    sa = TalreLio.Location.LocationManager.ServiceAvailability.AVAILABLE;
                    break;

                case Availability.TemporarilyUnavailable:
                    sa = TalreLio.Location.LocationManager.ServiceAvailability.TEMP_UNAVAILABLE;
                    break;

                default:
                    sa = TalreLio.Location.LocationManager.ServiceAvailability.CURRENT;
                    break;
            }

            RaiseStatusChanged(sa, provider);
        }




        /// <summary>
        /// Each fix ends the request. StopUpdating removes the listener, so another fix needs a new
        /// StartUpdating or RequestUpdate call.
        /// </summary>
        private void HandleLocationChanged(Android.Locations.Location location)
        {
            Location = new GeoPoint() { Latitude = location.Latitude, Longitude = location.Longitude, Obtained = DateTime.Now };
            RaiseLocationChangedX(Location);
            StopUpdating();
        }

        /// <summary>
        /// Always removes any existing registration first, so repeated calls do not stack
        /// listeners.
        /// </summary>
        public override void RequestUpdate()
        {
            try 
            { 
                IsRunning = false;
                locMgr.RemoveUpdates(this);
            }
            catch(Exception e)
            {
                System.Console.WriteLine(e.Message);
            }


            // Re-registers on the current provider if its name is non-empty. Otherwise it takes
            // the next entry from the scan list. If both fail, nothing is registered and IsRunning
            // stays false.
            if (CurrentProvider.ToString().HasCharacters() == true)
            {
                IsRunning = true;    
                System.Console.WriteLine("Trying to get location via " + CurrentProvider.ToString());
                
                // Android provider names are lowercase, such as "gps" or "network", hence ToLower
                // on the enum name. The interval and distance come from the base class fields.
                locMgr.RequestLocationUpdates(CurrentProvider.ToString().ToLower(), updateFrequencyMS, movementThresholdMeters, this);
            }
            else if ((scanLocationProviders.NotNullAndAny() == true))
            {
                IsRunning = true;
                CurrentProvider = scanLocationProviders.First();
                scanLocationProviders.RemoveAt(0);
                System.Console.WriteLine("Trying to get location via " + CurrentProvider.ToString());

                locMgr.RequestLocationUpdates(CurrentProvider.ToString().ToLower(), updateFrequencyMS, movementThresholdMeters, this);
            }
        }



        /// <summary>
        /// Called by Android for the provider registered in RequestUpdate, because this object
        /// itself is passed as the listener.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            Console.WriteLine("LocationListener.OnLocationChanged > {0} / {1}", location.Latitude, location.Longitude);
            HandleLocationChanged(location);
        }

        public void OnProviderDisabled(string provider)
        {
            Console.WriteLine("LocationListener.OnProviderDisabled");
        }

        public void OnProviderEnabled(string provider)
        {
            Console.WriteLine("LocationListener.OnProviderEnabled");
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            Console.WriteLine("LocationListener.OnStatusChanged");
        }


        private void om(string x)
        {
            AvailableProviders.Add(x.ToEnum<TalreLio.Location.LocationManager.Provider>(true));
        }




        /// <summary>
        /// A Handler-based listener that forwards fixes to the owning manager's
        /// HandleLocationChanged. Its provider and status callbacks only log.
        /// </summary>
        private class LocationListener : Handler, ILocationListener
        {
            private LocationManager manager;

            public LocationListener(LocationManager manager)
            {
                this.manager = manager;
            }



            public void OnLocationChanged(Android.Locations.Location location)
            {
                Console.WriteLine("LocationListener.OnLocationChanged > {0} / {1}", location.Latitude, location.Longitude);
                manager.HandleLocationChanged(location);
            }

            public void OnProviderDisabled(string provider)
            {
                Console.WriteLine("LocationListener.OnProviderDisabled");
            }

            public void OnProviderEnabled(string provider)
            {
                Console.WriteLine("LocationListener.OnProviderEnabled");
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
                Console.WriteLine("LocationListener.OnStatusChanged");
            }
        }
    }
}
