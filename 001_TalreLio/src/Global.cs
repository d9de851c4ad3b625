using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.DAL.WebService.AppService.DTO.Enums;
using TalreLio.Messaging.TinyMessenger;
using TalreLio.ViewModel;

namespace TalreLio
{
    /// <summary>
    /// App-wide state handed between screens; only the members named in GetSavedInstanceStateData
    /// outlive a restore through JSON.
    /// </summary>
    public class Global
    {
        #region Enums
        [Flags]
        public enum TeamCardOfficial
        {
            None = 0,
            Official1 = 1,
            Official2 = 2,
            Official3 = 4,
            TeamCardResponsible = 8,
            Formand = TeamCardResponsible,
            Scorer = Official1,
            Banelaeder = Official3,
            Tidsseddel = Official2
        }

        public enum DataFormat { Xml, Json, Raw }

        public enum ViewContext { TeamCardPlayerList, TeamCardPlayerListHasIllegalTeam, View = TeamCardPlayerList, Do = TeamCardPlayerListHasIllegalTeam }

        public enum WwwSourceType { Direct, DirectUrl = Direct, Html, HtmlText = Html }

        /// <summary>
        /// Cast to ActionMessage.ActionEvent by the views, so the values follow that enum.
        /// </summary>
        public enum ActionEvent
        {
            TeamCardPlayerListUpdated = Messaging.Messages.ActionMessage.ActionEvent.TeamCardPlayerListUpdated,
            PrintTeamCard = Messaging.Messages.ActionMessage.ActionEvent.TeamCardAddFictitiousPlayer,
            CheckWarningsExist = Messaging.Messages.ActionMessage.ActionEvent.CheckWarningsExist
        }

        public enum BackgroundImage { Dark, Medium }

        public enum DeviceType { Android }

        public enum NavBarButton { None, Add, Check, Close, CloseContextMenu, ContextMenu, Home, Save }

        public enum PoolKind { Kamp, Rakke }

        public enum ViewAnimationCurve { Accel, AccelDecel, Decel }
        #endregion

        public static class Keys
        {
            public const string GoogleeMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        }

        #region Singleton
        private static Global instance;
        private static TeamCardViewModel teamCardViewModel;
        private static JALLALIXActivityViewModel jallalixActivityViewModel;

        public static Global GetInstance()
        {
            if (instance == null)
            {
                instance = new Global();
            }

            return instance;
        }

        public static Global Instance => GetInstance();

        public static bool HasInstance => instance != null;

        /// <summary>
        /// The context is the starting platform screen; the core keeps no reference to it. The
        /// app's database lives in its files folder, where the app keeps its other files.
        /// </summary>
        public static Global Init(object ctx)
        {
            DbFactory.Instance.Initialize(Environment.GetFolderPath(Environment.SpecialFolder.Personal), new[] { typeof(UserAccount), typeof(CoreSettings),
                typeof(FavoriteTeam), typeof(FavoriteVenue), typeof(UserType), typeof(SessionLog), typeof(FacebookUser) });
            // CoreSettings.GetDefault reads and saves the first row, so a new database gets it.
            if (CoreSettings.GetAll()?.Count == 0) new CoreSettings().Save();
            return GetInstance();
        }

        /// <summary>
        /// One view model shared by all team card screens, made on first use. The flag is kept for
        /// the callers; the shared instance is returned either way.
        /// </summary>
        public static TeamCardViewModel GetTeamCardViewModel(bool createIfNeeded = true)
        {
            if (teamCardViewModel == null)
            {
                teamCardViewModel = new TeamCardViewModel();
            }

            return teamCardViewModel;
        }

        public static JALLALIXActivityViewModel GetJALLALIXActivityViewModel()
        {
            if (jallalixActivityViewModel == null)
            {
                jallalixActivityViewModel = new JALLALIXActivityViewModel();
            }

            return jallalixActivityViewModel;
        }

