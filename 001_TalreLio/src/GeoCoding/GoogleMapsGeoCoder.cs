using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Web;
using TalreLio.Utils;
using System.Threading;

namespace TalreLio.GeoCoding
{
    /// <summary>
    /// Supplies client-side latitude and longitude coordinates for the specified map address
    /// using Google Maps API GeoCoder. Api 2.0 requires APIKEY.
    /// </summary>
    public class GoogleMapsGeoCoder
    {
        private string baseUrl;
        private string searchString;
        private string apiKey;
        private int apiVersion;

        /// <summary>
        /// Both events are raised on the worker thread started by Run, not on the thread that
        /// called Run.
        /// </summary>
        public event EventHandler<GeoCoderEventArgs> OnComplete;
        public event EventHandler<GeoCoderEventArgs> OnFailure;

        // The URL used for the geocoder request
        public string RequestUri;

        // Point name given by geocoder
        public string Name;

        // The raw response text
        public string RawResponseText;

        //-------------------------------------------
        /// <summary>
        /// Names of the events raised by the geocoder.
        /// </summary>
        public static class EventName
        {
            public const string OnComplete = "OnComplete";
            public const string OnFailure = "OnFailure";
        }

        //-------------------------------------------
        protected void RaiseOnComplete(List<GeoPoint> result)
        {
            // The null check avoids a NullReferenceException when no handler is subscribed.
            if (OnComplete != null)
                OnComplete(this, new GeoCoderEventArgs(result) { EventName = EventName.OnComplete });
        }

        //-------------------------------------------
        protected void RaiseOnFailure(Exception ex)
        {
            if (OnFailure != null)
                OnFailure(this, new GeoCoderEventArgs(ex) { EventName = EventName.OnFailure });
        }

        //-------------------------------------------
        protected void RaiseOnFailure(Exception ex, string errorDescription)
        {
            if (OnFailure != null)
                OnFailure(this, new GeoCoderEventArgs(ex, errorDescription) { EventName = EventName.OnFailure });
        }

        //-------------------------------------------
        protected void RaiseOnFailure(string errorDescription)
        {
            if (OnFailure != null)
                OnFailure(this, new GeoCoderEventArgs(errorDescription) { EventName = EventName.OnFailure });
        }



        //-------------------------------------------
        /// <summary>
        /// Constructor for fetching GeoCode information from the Google Maps API version 2.0. Requires APIKEY to use.
        /// </summary>
        /// <param name="search">A string containing the address to search with.</param>
        /// <param name="key">String containing your application key for using Google Maps API. Required for version 2.0.</param>
        public GoogleMapsGeoCoder(string search, string key)
        {
            searchString = search;
            apiKey = key;
            // Version 2 sends the apiKey passed to this constructor.
            baseUrl = "https://maps.google.com/maps/geo";
            apiVersion = 2;
        }

        //-------------------------------------------
        /// <summary>
        /// Constructor for fetching GeoCode information from the Google Maps API version 3.0.
        /// </summary>
        /// <param name="search">A string containing the address to search with.</param>
        public GoogleMapsGeoCoder(string search)
        {
            // No key is stored here. The version 3 worker reads Global.Keys.GoogleeMapsApiKey
            // instead.
            searchString = search;
            baseUrl = Environment.GetEnvironmentVariable("GEOCODER_URL") ?? "https://maps.googleapis.com/maps/api/geocode/xml";
            apiVersion = 3;
        }

        //-------------------------------------------
        /// <summary>
        /// Starts the fetching of the Geodata.
        /// </summary>
        public void Run()
        {
            Thread thread;

            // Any version other than 2 uses the version 3 worker.
            if (apiVersion == 2)
                thread = new Thread(Run_Worker_Api2);
            else
                thread = new Thread(Run_Worker_Api3);

            // Run returns at once. The outcome arrives only through OnComplete or OnFailure.
            thread.Start();
        }

