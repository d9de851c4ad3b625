/*
 * Hosts three child activities (search, the user's own list, and search settings) as tabs under a
 * shared navigation bar. OnCreate loads the layout and logo, sets up the bar and an initial title,
 * builds the tabs, then listens for "GoToTab" messages on the ReactiveUI message bus so other code
 * can switch tabs by index. Each tab's tag is also its title, which the TabChanged handler
 * applies.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Course.CourseSubViews;
using SyteRo.Helper;

namespace SyteRo.Activities.Course
{
    [Activity(Label = "CourseTabViews", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CourseTabActivity : BaseTabActivity
    {
        /// <summary>
        /// Indicator views keyed by the same strings used as tab tags; filled in SetupTabBar and
        /// emptied in OnDestroy.
        /// </summary>
        private Dictionary<string, View> tabViews = new Dictionary<string, View>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set the home view.
            SetContentView(Resource.Layout.CourseViewLayout);
            this.FindViewById<ImageView>(Resource.Id.logoImageView).LoadImageResource(this, Resource.Drawable.handball_logo);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.CourseContentLayout);

            SetupNavigationBar(true, true, false);
            // Set by hand because the first tab becomes current before TabChanged is subscribed,
            // so the handler never titles it.
            this.SetTitle("Søg");

            SetupTabBar();

            // The int is a tab index in the order tabs are added: 0 is "Søg", 1 "Mine", 2
            // "Indstillinger".
            valueObservables.Add(ReactiveUI.MessageBus.Current.Listen<int>("GoToTab").Subscribe(x => { ChangeTab(x); }));
        }

        public void ChangeTab(int i)
        {
            // Moving to a different index raises TabChanged, which updates the title.
            TabHost.CurrentTab = i;
        }

        protected override void OnDestroy()
        {
            tabViews.Clear();

            base.OnDestroy();
        }

        void SetupTabBar()
        {
            try
            {
                Intent intent;
                TabHost.TabSpec tabSpec;
                
                // Tab 1 (Search)
                View tabView = UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Søg", Resource.Drawable.tabBarSearch);
                // This tag must match a case in TabHost_TabChanged, or switching to the tab leaves
                // the title unchanged.
                this.tabViews["Søg"] = tabView;

                tabSpec = TabHost.NewTabSpec("Søg");
                tabSpec.SetIndicator(tabView);
                intent = new Intent(this, (typeof(CourseSearchActivity)));
                // The tab's content is a separate activity started from this intent.
                tabSpec.SetContent(intent); 
                TabHost.AddTab(tabSpec);

                // Tab 2 (My)
                tabView = UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Mine", Resource.Drawable.tabBarList);
                this.tabViews["Mine"] = tabView;

                tabSpec = TabHost.NewTabSpec("Mine");
                tabSpec.SetIndicator(tabView);
                intent = new Intent(this, (typeof(MyCoursesActivity)));
                tabSpec.SetContent(intent);
                TabHost.AddTab(tabSpec);

                // Tab 3 (Settings)
                tabView = UIHelper.TabBarFactory.CreateTab(this.TabHost.Context, "Indstillinger", Resource.Drawable.tabBarSettings);
                this.tabViews["Indstillinger"] = tabView;

                tabSpec = TabHost.NewTabSpec("Indstillinger");
                tabSpec.SetIndicator(tabView);
                intent = new Intent(this, (typeof(SearchSettingsActivity)));
                tabSpec.SetContent(intent);
                TabHost.AddTab(tabSpec);

                // Change tabs event.
                this.TabHost.TabChanged += TabHost_TabChanged;
            }
            catch (Exception e)
            {
                // A failure is only logged, leaving just the tabs added before it.
                System.Console.WriteLine(e.Message);
            }
        }

        void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
        {
            // Clears any progress indicator left showing from the previous tab.
            this.HideProgress();
            switch (e.TabId)
            {
                case "Søg":
                    this.SetTitle("Søg");
                    break;
                case "Mine":
                    this.SetTitle("Mine");
                    break;
                case "Indstillinger":
                    this.SetTitle("Indstillinger");
                    break;
            }


        }
    }
}
