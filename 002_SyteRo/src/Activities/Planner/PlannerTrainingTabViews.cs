/*
 * Builds a four-tab planner screen: getting started, trainings, team and exercises. Each tab's
 * content is its own activity, started through a TabHost intent. The navigation bar holds a home
 * button and a create button that share one slot. On every tab change the handler sets the title
 * and chooses which button shows. The create button opens the add screen that belongs to the
 * current tab. An "age" extra greater than zero makes the screen open on the trainings tab.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;

using SyteRo.Activities.Base;
using SyteRo.Helper;
using SyteRo.CustomUIControl;
using TalreLio.DAL.SQLite.Entity;
using SyteRo.Activities.Planner.PlannerTrainingSubViews;


namespace SyteRo.Activities.Planner
{
	using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;

	[Activity(Label = "PlannerTrainingTabViews", ScreenOrientation = ScreenOrientation.Portrait)]            
	public class PlannerTrainingTabViews : BaseTabActivity
	{

		/// <summary>
		/// Holds the indicator view of each tab, keyed by its tab id. OnDestroy empties it.
		/// </summary>
		private Dictionary<string, View> tabViews = new Dictionary<string, View>();

		/// <summary>
		/// Stays 0 when the "age" extra is missing. It is only used to pick the starting tab.
		/// </summary>
		private int age;

		public GradientButton navigationAddBtn;
		public GradientButton navigationHomeBtn;

		public AddVideoActivity userView;

      

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
           
		
           
			this.SetContentView(Resource.Layout.PlannerTrainingTabViews);

			this.FindViewById<ImageView> (Resource.Id.ivBackgroundImage).LoadImageResource (this, Resource.Drawable.topnav_bg);
			contentLayout = FindViewById<RelativeLayout> (Resource.Id.main);

			Title = "Godt i gang";
			SetTitle(Title);

			if (this.Intent.HasExtra ("age")) {
				age = this.Intent.GetIntExtra ("age", 0);
			}

			SetupNavigationBar (true, false,false);

			GlobalUI g = GlobalUI.Instance;

           GradientButton butHome = new GradientButton(this, g.NavigationBarButtonWidth, g.NavigationBarButtonHeight, GradientButton.Icon.Home, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 10, g.BarButtonCornerRadius, true, new int[] {g.NavigationBarButtonPaddingH,  g.NavigationBarButtonPaddingV, g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV}); 
			   // Fifty units wider than the home button. Both buttons get the same right-aligned,
			   // vertically centred rules, so visibility alone decides which one appears.
			   GradientButton butAdd= new GradientButton(this, g.NavigationBarButtonWidth +50, g.NavigationBarButtonHeight, "Opret", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, g.BarButtonIconMargin, g.BarButtonCornerRadius, true, new int[] {g.NavigationBarButtonPaddingH,  g.NavigationBarButtonPaddingV, g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV}); 
			   
			   navigationHomeBtn = butHome;

                   ((RelativeLayout.LayoutParams)navigationHomeBtn.LayoutParameters).AddRule(LayoutRules.CenterVertical);
                   ((RelativeLayout.LayoutParams)navigationHomeBtn.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
		
			   navigationHomeBtn.Click += delegate {
				       IntentHelper.StartMainActivity(this, true, true);
				};

               navigationAddBtn = butAdd;

		   		// Starts hidden because tab 0, the first tab shown, displays only the home button.
		   		navigationAddBtn.Visibility = ViewStates.Gone;

                      ((RelativeLayout.LayoutParams)navigationAddBtn.LayoutParameters).AddRule(LayoutRules.CenterVertical);
                      ((RelativeLayout.LayoutParams)navigationAddBtn.LayoutParameters).AddRule(LayoutRules.AlignParentRight);


               navigationAddBtn.Click += delegate(object sender, EventArgs e) {
                      HandleAddClick();                             
               };     
		

			        this.FindViewById<RelativeLayout> (Resource.Id.page_buttonnav).AddView(navigationHomeBtn); 
					this.FindViewById<RelativeLayout> (Resource.Id.page_buttonnav).AddView(navigationAddBtn);

			// The tabs come after the buttons, because opening on the Trainings tab sets them.
			SetupTabBar();
			}

		protected override void OnDestroy(){
			

			base.OnDestroy ();

			tabViews.Clear ();



		}

		private void SetupTabBar() 
		{

			// Any exception while building the tabs is only written to the console. Tabs added
			// before the failure stay in place.
			try
			{


				View tab = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Godt i gang", Resource.Drawable.tab_img_gettingstarted);
				// This tab's id is its display text, while the other tabs use short keys.
				// TabHost_TabChanged switches on these exact ids, so they must match.
				tabViews["Godt i gang"] = tab;
				TabHost.TabSpec spec = TabHost.NewTabSpec("Godt i gang");
				spec.SetIndicator(tab);
				var intent = new Intent(this, typeof(GodtIGangActivity));
				spec.SetContent(intent);
				TabHost.AddTab(spec);

				tab = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Træninger", Resource.Drawable.tab_img_trainings);
				tabViews["trainings"] = tab;
				spec = TabHost.NewTabSpec("trainings");
				spec.SetIndicator(tab);
				intent = new Intent(this, typeof(TrainingsActivity));
				spec.SetContent(intent);
				TabHost.AddTab(spec);
					
						
				tab = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Hold", Resource.Drawable.tab_img_team);
				tabViews["team"] = tab;
				spec = TabHost.NewTabSpec("team");
				spec.SetIndicator(tab);
				intent = new Intent(this, typeof(TeamActivity));
				spec.SetContent(intent);
				TabHost.AddTab(spec);
						
						
				tab = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Øvelser", Resource.Drawable.tab_img_videos);
				tabViews["video"] = tab;
				spec = TabHost.NewTabSpec("video");
				spec.SetIndicator(tab);
				intent = new Intent(this, typeof(VideoActivity));
				spec.SetContent(intent);
				TabHost.AddTab(spec);


				// Subscribing before CurrentTab is set means the switch to the trainings tab runs
				// the handler, which sets the title and the buttons.
				this.TabHost.TabChanged += TabHost_TabChanged;

				if(age > 0)
				{
					// Index 1 is the trainings tab because of the order of the AddTab calls.
					TabHost.CurrentTab = 1;
				}



			}
			catch(Exception eek1)
			{
				Console.WriteLine(eek1.Message);
			}

		}

		private void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
		{


                HideProgress();

			   switch(e.TabId)
			   {
				   case "Godt i gang":
					SetTitle("Godt i gang");
					 break;
	  			   case "trainings":
					SetTitle("Træninger");
					 break;
  				   case "team":
					SetTitle("Hold");
					 break;
  				   case "video":
					SetTitle("Øvelser");
					 break;
			    }

              // Passes false, so the bar is not rebuilt and only the two buttons' visibility
              // changes.
              SetUpNavigationBar(false);

		}

		/// <summary>
		/// Picks buttons by tab index. Tab 0 always shows home. Tabs 1 to 3 show create when
		/// UserAccount.GetUserId() is above 0, and home otherwise. Any other index leaves both
		/// buttons as they were.
		/// </summary>
		public void SetUpNavigationBar(bool init){


        if (init)
        {
            SetupNavigationBar(true, false, false);
        }

			switch(TabHost.CurrentTab)
			{
				case 0 :{
							navigationHomeBtn.Visibility = ViewStates.Visible;
							navigationAddBtn.Visibility = ViewStates.Gone;
						};break;
				
				case 1 :{

					if(UserAccount.GetUserId() > 0)
					{
						navigationHomeBtn.Visibility = ViewStates.Gone;
						navigationAddBtn.Visibility = ViewStates.Visible;
					}
					else
					{
						navigationHomeBtn.Visibility = ViewStates.Visible;
						navigationAddBtn.Visibility = ViewStates.Gone;

					}
						
						
						};break;
				
				case 2 :{

					if(UserAccount.GetUserId() > 0)
					{
						navigationHomeBtn.Visibility = ViewStates.Gone;
						navigationAddBtn.Visibility = ViewStates.Visible;
					}else{

						
						navigationHomeBtn.Visibility = ViewStates.Visible;
						navigationAddBtn.Visibility = ViewStates.Gone;

					}

						};break;
				
				case 3 :{

					if(UserAccount.GetUserId() > 0)
					{
						navigationHomeBtn.Visibility = ViewStates.Gone;
						navigationAddBtn.Visibility = ViewStates.Visible;
					}
					else
					{
						navigationHomeBtn.Visibility = ViewStates.Visible;
						navigationAddBtn.Visibility = ViewStates.Gone;

					}

						};break;

			}
		}
			

		/// <summary>
		/// Maps the tab index to its add activity: 1 opens training, 2 opens team, 3 opens video.
		/// Tab 0 starts nothing, since the create button is hidden there.
		/// </summary>
		public void HandleAddClick(){

			switch(TabHost.CurrentTab)
			{
				
            case 1:
				{

					var intent = new Intent(this, typeof(SyteRo.Activities.Planner.PlannerTrainingSubViews.AddTrainingActivity));
					StartActivity(intent);

				};break;
				
				case 2:
				{

					var intent = new Intent(this, typeof(SyteRo.Activities.Planner.PlannerTrainingSubViews.AddTeamActivity));
					StartActivity(intent);

				};
				break;
				
				case 3:
				{
                    var intent = new Intent(this, typeof(SyteRo.Activities.Planner.PlannerTrainingSubViews.AddVideoActivity));
                    // NoHistory keeps the add-video screen out of the back stack once the user
                    // leaves it.
                    intent.AddFlags(ActivityFlags.NoHistory);

					StartActivity(intent);

				};break;

			}

		}




		void OnUserPostComposeViewControllerCancel()
		{
							

		}


	}

}
