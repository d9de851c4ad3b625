/*
 * Hosts a tabbed screen for one match: intent extras give the match id and flags, and these decide
 * which tabs are built. Each tab runs its own sub-activity, which gets the match id as an extra. A
 * message-bus subscription and the tab-change handler add and remove one shared navigation-bar
 * button, found by a fixed view id. The match id and flags are saved to the instance-state bundle
 * as JSON and read back on restore, so a recreated activity keeps the same values.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.ViewModel;
using ReactiveUI;

namespace SyteRo.Activities.MatchInfo
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "MatchInfoTabViews", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MatchInfoTabViews : BaseTabActivity
    {

        /// <summary>
        /// Tab indicator views keyed by a short name ("info", "home_team", "away_team", "ref",
        /// "del-resultater"); it is filled in SetupTabBar and emptied in OnDestroy.
        /// </summary>
        private Dictionary<String, View> tabViews = new Dictionary<String, View>();

        private string matchId;
        private string clubName;
        private bool isBeach;
        private bool isRef;
        private bool hasMatchResult;
        /// <summary>
        /// Subscription to the "AddMatchResultBtn" bus message; it lives from OnCreate until
        /// OnDestroy disposes it.
        /// </summary>
        private IDisposable disposable;

        /// <summary>
        /// Holds the fields that make up the saved state; OnSaveInstanceState writes it to JSON and
        /// RestoreSavedInstanceState reads it back.
        /// </summary>
        class saveableData
        {
            public string matchId;
            public string clubName;
            public bool isBeach;
            public bool isRef;
            public bool hasMatchResult;
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            recoverFromSavedInstanceState = true;
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ctrlTabView);

            base.FindViewById<ImageView>(Resource.Id.lgImg).LoadImageResource(this, Resource.Drawable.Logo);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout1);
            // The subscription starts before the extras are read, and AddMatchResultBtn uses
            // matchId and hasMatchResult when it runs, so a message that comes during OnCreate
            // would see them unset.
            disposable = MessageBus.Current.Listen<object>("AddMatchResultBtn").Subscribe(x => AddMatchResultBtn());

            // A missing extra keeps the field's default value: null for matchId, false for the
            // flags.
            if (this.Intent.HasExtra("matchId"))
                matchId = this.Intent.Extras.GetString("matchId");

            if (this.Intent.HasExtra("isRef"))
                isRef = this.Intent.Extras.GetBoolean("isRef");

            if (this.Intent.HasExtra("hasMatchResult"))
                hasMatchResult = this.Intent.Extras.GetBoolean("hasMatchResult");

            if (this.Intent.HasExtra("isBeach"))
            {
                isBeach = this.Intent.Extras.GetBoolean("isBeach");
            }
            else
            {
                isBeach = false;
            }
                

            // The title of the first tab is set here, because TabHost_TabChanged is only attached
            // at the end of SetupTabBar.
            Title = "Kamp Info";
            SetTitle(Title);
            SetupNavigationBar(true, true, false);
            SetupTabBar();
        }

        protected override void OnDestroy()
        {
            tabViews.Clear();
            disposable.Dispose();
            base.OnDestroy();
        }

        protected override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            saveableData data = new saveableData();

            data.matchId = matchId;
            data.clubName = clubName;
            data.isBeach = isBeach;
            data.isRef = isRef;
            data.hasMatchResult = hasMatchResult;

            outState.PutString("saved_Data", data.ToJson());
            base.OnSaveInstanceState(outState);
        }

        protected override void RestoreSavedInstanceState(Android.OS.Bundle savedInstanceState)
        {
            base.RestoreSavedInstanceState(savedInstanceState);
            saveableData data = savedInstanceState.GetObjectFromJson<saveableData>("saved_Data");
            matchId = data.matchId;
            clubName = data.clubName;
            isBeach = data.isBeach;
            isRef = data.isRef;
            hasMatchResult = data.hasMatchResult;
        }

        /// <summary>
        /// Adds tabs in a fixed order: info, home team and away team always, then referee if isRef,
        /// then sub-results if isBeach. For example, isRef true and isBeach false gives four tabs.
        /// The same steps repeat for each tab: build an indicator view, store it in tabViews, tag a
        /// TabSpec, and give it an intent to the matching sub-activity with matchId.
        /// </summary>
        void SetupTabBar()
        {
            try
            {

                View view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Kamp info", Resource.Drawable.info);
                tabViews["info"] = view;
                // This spec is tagged "Kamp info" while its tabViews key is "info", so the switch
                // in TabHost_TabChanged checks both strings.
                TabHost.TabSpec spec = TabHost.NewTabSpec("Kamp info");
                spec.SetIndicator(view);
                Intent intent = new Intent(this, typeof(MatchInfoSubViews.MatchInfoActivity));
                intent.PutExtra("matchId", matchId);
                spec.SetContent(intent);
                TabHost.AddTab(spec);

                view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Hjemmehold", Resource.Drawable.ic_users);
                tabViews["home_team"] = view;
                spec = TabHost.NewTabSpec("home_team");
                spec.SetIndicator(view);
                intent = new Intent(this, typeof(MatchInfoSubViews.MatchInfoHome));
                intent.PutExtra("matchId", matchId);
                spec.SetContent(intent);
                TabHost.AddTab(spec);

                view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Udehold", Resource.Drawable.ic_users);
                tabViews["away_team"] = view;
                spec = TabHost.NewTabSpec("away_team");
                spec.SetIndicator(view);
                intent = new Intent(this, typeof(MatchInfoSubViews.MatchInfoAway));
                intent.PutExtra("matchId", matchId);
                spec.SetContent(intent);
                TabHost.AddTab(spec);

                if (isRef)
                {
                    view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Diæt m.v.", Resource.Drawable.ic_clock);
                    tabViews["ref"] = view;
                    spec = TabHost.NewTabSpec("ref");
                    spec.SetIndicator(view);
                    intent = new Intent(this, typeof(MatchInfoSubViews.MatchInfoReferee));
                    intent.PutExtra("matchId", matchId);
                    spec.SetContent(intent);
                    TabHost.AddTab(spec);
                }

                if (isBeach)
                {
                    view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Delresultater", Resource.Drawable.ic_scoreboard);
                    tabViews["del-resultater"] = view;
                    spec = TabHost.NewTabSpec("del-resultater");
                    spec.SetIndicator(view);
                    intent = new Intent(this, typeof(MatchInfoSubViews.MatchInfoSubResults));
                    intent.PutExtra("matchId", matchId);
                    spec.SetContent(intent);
                    TabHost.AddTab(spec);
                }

                
                // Attached only after all tabs exist, so adding tabs does not run the handler.
                TabHost.TabChanged += TabHost_TabChanged;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return;
            }
        }

        /// <summary>
        /// Runs on each tab switch. It first removes the button that has id 80085, then sets the
        /// title for the new tab, and for the referee tab adds a new "Opdater" button. As a result
        /// a button added on one tab does not carry over to the next.
        /// </summary>
        private void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
        {
            HideProgress();

            ((ViewGroup)(FindViewById<RelativeLayout>(Resource.Id.contentLayout1))).RemoveView(FindViewById(80085));

            switch (e.TabId)
            {
                case "info":
                case "Kamp info":
                    SetTitle("Kamp Info");
                    break;

                case "home_team":                    
                    SetTitle("Hjemmehold");
                    break;

                case "away_team":
                    SetTitle("Udehold");
                    break;

                // A new button and click handler are created each time this tab is selected; the
                // button from the previous selection was removed at the top of this method.
                case "ref":
                    SetTitle("Diæt m.v.");

                    GradientButton navBtn = NavigationTextBtn("Opdater");
                    navBtn.Click += (s, a) =>
                            MessageBus.Current.SendMessage<object>(null, "MatchInfoRefUpdate");
                    break;

                case "del-resultater":
                    SetTitle("Delresultater");
                    break;
            }
        }

        /// <summary>
        /// Runs on each "AddMatchResultBtn" message. It adds the "Resultat" button only when a user
        /// is logged in, the match has no result yet, and the currently selected match allows
        /// result editing; otherwise it does nothing.
        /// </summary>
        void AddMatchResultBtn()
        {
            var isLoggedIn = UserAccount.IsLoggedIn();

            if (isLoggedIn && hasMatchResult == false && Global.GetInstance().currentlySelectedMatch.ShowEditMatchResult == true)
            {

                GradientButton navBtn = NavigationTextBtn("Resultat");
                navBtn.Click += (s, a) =>
                {
                    // Each click replaces the shared MatchReport on the Global instance with a new
                    // one for this match and the logged-in user's id, rather than passing data
                    // through the intent.
                    Global.GetInstance().MatchReport = new MatchReportModel
                    {
                        DeviceId = Global.GetInstance().DeviceId,
                        MatchId = matchId,
                        MatchInfo = new MatchInfoViewModelOLD(matchId, (UserAccount.GetUserId()).ToString())
                    };

                    // The report's view model is then pointed at the currently selected match, and
                    // reportByNUmber is cleared before UpdateMatchActivity starts.
                    Global.GetInstance().MatchReport.MatchInfo.MatchInfo = Global.GetInstance().currentlySelectedMatch;
                    Global.GetInstance().MatchReport.reportByNUmber = false;
                    StartActivity(new Intent(this, typeof(UpdateMatch.UpdateMatchActivity)));
                };
            }
        }

        /// <summary>
        /// Builds a 60×40 bar button, places it at the right of contentLayout1 and centres it
        /// vertically, then returns it so the caller can attach a Click handler.
        /// </summary>
        public GradientButton NavigationTextBtn(string title)
        {
            var gui = GlobalUI.Instance;
            GradientButton addButton = new GradientButton(this,
                                                60.Pixels(), 40.Pixels(), title,
                                                GradientButton.ButtonType.BarButton,
                                                GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                                                35.SpecialPixels(), gui.BarButtonCornerRadius, true,
                                                new int[]{2.Pixels(), 2.Pixels(), 2.Pixels(), 2.Pixels()});
            // TabHost_TabChanged looks the button up by this shared id to remove it, so every
            // button made here uses the same id.
            addButton.Id = 80085;

            (addButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (addButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);

            ((ViewGroup)(FindViewById<RelativeLayout>(Resource.Id.contentLayout1))).AddView(addButton);
            return addButton;
        }
    }
}
