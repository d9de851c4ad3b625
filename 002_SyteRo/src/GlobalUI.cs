/*
 * Holds app-wide UI state in one lazily created shared object: layout sizes, lookup lists for
 * combo buttons, the current team and match, and a few shared views. InitIfNeeded fills Display
 * from an activity's screen metrics the first time it finds Display unset.
 * GetSavedInstanceStateData packs a small subset of this state into a JSON string through the
 * private SavedInstanceStateData class. RestoreSavedInstanceStateData reads that string back and
 * also resets the styling sizes to fixed values. Callers reach the shared object through Instance
 * or GetInstance.
 */
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Content;
using Android.Util;
using Android.Graphics.Drawables;
using SyteRo.CustomUIControl;

namespace SyteRo
{
    using SyteRo.Classes;
    using SyteRo.Helper;
    using static SyteRo.Helper.UIHelper;
    using TalreLio;
    using TalreLio.DAL.WebService.AppService.DTO;
    using Newtonsoft.Json;
    using static Android.Views.ViewGroup;

    public class GlobalUI
    {
        #region Styling Properties

        public DisplayHelper Display { get; set; }
        public long TaskAfterActivityStartupDelay { get; set; }

        public Color RedTextColor { get; set; }
        public int BaseSideMargin { get; set; }
        public int NavigationBarButtonWidth  { get; set; }
        public int NavigationBarButtonHeight { get; set; }
        public int NavigationBarButtonPaddingH { get; set; }
        public int NavigationBarButtonPaddingV { get; set; }

        public int ToolBarButtonHeight { get; set; }
        public int ToolBarButtonPaddingH { get; set; }
        public int ToolBarButtonPaddingV { get; set; }

        public int BarButtonCornerRadius { get; set; }
        public int BarButtonIconMargin { get; set; }

        public int DarkGrayButtonCornerRadius { get; set; }

        public int ComboButtonHeight { get; set; }
        public int ComboButtonCornerRadius { get; set; }

        public int SubHeaderBarCornerRadius { get; set; }
        #endregion
        #region Remove?
        public bool PoolViewSwitchingToTeam { get; set; }
        public PopupWindow PopupWindow { get; set; }
        #endregion

        public string currentMatchID { get; set; }
        public int SegmentedControlHeightDips { get; set; }
        /// <summary>
        /// Recomputed on every read through DisplayHelper.GetPixelsFromDips, so a change to
        /// SegmentedControlHeightDips shows up at once without a separate pixel field to keep in
        /// step.
        /// </summary>
        public int SegmentedControlHeightPixels => DisplayHelper.GetPixelsFromDips(SegmentedControlHeightDips);


        public string ClubLogoRemoteFolder { get; set; }
        /// <summary>
        /// These three lists are written to and read back from the saved JSON; assigning them here
        /// stores the list reference, so every holder of the reference sees changes made through
        /// GlobalUI.
        /// </summary>
        public List<ComboButtonFactory.SpinnerItemData> UnionList;
        public List<ComboButtonFactory.SpinnerItemData> GenderList;
        public List<ComboButtonFactory.SpinnerItemData> DivisionList;
        public string TeamId { get; set; }
        public string MatchID { get; set; }
        public Match currentMatch;
        public string GoogleMapsApiKeyDebug = "YOUR_GOOGLE_MAPS_API_KEY_DEBUG";
        public string GoogleMapsApiKeyDeploy = "YOUR_GOOGLE_MAPS_API_KEY_DEPLOY";

        public Bitmap CameraImage { get; set; }

        #region Singleton & (de)serialization
        public LocationManager LocationManager;
        private static GlobalUI instance;

        /// <summary>
        /// Creates the object on the first call and returns that same object on every later call,
        /// so all screens share one set of values.
        /// </summary>
        public static GlobalUI GetInstance()
        {
            if (instance == null)
            {
                instance = new GlobalUI();
            }

            return instance;
        }

        public static GlobalUI Instance => GetInstance();

