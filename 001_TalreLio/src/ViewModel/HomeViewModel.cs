/*
 * Loads divisions, districts and a banner from the web service as JSON and publishes each into a
 * property that raises change notifications. Divisions and the banner are fetched through
 * ReactiveCommands, while GetDistrictsImpl is public and awaited directly. Every load sets IsBusy
 * while it runs and clears it before returning, and a null response leaves the matching property
 * as it was.
 */
using System;
using System.Linq;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;       // ServiceProxy, PostPayload
using TalreLio.DAL.WebService.AppService.DTO;   // DivisionDto, DistrictDto and, BannerDto
using TalreLio.ViewModel;
using TalreLio.ViewModel.Base;

using Newtonsoft.Json;
using ReactiveUI;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reactive;

namespace TalreLio.ViewModel
{
    public class HomeViewModel : AdvancedBaseReactiveViewModel
    {
        private List<DivisionDTO> divisons;
        public List<DivisionDTO> Divisons
        {
            get { return divisons; }
            set { this.RaiseAndSetIfChanged(ref divisons, value); }
        }

        private List<DistrictDTO> district;
        public List<DistrictDTO> Districts
        {
            get { return district; }
            set { this.RaiseAndSetIfChanged(ref district, value); }
        }

        private BannerDTO banner;
        public BannerDTO Banner
        {
            get { return banner; }
            set { this.RaiseAndSetIfChanged(ref banner, value); }
        }

        /// <summary>
        /// Each command takes its input type as the first type argument and resolves to a bool.
        /// GetDivisions needs no input, so it takes Unit.
        /// </summary>
        public ReactiveCommand<Unit, bool> GetDivisions { get; private set; }
        public ReactiveCommand<GetBannerData, bool> GetBanner { get; private set; }

        public HomeViewModel()
        {
            GetDivisions = ReactiveCommand.CreateFromTask(_ => GetDivisionsImpl());
            // Subscribing to ThrownExceptions, even with an empty handler, stops a command
            // exception from going to ReactiveUI's default handler, which would rethrow it.
            GetDivisions.ThrownExceptions.Subscribe(x => { });

            GetBanner = ReactiveCommand.CreateFromTask<GetBannerData, bool>(p => GetBannerImpl(p));

        }

        private async Task<bool> GetBannerImpl(GetBannerData data)
        {
            IsBusy = true;
            try
            {
                var proxy = new ServiceProxy<string>("GetBanner")
                {
                    Format = Global.DataFormat.Json
                };

                // The current user id is read before the request and sent as the User item.
                int user = UserAccount.GetUserId();


                // The payload carries a fixed Type of 1 together with platform, version and user,
                // and it is sent as the body of a POST.
                var payload = new PostPayload();

                payload.AddItem("Type", 1);
                payload.AddItem("Platform", data.Platform);
                payload.AddItem("Version", data.Versons);
                payload.AddItem("User", user);

                var posting =  payload.ToXml(PostPayload.XmlEncoding.UTF_8);

                var response = await proxy.Post(payload, 10);

                if (response != null)
                {
                    // A response with no visible characters yields an empty BannerDTO instead of
                    // null, so bindings get an object either way. A null response leaves Banner
                    // untouched.
                    if (response.HasVisibleCharacters())
                    {
                        Banner =  JsonConvert.DeserializeObject<BannerDTO>(response);
                    }
                    else
                    {
                        Banner = new BannerDTO();
                    }
                  
                }


                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                // finally clears IsBusy on success, failure and exception alike.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Input for GetBanner. Platform and Versons go into the request payload.
        /// </summary>
        public class GetBannerData
        {
            public string Os { get; set; }
            public string Versons { get; set; }
            public int Platform { get; set; }
        }


        /// <summary>
        /// Public and not wrapped in a command. A caller awaits it directly and gets true once
        /// Districts has been replaced.
        /// </summary>
        public async Task<bool> GetDistrictsImpl()
        {
            IsBusy = true;
            try
            {
                var proxy = new ServiceProxy<string>("GetDistricts")
                {
                    Format = Global.DataFormat.Json
                };

                var _webServiceResult = await proxy.Get();
                if (_webServiceResult != null)
                {
                    // If the body is the JSON literal null, deserialization gives null and ToList
                    // throws. The catch then reports false and leaves Districts unchanged.
                    var districts = JsonConvert.DeserializeObject<List<DistrictDTO>>(_webServiceResult);

                    Districts = districts.ToList();
                    // Every path clears IsBusy before returning.
                    IsBusy = false;
                    return true; /* Success */
                }

                IsBusy = false;   /* no data response in time */
                return false;               /* so status a failed attempt at Web Svc */
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                IsBusy = false; /* in case of exception */
                return false;
            }
        }



        /// <summary>
        /// Backs the GetDivisions command. The same null-response and exception paths as in
        /// GetDistrictsImpl apply.
        /// </summary>
        public async Task<bool> GetDivisionsImpl()
        {
            IsBusy = true;
            try
            {
                var proxy = new ServiceProxy<string>("GetDivisions")
                {
                    Format = Global.DataFormat.Json
                };

                var _webServiceResult = await proxy.Get();
                if (_webServiceResult != null)
                {
                    var divisions = JsonConvert.DeserializeObject<List<DivisionDTO>>(_webServiceResult);

                    // Setting the property raises the change notification for
                    // Divisons.
                    Divisons = divisions.ToList();
                    IsBusy = false;
                    return true; /* Success */
                }

                IsBusy = false;   /* no data response in time */
                return false;               /* so status a failed attempt at Web Svc */
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                IsBusy = false; /* in case of exception */
                return false;
            }
        }

    }

}
