/*
 * Two ways of showing the club search and the venue search. SearchActivity builds a tab host with
 * two tabs, each launching its own sub-activity, and retitles the screen when the tab changes.
 * SearchActivity2 places a segmented control in one layout, stacks both search views below it, and
 * cross-fades between them when a segment is picked. In SearchActivity2, OnCreate must create the
 * segmented control before the views, because the views are anchored below it by its id.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Content.PM;
using TalreLio.DAL.SQLite.Entity;
using SyteRo.Helper;

namespace SyteRo.Activities.Search
{
    /// <summary>
    /// Portrait only; AdjustResize makes the window resize when the soft keyboard appears.
    /// </summary>
    [Activity(Label = "SearchActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class SearchActivity : BaseTabActivity
    {
        /// <summary>
        /// Tab indicator views keyed by the same tags used for the tab specs; cleared in OnDestroy.
        /// </summary>
        private Dictionary<string, View> tabViews = new Dictionary<string, View>();

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the FindViewById lookups; the found container is
            // stored in the inherited contentLayout field.
            this.SetContentView(Resource.Layout.tabcontainerlayout);
            this.FindViewById<ImageView>(Resource.Id.icon).LoadImageResource(this, Resource.Drawable.search_title_icon);
            contentLayout = this.FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            SetTitle("Søg forening");
            SetupNavigationBar(true, true);

            // Tabs are built last, once the layout and title exist.
            SetupTabBar();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            tabViews.Clear();
        }

        //--> TabBar - relies on TabActivity (BaseTabActivity)

        void SetupTabBar()
        {
            // A failure while building tabs is only written to the console, so the screen can open
            // with fewer tabs than intended.
            try
            {
                //UNION
                var tab = UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Søg Forening", Resource.Drawable.tab_search_union);

                tabViews["union"] = tab;

                // This tag is the TabId seen later in TabHost_TabChanged, so the two strings must
                // stay identical.
                var spec = TabHost.NewTabSpec("union");
                spec.SetIndicator(tab);

                // The tab's content is a separate activity that the tab host starts from this
                // intent.
                var intent = new Intent(this, typeof(TabBarSubViews.SearchClubActivity));
                spec.SetContent(intent);

                TabHost.AddTab(spec);

                //VENUE
                tab = UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Søg Spillested", Resource.Drawable.tab_search_venue);

                tabViews["venue"] = tab;

                spec = TabHost.NewTabSpec("venue");
                spec.SetIndicator(tab);

                intent = new Intent(this, typeof(TabBarSubViews.SearchVenueActivity));
                spec.SetContent(intent);

                TabHost.AddTab(spec);

                // Attached after both tabs are added; the title for the first tab was already set
                // in OnCreate.
                TabHost.TabChanged += new System.EventHandler<TabHost.TabChangeEventArgs>(TabHost_TabChanged);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
        {
            // A tab id matching neither case leaves the title unchanged.
            switch (e.TabId)
            {
                case "union":
                    SetTitle("Søg forening");
                    break;

                case "venue":
                    SetTitle("Søg spillested");
                    break;
            }
        }
    }
}

namespace SyteRo.Activities.Search
{
    /// <summary>
    /// Single-activity search screen: both search views live in contentLayout and are shown one at
    /// a time under a segmented control.
    /// </summary>
    [Activity(Label = "SearchActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class SearchActivity2 : BaseActivity
    {
        Dictionary<string, View> tabViews = new Dictionary<string, View>();
        SearchVenueView searchVenueView;
        SearchClubView SearchClubView;

        CustomUIControl.SegmentedControl segmentedControl;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.searchlayout);
            this.FindViewById<ImageView>(Resource.Id.icon).LoadImageResource(this, Resource.Drawable.search_title_icon);
            contentLayout = this.FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            SetTitle("Søg");
            SetupNavigationBar(true, true);
            // Bottom bar is hidden, unlike in SearchActivity.
            HideBottomBar();

            // Order matters: SetupViews adds rules that place both views below the segmented
            // control's id, so the control must exist first.
            SetupSegmentedControl();
            SetupViews();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            tabViews.Clear();
        }

        void SetupSegmentedControl()
        {
            segmentedControl = new CustomUIControl.SegmentedControl(this, false);
            // The fixed id is what SetupViews uses as the anchor for LayoutRules.Below.
            segmentedControl.Id = 50001;

            // The second argument is the tag that segmentedControl_OnSegmentSelected switches on.
            segmentedControl.AddSegment("Hold", "teams");
            segmentedControl.AddSegment("Spillesteder", "venues");

            segmentedControl.OnSegmentSelected += segmentedControl_OnSegmentSelected;

            contentLayout.AddView(segmentedControl);
            // Init runs after the control is added to contentLayout, with 10 dp converted to
            // pixels.
            segmentedControl.Init(DisplayHelper.GetPixelsFromDips(10));
        }

        /// <summary>
        /// Hides any progress indicator first, then shows the view for the selected segment's tag;
        /// a tag other than "teams" or "venues" changes nothing.
        /// </summary>
        void segmentedControl_OnSegmentSelected(object sender, EventArgs e)
        {
            HideProgress();

            var coreSettings = CoreSettings.GetSingle(1);
            var sc = sender as CustomUIControl.SegmentedControl;

            switch (sc.SelectedSegment.Tag.ToString())
            {
                case "teams":
                    ShowTeams();
                    break;

                case "venues":
                    ShowVenues();
                    break;
            }
        }

        /// <summary>
        /// Both views fill the parent below the segmented control with a top margin from
        /// Pixels(10); the club view starts visible and the venue view invisible, so club search
        /// shows until a segment is chosen.
        /// </summary>
        void SetupViews()
        {
            //VENUES
            this.searchVenueView = new SearchVenueView(this);
            searchVenueView.LayoutParameters = new RelativeLayout.LayoutParams(SyteRo.Classes.LP.MatchParent, SyteRo.Classes.LP.MatchParent);
            (searchVenueView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, segmentedControl.Id);
            (searchVenueView.LayoutParameters as ViewGroup.MarginLayoutParams).TopMargin = AndroidViewExtensions.Pixels(10);
            searchVenueView.Visibility = ViewStates.Invisible;
            contentLayout.AddView(searchVenueView);

            //TEAMS
            this.SearchClubView = new SearchClubView(this);
            this.SearchClubView.LayoutParameters = new RelativeLayout.LayoutParams(SyteRo.Classes.LP.MatchParent, SyteRo.Classes.LP.MatchParent);
            (SearchClubView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, segmentedControl.Id);
            (SearchClubView.LayoutParameters as ViewGroup.MarginLayoutParams).TopMargin = AndroidViewExtensions.Pixels(10);
            SearchClubView.Visibility = ViewStates.Visible;
            contentLayout.AddView(SearchClubView);
        }

        /// <summary>
        /// Fades the venue view out and sets it Gone, and fades the club view in and sets it
        /// Visible, both with duration argument 300; ShowVenues mirrors this.
        /// </summary>
        void ShowTeams()
        {
            searchVenueView.FadeAlphaTo(0, 300, ViewStates.Gone);

            SearchClubView.FadeAlphaTo(100, 300, ViewStates.Visible);
        }

        void ShowVenues()
        {
            SearchClubView.FadeAlphaTo(0, 300, ViewStates.Gone);

            searchVenueView.FadeAlphaTo(100, 300, ViewStates.Visible);
        }
    }
}