        public static void InitIfNeeded(Activity context)
        {
            GlobalUI globalUi = GlobalUI.GetInstance();

            // Settings
            if (GlobalUI.Instance.Display == null)
            {
                // Runs only while Display is null, so later calls, even from a different activity,
                // keep the metrics captured the first time.
                DisplayMetrics displayMetrics = new DisplayMetrics();
                context.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

                globalUi.Display = new DisplayHelper(displayMetrics);
            }
        }

        public void RestoreSavedInstanceStateData(string json)
        {
            // With a null, empty or whitespace string the method returns before touching any
            // member, so the styling sizes below are also left as they were.
            if(json.IsNullEmptyOrWhiteSpace()) return;
            var savedData = JsonConvert.DeserializeObject<SavedInstanceStateData>(json);

            // General
            TaskAfterActivityStartupDelay = 500;
            // The styling sizes are not part of the saved JSON, so they are reset here to fixed
            // values; each literal is turned into an int by the Pixels extension from UIHelper.
            SegmentedControlHeightDips = 32;
            BaseSideMargin = 10.Pixels();
            NavigationBarButtonWidth = 55.Pixels();
            NavigationBarButtonHeight = 50.Pixels();
            NavigationBarButtonPaddingV = 10.Pixels();
            NavigationBarButtonPaddingH = 6.Pixels();

            ToolBarButtonHeight = 60.Pixels();
            ToolBarButtonPaddingV = 14.Pixels();
            ToolBarButtonPaddingH = 7.Pixels();

            BarButtonCornerRadius = 4.Pixels();
            BarButtonIconMargin = 4.Pixels();

            DarkGrayButtonCornerRadius = 4.Pixels();

            ComboButtonHeight = 35.Pixels();
            ComboButtonCornerRadius = 6.Pixels();

            SubHeaderBarCornerRadius = 4.Pixels();


            // Copies back the same ten members that GetSavedInstanceStateData writes, so the two
            // methods must be changed together when a member is added.
            ClubLogoRemoteFolder = savedData.ClubLogoRemoteFolder;
            UnionList = savedData.UnionList;
            GenderList = savedData.GenderList;
            DivisionList = savedData.DivisionList;
            currentMatchID = savedData.currentMatchID;
            currentMatch = savedData.currentMatch;
            navigationHomeBtn = savedData.navigationHomeBtn;
            // Replaces the 32 assigned above with the saved value; a payload without this member
            // deserializes it as 0, which then also makes SegmentedControlHeightPixels 0-based.
            SegmentedControlHeightDips = savedData.SegmentedControlHeightDips;

            TeamId = savedData.TeamId;
            MatchID = savedData.MatchID;
        }

        public string GetSavedInstanceStateData()
        {
            // Only these ten members are filled; every other member of SavedInstanceStateData
            // keeps its initial value in the output.
            var savedData = new SavedInstanceStateData
            {
                ClubLogoRemoteFolder = ClubLogoRemoteFolder,
                UnionList = UnionList,
                GenderList = GenderList,
                DivisionList = DivisionList,
                currentMatchID = currentMatchID,
                currentMatch = currentMatch,
                navigationHomeBtn = navigationHomeBtn,
                SegmentedControlHeightDips = SegmentedControlHeightDips,
                TeamId = TeamId,
                MatchID = MatchID
            };

            // Json.NET writes public fields as well as public properties, so the list fields,
            // currentMatch and navigationHomeBtn are included alongside the properties.
            var str = JsonConvert.SerializeObject(savedData);

            return str;
        }

        // Level of information stored for recovery, kept relatively simple and to only the absolute basics, keeping it "sessionless" and fast
            private class SavedInstanceStateData
        {
            #region Styling Properties

            /// <summary>
            /// Mirrors most members of GlobalUI, but the save and restore pair uses only ten of
            /// them, so the rest carry no data from one call to the other.
            /// </summary>
            public DisplayHelper Display { get; set; }

            public long TaskAfterActivityStartupDelay { get; set; }

