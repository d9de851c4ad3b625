/*
 * Shows one course in a two-tab screen. OnCreate reads the course from the "CourseItem" extra as
 * JSON and builds the tabs, each of which starts its own activity with that same course serialised
 * again. An int published on the "GoToCourseInfoTab" message bus selects a tab by index, and every
 * tab change resets the title and hides the progress indicator.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using Android.Views;
using SyteRo.Activities.Course.CourseSubViews.CourseInfoSubViews;
using static SyteRo.Helper.UIHelper;
using TalreLio.DAL.WebService.AppService.DTO;
using static TalreLio.Extensions;
using ReactiveUI;

namespace SyteRo.Activities.Course.CourseSubViews
{
	[Activity(Label = "CourseInfoTabViews", ScreenOrientation = ScreenOrientation.Portrait)]
	public class CourseInfoTabActivity : BaseTabActivity
	{
		/// <summary>
		/// Null unless the starting intent carried a "CourseItem" extra.
		/// </summary>
		CourseDTO course;
		IDisposable disposable;
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.CommonLayout);
			FindViewById<ImageView>(Resource.Id.backgroundImage).LoadImageResource(this, Resource.Drawable.haandbold_bg);
			contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);
			SetupNavigationBar(true, true);
			SetTitle("Info");

			// Tab index requests arrive on the "GoToCourseInfoTab" bus message; the subscription is disposed
			// in OnDestroy so a closed screen never switches tabs.
			disposable = MessageBus.Current.Listen<int>("GoToCourseInfoTab").Subscribe(x => ChangeTab(x));
			if (Intent.HasExtra("CourseItem"))
				course = new CourseDTO().FromJson<CourseDTO>(Intent.GetStringExtra("CourseItem"));
			// Must run after course is read, since each tab's intent carries course.ToJson().
			SetupTabBar();
		}

		protected override void OnDestroy()
		{
			tabViews.Clear();
			disposable.Dispose();
			base.OnDestroy();
		}
        /// <summary>
        /// Tab indicator views keyed by the same ids as the tab specs, "info" and "Moduler".
        /// </summary>
        Dictionary<string, View> tabViews = new Dictionary<string, View>();
		void SetupTabBar()
		{
			try
			{
				var tab = TabBarFactory.CreateTab(TabHost.Context, "Info", Resource.Drawable.info);
				tabViews["info"] = tab;
				TabHost.TabSpec spec = TabHost.NewTabSpec("info");
				spec.SetIndicator(tab);
				Intent intent = new Intent(this, typeof(CourseInfoActivity));
				intent.PutExtra("CourseItem", course.ToJson());
				spec.SetContent(intent);
				// Tabs are indexed in the order they are added: "info" is 0 and "Moduler" is 1.
				TabHost.AddTab(spec);

				tab = TabBarFactory.CreateTab(TabHost.Context, "Moduler", Resource.Drawable.course_60);
				tabViews["Moduler"] = tab;
				spec = TabHost.NewTabSpec("Moduler");
				spec.SetIndicator(tab);
				intent = new Intent(this, typeof(CourseInfoModulesActivity));
				intent.PutExtra("CourseItem", course.ToJson());
				spec.SetContent(intent);
				TabHost.AddTab(spec);

				// Subscribed only after both tabs are added, so the title for the first tab comes
				// from the SetTitle call in OnCreate rather than from this handler.
				TabHost.TabChanged += TabHost_TabChanged;
			}
			catch (Exception ex)
			{
				// Any failure while building the tabs is only written to the console, and the
				// screen keeps whatever tabs were added before it.
				Console.WriteLine(ex.Message);
			}
		}

		void ChangeTab(int x)
        {
			// A bus value of 1, for example, shows the "Moduler" tab.
			TabHost.CurrentTab = x;
		}
		protected void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
		{
			HideProgress();
			// Tab ids not listed here leave the title unchanged.
			switch (e.TabId)
			{
				case "info":
					{
						SetTitle("Info"); break;
					}
				case "Moduler":
					{
						SetTitle("Moduler"); break;
					}
			}
		}
	}
}
