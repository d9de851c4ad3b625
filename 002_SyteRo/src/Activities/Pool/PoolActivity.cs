/*
 * Hosts a four-tab pool screen (match program, standings, pool info, team info), and each tab
 * starts its own activity. It keeps the screen title and the analytics page name in step with the
 * selected tab. OnCreate builds the tabs and records whether GlobalUI.Instance.TeamId holds a
 * team. It also starts a background load of the pool's info. When that data arrives, it is stored
 * in Global.Instance.PoolInfo, and a badge appears on the pool info tab if the pool has a comment.
 * OnResume and every tab switch send a page view, and OnDestroy clears the stored pool info again.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Pool.TabBarSubViews;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.ViewModel;
using System;
using System.Collections.Generic;
using TabHost = Android.Widget.TabHost;

namespace SyteRo.Activities.Pool
{
    [Activity(Label = "Pulje", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PoolActivity : BaseTabActivity
    {
        /// <summary>
        /// Indicator views keyed by tab id, filled by SetupTabBar in the order the tabs are added;
        /// ReadCommentForBadge walks this dictionary to find the pool info tab's position.
        /// </summary>
        private Dictionary<string, Android.Views.View> tabViews = new Dictionary<string, View>();
        /// <summary>
        /// Second half of the tracked page name, e.g. "Position" or "TeamPosition"; it starts as
        /// "MatchProgram" to match the first tab.
        /// </summary>
        private string trackingSubName;
        /// <summary>
        /// Fixed at creation from the team id; it selects the Team-prefixed tracking names for the
        /// match program and standings tabs only.
        /// </summary>
        private bool isTeam;

        protected override void OnCreate(Bundle bundle)
        {
            base.recoverFromSavedInstanceState = true;

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PoolTabs_Layout);

            this.contentLayout = this.FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            FindViewById<ImageView>(Resource.Id.backgroundImage).LoadImageResource(this, Resource.Drawable.BackImage);

            this.isTeam = !GlobalUI.Instance.TeamId.IsNullEmptyOrWhiteSpace();

            this.trackingSubName = "MatchProgram";

            this.SetTitle("Kampprogram");

            this.SetupNavigationBar(true, true, false);

            this.SetupTabBar();

            // Runs after SetupTabBar because the badge callback looks up the tab views created
            // there.
            ReadCommentForBadge();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.tabViews.Clear();
            // Drops the pool info stored by the badge load so it is not kept after this screen
            // closes.
            Global.Instance.PoolInfo = null;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Tracks on every resume, so each return to this screen counts as another page view
            // for the current tab.
            this.GATrack();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        protected override void RestoreSavedInstanceState(Bundle savedInstanceState)
        {
            base.RestoreSavedInstanceState(savedInstanceState);
        }

        /// <summary>
        /// Sends a page view named KindOfPool + "/" + trackingSubName, e.g. "X/Position" when
        /// KindOfPool is "X". PoolId is always sent, and TeamId only when it has visible
        /// characters. Any exception, such as from an unset Pool, is swallowed, so tracking cannot
        /// interrupt the screen.
        /// </summary>
        private void GATrack()
        {
            try
            {
                if (GlobalUI.Instance.TeamId.HasVisibleCharacters())
                {
                    AppAnalyticsTracker.TrackPageView(Global.Instance.KindOfPool + "/" + this.trackingSubName,
                                                      new AlreTor.Analytics.Core.AnalyticsTrackingParameter("TeamId", GlobalUI.Instance.TeamId),
                                                      new AlreTor.Analytics.Core.AnalyticsTrackingParameter("PoolId", Global.Instance.Pool.ID));
                }
                else
                {
                    AppAnalyticsTracker.TrackPageView(Global.Instance.KindOfPool + "/" + this.trackingSubName,
                                                      new AlreTor.Analytics.Core.AnalyticsTrackingParameter("PoolId", Global.Instance.Pool.ID));
                }
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Each tab id serves as the tabViews key and the TabSpec tag, and TabHost_TabChanged
        /// switches on the same strings, so renaming one means changing all three. Each tab's
        /// content is an Intent for its sub-activity.
        /// </summary>
        private void SetupTabBar()
        {
            try
            {
                Android.Widget.TabHost.TabSpec tab;
                Android.Views.View tabView;

                tabView = SyteRo.Helper.UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Kampprogram", Resource.Drawable.tab_bar_match);
                this.tabViews["match_program"] = tabView;
                tab = TabHost.NewTabSpec("match_program");
                tab.SetIndicator(tabView);
                tab.SetContent(new Android.Content.Intent(this, typeof(PoolMatchProgramActivity)));
                this.TabHost.AddTab(tab);

                tabView = SyteRo.Helper.UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Stilling", Resource.Drawable.tab_bar_position);
                this.tabViews["position"] = tabView;
                tab = TabHost.NewTabSpec("position");
                tab.SetIndicator(tabView);
                tab.SetContent(new Android.Content.Intent(this, typeof(PositionActivity)));
                this.TabHost.AddTab(tab);

                tabView = SyteRo.Helper.UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Pulje info", Resource.Drawable.tab_bar_info);
                this.tabViews["pool_info"] = tabView;
                tab = TabHost.NewTabSpec("pool_info");
                tab.SetIndicator(tabView);
                tab.SetContent(new Android.Content.Intent(this, typeof(PoolInfoActivity)));
                this.TabHost.AddTab(tab);

                tabView = SyteRo.Helper.UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Hold info", Resource.Drawable.tab_bar_team);
                this.tabViews["team_info"] = tabView;
                tab = TabHost.NewTabSpec("team_info");
                tab.SetIndicator(tabView);
                tab.SetContent(new Android.Content.Intent(this, typeof(TeamInfoActivity)));
                this.TabHost.AddTab(tab);

                // Subscribed only after all four tabs exist; from here on, every tab switch
                // updates the title and tracking name.
                TabHost.TabChanged += new EventHandler<Android.Widget.TabHost.TabChangeEventArgs>(TabHost_TabChanged);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Hides any progress indicator left by the previous tab before retitling. An unknown tab
        /// id keeps the previous tracking name, which is then tracked again.
        /// </summary>
        void TabHost_TabChanged(object sender, Android.Widget.TabHost.TabChangeEventArgs e)
        {
            this.HideProgress();

            switch (e.TabId)
            {
                case "match_program":
                    this.SetTitle("Kampprogram");
                    this.trackingSubName = this.isTeam ? "TeamMatchProgram" : "MatchProgram"; break;

                case "position":
                    this.SetTitle("Stilling");
                    this.trackingSubName = this.isTeam ? "TeamPosition" : "Position"; break;

                case "pool_info":
                    this.SetTitle("Pulje info");
                    this.trackingSubName = "PoolInfo"; break;

                case "team_info":
                    this.SetTitle("Hold info");
                    this.trackingSubName = "TeamInfo"; break;

                default: break;
            }

            if (this.trackingSubName.HasVisibleCharacters())
            {
                this.GATrack();
            }
        }

        /// <summary>
        /// Loads pool info for Global.Instance.Pool.ID and shows the pool info tab's badge when its
        /// Comment is not blank. The catch covers only creating the model and starting the load; an
        /// exception inside the later callback is not caught here.
        /// </summary>
        private void ReadCommentForBadge()
        {
            PoolInfoViewModel viewModel = new PoolInfoViewModel("");

            try
            {
                viewModel = new PoolInfoViewModel(Global.Instance.Pool.ID);

                viewModel.OnDataReady += delegate (object sender, ViewModelEventArgs e)
                {
                    // The shared PoolInfo write and the badge change are marshalled onto the UI
                    // thread.
                    this.RunOnUiThread(() =>
                    {
                        Global.Instance.PoolInfo = (sender as PoolInfoViewModel).Data;

                        if (!Global.Instance.PoolInfo.Comment.IsNullEmptyOrWhiteSpace())
                        {
                            int i = 0;
                            // i counts the entries enumerated before "pool_info" and is used as
                            // the child index in TabWidget. With the entries enumerated in
                            // insertion order, i reaches 2, the third tab.
                            foreach (var kv in this.tabViews)
                            {
                                if (kv.Key == "pool_info")
                                {
                                    TabHost.TabWidget.GetChildAt(i).FindViewById<RelativeLayout>(Resource.Id.badge).Visibility = ViewStates.Visible;
                                    break;
                                }
                                i++;
                            }
                        }
                    });
                };

                viewModel.LoadServiceData();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Badge exception > {0}", ex.Message);
            }
        }

        /// <summary>
        /// Adds a placeholder status text to the content layout.
        /// </summary>
        private void RenderNoData()
        {
            this.contentLayout.AddView(UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, "Visning under udvikling"));
        }
    }
}
