/*
 * Holds one venue's address details and coordinates, and fills a list of stadium records either by
 * venue id or by search text. Both lookups build a Stadium DTO with a single unnamed parameter,
 * attach completion and failure handlers, and call a fetch method. Completion replaces Venues and
 * raises the base-class ready notification; failure raises a failure notification with the best
 * available error. Both lookups write the same Venues field, so whichever finishes last decides
 * what it holds.
 */
using System;
using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    public class VenueInfoViewModel : BaseViewModel
    {
        public string Address;
        public string City;
        public string Country;
        public string Id;
        public string LocalCity;
        public string Name;
        public string Number;
        public string Zip;
        public double Latitude;
        public double Longitude;
        /// <summary>
        /// Set only by GetVenueById; SearchVenues leaves it untouched.
        /// </summary>
        public bool IsBusy;
        public List<Stadium> Venues;
        
        public VenueInfoViewModel()
        {
        }
        
        /// <summary>
        /// With this constructor, Latitude and Longitude stay at their default of 0.
        /// </summary>
        public VenueInfoViewModel(string address, string city, string country, string id, string localCity, string name, string number, string zip)
        {
            Address = address;
            City = city;
            Country = country;
            Id = id;
            LocalCity = localCity;
            Name = name;
            Number = number;
            Zip = zip;
        }

        public VenueInfoViewModel(string address, string city, string country, string id, string localCity, string name, string number, string zip, double latitude, double longitude)
        {
            Address = address;
            City = city;
            Country = country;
            Id = id;
            LocalCity = localCity;
            Name = name;
            Number = number;
            Zip = zip;
            Latitude = latitude;
            Longitude = longitude;
        }
        
        public void GetVenueById(string venueId)
        {
            Stadium dto = new Stadium();
            IsBusy = true;
            // Passed without a name, unlike the named ClubId and PoolId parameters used by the
            // other view models.
            dto.AddRequestParameter(venueId);
            
            dto.OnComplete += (sender, e) =>
            {
                Venues = dto.Output;
                // Cleared before RaiseOnDataReady, so ready subscribers see IsBusy as false.
                IsBusy = false;
                RaiseOnDataReady();
            };
            
            // Error choice follows the same order: the exception, else the description wrapped in
            // an Exception, else "Unknown error". IsBusy is reset only after the failure has been
            // raised.
            dto.OnFailure += (sender, e) =>
            {
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }

                IsBusy = false;
            };
            
            dto.FetchVenueById();
        }
        
        public void SearchVenues(string search)
        {
            Stadium dto = new Stadium();
            // Only trailing whitespace is removed; a null search throws NullReferenceException
            // here.
            dto.AddRequestParameter(search.TrimEnd());
            
            dto.OnComplete += (sender, e) =>
            {
                Venues = dto.Output;
                RaiseOnDataReady();
            };
            
            dto.OnFailure += (sender, e) =>
            {
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }
            };
            
            dto.FetchBySearch();
        }
    }
}