            public Color RedTextColor { get; set; }

            public int BaseSideMargin { get; set; }
            public int NavigationBarButtonWidth { get; set; }
            public int NavigationBarButtonHeight { get; set; }
            public int NavigationBarButtonPaddingH { get; set; }
            public int NavigationBarButtonPaddingV { get; set; }

            public int ToolBarButtonHeight { get; set; }
            public int ToolBarButtonPaddingH { get; set; }
            public int ToolBarButtonPaddingV { get; set; }

            public int BarButtonCornerRadius { get; set; }
            public int BarButtonIconMargin { get; set; }

            public int DarkGrayButtonCornerRadius { get; set; }

            public int ComboButtonHeight { get; set; }
            public int ComboButtonCornerRadius { get; set; }

            public int SubHeaderBarCornerRadius { get; set; }

            public bool PoolViewSwitchingToTeam { get; set; }
            public PopupWindow PopupWindow { get; set; }
            #endregion
            #region Remove?

            public string currentMatchID { get; set; }
            public int SegmentedControlHeightDips { get; set; }
            /// <summary>
            /// Here a plain stored value rather than one derived from the dips, and neither save
            /// nor restore sets or reads it.
            /// </summary>
            public int SegmentedControlHeightPixels { get; set; }
            #endregion
            
            
            public string ClubLogoRemoteFolder { get; set; }
            public List<ComboButtonFactory.SpinnerItemData> UnionList;
            public List<ComboButtonFactory.SpinnerItemData> GenderList;
            public List<ComboButtonFactory.SpinnerItemData> DivisionList;
            public string TeamId { get; set; }
            public string MatchID { get; set; }
            public Match currentMatch;
            public string GoogleMapsApiKeyDebug = "YOUR_GOOGLE_MAPS_API_KEY_DEBUG";
            public string GoogleMapsApiKeyDeploy = "YOUR_GOOGLE_MAPS_API_KEY_DEPLOY";

            public Bitmap CameraImage { get; set; }
            public LocationManager LocationManager;
            public GradientButton navigationHomeBtn;
            public GradientButton navigationAdBtn;
            public RelativeLayout contentLayutForUserTabs;
        }
        #endregion
        #region Enums
        /// <summary>
        /// Values corresponding to Build.VERSION_CODES.
        /// </summary>
        public enum BuildVersionCode
        {
            Unknown = 0,
            Base = 1,
            Base_1_1 = 2,
            Cupcake = 3,
            Donut = 4,
            Eclair = 5,
            Eclair_0_1 = 6,
            Eclair_MR1 = 7,
            Froyo = 8,
            Gingerbread = 9,
            Gingerbread_MR1 = 10,
            Honeycomb = 11,
            Honeycomb_MR1 = 12,
            Honeycomb_MR2 = 13,
            IceCreamSandwich = 14,
            IceCreamSandwich_MR1 = 15,
            JellyBean = 16,
            JellyBean_MR1 = 17,
            JellyBean_MR2 = 18,
            KitKat = 19,
            KitKat_Watch = 20,
            /// <summary>
            /// Sits far above the numbered levels, so a version compared against it is never
            /// greater than it.
            /// </summary>
            CurDevelopment = 10000
        }
        public enum ActivityRequestCode
        {
            /// <summary>
            /// Each member has its own value, so a request code cast back to this enum names
            /// exactly one member, with 0 as None.
            /// </summary>
            None = 0,
            CreateUserAccount = 1,
            Camera = 2,
            CameraActivity = 3,
            PickGalleryImage = 4

        }
        public enum BitmapScaleType
        {
            Fit,
            Fill
        }
        #endregion
        /// <summary>
        /// Shared navigation views held on the shared object; of these three, only
        /// navigationHomeBtn goes into the saved JSON and comes back on restore.
        /// </summary>
        public GradientButton navigationHomeBtn;
        public GradientButton navigationAdBtn;
        public RelativeLayout contentLayutForUserTabs;
    }
}
