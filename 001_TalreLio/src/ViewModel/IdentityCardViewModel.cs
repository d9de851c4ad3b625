/*
 * Fetches identity cards for the current user from the web service and keeps them in
 * IdentityCardDTOs, a property that raises change notifications. GetCardList loads all cards for
 * the user. GetCard loads one card by id and replaces the list with just that card, so both
 * commands write the same property and the last one to finish wins. Both set IsBusy during the
 * request.
 */
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using TalreLio;

using ReactiveUI;


namespace TalreLio.ViewModel
{
    public class IdentityCardViewModel : AdvancedBaseReactiveViewModel
    {
        /// <summary>
        /// For GetCardList the tuple items are the platform, then the device token. For GetCard
        /// they are the platform, the card id, then the device token.
        /// </summary>
        public ReactiveCommand<Tuple<int, string>, List<int>> GetCardList { get; private set; }
        public ReactiveCommand<Tuple<int, string, string>, List<int>> GetCard { get; private set; }

        private List<IdentityCardDTO> identityCardDTOs;
        public List<IdentityCardDTO> IdentityCardDTOs
        {
            get { return identityCardDTOs; }
            set { this.RaiseAndSetIfChanged(ref identityCardDTOs, value); }
        }
      
        public IdentityCardViewModel()
        {
            GetCard = ReactiveCommand.CreateFromTask<Tuple<int, string, string>, List<int>>(a => GetCardImpl(a));
            GetCardList = ReactiveCommand.CreateFromTask<Tuple<int, string>, List<int>>(a => GetCardListImpl(a));
      
        }



        private async Task<List<int>> GetCardListImpl(Tuple<int, string> data)
        {
            IsBusy = true;
            try
            {
                var proxy = new ServiceProxy<string>("GetIdentityCardList")
                {
                    Format = Global.DataFormat.Json
                };
                var payload = new PostPayload();

                payload.AddItem("User", UserAccount.GetUserId());
                payload.AddItem("Platform", data.Item1);

                // The token is added only when HasCharacters is true; otherwise the payload is
                // sent without a DeviceToken item.
                if (data.Item2.HasCharacters())
                {
                    payload.AddItem("DeviceToken", data.Item2.ToString());
                }


                var response = await proxy.Post(payload, 10);

                // A null response leaves the previous list in place, while a JSON array replaces
                // it as a whole.
                if (response != null)
                {
                    var resultObj = JsonConvert.DeserializeObject<List<IdentityCardDTO>>(response);
                    this.IdentityCardDTOs = resultObj;
                }

                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Backs GetCard. Whatever the outcome, IsBusy is cleared in finally, and the card, if one
        /// was returned, is read from IdentityCardDTOs.
        /// </summary>
        private async Task<List<int>> GetCardImpl(Tuple<int, string, string> data)
        {
            IsBusy = true;
            try
            {
                var proxy = new ServiceProxy<string>("GetIdentityCard")
                {
                    Format = Global.DataFormat.Json
                };
                var payload = new PostPayload();




                // Id is sent as the string from Item2, ahead of the same User, Platform and
                // optional DeviceToken items that the list request uses.
                payload.AddItem("Id", data.Item2);
                payload.AddItem("User", UserAccount.GetUserId());
                payload.AddItem("Platform", data.Item1);

                if (data.Item3.HasCharacters())
                {
                    payload.AddItem("DeviceToken", data.Item3.ToString());
                }


                var response = await proxy.Post(payload, 10);

                if (response != null)
                {
                    var resultObj = JsonConvert.DeserializeObject<IdentityCardDTO>(response);
                    // The parsed card replaces the contents of
                    // IdentityCardDTOs.
                    this.IdentityCardDTOs = new List<IdentityCardDTO> { resultObj };

                }

                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
            finally
            {
                IsBusy = false;
            }
        }





    }
}
