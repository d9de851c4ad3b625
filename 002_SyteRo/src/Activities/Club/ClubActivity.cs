/*
 * Hosts two tabs, a team list and club information, each backed by its own activity that is
 * launched with the club id and name taken from the starting intent. The extras are read in
 * OnCreate before the tab bar is built, so both child intents carry them; a missing extra leaves
 * its field null and passes null along. Tab indicator views are kept by tab tag and cleared on
 * destroy. Switching tabs hides any progress display and sets the title to match the selected tag.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Club.TabBarSubViews;

namespace SyteRo.Activities.Club
{
    [Activity(Label = "Forening", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ClubActivity : BaseTabActivity
    {
        /// <summary>
        /// Null unless the launching intent carries a club_id extra; copied unchanged into both tab
        /// intents.
        /// </summary>
        private string clubId;
        private string clubName;
        /// <summary>
        /// Keyed by the same tags used for the tab specs; entries are only written here and cleared
        /// in OnDestroy.
        /// </summary>
        private Dictionary<string, View> tabViews = new Dictionary<string, View>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.tab_club);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);
            FindViewById<ImageView>(Resource.Id.imageview_logo).LoadImageResource(this, Resource.Drawable.header_content);
            // Matches the first tab added, which the tab host shows at start; later titles come
            // from TabHost_TabChanged.
            this.SetTitle("Holdoversigt");
            this.SetupNavigationBar(true, true, false);
            if (this.Intent.HasExtra("club_id"))
            {
                // The id arrives as a string, and both tab activities receive club_id as a string
                // extra and must read it with GetString.
                this.clubId = this.Intent.Extras.GetString("club_id");
            }
            if (this.Intent.HasExtra("club_name"))
            {
                this.clubName = this.Intent.Extras.GetString("club_name");
            }
            // Must follow the extras being read, since each tab intent copies clubId and clubName
            // when it is built.
            SetupTabBar();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Drops the references to the indicator views once the activity is gone.
            tabViews.Clear();
        }

        private void SetupTabBar()
        {
            // Any failure here is only written to the console, so the activity stays open with
            // whatever tabs were added before the exception.
            try
            {

                //Holdoversigt
                View tab_view = SyteRo.Helper.UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Holdoversigt", Resource.Drawable.ic_menu_teams);

                tabViews["club_teams"] = tab_view;

                var intent = new Intent(this, typeof(ClubTeamsActivity));
                intent.PutExtra("club_id", this.clubId);
                intent.PutExtra("club_name", this.clubName);
                // This tag is also the case label in TabHost_TabChanged; renaming one without the
                // other leaves the title unchanged on that tab.
                TabHost.TabSpec spec = TabHost.NewTabSpec("club_teams");
                spec.SetIndicator(tab_view);
                spec.SetContent(intent);
                TabHost.AddTab(spec);

                //Foreningsinfo
                tab_view = SyteRo.Helper.UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Foreningsinfo", Resource.Drawable.ic_menu_club_activities);
            
                tabViews["club_info"] = tab_view;

                intent = new Intent(this, typeof(ClubInfoActivity));
                intent.PutExtra("club_id", this.clubId);
                intent.PutExtra("club_name", this.clubName);
                spec = TabHost.NewTabSpec("club_info");
                spec.SetIndicator(tab_view);
                spec.SetContent(intent);
                TabHost.AddTab(spec);

                TabHost.TabChanged += TabHost_TabChanged;
           
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
        {
            this.HideProgress();
            // A tag that matches neither case keeps the current title.
            switch (e.TabId)
            {
                case "club_teams":
                    this.SetTitle("Holdoversigt");
                    break;
                case "club_info":
                    this.SetTitle("Foreningsinfo");
                    break;
            }
        }

    }
}
