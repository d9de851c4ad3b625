/*
 * Hosts the user account screens as a tab bar with profile, Håndboldpas and contact-person tabs,
 * each running its own activity through an intent. OnCreate builds the navigation bar's add
 * button, publishes it through GlobalUI for MergePersonsActivity, sets the title from the login
 * state, reads the optional "tab" extra and then builds the tabs. TabHost_TabChanged keeps the
 * title and the add button's visibility in step with the tab in front, and the handler shows the
 * button only for the contact-person tab.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using SyteRo.Activities.Base;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using TalreLio.ViewModel;

using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.WebService.AppService.DTO;


using TalreLio.DAL.WebService.AppService;
using AndroidX.AppCompat.App;
using SyteRo.Helper;
using SyteRo.Activities.JALLALIXActivity;
using Android.Views;

using CheckBox = SyteRo.CustomUIControl.CheckBox<Android.Widget.RelativeLayout.LayoutParams>;
using static TalreLio.DAL.SQLite.Entity.UserAccount;
using SyteRo.Activities.UserAccount.HandboldPas;
using Microsoft.AppCenter.Crashes;
using static SyteRo.CustomUIControl.GradientButton;

namespace SyteRo.Activities.UserAccount.CreateUserAccount
{
    /// <summary>
    /// Portrait only, like the contact-person activity it hosts.
    /// </summary>
    [Activity(Label = "UserAccountTabBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UserAccoutTabBar : BaseTabActivity
    {
        /// <summary>
        /// Tab indicator views keyed by tag; OnDestroy clears the dictionary so it no longer refers
        /// to them.
        /// </summary>
        private Dictionary<string, View> tabViews = new Dictionary<string, View>();
        private string tab;
        MergePersonsActivity mp;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.BaseTabbarActivity);
            FindViewById<ImageView>(Resource.Id.backgroundImageView).LoadImageResource(this, Resource.Drawable.backgroundWithTopnavigation);
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            var button = new SyteRo.CustomUIControl.GradientButton(this,
                     AndroidViewExtensions.Pixels(55), AndroidViewExtensions.Pixels(50),
                      SyteRo.CustomUIControl.GradientButton.Icon.ContactPersonAdd,
                     SyteRo.CustomUIControl.GradientButton.ButtonType.BarButton,
                     SyteRo.CustomUIControl.GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                      AndroidViewExtensions.Pixels(4), AndroidViewExtensions.Pixels(4),
                     true, new int[] { AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10) });

            (button.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (button.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);

            SetupNavigationBar(true, false, false);

            // Starts invisible because the profile tab is in front at first; only the
            // contact-person tab shows it.
            button.Visibility = ViewStates.Invisible;
            FindViewById<RelativeLayout>(Resource.Id.navigationBarLayout).AddView(button);
            // Stored before SetupTabBar because MergePersonsActivity uses this button in OnCreate,
            // OnResume and OnPause. Assigned any later, those calls would find a null or older
            // button.
            GlobalUI.GetInstance().navigationAdBtn = button;

            if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
            {
                SetTitle("Min profil");
            }
            else
            {
                SetTitle("Opret bruger");
            }

            // Parameter
            if (Intent.HasExtra("tab"))
            {
                tab = Intent.Extras.GetString("tab");
            }
            SetupTabBar();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            tabViews.Clear();
        }


        private void SetupTabBar()
        {
            try
            {
                Android.Widget.TabHost.TabSpec spec;
                Android.Content.Intent intent;
                View view;

                // Account
                view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Min profil", Resource.Drawable.icon_tabkonto);
                tabViews["account"] = view;
                spec = TabHost.NewTabSpec("account");
                spec.SetIndicator(view);
                intent = new Intent(this, typeof(CreateUserAccountActivity));
                // The fromTab extra with value 1 is passed only to the profile activity.
                intent.PutExtra("fromTab", 1);
                spec.SetContent(intent);
                TabHost.AddTab(spec);


                // Handboldpas
                view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Håndboldpas", Resource.Drawable.icon_men);
                tabViews["Handboldpas"] = view;
                spec = TabHost.NewTabSpec("Handboldpas");
                spec.SetIndicator(view);
                intent = new Intent(this, typeof(HaandboldPasActivity));
                spec.SetContent(intent);
                TabHost.AddTab(spec);


                // Merge
                view = UIHelper.TabBarFactory.CreateTab(TabHost.Context, "Kontaktpersoner", Resource.Drawable.icon_kontakt);
                tabViews["Kontaktpersoner"] = view;
                spec = TabHost.NewTabSpec("Kontaktpersoner");
                spec.SetIndicator(view);
                intent = new Intent(this, typeof(MergePersonsActivity));
                spec.SetContent(intent);
                
                TabHost.AddTab(spec);

                // Event handling
                TabHost.TabChanged += TabHost_TabChanged;

                // Setup default tab
                switch (tab)
                {
                    case "account":
                        // Account
                        TabHost.SetCurrentTabByTag("account");
                        break;
                    // The extra "merge" maps to the tag "Kontaktpersoner"; any unknown value falls
                    // through to the profile tab.
                    case "merge":
                        TabHost.SetCurrentTabByTag("Kontaktpersoner");
                        break;
                    case "Handboldpas":
                        TabHost.SetCurrentTabByTag("Handboldpas");
                        break;
                    default:
                        TabHost.SetCurrentTabByTag("account");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; tabs added before the failure stay, and the starting
                // tab may not be set.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// HideProgress runs on every tab change before the switch. An unknown tag leaves both the
        /// title and the button unchanged.
        /// </summary>
        private void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
        {
            HideProgress();

            switch (e.TabId)
            {
                case "account":
                    GlobalUI.GetInstance().navigationAdBtn.Visibility = ViewStates.Invisible;
                    if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
                    {
                        SetTitle("Min profil");
                    }
                    else
                    {
                        SetTitle("Opret bruger");
                    }
                    break;
                case "Kontaktpersoner":
                    SetTitle("Kontaktpersoner");
                    GlobalUI.GetInstance().navigationAdBtn.Visibility = ViewStates.Visible;
                    break;
                case "Handboldpas":
                    GlobalUI.GetInstance().navigationAdBtn.Visibility = ViewStates.Invisible;
                    SetTitle("Håndboldpas");
                    break;
                default:
                    break;
            }
        }
    }
}
