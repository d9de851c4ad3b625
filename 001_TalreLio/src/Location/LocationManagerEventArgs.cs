using System;
using TalreLio.GeoCoding;

namespace TalreLio.Location
{
    public class LocationManagerEventArgs : EventArgs
    {
        public GeoPoint Location { get; private set; }

        public LocationManagerEventArgs(GeoPoint location)
        {
            Location = location;
        }
    }
}