        private Global()
        {
            var asm = typeof(Global).Assembly.GetName();
            AppVersion = new Sys.Version(asm.Version.ToString(3), asm.Version.Revision, asm.Name, false);
            OSVersion = new Sys.Version(Environment.OSVersion.Version.ToString(), 0, Environment.OSVersion.Platform.ToString(), false);
            MessengerHub = new TinyMessengerHub();
            AppPlatform = Pages.Android;
            MaxLongTeamNameLength = 20;
            SplashViewDurationAfterInactivationMS = 2000;
            IsFirstRun = true;
        }
        #endregion

        #region App and device
        public Sys.Version AppVersion { get; set; }
        public Sys.Version OSVersion { get; set; }
        public ITinyMessengerHub MessengerHub { get; private set; }
        public Pages AppPlatform { get; set; }
        public int MaxLongTeamNameLength { get; set; }
        public int SplashViewDurationAfterInactivationMS { get; set; }
        public int UpdateDeviceTokenRetryCount { get; set; }
        public bool IsFirstRun { get; set; }
        public bool IsNavigatingToRoot { get; set; }
        public string DeviceId { get; set; }
        public string TelephonyDeviceId { get; set; }
        string preferredDeviceId;
        public string PreferredDeviceId { get => preferredDeviceId ?? (string.IsNullOrEmpty(TelephonyDeviceId) ? DeviceId : TelephonyDeviceId); set => preferredDeviceId = value; }
        public string TempDownloadFolderPath { get; set; }
        public LoginViewModel LoginViewModel { get; set; }
        #endregion

        #region Hand-over between screens
        public int contaktPersonId { get; set; }
        public string contactPersonName { get; set; }
        public Pool Pool { get; set; }
        public List<Pool> Pools { get; set; }
        public PoolInfo PoolInfo { get; set; }
        public Row Row { get; set; }
        public bool SinglePooledRow { get; set; }
        public PoolKind KindOfPool { get; set; }
        public Post Post { get; set; }
        public Survey Survey { get; set; }
        public Video Video { get; set; }
        public PlannerTeam PlannerTeam { get; set; }
        public List<CourseDTO> CourseSearchResult { get; set; }
        public Match currentlySelectedMatch { get; set; }
        public RefereeCardViewModel refViewModel { get; set; }
        public MatchReportModel MatchReport { get; set; }
        #endregion

        #region (De)serialization
        public void RestoreSavedInstanceStateData(string json)
        {
            if (json.IsNullEmptyOrWhiteSpace()) return;
            var savedData = JsonConvert.DeserializeObject<SavedInstanceStateData>(json);

            DeviceId = savedData.DeviceId;
            TelephonyDeviceId = savedData.TelephonyDeviceId;
            PreferredDeviceId = savedData.PreferredDeviceId;
            TempDownloadFolderPath = savedData.TempDownloadFolderPath;
            contaktPersonId = savedData.contaktPersonId;
            contactPersonName = savedData.contactPersonName;
            Pool = savedData.Pool;
            Pools = savedData.Pools;
            Row = savedData.Row;
            SinglePooledRow = savedData.SinglePooledRow;
            KindOfPool = savedData.KindOfPool;
        }

        public string GetSavedInstanceStateData()
        {
            // This must list the same members that RestoreSavedInstanceStateData reads.
            var savedData = new SavedInstanceStateData
            {
                DeviceId = DeviceId,
                TelephonyDeviceId = TelephonyDeviceId,
                PreferredDeviceId = PreferredDeviceId,
                TempDownloadFolderPath = TempDownloadFolderPath,
                contaktPersonId = contaktPersonId,
                contactPersonName = contactPersonName,
                Pool = Pool,
                Pools = Pools,
                Row = Row,
                SinglePooledRow = SinglePooledRow,
                KindOfPool = KindOfPool
            };

            return JsonConvert.SerializeObject(savedData);
        }

        private class SavedInstanceStateData
        {
            public string DeviceId { get; set; }
            public string TelephonyDeviceId { get; set; }
            public string PreferredDeviceId { get; set; }
            public string TempDownloadFolderPath { get; set; }
            public int contaktPersonId { get; set; }
            public string contactPersonName { get; set; }
            public Pool Pool { get; set; }
            public List<Pool> Pools { get; set; }
            public Row Row { get; set; }
            public bool SinglePooledRow { get; set; }
            public PoolKind KindOfPool { get; set; }
        }
        #endregion
    }
}
