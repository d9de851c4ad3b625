/*
 * Fetches course data from named web-service operations and publishes it through change-notifying
 * properties for a bound view, and posts a user's course settings and course payment requests
 * back. Each public ReactiveCommand wraps one private async method. Each method builds a
 * ServiceProxy, adds parameters or a PostPayload, deserializes the JSON reply with Newtonsoft.Json
 * and assigns the result. Callers must first set the public fields the methods share: userId for
 * club, course and module queries, selectedCourse for instructor loading, and the search filters.
 * Exceptions are caught and written to the console, so a command yields false rather than
 * faulting, and most methods raise IsBusy while they run.
 */
namespace TalreLio.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using TalreLio.DAL.SQLite.Entity;
    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;

    using global::TalreLio.DAL;

    using static TalreLio.Global;

    using ReactiveUI;

    using Console = System.Console;

    public class CourseViewModel : AdvancedBaseReactiveViewModel
    {
        private List<CourseDTO> courseList;
        private CourseDTO course;

        /// <summary>
        /// User id sent to GetClubsByUser, GetMyCourses and GetModulesByCourse and as "User" in
        /// payment requests, so it must be set before those commands run; settings and search use
        /// UserAccount.GetUserId() instead.
        /// </summary>
        public int userId;
        private List<DivisionDTO> categoryList;
        private DBReturnDTO userSettingsUpdated;
        private List<ModuleDTO> moduleList;

        private List<Club> clubList;
        private DBReturnDTO paymentRequestReturn;

        /// <summary>
        /// Course whose Instructors list GetInstructorsByCourseImpl overwrites; it must be set
        /// before GetModulesByCourse or GetInstructorsByCourse runs, otherwise the null access is
        /// caught and instructor loading returns false.
        /// </summary>
        public CourseDTO selectedCourse;

        /// <summary>
        /// Search filters read only by GetCourseSearchImpl; a zero or default value leaves the
        /// matching filter out of the request.
        /// </summary>
        public double lat;
        public double lon;
        public DateTime dateFrom;
        public DateTime dateTo;
        public int distance;

        /// <summary>
        /// One-based position in ClubList of the paying club: 1 selects ClubList[0] and 2 selects
        /// ClubList[1], while 0 gives index -1 and the payment request fails inside its catch.
        /// </summary>
        public int SelectedPayerUnion { get; set; }

        public List<DivisionDTO> CategoryList
        {
            get
            {
                return this.categoryList;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.categoryList, value);
            }
        }
        /// <summary>
        /// Backing field for UserSetting; SaveCourseUserSettingImpl reads it directly, so it must
        /// hold loaded settings whose three lists are non-null.
        /// </summary>
        public CourseUserSetting userSetting;

        public CourseUserSetting UserSetting {
            get
            {
                return this.userSetting;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.userSetting, value);
            }
        }

        public DBReturnDTO UserSettingsUpdated
        {
            get
            {
                return this.userSettingsUpdated;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.userSettingsUpdated, value);
            }
        }

        public DBReturnDTO PaymentRequestReturn
        {
            get
            {
                return this.paymentRequestReturn;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.paymentRequestReturn, value);
            }
        }

        public List<CourseDTO> CourseList
        {
            get
            {
                return this.courseList;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.courseList, value);
            }
        }

        public List<ModuleDTO> ModuleList
        {
            get
            {
                return this.moduleList;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.moduleList, value);
            }
        }

        public List<Club> ClubList
        {
            get
            {
                return this.clubList;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.clubList, value);
            }
        }

        public CourseDTO Course
        {
            get
            {
                return this.course;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.course, value);
            }
        }

        
        public ReactiveCommand<Unit, bool> GetClubsByUser { get; private set; }

        public ReactiveCommand<List<ModuleDTO>, bool> SaveUserCoursePaymentRequest { get; private set; }
        public ReactiveCommand<Unit, bool> GetMyCourses { get; private set; }

        public ReactiveCommand<int, bool> GetModulesByCourse { get; private set; }

        public ReactiveCommand<int, bool> GetInstructorsByCourse { get; private set; }

        public ReactiveCommand<Unit, bool> GetCourseUserSetting { get; private set; }

        public ReactiveCommand<Tuple<string, int?>, bool> GetCourseSearch { get; private set; }

        public ReactiveCommand<Unit, bool> SaveCourseUserSetting { get; private set; }

        public ReactiveCommand<Unit, bool> GetCourseCategories { get; private set; }


        /// <summary>
        /// Each command delegates to its Impl method; where an overload receives a
        /// CancellationToken it is ignored, so a running call cannot be cancelled through the
        /// command.
        /// </summary>
        public CourseViewModel()
        {
            GetClubsByUser = ReactiveCommand.CreateFromTask(_ => GetClubsByUserImpl());
            SaveUserCoursePaymentRequest =
                ReactiveCommand.CreateFromTask((List<ModuleDTO> p) => this.SaveUserCoursePaymentRequestImpl(p));

            GetMyCourses = ReactiveCommand.CreateFromTask((CancellationToken p) => this.GetMyCoursesImpl());
            GetModulesByCourse = ReactiveCommand.CreateFromTask((int p) => this.GetModulesByCourseImpl(p));
            GetInstructorsByCourse = ReactiveCommand.CreateFromTask((int p) => this.GetInstructorsByCourseImpl(p));
            GetCourseUserSetting = ReactiveCommand.CreateFromTask((CancellationToken p) => this.GetCourseUserSettingImpl());
            GetCourseSearch =
                ReactiveCommand.CreateFromTask(
                    (Tuple<string, int?> p) => this.GetCourseSearchImpl(p));
            SaveCourseUserSetting = ReactiveCommand.CreateFromTask((CancellationToken p) => this.SaveCourseUserSettingImpl());
            GetCourseCategories = ReactiveCommand.CreateFromTask((CancellationToken p) => this.GetCourseCategoriesImpl());
        }

        /// <summary>
        /// Writes the deserialized list into the backing field categoryList, bypassing the setter,
        /// so no change notification is raised for CategoryList; GetCourseUserSettingImpl awaits
        /// this before loading the settings.
        /// </summary>
        private async Task<bool> GetCourseCategoriesImpl()
        {
            this.IsBusy = true;
            try
            {
                ServiceProxy<string> svc = new ServiceProxy<string>("GetCategoryTypes");
                svc.Format = DataFormat.Json;
            
                string jsonString = await svc.Get();
                if (jsonString != null)
                {
                    this.categoryList =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<List<DivisionDTO>>(jsonString).ToList();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Publishes the clubs of userId into ClubList; SaveUserCoursePaymentRequestImpl indexes
        /// that list with SelectedPayerUnion, so this must complete first.
        /// </summary>
        private async Task<bool> GetClubsByUserImpl()
        {
            this.IsBusy = true;
            try
            {
                // call webservice

                ServiceProxy<string> svc = new ServiceProxy<string>("GetClubsByUser");
                svc.Format = DataFormat.Json;
                svc.AddRequestParameter(userId);

                string jsonString = await svc.Get();
                if (jsonString != null)
                {
                    ClubList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Club>>(jsonString).ToList();
                    this.IsBusy = false;
                    return true;
                }

                this.IsBusy = false;

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// A null reply sets CourseList to an empty list instead of keeping earlier results, and
        /// false is returned. A reply body of JSON null deserializes to null, so ToList throws and
        /// the catch returns false.
        /// </summary>
        private async Task<bool> GetMyCoursesImpl()
        {
            this.IsBusy = true;
            try
            {
                // call webservice

                ServiceProxy<string> svc = new ServiceProxy<string>("GetMyCourses");
                svc.Format = DataFormat.Json;
                svc.AddRequestParameter(userId);

                string jsonString = await svc.Get();
                if (jsonString != null)
                {
                    CourseList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CourseDTO>>(jsonString).ToList();
                    this.IsBusy = false;
                    return true;
                }
                else
                {
                    CourseList = new List<CourseDTO>();
                }

                this.IsBusy = false;

                return false;
            }
            catch(Exception ex)
            {
                 Console.WriteLine(ex.Message);
                 this.IsBusy = false;
                 return false;
            }
        }

        /// <summary>
        /// Sends courseId and then userId as positional parameters.
        /// </summary>
        private async Task<bool> GetModulesByCourseImpl(int courseId)
        {
            this.IsBusy = true;
            try
            {
                // call webservice

                ServiceProxy<string> svc = new ServiceProxy<string>("GetModulesByCourse");
                svc.Format = DataFormat.Json;
                svc.AddRequestParameter(courseId);
                svc.AddRequestParameter(userId);

                string jsonString = await svc.Get();
                if (jsonString != null)
                {
                    var modules = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModuleDTO>>(jsonString).ToList();

                    // Instructors are awaited before ModuleList is assigned, so anything reacting
                    // to ModuleList finds selectedCourse.Instructors already refreshed. The
                    // instructor call's own result is ignored, so a failure there does not stop
                    // the modules from being published.
                    await this.GetInstructorsByCourseImpl(courseId);
                    this.ModuleList = modules;
                    this.IsBusy = false;
                    return true;
                }

                this.IsBusy = false;

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Unlike the other loaders, this method leaves IsBusy alone, so calling it from
        /// GetModulesByCourseImpl does not clear the outer busy state early. It writes into
        /// selectedCourse rather than through a property, so no change notification is raised for
        /// the instructors.
        /// </summary>
        private async Task<bool> GetInstructorsByCourseImpl(int courseId)
        {
            try
            {
                // call webservice

                ServiceProxy<string> svc = new ServiceProxy<string>("GetInstructorsByCourse");
                svc.Format = DataFormat.Json;
                svc.AddRequestParameter(courseId);

                string jsonString = await svc.Get();
                if (jsonString != null)
                {
                    this.selectedCourse.Instructors = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CourseInstructorDTO>>(jsonString);

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Awaits the category load first, then requests the settings of UserAccount.GetUserId(). A
        /// null or empty reply sets UserSetting to a new CourseUserSetting and returns false.
        /// </summary>
        private async Task<bool> GetCourseUserSettingImpl()
        {
            this.IsBusy = true;
            await this.GetCourseCategoriesImpl();
            try
            {
                // call webservice
                ServiceProxy<string> svc = new ServiceProxy<string>("GetCourseUserSetting");
                svc.Format = DataFormat.Json;
                svc.AddRequestParameter(UserAccount.GetUserId());

                string jsonString = await svc.Get();
                if (jsonString != null && jsonString != "")
                {
                    var settings = Newtonsoft.Json.JsonConvert.DeserializeObject<CourseUserSetting>(jsonString);
                    // Null lists are replaced with empty ones because SaveCourseUserSettingImpl
                    // calls ForEach on all three without null checks.
                    if (settings.CourseUserDivisions == null)
                    {
                        settings.CourseUserDivisions = new List<CourseUserDivisionDTO>();
                    }

                    if (settings.CourseUserCategoryTypes == null)
                    {
                        settings.CourseUserCategoryTypes = new List<CourseUserCategoryTypeDTO>();
                    }
                    if (settings.CourseUserDistricts == null)
                    {
                        settings.CourseUserDistricts = new List<CourseUserDistrictsDTO>();
                    }
                    else
                    {

                        // Only the first district whose DistrictName equals this literal is
                        // removed; when none matches, Find yields no item and Remove removes
                        // nothing.
                        CourseUserDistrictsDTO foundItem =
                            settings.CourseUserDistricts.Find(x => x.DistrictName == "Ikke valgt");
                        settings.CourseUserDistricts.Remove(foundItem);

                    }

                    // Assigned last, so subscribers see the lists already normalized.
                    this.UserSetting = settings;
                    this.IsBusy = false;
                    return true;
                }

                this.UserSetting = new CourseUserSetting();
                this.IsBusy = false;

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Posts a payment request for the given modules together with the user, person and chosen
        /// club. The bool returned is false on every path, so callers read the outcome from
        /// PaymentRequestReturn, which is set only when the reply is non-null.
        /// </summary>
        private async Task<bool> SaveUserCoursePaymentRequestImpl(List<ModuleDTO> modules)
        {
            try
            {
                // call webservice
                this.IsBusy = true;
                ServiceProxy<string> svc = new ServiceProxy<string>("SaveUserCoursePaymentRequest");
                svc.Format = DataFormat.Json;

                PostPayload pp = new PostPayload();
                pp.AddItem("User", userId);
                pp.AddItem("Person", UserAccount.GetPersonId());
                // SelectedPayerUnion is one-based, so 3 picks clubList[2]; an empty or unloaded
                // clubList throws here and the catch returns false.
                pp.AddItem("Club", this.clubList[this.SelectedPayerUnion-1].ID);

                PostPayload modulesPayload = new PostPayload();
                PostPayload modulePayload = new PostPayload();
                // Each module gets its own payload holding only its Id. That payload is serialized
                // with ToNestedXml and added under the key "Module", so Modules carries one Module
                // entry per list element.
                modules.ForEach(x =>
                                    {
                                        modulePayload = new PostPayload();
                modulePayload.AddItem("Id", x.Id);
                modulesPayload.AddItem("Module", modulePayload.ToNestedXml(true));
                                    });
                if (modulesPayload != null)
                {
                    pp.AddItem("Modules", modulesPayload.ToNestedXml(true));
                }

                string ppXml = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

                string jsonString = await svc.Post(pp, 10);
                if (jsonString != null)
                {
                    this.PaymentRequestReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<DBReturnDTO>(jsonString);
                }

                this.IsBusy = false;

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                return false;
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Posts the current userSetting with its divisions, districts and category types. Each
        /// entry carries its Deleted flag and includes its Id only when the Id is positive, so
        /// entries with Id 0 or less are sent without one. The bool returned is false on every
        /// path; the server reply lands in UserSettingsUpdated.
        /// </summary>
        private async Task<bool> SaveCourseUserSettingImpl()
        {
            try
            {
                // call webservice
                this.IsBusy = true;
                ServiceProxy<string> svc = new ServiceProxy<string>("SaveCourseUserSetting");
                svc.Format = DataFormat.Json;

                PostPayload settingsPayload = new PostPayload();
                settingsPayload.AddItem("Id", this.userSetting.Id);
                settingsPayload.AddItem("User", this.userSetting.User);
                settingsPayload.AddItem("ShowRefereeCourses", this.userSetting.ShowRefereeCourses);
                settingsPayload.AddItem("ShowCoachCourse", this.userSetting.ShowCoachCourse);

                PostPayload divisionsPayload = new PostPayload();
                PostPayload searchUserSettings = new PostPayload();
                // searchUserSettings is shared by all three loops but is reassigned per element
                // before use, so each entry serializes only its own fields.
                this.userSetting.CourseUserDivisions.ForEach(
                    x =>
                        {
                            searchUserSettings = new PostPayload();
                            if (x.Id > 0)
                            {
                                searchUserSettings.AddItem("Id", x.Id);
                            }
                            searchUserSettings.AddItem("DivisionId", x.DivisionId);
                            searchUserSettings.AddItem("Deleted", x.IsDeleted);
                            divisionsPayload.AddItem("CourseUserDivision", searchUserSettings.ToNestedXml(true));
                        });
                if (divisionsPayload != null)
                {
                    settingsPayload.AddItem("CourseUserDivisions", divisionsPayload.ToNestedXml(true));
                }

                PostPayload DistrictsPayload = new PostPayload();
                this.userSetting.CourseUserDistricts.ForEach(
                    x =>
                    {
                        searchUserSettings = new PostPayload();
                        if (x.Id > 0)
                        {
                            searchUserSettings.AddItem("Id", x.Id);
                        }
                        searchUserSettings.AddItem("DistrictId", x.DistrictId);
                        searchUserSettings.AddItem("Deleted", x.IsDeleted);
                        DistrictsPayload.AddItem("CourseUserDistrict", searchUserSettings.ToNestedXml(true));
                    });
                if (DistrictsPayload != null)
                {
                    settingsPayload.AddItem("CourseUserDistricts", DistrictsPayload.ToNestedXml(true));
                }

                PostPayload CategoriesPayload = new PostPayload();
                this.userSetting.CourseUserCategoryTypes.ForEach(
                    x =>
                    {
                        searchUserSettings = new PostPayload();
                        if (x.Id > 0)
                        {
                            searchUserSettings.AddItem("Id", x.Id);
                        }
                        searchUserSettings.AddItem("CategoryTypeId", x.CategoryTypeId);
                        searchUserSettings.AddItem("Deleted", x.IsDeleted);
                        CategoriesPayload.AddItem("CourseUserCategoryType", searchUserSettings.ToNestedXml(true));
                    });
                if (CategoriesPayload != null)
                {
                    settingsPayload.AddItem("CourseUserCategoryTypes", CategoriesPayload.ToNestedXml(true));
                }

                string ppXml = settingsPayload.ToXml(PostPayload.XmlEncoding.UTF_8);

                string response = await svc.Post(settingsPayload, 10);
                if (response != null)
                {
                    // Settings are reloaded before UserSettingsUpdated is assigned, so anything
                    // reacting to that result already sees the refreshed UserSetting; the reload
                    // also clears IsBusy on each of its paths.
                    await GetCourseUserSettingImpl ();
                    this.UserSettingsUpdated = Newtonsoft.Json.JsonConvert.DeserializeObject<DBReturnDTO>(response);
                }

                this.IsBusy = false;

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.IsBusy = false;
                return false;
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Item1 is the name text and Item2 an optional number, added only when present. The user
        /// id is sent as -1 when UserAccount.GetUserId() is 0 or less. Results replace CourseList,
        /// and false is returned on every path.
        /// </summary>
        private async Task<bool> GetCourseSearchImpl(Tuple<string, int?> p)
        {
            try
            {
                this.IsBusy = true;
                ServiceProxy<string> svc = new ServiceProxy<string>("GetCourseSearch");
                svc.Format = DataFormat.Json;
                PostPayload pp = new PostPayload();
                pp.AddItem(
                    "User",
                    UserAccount.GetUserId() > 0 ? UserAccount.GetUserId() : -1);
                pp.AddItem(
                    "Name",
                    p.Item1);
                if (p.Item2 != null)
                {
                    pp.AddItem(
                        "Number",
                        p.Item2.Value);
                }
                // A DateTime left at its default has Ticks 0, so unset dates are omitted; set
                // dates are sent as raw tick counts, not formatted text.
                if (this.dateFrom.Ticks > 0)
                {
                    pp.AddItem(
                        "DateFrom",
                        this.dateFrom.Ticks);
                }
                if (this.dateTo.Ticks > 0)
                {
                    pp.AddItem(
                        "DateTo",
                        this.dateTo.Ticks);
                }
                if (this.distance > 0)
                {
                    pp.AddItem("Distance", this.distance);
                }

                // The position is sent only when both coordinates are strictly positive; zero or a
                // negative value in either drops both. The invariant culture fixes the decimal
                // point, so 59.5 is sent as "59.5" even where the device culture would write
                // "59,5".
                if (this.lat > 0 && this.lon > 0)
                {
                    pp.AddItem("Latitude", this.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    pp.AddItem("Longitude", this.lon.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }


                string ppXml = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

                string jsonString = await svc.Post(pp, 10);
                if (jsonString != null)
                {
                    var courses = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CourseDTO>>(jsonString);
                    this.CourseList = courses.ToList();
                }

                this.IsBusy = false;

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The finally block runs after this, so IsBusy still ends false.
                this.IsBusy = true;
                return false;
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