        //-------------------------------------------
        /// <summary>
        /// Worker method for handling the web request. Runs in a separate thread.
        /// </summary>
        private void Run_Worker_Api2()
        {
            try
            {
                List<GeoPoint> lGeo = null;

                // Do the request
                string requestUri = string.Format("{0}?q={1}&output=xml&key={2}", baseUrl, HttpUtility.UrlEncode(searchString), apiKey);

                // Only the base URL is logged, so the search text and key in the query are not
                // printed.
                System.Console.WriteLine("Maps request uri: {0}", baseUrl);

                HttpWebRequest request = WebRequest.Create(requestUri) as HttpWebRequest;
                request.KeepAlive = false;
                // The timeout is 15000 ms. When it expires, GetResponse throws, and the catch
                // below reports the failure through OnFailure.
                request.Timeout = 15 * 1000;
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                // Get the response stream and return it to the main thread
                StringBuilder sb = null;
                // Without a response, lGeo stays null and OnComplete is still raised, with a null
                // result.
                if (request.HaveResponse == true && response != null)
                {
                    using (response)
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        sb = new StringBuilder(reader.ReadToEnd());
                    RawResponseText = sb.ToString();
                    System.Console.WriteLine(string.Format("Raw service response: {0}", RawResponseText));
                    // Parse XML
                    XDocument xdoc = XDocument.Parse(sb.ToString());

                    // Get name
                    try
                    {
                        // A missing name element does not fail the request. The exception message
                        // is stored in Name instead.
                        Name = xdoc.Root.Element("Response").Element("name").Value;
                    }
                    catch (System.Exception ex)
                    {
                        Name = ex.Message;
                    }

                    var result = from c in xdoc.Root.StripNamespaces().Descendants("Placemark")
                                 select c;

                    if (result == null)
                    {
                        RaiseOnFailure("NullResponse");
                        return;
                    }

                    lGeo = new List<GeoPoint>();

                    foreach (var res in result)
                    {
                        // Version 2 coordinates are longitude first. For example, "13.4,52.5,0"
                        // gives Longitude 13.4 and Latitude 52.5. Invariant culture keeps '.' as
                        // the decimal separator on any device locale.
                        var coords = res.Element("Point").Element("coordinates").Value;
                        var geoPoint = new GeoPoint()
                            {
                                Longitude = double.Parse(coords.Split(',')[0], System.Globalization.CultureInfo.InvariantCulture),
                                Latitude = double.Parse(coords.Split(',')[1], System.Globalization.CultureInfo.InvariantCulture),
                                Address = res.Element("address").Value
                            };

                        lGeo.Add(geoPoint);
                    }
                }
                // If no Placemark elements are found, OnComplete is raised with an empty list.
                RaiseOnComplete(lGeo);
            }
            catch (Exception ex)
            {
                // Any exception, including a malformed number or a missing element, fails the
                // whole request, and no partial list is reported.
                RaiseOnFailure(ex);
            }
        }

        //-------------------------------------------
        /// <summary>
        /// Worker method for handling the web request. Runs in a separate thread.
        /// </summary>
        private void Run_Worker_Api3()
        {
            try
            {
                List<GeoPoint> lGeo = null;

                // Do the request
                // example: http://maps.googleapis.com/maps/api/geocode/xml?address=1600+Amphitheatre+Parkway,+Mountain+View,+CA&sensor=false

                RequestUri = string.Format("{0}?address={1}&sensor=false&key={2}", baseUrl, HttpUtility.UrlEncode(searchString), Global.Keys.GoogleeMapsApiKey);

                System.Console.WriteLine("Maps request: {0}", baseUrl);

                HttpWebRequest request = WebRequest.Create(RequestUri) as HttpWebRequest;
                request.KeepAlive = false;
                request.Timeout = 15 * 1000;
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                // Get the response stream and return it to the main thread
                StringBuilder sb = null;
                if (request.HaveResponse == true && response != null)
                {
                    using (response)
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        sb = new StringBuilder(reader.ReadToEnd());

                    RawResponseText = sb.ToString();
                    System.Console.WriteLine(string.Format("Raw service response: {0}", RawResponseText));

                    // Parse XML
                    XDocument xdoc = XDocument.Parse(sb.ToString());
                    // Each result element becomes one GeoPoint. When there are no matches,
                    // OnComplete gets an empty list.
                    var result = from c in xdoc.Root.StripNamespaces().Descendants("result")
                                 select c;

                    if (result == null)
                    {
                        RaiseOnFailure("NullResponse");
                        return;
                    }

                    lGeo = new List<GeoPoint>();

                    foreach (var res in result)
                    {
                        var geoPoint = new GeoPoint()
                            {
                                Latitude = double.Parse(res.Element("geometry").Element("location").Element("lat").Value, System.Globalization.CultureInfo.InvariantCulture),
                                Longitude = double.Parse(res.Element("geometry").Element("location").Element("lng").Value, System.Globalization.CultureInfo.InvariantCulture),
                                Address = res.Element("formatted_address").Value
                            };

                        lGeo.Add(geoPoint);
                    }
                }
                RaiseOnComplete(lGeo);
            }
            catch (Exception ex)
            {
                // Every failure in this worker is reported through OnFailure, so an exception
                // never escapes the worker thread.
                RaiseOnFailure(ex);
            }
        }
    }
}
