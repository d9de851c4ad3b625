/*
 * View model that loads the lists and flags a user-creation form needs from a web service. Each
 * ReactiveCommand wraps one async method that builds a ServiceProxy for a named operation, awaits
 * its Get, parses the text reply into a DTO, and stores it in a change-notifying property the view
 * observes. IsBusy is raised at the start of each call and cleared in a finally block. Commands
 * resolve to a bool, but only GetExistsUser reports a real outcome; the others resolve to true and
 * deliver their data through the properties.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using ReactiveUI;
using TalreLio.DAL.WebService;
using Newtonsoft.Json;
using DTO = TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel.Base;
using System.Collections.Generic;

namespace TalreLio.ViewModel
{
    public class CreateUserViewModel : AdvancedBaseReactiveViewModel
    {
        public string videoId;
        public string userId;
        public long personId;
        bool userLoggedIn;
        /// <summary>
        /// Public backing fields: writing them directly skips RaiseAndSetIfChanged, so bound views
        /// get no change notification. A null here means the period check has not yet produced an
        /// answer.
        /// </summary>
        public bool? canChooseBordingSchoolPeriod = null;
        public List<DTO.Country> countyList = null;
        public List<DTO.Club> clubOutput = null;
        List<DTO.BordingSchoolPeriod> bordingSchoolPeriods = null;

        public bool? CanChooseBordingSchoolPeriod
        {
            get { return this.canChooseBordingSchoolPeriod; }
            set { this.RaiseAndSetIfChanged(ref canChooseBordingSchoolPeriod, value); }
        }

        public List<DTO.Country> CountyList
        {
            get { return this.countyList; }
            set { this.RaiseAndSetIfChanged(ref countyList, value); }
        }

        public List<DTO.Club> ClubOutput
        {
            get { return this.clubOutput; }
            set { this.RaiseAndSetIfChanged(ref clubOutput, value); }
        }

        public List<DTO.BordingSchoolPeriod> BordingSchoolPeriods 
        {
            get { return this.bordingSchoolPeriods; }
            set { this.RaiseAndSetIfChanged(ref bordingSchoolPeriods, value); }
        }

        public ReactiveCommand<Unit, bool> GetCountries { get; private set; }
        public ReactiveCommand<Unit, bool> GetClubsAndBordingSchools { get; private set; }
        public ReactiveCommand<Unit, bool> GetBordingSchoolPeriods { get; private set; }
        public ReactiveCommand<DateTime, bool> GetCanChooseBordingSchoolPeriod { get; private set; }
        public ReactiveCommand<int, bool> GetExistsUser { get; private set; }
        /// <summary>
        /// Each command is tied to its Impl method once, here; in ReactiveUI a command cannot start
        /// again while its previous execution is still running.
        /// </summary>
        public CreateUserViewModel ()
        {
            GetCountries = ReactiveCommand.CreateFromTask<bool>(_ => GetCountriesImpl());
            GetClubsAndBordingSchools = ReactiveCommand.CreateFromTask<bool>(_ => GetClubsAndBordingSchoolsImpl());
            GetBordingSchoolPeriods = ReactiveCommand.CreateFromTask<bool>(_ => GetBordingSchoolPeriodsImpl());
            GetCanChooseBordingSchoolPeriod = ReactiveCommand.CreateFromTask<DateTime, bool>(p => GetCanChooseBordingSchoolPeriodImpl(p));
            GetExistsUser = ReactiveCommand.CreateFromTask<int, bool>(p => GetExistsUserImpl(p));
        }

        /// <summary>
        /// Sends the id as an unnamed parameter in JSON format and returns DBReturnDTO.IsSuccess. A
        /// null reply or any exception gives false. The int parameter hides the string field
        /// userId.
        /// </summary>
        async Task<bool> GetExistsUserImpl(int userId)
        {
            // Cleared in finally, so the busy flag drops on every exit path, including the return
            // inside try and the catch.
            IsBusy = true;
            try 
            {
                var sp = new ServiceProxy<string>("GetExistsUser") {Format=Global.DataFormat.Json};
                sp.AddRequestParameter(userId);
                string response = null;
                if((response = await sp.Get()) != null)
                {
                    var dbDTO = JsonConvert.DeserializeObject<DTO.DBReturnDTO>(response);
                    return dbDTO.IsSuccess;
                }
                    
                return false;
            } 
            catch (Exception ex) { Console.WriteLine(ex.Message); return false; } 
            finally { IsBusy = false; }
        }

        /// <summary>
        /// Replies in XML are turned into a list by ParseSingle. Returns true on every path, even
        /// after an exception, so callers must read CountyList rather than the result. A null reply
        /// leaves the previous list in place.
        /// </summary>
        async Task<bool> GetCountriesImpl()
        {
            IsBusy = true;
            var dto = new DTO.Country();
            try
            {
                var sp = new ServiceProxy<string>("GetCountries") {Format = Global.DataFormat.Xml};
                string response = null;
                if ((response = await sp.Get()) != null)
                    CountyList = dto.ParseSingle(response);
                

            } catch (Exception ex) { Console.WriteLine(ex.Message); return true; } finally { IsBusy = false; }

            return true;
        }

        /// <summary>
        /// Same flow as GetCountriesImpl, filling ClubOutput through Club.ParseSingle.
        /// </summary>
        async Task<bool> GetClubsAndBordingSchoolsImpl()
        {
            IsBusy = true;
            var dto = new DTO.Club();
            try
            {
                var sp = new ServiceProxy<string>("GetClubsAndBordingSchools") { Format = Global.DataFormat.Xml };
                string response = null;
                if ((response = await sp.Get()) != null)
                    ClubOutput = dto.ParseSingle(response);

            }
            catch (Exception ex) { Console.WriteLine(ex.Message); return true; } finally { IsBusy = false; }

            return true;
        }

        /// <summary>
        /// Uses ParseList rather than ParseSingle to build the period list; a null reply or an
        /// exception keeps the earlier value.
        /// </summary>
        async Task<bool> GetBordingSchoolPeriodsImpl()
        {
            IsBusy = true;
            var dto = new DTO.BordingSchoolPeriod();
            try
            {
                var sp = new ServiceProxy<string>("GetBordingSchoolPeriods") { Format = Global.DataFormat.Xml };
                string response = null;
                if ((response = await sp.Get()) != null)
                    BordingSchoolPeriods = dto.ParseList(response);


            }
            catch (Exception ex) { Console.WriteLine(ex.Message); return true; } finally { IsBusy = false; }

            return true;
        }

        /// <summary>
        /// Stores the service's yes/no answer in CanChooseBordingSchoolPeriod; the returned bool is
        /// always true.
        /// </summary>
        async Task<bool> GetCanChooseBordingSchoolPeriodImpl(DateTime birthDate)
        {
            IsBusy = true;
            var dto = new DTO.BordingSchoolPeriod();
            try
            {
                var sp = new ServiceProxy<string>("CanChooseBordingSchoolPeriod") { Format = Global.DataFormat.Xml };
                // The date travels as its tick count, so 1 January 2000 is sent as
                // "630822816000000000".
                sp.AddRequestParameter("birthDate", birthDate.Ticks.ToString());
                string response = null;
                // A null reply sets false, while an exception leaves the property unchanged, still
                // null if nothing was set before.
                if ((response = await sp.Get()) != null)
                    CanChooseBordingSchoolPeriod = dto.ParseBooleanResultResponseReturn(response);
                else
                    CanChooseBordingSchoolPeriod = false;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); return true; } finally { IsBusy = false; }

            return true;
        }
    }
}
