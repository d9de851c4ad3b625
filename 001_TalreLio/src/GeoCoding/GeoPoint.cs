/*
 * Holds one geocoded location: a latitude and longitude, an optional address text and a time
 * obtained; the two-argument constructor sets only the coordinates.
 */
using System;


namespace TalreLio.GeoCoding
{
    //-------------------------------------------------------------------------
    /// <summary>
    /// This class defines a geographical point.
    /// </summary>
    public class GeoPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Left at DateTime.MinValue unless a caller sets it.
        /// </summary>
        public DateTime Obtained { get; set; }

        //-------------------------------------------
        public GeoPoint(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
        }

        //-------------------------------------------
        public GeoPoint()
        {
            
        }

    }
}
