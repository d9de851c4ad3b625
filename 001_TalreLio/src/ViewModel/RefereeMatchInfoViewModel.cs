/*
 * Loads a referee's information for one match from the web service and posts updates to the
 * referee's car-pooling and diet details for that match. The constructor fixes the person, user
 * and match ids. GetRefereeMatchInfo fills RefereeMatchInfo and copies its CarPooling into the
 * shared carPooling object. UpdateCarPooling posts that object's values and then reloads the match
 * info. Both commands catch exceptions and write them to the console.
 */
namespace TalreLio.ViewModel
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;
    using static TalreLio.Global;

    using ReactiveUI;

    using Console = System.Console;

    public class RefereeMatchInfoViewModel : AdvancedBaseReactiveViewModel
    {
        private int personId;
        private string matchId;
        private string userId;
        private RefereeMatchInfo refereeMatchInfo;
        private DBReturnDTO refInfoUpdated;

        /// <summary>
        /// Edited by the view and posted by UpdateCarPoolingImpl; the constructor creates an empty
        /// one so updates work before any info is loaded, and each load replaces it when the server
        /// supplies one.
        /// </summary>
        public CarPooling carPooling { get; set; }
        
        public RefereeMatchInfo RefereeMatchInfo
        {
            get
            {
                return refereeMatchInfo;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref refereeMatchInfo, value);
            }
        }

        public DBReturnDTO RefInfoUpdated
        {
            get
            {
                return this.refInfoUpdated;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.refInfoUpdated, value);
            }
        }


        public ReactiveCommand<Unit,bool> GetRefereeMatchInfo { get; private set; }
        public ReactiveCommand<Unit, bool> UpdateCarPooling { get; private set; }

        public RefereeMatchInfoViewModel( int personId, int userId, string matchId)
        {
            carPooling = new CarPooling();
            this.personId = personId;
            this.matchId = matchId;
            // Kept as text and sent as "User" in the update payload.
            this.userId = userId.ToString();
            UpdateCarPooling = ReactiveCommand.CreateFromTask(_ => this.UpdateCarPoolingImpl());

            GetRefereeMatchInfo = ReactiveCommand.CreateFromTask(_ => this.GetRefereeMatchInfoImpl());
        }

        /// <summary>
        /// Sends matchId and personId as named request parameters. It returns true on every path,
        /// including a null reply or an exception, so the result does not signal success.
        /// </summary>
        private async Task<bool> GetRefereeMatchInfoImpl()
        {
            this.IsBusy = true;
            try
            {
                // call webservice get refereematchinfo

                ServiceProxy<string> svc = new ServiceProxy<string>("GetRefereeMatchInfo");
                svc.Format = DataFormat.Json;
                svc.AddRequestParameter("matchId", matchId);
                svc.AddRequestParameter("personId", personId);

                string jsonString = await svc.Get();
                if (jsonString != null)
                {
                    RefereeMatchInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<RefereeMatchInfo>(jsonString);
                    // If the reply deserializes to null, this access throws and the catch handles
                    // it.
                    if (RefereeMatchInfo.CarPooling != null)
                    {
                        this.carPooling = refereeMatchInfo.CarPooling;
                    }
                    return true;
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return true;
            }
            finally
            {
                this.IsBusy = false;
            }
            
        }

        /// <summary>
        /// Returns false on every path; the server reply is published through RefInfoUpdated before
        /// the reload, and the nested reload clears IsBusy in its own finally.
        /// </summary>
        private async Task<bool> UpdateCarPoolingImpl()
        {
            this.IsBusy = true;
            try
            {
                // call webservice
                ServiceProxy<string> svc = new ServiceProxy<string>("UpdateCarPooling");
                svc.Format = DataFormat.Json;

              
                PostPayload pp = new PostPayload();
                // Id is included only when positive, so a car pool with Id 0 is sent without one.
                if (this.carPooling.Id > 0)
                {
                    pp.AddItem("Id", this.carPooling.Id);
                }
                pp.AddItem("MatchId", this.matchId);
                pp.AddItem("PersonId",this.personId);
                pp.AddItem("IsCarPooling", this.carPooling.IsCarPool);
                pp.AddItem("IsDiet", this.carPooling.IsDiet);
                pp.AddItem("Km", this.carPooling.Kilometer.ToString());
                pp.AddItem("User", this.userId);

                string ppXml = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

                string jsonString = await svc.Post(pp, 10);
                if (jsonString !=  null)
                {
                    var RefInfoUpdated = Newtonsoft.Json.JsonConvert.DeserializeObject<DBReturnDTO>(jsonString);
                    this.RefInfoUpdated = RefInfoUpdated;

                    // After an update with car-pooling turned off, the local Id returns to 0 so
                    // the next update omits it; the reload that follows replaces carPooling only
                    // if the server sends one.
                    if (!carPooling.IsCarPool)
                    {
                        carPooling.Id = 0;
                    }

                    await GetRefereeMatchInfoImpl();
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
                this.IsBusy = false;
            }
        }

      
    }
}
