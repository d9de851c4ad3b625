namespace TalreLio.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;
    using static TalreLio.Global;

    using Newtonsoft.Json;
    using ReactiveUI;

    /// <summary>
    /// Backs the planner screens: video and training search, favourites, own videos, sharing of
    /// trainings and adding a training to a team. Instance is shared between screens for hand-over
    /// (SelectedVideos, SelectedTraining); GetNewInstance gives a screen its own view model.
    /// </summary>
    public class TrainingViewModel : AdvancedBaseReactiveViewModel
    {
        private static TrainingViewModel instance;

        public static TrainingViewModel Instance
        {
            get
            {
                return GetInstance();
            }
        }

        public static TrainingViewModel GetInstance()
        {
            return instance ?? (instance = new TrainingViewModel());
        }

        public static TrainingViewModel GetNewInstance()
        {
            return new TrainingViewModel();
        }

        public int personId;
        public string userId;
        public int videoAmount;

        private List<Video> videos;
        private List<VideoCategory> videoCategories;
        private List<PlannerTraining> trainingList;
        private List<TrainingShares> trainingShares;
        private List<PlannerTeamTraining> teamTrainings;
        private List<PersonDTO> personsForShare;
        private PlannerTraining selectedTraining;
        private PlannerTrainingCategory selectedTrainingCategory;
        private bool? result;
        private bool? isSelectedVideoFav;
        private bool? updatededCateAndTheme;
        private bool? updatededClubsAndSquads;
        private DBReturnDTO deletedTrainingResponse;
        private DBReturnDTO deletedVideoResponse;
        private DBReturnDTO updateSharingResult;
        private DBReturnDTO addedShareResult;
        private DBReturnDTO teamTrainingCreated;

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public bool ShowFavorite { get; set; }
        public bool ShowPrivate { get; set; }
        public VideoCategory SelectedCategory { get; set; }
        public Theme SelectedTheme { get; set; }
        public List<Video> SelectedVideos { get; set; }
        public List<Theme> VideoThemes { get; set; }
        public List<Club> UserClubs { get; set; }
        public List<SquadDTO> UserSquads { get; set; }

        public List<Video> Videos
        {
            get { return videos; }
            set { this.RaiseAndSetIfChanged(ref videos, value); }
        }

        public List<VideoCategory> VideoCategories
        {
            get { return videoCategories; }
            set { this.RaiseAndSetIfChanged(ref videoCategories, value); }
        }

        public List<PlannerTraining> TrainingList
        {
            get { return trainingList; }
            set { this.RaiseAndSetIfChanged(ref trainingList, value); }
        }

        public List<TrainingShares> TrainingShares
        {
            get { return trainingShares; }
            set { this.RaiseAndSetIfChanged(ref trainingShares, value); }
        }

        public List<PlannerTeamTraining> TeamTrainings
        {
            get { return teamTrainings; }
            set { this.RaiseAndSetIfChanged(ref teamTrainings, value); }
        }

        public List<PersonDTO> PersonsForShare
        {
            get { return personsForShare; }
            set { this.RaiseAndSetIfChanged(ref personsForShare, value); }
        }

        public PlannerTraining SelectedTraining
        {
            get { return selectedTraining; }
            set { this.RaiseAndSetIfChanged(ref selectedTraining, value); }
        }

        public PlannerTrainingCategory SelectedTrainingCategory
        {
            get { return selectedTrainingCategory; }
            set { this.RaiseAndSetIfChanged(ref selectedTrainingCategory, value); }
        }

        /// <summary>
        /// Whether the selected training is one of the person's favourites.
        /// </summary>
        public bool? Result
        {
            get { return result; }
            set { this.RaiseAndSetIfChanged(ref result, value); }
        }

        public bool? IsSelectedVideoFav
        {
            get { return isSelectedVideoFav; }
            set { this.RaiseAndSetIfChanged(ref isSelectedVideoFav, value); }
        }

        public bool? UpdatededCateAndTheme
        {
            get { return updatededCateAndTheme; }
            set { this.RaiseAndSetIfChanged(ref updatededCateAndTheme, value); }
        }

        public bool? UpdatededClubsAndSquads
        {
            get { return updatededClubsAndSquads; }
            set { this.RaiseAndSetIfChanged(ref updatededClubsAndSquads, value); }
        }

        public DBReturnDTO DeletedTrainingResponse
        {
            get { return deletedTrainingResponse; }
            set { this.RaiseAndSetIfChanged(ref deletedTrainingResponse, value); }
        }

        public DBReturnDTO DeletedVideoResponse
        {
            get { return deletedVideoResponse; }
            set { this.RaiseAndSetIfChanged(ref deletedVideoResponse, value); }
        }

        /// <summary>
        /// The reply to adding a favourite or creating a video.
        /// </summary>
        public DBReturnDTO UpdateSharingResult
        {
            get { return updateSharingResult; }
            set { this.RaiseAndSetIfChanged(ref updateSharingResult, value); }
        }

        public DBReturnDTO AddedShareResult
        {
            get { return addedShareResult; }
            set { this.RaiseAndSetIfChanged(ref addedShareResult, value); }
        }

        public DBReturnDTO TeamTrainingCreated
        {
            get { return teamTrainingCreated; }
            set { this.RaiseAndSetIfChanged(ref teamTrainingCreated, value); }
        }

        public ReactiveCommand<Unit, bool> GetTrainingVideoCategories { get; private set; }
        public ReactiveCommand<Unit, bool> GetVideoCategories { get; private set; }
        public ReactiveCommand<Unit, bool> GetCategoriesAndThemes { get; private set; }
        public ReactiveCommand<Unit, bool> GetMyVideos { get; private set; }
        public ReactiveCommand<Unit, bool> GetClubsAndSquads { get; private set; }
        public ReactiveCommand<int, bool> GetTrainingByCat { get; private set; }
        public ReactiveCommand<int, bool> GetTraningById { get; private set; }
        public ReactiveCommand<int, bool> GetTrainingShares { get; private set; }
        public ReactiveCommand<int, bool> GetTeamTrainings { get; private set; }
        public ReactiveCommand<string, bool> TrainingSearch { get; private set; }
        public ReactiveCommand<string, bool> VideoSearch { get; private set; }
        public ReactiveCommand<string, bool> AddTrainingPerson { get; private set; }
        public ReactiveCommand<string, bool> AddVideoPerson { get; private set; }
        public ReactiveCommand<string, bool> IsFavoriteVideo { get; private set; }
        public ReactiveCommand<PlannerTraining, bool> DeleteTrainingPerson { get; private set; }
        public ReactiveCommand<Video, bool> DeletePersonVideo { get; private set; }
        public ReactiveCommand<Video, bool> CreateVideo { get; private set; }
        public ReactiveCommand<PlannerTeamTraining, bool> AddTeamTraining { get; private set; }
        public ReactiveCommand<Tuple<int, List<PersonDTO>>, bool> AddTrainingShare { get; private set; }
        public ReactiveCommand<Tuple<string, int>, bool> DeleteTrainingShare { get; private set; }
        public ReactiveCommand<Tuple<string, string, string>, bool> GetPersonsForShare { get; private set; }

        public TrainingViewModel()
        {
            GetTrainingVideoCategories = ReactiveCommand.CreateFromTask(_ => Run(GetVideoCategoriesImpl));
            GetVideoCategories = ReactiveCommand.CreateFromTask(_ => Run(GetVideoCategoriesImpl));
            GetCategoriesAndThemes = ReactiveCommand.CreateFromTask(_ => Run(GetCategoriesAndThemesImpl));
            GetMyVideos = ReactiveCommand.CreateFromTask(_ => Run(GetMyVideosImpl));
            GetClubsAndSquads = ReactiveCommand.CreateFromTask(_ => Run(GetClubsAndSquadsImpl));
            GetTrainingByCat = ReactiveCommand.CreateFromTask<int, bool>(id => Run(() => GetTrainingByCatImpl(id)));
            GetTraningById = ReactiveCommand.CreateFromTask<int, bool>(id => Run(() => GetTrainingByIdImpl(id)));
            GetTrainingShares = ReactiveCommand.CreateFromTask<int, bool>(id => Run(() => GetTrainingSharesImpl(id)));
            GetTeamTrainings = ReactiveCommand.CreateFromTask<int, bool>(id => Run(() => GetTeamTrainingsImpl(id)));
            TrainingSearch = ReactiveCommand.CreateFromTask<string, bool>(name => Run(() => TrainingSearchImpl(name)));
            VideoSearch = ReactiveCommand.CreateFromTask<string, bool>(name => Run(() => VideoSearchImpl(name)));
            AddTrainingPerson = ReactiveCommand.CreateFromTask<string, bool>(id => Run(() => AddTrainingPersonImpl(id)));
            AddVideoPerson = ReactiveCommand.CreateFromTask<string, bool>(id => Run(() => AddVideoPersonImpl(id)));
            IsFavoriteVideo = ReactiveCommand.CreateFromTask<string, bool>(id => Run(() => IsFavoriteVideoImpl(id)));
            DeleteTrainingPerson = ReactiveCommand.CreateFromTask<PlannerTraining, bool>(t => Run(() => DeleteTrainingPersonImpl(t)));
            DeletePersonVideo = ReactiveCommand.CreateFromTask<Video, bool>(v => Run(() => DeletePersonVideoImpl(v)));
            CreateVideo = ReactiveCommand.CreateFromTask<Video, bool>(v => Run(() => CreateVideoImpl(v)));
            AddTeamTraining = ReactiveCommand.CreateFromTask<PlannerTeamTraining, bool>(t => Run(() => AddTeamTrainingImpl(t)));
            AddTrainingShare = ReactiveCommand.CreateFromTask<Tuple<int, List<PersonDTO>>, bool>(s => Run(() => AddTrainingShareImpl(s)));
            DeleteTrainingShare = ReactiveCommand.CreateFromTask<Tuple<string, int>, bool>(s => Run(() => DeleteTrainingShareImpl(s)));
            GetPersonsForShare = ReactiveCommand.CreateFromTask<Tuple<string, string, string>, bool>(s => Run(() => GetPersonsForShareImpl(s)));
        }


        /// <summary>
        /// The same call as PlannerViewModel.LoadCategories (GetVideosCategories).
        /// </summary>
        private async Task<bool> GetVideoCategoriesImpl()
        {
            ServiceProxy<string> svc = new ServiceProxy<string>("GetVideosCategories") { Format = DataFormat.Xml };
            string xml = await svc.Get();
            List<VideoCategory> categories = xml != null ? VideoCategory.ParseSingle(xml) : null;
            if (categories == null)
            {
                return false;
            }
            VideoCategories = categories;
            return true;
        }

        private async Task<bool> GetCategoriesAndThemesImpl()
        {
            List<Theme> themes = await GetJson<List<Theme>>("GetVideosThemes");
            if (themes == null || !await GetVideoCategoriesImpl())
            {
                return false;
            }
            VideoThemes = themes;
            UpdatededCateAndTheme = true;
            return true;
        }

        private async Task<bool> GetMyVideosImpl()
        {
            return SetIfNotNull(await GetJson<List<Video>>("GetVideosByPerson", personId), x => Videos = x);
        }

        /// <summary>
        /// The clubs come from GetClubsByUser (as in CourseViewModel) and the squads from GetSquads.
        /// </summary>
        private async Task<bool> GetClubsAndSquadsImpl()
        {
            List<Club> clubs = await GetJson<List<Club>>("GetClubsByUser", userId);
            ServiceProxy<string> svc = new ServiceProxy<string>("GetSquads") { Format = DataFormat.Xml };
            svc.AddRequestParameter(userId);
            string xml = await svc.Get();
            List<SquadDTO> squads = xml != null ? SquadDTO.GetList(XDocument.Parse(xml).Root.StripNameSpaces()) : null;
            if (clubs == null || squads == null)
            {
                return false;
            }
            UserClubs = clubs;
            UserSquads = squads;
            UpdatededClubsAndSquads = true;
            return true;
        }

        private async Task<bool> GetTrainingByCatImpl(int categoryId)
        {
            return SetIfNotNull(await GetJson<PlannerTrainingCategory>("GetTrainingCategory", categoryId, personId), x => SelectedTrainingCategory = x);
        }

        /// <summary>
        /// Loads whether the person has the training as a favourite into Result, then the training.
        /// </summary>
        private async Task<bool> GetTrainingByIdImpl(int trainingId)
        {
            Result = await GetJson<bool?>("GetIsTrainingAddedPerson", trainingId, personId);
            return SetIfNotNull(await GetJson<PlannerTraining>("GetTrainingById", trainingId, personId), x => SelectedTraining = x);
        }

        private async Task<bool> GetTrainingSharesImpl(int trainingId)
        {
            return SetIfNotNull(await GetJson<List<TrainingShares>>("GetTrainingShares", trainingId), x => TrainingShares = x);
        }

        private async Task<bool> GetTeamTrainingsImpl(int teamId)
        {
            return SetIfNotNull(await GetJson<List<PlannerTeamTraining>>("GetTeamTrainings", teamId), x => TeamTrainings = x);
        }

        private async Task<bool> TrainingSearchImpl(string name)
        {
            PostPayload payload = SearchPayload(name);
            return SetIfNotNull(await PostJson<List<PlannerTraining>>("SearchTrainings", payload), x => TrainingList = x);
        }

        private async Task<bool> VideoSearchImpl(string name)
        {
            PostPayload payload = SearchPayload(name);
            payload.AddItem("Theme", SelectedTheme != null ? SelectedTheme.Id : 0);
            return SetIfNotNull(await PostJson<List<Video>>("SearchVideos", payload), x => Videos = x);
        }

        private PostPayload SearchPayload(string name)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Name", name);
            payload.AddItem("Category", SelectedCategory?.ID ?? "0");
            payload.AddItem("Person", personId);
            payload.AddItem("ShowFavorite", ShowFavorite);
            payload.AddItem("ShowPrivate", ShowPrivate);
            return payload;
        }

        private async Task<bool> AddTrainingPersonImpl(string trainingId)
        {
            DBReturnDTO reply = await PostJson<DBReturnDTO>("InsertTrainingPerson", PersonPayload("Training", trainingId));
            if (reply.IsSuccess)
            {
                Result = true;
            }
            UpdateSharingResult = reply;
            return reply.IsSuccess;
        }

        private async Task<bool> DeleteTrainingPersonImpl(PlannerTraining training)
        {
            DeletedTrainingResponse = await PostJson<DBReturnDTO>("DeleteTrainingPerson", PersonPayload("Training", training.Id));
            return DeletedTrainingResponse.IsSuccess;
        }

        private async Task<bool> AddVideoPersonImpl(string videoId)
        {
            DBReturnDTO reply = await PostJson<DBReturnDTO>("InsertVideoPerson", PersonPayload("Video", videoId));
            if (reply.IsSuccess)
            {
                IsSelectedVideoFav = true;
            }
            UpdateSharingResult = reply;
            return reply.IsSuccess;
        }

        private async Task<bool> IsFavoriteVideoImpl(string videoId)
        {
            return SetIfNotNull(await GetJson<bool?>("GetIsVideoAddedPerson", videoId, personId), x => IsSelectedVideoFav = x);
        }

        private async Task<bool> DeletePersonVideoImpl(Video video)
        {
            DBReturnDTO reply = await PostJson<DBReturnDTO>("DeleteVideoPerson", PersonPayload("Video", video.Id));
            if (reply.IsSuccess)
            {
                IsSelectedVideoFav = false;
            }
            DeletedVideoResponse = reply;
            return reply.IsSuccess;
        }

        private PostPayload PersonPayload(string name, string id)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem(name, id);
            payload.AddItem("Person", personId);
            return payload;
        }

        private async Task<bool> CreateVideoImpl(Video video)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Id", video.Id);
            payload.AddItem("Name", video.Name);
            payload.AddItem("Description", video.Description);
            payload.AddItem("LinkYoutube", video.LinkYoutube);
            payload.AddItem("Person", personId);
            payload.AddItem("User", userId);
            payload.AddItem("Themes", IdList("Theme", (video.Themes ?? new List<Theme>()).Select(x => x.Id.ToString())));
            payload.AddItem("Categories", IdList("Category", (video.Categories ?? new List<VideoCategory>()).Select(x => x.ID)));
            UpdateSharingResult = await PostJson<DBReturnDTO>("InsertVideo", payload);
            return UpdateSharingResult.IsSuccess;
        }

        /// <summary>
        /// A missing date is sent empty, a set one as ticks.
        /// </summary>
        private async Task<bool> AddTeamTrainingImpl(PlannerTeamTraining teamTraining)
        {
            bool hasDate = teamTraining.Date.HasValue && teamTraining.Date.Value != DateTime.MinValue;
            PostPayload payload = new PostPayload();
            payload.AddItem("Team", teamTraining.TeamId);
            payload.AddItem("Training", teamTraining.Training.Id);
            payload.AddItem("Date", hasDate ? teamTraining.Date.Value.Ticks.ToString() : "");
            payload.AddItem("FromTime", teamTraining.FromTime);
            payload.AddItem("ToTime", teamTraining.ToTime);
            payload.AddItem("User", userId);
            TeamTrainingCreated = await PostJson<DBReturnDTO>("InsertTeamTraining", payload);
            return TeamTrainingCreated.IsSuccess;
        }

        private async Task<bool> GetPersonsForShareImpl(Tuple<string, string, string> search)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Club", search.Item1);
            payload.AddItem("Name", search.Item2);
            payload.AddItem("Squad", search.Item3);
            payload.AddItem("Person", personId);
            return SetIfNotNull(await PostJson<List<PersonDTO>>("GetPersonsForShare", payload), x => PersonsForShare = x);
        }

        private async Task<bool> AddTrainingShareImpl(Tuple<int, List<PersonDTO>> share)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Training", share.Item1);
            payload.AddItem("User", userId);
            payload.AddItem("Persons", IdList("Person", share.Item2.Select(x => x.Id.ToString())));
            AddedShareResult = await PostJson<DBReturnDTO>("InsertTrainingShares", payload);
            return AddedShareResult.IsSuccess;
        }

        /// <summary>
        /// Item1 is the share id, Item2 the training whose shares are reloaded afterwards.
        /// </summary>
        private async Task<bool> DeleteTrainingShareImpl(Tuple<string, int> share)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Id", share.Item1);
            payload.AddItem("User", userId);
            DBReturnDTO reply = await PostJson<DBReturnDTO>("DeleteTrainingShare", payload);
            return reply.IsSuccess && await GetTrainingSharesImpl(share.Item2);
        }

        private static bool SetIfNotNull<T>(T value, Action<T> set)
        {
            if (value == null)
            {
                return false;
            }
            set(value);
            return true;
        }

        /// <summary>
        /// GET {method}/{value}/.../json; null when the call fails.
        /// </summary>
        internal static async Task<T> GetJson<T>(string method, params object[] values)
        {
            ServiceProxy<string> svc = new ServiceProxy<string>(method) { Format = DataFormat.Json };
            foreach (object value in values)
            {
                svc.AddRequestParameter(Convert.ToString(value));
            }
            string json = await svc.Get();
            return json != null ? JsonConvert.DeserializeObject<T>(json) : default(T);
        }

        /// <summary>
        /// POST to {method}/json; a reply that is not JSON (a failed post) throws.
        /// </summary>
        internal static async Task<T> PostJson<T>(string method, PostPayload payload)
        {
            ServiceProxy<string> svc = new ServiceProxy<string>(method) { Format = DataFormat.Json };
            string json = await svc.Post(payload, 10);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Nested list of ids, as the course payment sends its modules: &lt;Video&gt;&lt;Id&gt;5&lt;/Id&gt;&lt;/Video&gt;...
        /// </summary>
        internal static string IdList(string itemName, IEnumerable<string> ids)
        {
            PostPayload list = new PostPayload();
            foreach (string id in ids)
            {
                PostPayload item = new PostPayload();
                item.AddItem("Id", id);
                list.AddItem(itemName, item.ToNestedXml(true));
            }
            return list.ToNestedXml(true);
        }
    }
}
