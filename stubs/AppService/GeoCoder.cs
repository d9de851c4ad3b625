// The replacement of the geocoding service that GoogleMapsGeoCoder calls: answers from the venue addresses in the data set.
using System.Xml.Linq;

namespace AppService
{
    public static class GeoCoder
    {
        /// <summary>The venues, but those too new for the geocoder, whose address, local city, zip and city hold every comma-separated part of the address asked.</summary>
        public static XElement Geocode(DataSet d, string address)
        {
            var parts = address.Split(',').Select(p => p.Trim()).Where(p => p != "").ToList();
            var hits = parts.Count == 0 ? new List<Venue>() : d.Venues.Where(v => !v.GeocoderUnknown && parts.All(p =>
                new[] { v.Address, v.LocalCity, v.Zip, v.City }.Any(f => ClubHandlers.Has(f, p)))).ToList();
            return X.El("GeocodeResponse", ("status", hits.Count > 0 ? "OK" : "ZERO_RESULTS"), hits.Select(v => X.El("result", ("type", "premise"),
                ("formatted_address", $"{v.Address}, {v.Zip} {v.City}, Danmark"),
                X.El("geometry", X.El("location", ("lat", v.Latitude), ("lng", v.Longitude)), ("location_type", "ROOFTOP")))));
        }
    }
}
