/*
 * Fetches a passport URL for a person from the web service and exposes it as a notifying property.
 * The GetPassportUrl command runs the request and yields true only when a response arrived.
 */
using TalreLio.DAL.WebService;
using System;
using TalreLio;

using TalreLio.ViewModel.Base;
using ReactiveUI;
using System.Threading.Tasks;
using System.Reactive;
using Newtonsoft.Json;

namespace TalreLio.ViewModel
{
    public class HaandboldPasViewModel : AdvancedBaseReactiveViewModel
    {
        public ReactiveCommand<int, bool> GetPassportUrl { get; private set; }

        private string passportUrl;
        public string PassportUrl { get { return passportUrl; } set { this.RaiseAndSetIfChanged(ref passportUrl, value); } }


        public HaandboldPasViewModel()
        {
            // ReactiveUI keeps the command from running again while an earlier call is still
            // executing.
            GetPassportUrl = ReactiveCommand.CreateFromTask<int, bool>(p => GetPassportUrlImpl(p));
        }

        private async Task<bool> GetPassportUrlImpl(int personId)
        {
            IsBusy = true;
            try
            {
                var proxy = new ServiceProxy<string>("GetPassportUrl")
                {
                    Format = Global.DataFormat.Json
                };

                proxy.AddRequestParameter(personId);

                var response = await proxy.Get();

                // A null response counts as failure and leaves PassportUrl unchanged.
                if (response != null)
                {
                    // The response body is a JSON-encoded string, so it is deserialized to remove
                    // the JSON quoting instead of being used raw.
                    PassportUrl = new String(JsonConvert.DeserializeObject<String>(response));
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
