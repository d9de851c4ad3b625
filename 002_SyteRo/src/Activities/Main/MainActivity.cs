/*
 * Landing-page activity that launches the app and also receives login app links. On the first
 * creation in the process it sets up shared state: globals, translations, culture, a download
 * folder and a delayed permission request. It builds the banner and the button grid in code, then
 * picks the live or test service and checks the stored local user against the server. A link
 * carrying a token is sent to a web service, and the returned user is merged into the local SQLite
 * user table before the account screen opens. A HomeViewModel drives the banner through a
 * ReactiveUI observable, and a PostViewModel event updates the messages badge. The static
 * FromMainLauncher flag limits the one-time setup to the first OnCreate, and shouldResume holds
 * back OnResume's loading until a service target has been chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using SyteRo.Utilities;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;

namespace SyteRo.Activities.Main
{
    // Four filters cover the https and http schemes for two hosts, all under the /login path
    // prefix. A matching link launches this activity with Intent.Data set, which OnCreate hands to
    // StartFromAppLink. AutoVerify asks the platform to verify app-link ownership for these hosts.
    [Activity(MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataScheme = "https",
        DataHost = "linktest.sportsapp.example",
        DataPathPrefix = "/login",
        AutoVerify = true,
        Categories = new[] 
        { 
            Android.Content.Intent.CategoryDefault,
            Android.Content.Intent.CategoryBrowsable
        })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataScheme = "http",
        DataHost = "linktest.sportsapp.example",
        AutoVerify = true,
        DataPathPrefix = "/login",
        Categories = new[]
        {
            Android.Content.Intent.CategoryDefault,
            Android.Content.Intent.CategoryBrowsable
        })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataScheme = "https",
        DataHost = "link.sportsapp.example",
        DataPathPrefix = "/login",
        AutoVerify = true,
        Categories = new[]
        {
            Android.Content.Intent.CategoryDefault,
            Android.Content.Intent.CategoryBrowsable
        })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataScheme = "http",
        DataHost = "link.sportsapp.example",
        AutoVerify = true,
        DataPathPrefix = "/login",
        Categories = new[]
        {
            Android.Content.Intent.CategoryDefault,
            Android.Content.Intent.CategoryBrowsable
        })]
    public class MainActivity : BaseReactiveActivity, IViewFor<HomeViewModel>
    {
        // Screen to open once a login started from this page succeeds.
        enum TargetView
        {
            None,
            UserAccount,
            Posts
        }

        // Set by the profile and messages buttons just before the login view is presented, and
        // read again when the login view is dismissed.
        private TargetView targetViewAfterLogin = TargetView.None;
        private SyteRo.Activities.UserAccount.Login.BaseLoginView loginView = null;
        // Kept as a field because OnResume, Initialize and the posts data handler all set its
        // badge. It is only created in Render, so InitView must have run before any of them.
        private RoundButton messagesButton = null;
        // Replaced with a new instance on every LoadPosts call.
        private PostViewModel postModel = null;
        private RelativeLayout bannerLayout = null;
        private ExtendedImageView<RelativeLayout.LayoutParams> bannerImage = null;
        private RelativeLayout bannerWhiteLine = null;

		// Static, so it is shared by every instance of this activity in the process. It is true
		// only until the first OnCreate finishes, which means a later instance, such as one opened
		// from home navigation, skips the one-time setup block.
		private static bool FromMainLauncher = true;
		// True only when the intent has the "FromHomeNavigation" extra and that extra is true. In
		// that case OnCreate does not call Initialize.
		private bool fromHomeNavigation = false;
		// Stays false in the developer dialog path until Live or Test is chosen. This keeps
		// OnResume from loading posts and the banner before ServiceInfo.IsTest has been decided.
		private bool shouldResume = false;

		// Prefixes that StartFromAppLink strips from an incoming link, leaving only the token.
		// Http links are rewritten to https first, so these https forms also match them.
		private const string appLinkTestUrl = "https://linktest.sportsapp.example/login?token=";
		private const string appLinkUrl = "https://link.sportsapp.example/login?token=";

        // Setting this property raises a ReactiveUI change notification. InitView writes the
        // backing field directly, so that assignment raises none.
        public HomeViewModel ViewModel { get => viewModel; set => this.RaiseAndSetIfChanged(ref viewModel, value); }
        // Non-generic IViewFor bridge. A value that is not a HomeViewModel makes the cast throw
        // InvalidCastException.
        object IViewFor.ViewModel { get { return viewModel; } set { ViewModel = (HomeViewModel)value; } }
        private HomeViewModel viewModel = null;

        // Reads ViewModel, so InitView creates the view model first. SkipWhile drops only the
        // leading null Banner values; once a non-null value has passed, later nulls also reach
        // HandleBanner, which then collapses the banner. ObserveOn captures
        // SynchronizationContext.Current at subscription time. Since this is called from InitView
        // on the UI thread, HandleBanner runs on the UI thread.
        protected override void SetupRXValueObservables()
        {
            base.SetupRXValueObservables();
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.Banner).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    HandleBanner();
                }));
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Installs a VM policy built with no detections or penalties set, which replaces any
            // VM policy set earlier.
            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            this.fromHomeNavigation = this.Intent.HasExtra("FromHomeNavigation") && Intent.Extras.GetBoolean("FromHomeNavigation");

			AnalyticsUtils.InitAnalytics(ApplicationContext);

			// One-time process setup, skipped by every later instance because FromMainLauncher is
			// cleared at the end of OnCreate.
			if (FromMainLauncher)
			{
				// Process-wide ServicePointManager callback; every later .NET HTTPS request in the
				// process is judged by SslCertificateValidator.
				System.Net.ServicePointManager.ServerCertificateValidationCallback = SslCertificateValidator;

				var metrics = new DisplayMetrics();
				WindowManager.DefaultDisplay.GetMetrics(metrics);

				// Runs before the console output below, which reads GlobalUI.Instance.Display, and
				// InitGlobals creates that display helper when it is missing.
				InitGlobals();

				// The country code is set before InitStrings is called, and the thread culture is
				// then set to da-DK for number and date formatting on this thread.
				TalreLio.Localization.TranslationManager.CountryCode = "da";
				TalreLio.Localization.TranslationManager.InitStrings();
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("da-DK");

				TalreLio.Localization.TranslationManager.StorageFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				Console.WriteLine("Display info: {0}\tDensity: {1}{0}\tDensityDpi: {2}{0}\tScaledDensity: {3}", System.Environment.NewLine, 
				                  GlobalUI.Instance.Display.Metrics.Density, (int)GlobalUI.Instance.Display.Metrics.DensityDpi, GlobalUI.Instance.Display.Metrics.ScaledDensity);

				// Temporary download folder "dl_tmp" under the personal folder, created only when
				// it does not already exist.
				Global.Instance.TempDownloadFolderPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "dl_tmp");
				if (!System.IO.Directory.Exists(Global.Instance.TempDownloadFolderPath))
				{
					System.IO.Directory.CreateDirectory(Global.Instance.TempDownloadFolderPath);
				}

				// asking may cause timeout
				new Handler(Looper.MainLooper).PostDelayed(() =>
				{
					// Runs on the main looper 5000 ms after OnCreate. If all requested permissions
					// are granted, location updates start; if any is denied, the denial is only
					// logged. InitLocationManager checks the location permissions again itself.
					AlreTor.BLL.CurrentPlatform.Helpers.PermissionHelper.Instance.Request(this,
					                                                                       new string[] { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.AccessFineLocation }, (Permission[] grantResults) =>
				{
					Console.WriteLine("All permissions granted");
					InitLocationManager();
				}, () =>
				{
					Console.WriteLine("Some permissions denied");
				}, true);
				}, 5000);
			}

			// Set our view from the "main" layout resource
			InitView();

			// Non-null when the activity was opened through one of the link filters above.
			var intentData = Intent?.Data;

			if (!fromHomeNavigation)
			{
				// A developer build started without a link asks whether to use live or test data.
				// Initialize is deferred to the chosen dialog button, and shouldResume stays false
				// until then.
				if (Global.Instance.AppVersion.IsDeveloper && intentData == null)
				{
					PlatformExtensions.ShowConfirmation(this,
					                                     "AppService",
					                                     "Træk data fra live eller test?",
					                                     "Live",
					                                     "Test",
					                                     (dialog) =>
					                                     {
						                                     shouldResume = true;
						                                     ServiceInfo.IsTest = false;
						                                     Initialize();
					                                     },
					                                     (dialog) =>
					                                     {
						                                     shouldResume = true;
						                                     ServiceInfo.IsTest = true;
						                                     Initialize();
					                                     });
				}
				else if (Global.Instance.AppVersion.IsDeveloper && intentData != null)
				{
					// A developer build opened by a link always uses the test service, and no
					// dialog is shown.
					shouldResume = true;
					ServiceInfo.IsTest = true;
					Initialize();
				}
				else
				{
					// Every non-developer build uses the live service.
					shouldResume = true;
					ServiceInfo.IsTest = false;
					Initialize();
				}
			}
			else
			{
				// Coming from home navigation skips Initialize, but still lets OnResume refresh
				// posts and the banner.
				shouldResume = true;
			}

			// Cleared here so the one-time block above never runs again in this process.
			FromMainLauncher = false;

			// Initialize is async void and returns at its first await, so this link handling can
			// begin before Initialize has finished. In the developer dialog path, Initialize may
			// not have started at all yet.
			if (intentData != null)
			{
				StartFromAppLink(intentData.ToString());
			}
		}

		// The page view is tracked on every resume. Posts and the banner are refreshed only once
		// shouldResume has been set in OnCreate or by the dialog.
		protected override void OnResume()
		{
			base.OnResume();

			SyteRo.Classes.AppAnalyticsTracker.TrackPageView("Frontpage");

			if (shouldResume)
			{
				PrintHashes();

				// When a user is logged in, the badge is set later by HandlePostsModelOnDataReady
				// after the posts load; otherwise it is cleared to zero straight away.
				if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
				{
					LoadPosts();
				}
				else
				{
					messagesButton.SetBadgeNumber(0);
				}

				HomeViewModel.GetBannerData g = new global::TalreLio.ViewModel.HomeViewModel.GetBannerData
				{
					Os = Global.GetInstance().OSVersion.ToString(),
					Versons = Global.GetInstance().AppVersion.ToString(),
					// 2 – android
					Platform = 2
				};

				// ReactiveCommand.Execute returns an observable, and the command runs only when it
				// is subscribed. The result then updates Banner, and the observable set up in
				// SetupRXValueObservables calls HandleBanner.
				viewModel.GetBanner.Execute(g).Subscribe();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// In developer builds the whole process is killed on destroy unless the app is
			// navigating to its root. The next launch then starts with FromMainLauncher true and
			// fresh static globals.
			if (Global.Instance.AppVersion.IsDeveloper && !Global.Instance.IsNavigatingToRoot)
            {
				Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
			}
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}


		protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Only logs the request and result codes; no result is acted on here.
			Console.WriteLine("MainActivity.OnActivityResult > requestCode: {0} > resultCode: {1}", requestCode, resultCode);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
		}

		// Installed as the global certificate callback in OnCreate. It accepts a server
		// certificate only when the platform reports no SSL policy errors.
		public bool SslCertificateValidator(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
		                                    System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}

		private void InitView()
		{
			// The layout has to be set before any FindViewById call below.
			SetContentView(Resource.Layout.Main_LandingPage);

			tn = FindViewById<RelativeLayout>(Resource.Id.tn);

			// Main background
			var relativeLayoutMain = FindViewById<RelativeLayout>(Resource.Id.main_activity_relativelayout);
			// Dark gray background, with red, green and blue each set to 44.
			relativeLayoutMain.SetBackgroundColor(new Color(44, 44, 44));

			HideBottomBar();

			// The view model is created here, before SetupRXValueObservables subscribes to it and
			// before OnResume or Initialize runs its banner command.
			viewModel = new HomeViewModel();
			SetupRXValueObservables();

			// Logo
			FindViewById<ImageView>(Resource.Id.main_activity_image_logo).LoadImageResource(this, Resource.Drawable.logo);

			// Main buttons
			Render();
		}

		// Async void, started from OnCreate or from a developer dialog button, so its exceptions
		// are not observed by a caller. It repeats OnResume's posts and banner work so that the
		// dialog path, whose first OnResume ran with shouldResume false, still loads them.
		async void Initialize()
		{
			// Called again even when OnCreate already ran it, so Global.Init and the GlobalUI
			// defaults are applied a second time.
			InitGlobals();

			// start loading divisons and districts when app starts
			var loadDivisionsResult = Task.Run(GetDivisionList);
			var loadDistrictsResult = Task.Run(GetDistrictList);

            // A locally logged-in user is checked against the server. If the server no longer
            // knows the user, the app logs out with the stored notification provider id. The local
            // row is then kept with its login flags reset when Remember is 1, and the whole table
            // is cleared otherwise.
            if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
            {
                var userAccount = TalreLio.DAL.SQLite.Entity.UserAccount.GetFirst();
                CreateUserViewModel vm = new CreateUserViewModel();
                bool userExists = await vm.GetExistsUser.Execute(userAccount.UserId);
                int providerId = 0;
                // The provider id comes from CoreSettings row 1 and stays 0 when that row is
                // missing or its id is not positive.
                var coreSettings = CoreSettings.GetSingle(1);
                if (coreSettings != null)
                {
                    if (coreSettings.NotificationProviderId > 0)
                        providerId = coreSettings.NotificationProviderId;
                }

                if (!userExists)
                {
                    if (Global.Instance.LoginViewModel == null)
                        Global.Instance.LoginViewModel = new LoginViewModel();

                    Global.Instance.LoginViewModel.Logout(providerId, userAccount.UserId);

                    if (userAccount.Remember == 1)
                    {
                        userAccount.LoggedIn = 0;
                        userAccount.LoginType = 0;
                        userAccount.Save();
                    }
                    else
                    {
                        userAccount.ClearTable();
                    }
                }
            }

            // Sends the current messaging token. On success, UpdateDeviceToken stores the provider
            // id that the logout calls above read.
            UpdateDeviceToken(Firebase.Iid.FirebaseInstanceId.Instance.Token);

            AppAnalyticsTracker.TrackPageView("Frontpage");
			PrintHashes();

            // This check runs after the server existence check, so a user that was just logged out
            // there is treated as logged out here.
            if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
            {
                LoadPosts();
            }
            else
            {
                messagesButton.SetBadgeNumber(0);
            }

            HomeViewModel.GetBannerData g = new HomeViewModel.GetBannerData
            {
                Os = Global.GetInstance().OSVersion.ToString(),
                Versons = Global.GetInstance().AppVersion.ToString(),
                // 2 – android
                Platform = 2
            };

            viewModel.GetBanner.Execute(g).Subscribe();
		}

        // Fills the Global and GlobalUI singletons. It can run more than once per process; each
        // call rewrites the same fixed values.
        private void InitGlobals()
        {
            Global globalBLL = Global.Init(this);

            try
            {
                // The device id prefers the Wi-Fi MAC address and falls back to the telephony
                // device id only when the MAC is null. Any exception, for example from a missing
                // permission, is only logged, and DeviceId is left unset.
                var manager = (Android.Net.Wifi.WifiManager)GetSystemService(WifiService);
                var wifiInfo = manager.ConnectionInfo;
                var address = wifiInfo.MacAddress;

                if (address != null)
                    globalBLL.DeviceId = address;
                else
                    globalBLL.DeviceId = (GetSystemService(Context.TelephonyService) as Android.Telephony.TelephonyManager).DeviceId;

                Console.WriteLine("MAC: {0}", globalBLL.DeviceId);
            }
            catch (Exception)
            {
                Console.WriteLine("Unable to get mac addresses");
            }

            // Kept in a separate try so that a failure here does not affect the DeviceId chosen
            // above.
            try
            {
                globalBLL.TelephonyDeviceId = (GetSystemService(Context.TelephonyService) as Android.Telephony.TelephonyManager).DeviceId;
                Console.WriteLine("TelephonyDeviceId: {0}", globalBLL.TelephonyDeviceId);
            }
            catch (Exception)
            {
                Console.WriteLine("Unable to get telephony device id");
            }

            var globalUI = GlobalUI.Instance;
            // The display helper is created only once per process, from the current window
            // metrics.
            if (globalUI.Display == null)
            {
                var metrics = new DisplayMetrics();
                WindowManager.DefaultDisplay.GetMetrics(metrics);
                globalUI.Display = new DisplayHelper(metrics);
            }

            // Shared layout values are stored on GlobalUI for other screens to read.
            globalUI.TaskAfterActivityStartupDelay = 500;
            globalUI.SegmentedControlHeightDips = 32;

            globalUI.BaseSideMargin = 10.Pixels();

            // Navigation bar buttons
            globalUI.NavigationBarButtonWidth = 55.Pixels();
            globalUI.NavigationBarButtonHeight = 50.Pixels();
            globalUI.NavigationBarButtonPaddingV = 10.Pixels();
            globalUI.NavigationBarButtonPaddingH = 6.Pixels();
            // End: Navigation bar buttons

            globalUI.ToolBarButtonHeight = 60.Pixels();
            globalUI.ToolBarButtonPaddingV = 14.Pixels();
            globalUI.ToolBarButtonPaddingH = 7.Pixels();

            globalUI.BarButtonCornerRadius = 4.Pixels();
            globalUI.BarButtonIconMargin = 4.Pixels();
            globalUI.DarkGrayButtonCornerRadius = 4.Pixels();
            

            globalUI.ComboButtonHeight = 35.Pixels();
            globalUI.ComboButtonCornerRadius = 6.Pixels();

            globalUI.SubHeaderBarCornerRadius = 4.Pixels();

            // Default union list. GetDistrictList replaces it with server data when that request
            // succeeds.
            globalUI.UnionList = new List<ComboButtonFactory.SpinnerItemData>(new ComboButtonFactory.SpinnerItemData[]
            {
                new ComboButtonFactory.SpinnerItemData("17432","DradaLin", "", 0 ),
                new ComboButtonFactory.SpinnerItemData("17433", "DradaLin Nord", "", 0 ),
                new ComboButtonFactory.SpinnerItemData("17434", "DradaLin Midt", "", 0 ),
                new ComboButtonFactory.SpinnerItemData("17435", "DradaLin Syd", "", 0 ),
                new ComboButtonFactory.SpinnerItemData("17436", "DradaLin Øst", "", 0 ),
            });

            // Fixed gender choices, with string ids "1" to "3".
            globalUI.GenderList = new List<ComboButtonFactory.SpinnerItemData>(new ComboButtonFactory.SpinnerItemData[]
            {
                new ComboButtonFactory.SpinnerItemData("1", "Herrer", "", 0 ),
                new ComboButtonFactory.SpinnerItemData("2", "Kvinder", "", 0 ),
                new ComboButtonFactory.SpinnerItemData("3", "Mixed", "", 0 ),
            });
        }

		// Creates at most one shared LocationManager, and only when either the coarse or the fine
		// location permission is already held.
		void InitLocationManager()
		{
			if (GlobalUI.Instance.LocationManager == null &&
                (AlreTor.BLL.CurrentPlatform.Helpers.PermissionHelper.Instance.HasPermission(this, Android.Manifest.Permission.AccessCoarseLocation) ||
                 AlreTor.BLL.CurrentPlatform.Helpers.PermissionHelper.Instance.HasPermission(this, Android.Manifest.Permission.AccessFineLocation)))
			{
				GlobalUI.Instance.LocationManager = new LocationManager(this);
				GlobalUI.Instance.LocationManager.StartUpdating();
			}
		}

        // Builds the page in code. A banner row sits at the top, and a scroll view placed below it
        // holds a two-column button section with two icons underneath.
        private void Render()
        {
            // Banner
            bannerLayout = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 50.Pixels()),
            };
            // A generated id is needed because the scroll view's Below rule refers to the banner
            // layout by id.
            bannerLayout.Id = NextControlId();
            tn.AddView(bannerLayout);

            var metrics = new DisplayMetrics();

            // The banner image spans the full screen width. HandleBanner later resizes its row or
            // collapses it to zero height.
            bannerImage = new ExtendedImageView<RelativeLayout.LayoutParams>(this, 0, 0, DisplayHelper.ScreenSize.Width, 50.Pixels());
            bannerImage.Id = NextControlId();
            bannerImage.imgMain.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.ScreenSize.Width, 50.Pixels());
            (bannerImage.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0.Pixels(), 0.Pixels(), 0.Pixels(), 0);
            bannerImage.imgMain.SetScaleType(ImageView.ScaleType.FitCenter);
            bannerLayout.AddView(bannerImage);

            // Content
            ScrollView scrollView = new ScrollView(this);
            RelativeLayout.LayoutParams scrollLp = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            scrollLp.AddRule(LayoutRules.Below, bannerLayout.Id);
            scrollView.LayoutParameters = scrollLp;
            scrollView.VerticalFadingEdgeEnabled = false;
            // FillViewport stretches the content to at least the visible height. This lets the
            // icons below, which align to the parent bottom, sit at the bottom of the screen when
            // the buttons are short.
            scrollView.FillViewport = true;
            tn.AddView(scrollView);

            RelativeLayout contentRelativeLayout = new RelativeLayout(this);
            RelativeLayout.LayoutParams contentLp = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            contentRelativeLayout.LayoutParameters = contentLp;
            scrollView.AddView(contentRelativeLayout);

            int width = LinearLayout.LayoutParams.MatchParent;
            int height = LinearLayout.LayoutParams.WrapContent;
            int margin = DisplayHelper.GetPixelsFromDips(25);
            int btnTopMargin = DisplayHelper.GetPixelsFromDips(22);
            float textSize = 22;

            // The fixed id 101 is what the two icons' Below rules refer to.
            LinearLayout buttonSection = new LinearLayout(this)
            {
                Id = 101,
                LayoutParameters = new RelativeLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
            };
            (buttonSection.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin, btnTopMargin, margin, 0);
            // With a weight sum of 2 and each column weighted 1, the left and right columns each
            // take half the width.
            buttonSection.WeightSum = 2f;

            buttonSection.Orientation = Orientation.Horizontal;
            contentRelativeLayout.AddView(buttonSection);

            LinearLayout buttonSectionLeft = new LinearLayout(this)
            {
                Id = 102,
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent, 1f),
            };
            (buttonSectionLeft.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, 0, 0, 0);
            buttonSectionLeft.SetGravity(Android.Views.GravityFlags.CenterHorizontal);
            buttonSectionLeft.Orientation = Orientation.Vertical;

            buttonSection.AddView(buttonSectionLeft);

            LinearLayout buttonSectionRight = new LinearLayout(this)
            {
                Id = 103,
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent, 1f),
            };
            (buttonSectionRight.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, 0, 0, 0);
            buttonSectionRight.Orientation = Orientation.Vertical;
            buttonSectionRight.SetGravity(Android.Views.GravityFlags.CenterHorizontal);
            buttonSection.AddView(buttonSectionRight);


			// Søg
			var searchButton = new RoundButton(this, "Søg", textSize, Resource.Drawable.round_btn);

            searchButton.Id = NextControlId();
            searchButton.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            (searchButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.TopMargin = btnTopMargin);
            
            buttonSectionLeft.AddView(searchButton);

            searchButton.Click += (a, b) =>
            {
                // The shared pool kind is set before the search screen starts.
                Global.Instance.KindOfPool = Global.PoolKind.Kamp;
                StartActivity(new Intent(this, typeof(Search.SearchActivity)));
            };

            // My pools
            var poolsHrefButton = new RoundButton(this, "Favoritter", textSize, 2131165510);

            poolsHrefButton.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            (poolsHrefButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.TopMargin = btnTopMargin);

            buttonSectionLeft.AddView(poolsHrefButton);

            poolsHrefButton.Click += (a, b) =>
            {
                Global.Instance.KindOfPool = Global.PoolKind.Kamp;
                StartActivity(new Intent(this, typeof(Favorites.FavoritesActivity)));
            };


            RoundButton profileButton = new RoundButton(this, "Min profil", textSize,  Resource.Drawable.round_btn_account);
            profileButton.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            (profileButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.TopMargin = btnTopMargin);
            buttonSectionLeft.AddView(profileButton);

            // Opens the account screen directly for a logged-in user. Otherwise it records the
            // target and presents the login view, whose success callback opens the same screen.
            profileButton.Click += (object sender, EventArgs e) =>
            {
                bool hasError;
                if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn(out hasError))
                {
                    StartActivity(new Intent(this, typeof(UserAccount.CreateUserAccount.UserAccoutTabBar)));
                }
                else
                {
                    targetViewAfterLogin = TargetView.UserAccount;
                    PresentLoginView(TargetView.UserAccount);
                }
            };

            // Pulje


			RoundButton leagueHrefButton = new RoundButton(this, "Række", textSize, Resource.Drawable.round_btn_pool);
            leagueHrefButton.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            (leagueHrefButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.TopMargin = btnTopMargin);
            buttonSectionRight.AddView(leagueHrefButton);

            leagueHrefButton.Click += (object sender, EventArgs e) =>
            {
                // Unlike the search and favorites buttons, this one sets the pool kind to Rakke
                // before opening the row search screen.
                Global.Instance.KindOfPool = Global.PoolKind.Rakke;
                StartActivity(new Intent(this, typeof(SearchRow.SearchRowActivity)));
            };

            RoundButton btnTood = new RoundButton(this, "Sportstasken", textSize, Resource.Drawable.round_btn_book);
            btnTood.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            (btnTood.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.TopMargin = btnTopMargin);
            buttonSectionRight.AddView(btnTood);

            btnTood.Click += (object sender, EventArgs e) =>
            {
                StartActivity(new Intent(this, typeof(ToolBox.ToolBoxActivity)));
            };

            // Assigned to the field so its badge can be updated after posts load.
            messagesButton = new RoundButton(this, "Beskeder", textSize, 2131165511);
            messagesButton.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            (messagesButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.TopMargin = btnTopMargin);
            buttonSectionRight.AddView(messagesButton);

            // Mirrors the profile button: logged-in users go straight to the post list, and
            // everyone else goes through login with Posts as the target.
            messagesButton.Click += (object sender, EventArgs e) =>
            {
                if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
                {
                    StartActivity(new Intent(this, typeof(UserAccount.Post.PostListActivity)));
                }
                else
                {
                    targetViewAfterLogin = TargetView.Posts;
                    PresentLoginView(TargetView.Posts);
                }
            };

			// The 20 in the bottom margins below is subtracted from this converted value as a raw
			// pixel count; it is not converted itself.
			var maginBottomIcon = DisplayHelper.GetPixelsFromDips(15);
			ImageView infoIcon = new ImageView(this);
			infoIcon.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(45), DisplayHelper.GetPixelsFromDips(53));
			infoIcon.SetScaleType(ImageView.ScaleType.FitEnd);
			infoIcon.SetImageResource(Resource.Drawable.InfoIcon);
			(infoIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
			(infoIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
			(infoIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, buttonSection.Id);
			
			(infoIcon.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin, DisplayHelper.GetPixelsFromDips(40), 0, maginBottomIcon - 20);

			contentRelativeLayout.AddView(infoIcon);
			// The info icon and the icon on the right both open the About screen.
			infoIcon.Click += (object sender, EventArgs e) => {
				StartActivity(new Intent(this, typeof(About.AboutActivity)));
			};

			ImageView btcIcon = new ImageView(this);
			btcIcon.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(48), DisplayHelper.GetPixelsFromDips(63));
			btcIcon.SetScaleType(ImageView.ScaleType.FitEnd);
			btcIcon.SetImageResource(Resource.Drawable.BtcIcon);
			(btcIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
			(btcIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
			(btcIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, buttonSection.Id);
			(btcIcon.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, DisplayHelper.GetPixelsFromDips(35), margin, maginBottomIcon - 20);

			contentRelativeLayout.AddView(btcIcon);
			btcIcon.Click += (object sender, EventArgs e) => {
				StartActivity(new Intent(this, typeof(About.AboutActivity)));
			};
        }

        // A banner whose FileUrl passes HasCharacters gets a full-width row and its image loaded.
        // The click handler is attached only once the image has loaded. Removing the handler
        // before adding it keeps exactly one handler attached, even when Banner changes several
        // times. With no usable banner, the row and image collapse to zero height and the click is
        // detached.
        void HandleBanner()
        {
            if (viewModel.Banner != null 
                && viewModel.Banner.FileUrl.HasCharacters())
            {
                bannerLayout.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.ScreenSize.Width, 50.Pixels());
                bannerImage.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.ScreenSize.Width, 50.Pixels());

                bannerImage.LoadImageFromUrl(viewModel.Banner.FileUrl, (obj) => 
                    {
                        bannerLayout.Click -= BannerLayoutClick;
                        bannerLayout.Click += BannerLayoutClick;
                    });
            }
            else
            {
                bannerLayout.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.ScreenSize.Width, 0.Pixels());
                bannerImage.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.ScreenSize.Width, 0.Pixels());
                bannerLayout.Click -= BannerLayoutClick;
            }
        }

		// FileUrl is the image shown, while Url is the target. The tap is tracked with that target
		// URL and then opened with an ACTION_VIEW intent, letting the system choose the handler.
		public void BannerLayoutClick(Object o, EventArgs e)
		{
			SyteRo.Classes.AppAnalyticsTracker.TrackPageView("ForsideBanner", new AlreTor.Analytics.Core.AnalyticsTrackingParameter("BannerUrl", viewModel.Banner.Url));

			var uri = Android.Net.Uri.Parse(viewModel.Banner.Url);
			var intent = new Intent(Intent.ActionView, uri);
			StartActivity(intent);
		}

        // Uses the first stored user's id; callers only reach this after IsLoggedIn returned true.
        // The handler is wired before loading starts so the data-ready event cannot be missed.
        private void LoadPosts()
        {
            TalreLio.DAL.SQLite.Entity.UserAccount user = TalreLio.DAL.SQLite.Entity.UserAccount.GetFirst();
            postModel = new PostViewModel(user.UserId.ToString());
            WirePostsModel();
            postModel.LoadServiceData();
        }

        // Wrapped in RunOnUiThread so the badge is changed on the UI thread, whatever thread
        // raises the event. Only posts whose PostStatusId is the string "1" are counted; for
        // example, statuses "1", "2" and "1" give a badge of 2. Null or empty posts give 0.
        void HandlePostsModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (postModel.Posts != null && postModel.Posts.Any())
                {
                    int count = postModel.Posts.Where(post => post.PostStatusId == "1").Count();
                    messagesButton.SetBadgeNumber(count);
                }
                else
                {
                    messagesButton.SetBadgeNumber(0);
                }
            });
        }

        void WirePostsModel()
        {
            postModel.OnDataReady += HandlePostsModelOnDataReady;
        }

        void UnwirePostsModel()
        {
            postModel.OnDataReady -= HandlePostsModelOnDataReady;
        }

        // The success callback switches on the parameter, not on the targetViewAfterLogin field,
        // to pick the screen to open. None opens nothing.
        void PresentLoginView(TargetView postTargetView)
        {
            SyteRo.Activities.UserAccount.Login.LoginPresenter.Present(this, () =>
            {
                Intent intent;
                switch (postTargetView)
                {
                    case TargetView.UserAccount:
                        intent = new Intent(this, typeof(UserAccount.CreateUserAccount.UserAccoutTabBar));
                        StartActivity(intent);
                        break;

                    case TargetView.Posts:
                        intent = new Intent(this, typeof(UserAccount.Post.PostListActivity));
                        StartActivity(intent);
                        break;

                    default:
                        break;
                }

            });
        }

        void Handle_LoginView_Close(object sender, EventArgs e)
        {
            GlobalUI.Instance.PopupWindow.Dismiss();
        }

        void LoginView_DismissEventsEvent(object sender, EventArgs e)
        {
            // Any dismiss action other than None delays the cleanup, so a screen started below can
            // appear first.
            var delayFinalizeLogin = loginView.ActionAfterDismiss != SyteRo.Activities.UserAccount.Login.BaseLoginView.DismissAction.None;

            // LoggedIn opens the screen recorded in targetViewAfterLogin, and CreateAccount always
            // opens the account tab bar.
            switch (loginView.ActionAfterDismiss)
            {
                case SyteRo.Activities.UserAccount.Login.BaseLoginView.DismissAction.LoggedIn:
                
                    switch (targetViewAfterLogin)
                    {
                        case TargetView.UserAccount:
                            Intent intent = new Intent(this, typeof(UserAccount.CreateUserAccount.UserAccoutTabBar));
                            StartActivity(intent);
                            break;

                        case TargetView.Posts:
                            Intent intent1 = new Intent(this, typeof(UserAccount.Post.PostListActivity));
                            StartActivity(intent1);
                            break;

                        default:
                            break;
                    }
                    break;

                case SyteRo.Activities.UserAccount.Login.BaseLoginView.DismissAction.CreateAccount:
                    Intent i = new Intent(this, typeof(UserAccount.CreateUserAccount.UserAccoutTabBar));
                    StartActivity(i);
                    break;
            }

            // wait for impact a bit
            if (delayFinalizeLogin)
            {
                // A Handler created without a looper binds to the current thread's looper, so
                // FinalizeLoginView runs 1500 ms later on that same thread.
                new Handler().PostDelayed(() =>
                {
                    FinalizeLoginView();
                }, 1500);
            }
            else
            {
                FinalizeLoginView();
            }
        }

        // Detaches this activity's handlers, lets the login view clean up, then disposes the
        // shared popup and clears it. Any exception is written to the exception table instead of
        // being thrown.
        void FinalizeLoginView()
        {
            try
            {
                loginView.Close -= Handle_LoginView_Close;
                loginView.CleanUp();

                GlobalUI.Instance.With(gi =>
                {
                    gi.PopupWindow.DismissEvent -= LoginView_DismissEventsEvent;
                    gi.PopupWindow.Dispose();
                    gi.PopupWindow = null;
                });
            }
            catch (Exception ex)
            {
                TalreLio.Helper.DBHelper.AddExceptionEntry(ex);
            }
        }

        // Async void, called from OnCreate with the full link text. An http link is first
        // rewritten to https, then whichever of the two prefixes matches is removed; for example,
        // a link ending in "/login?token=abc" leaves "abc". If neither prefix matches, the whole
        // string is sent as the token.
        private async void StartFromAppLink(string s)
        {
            try
            {
                PlatformExtensions.ShowSpinnerHud(this);
                if (s.StartsWith("http://")) s = "https://" + s.Substring("http://".Length);
                if (s.Contains(appLinkTestUrl))
                {
                    s = s.Replace(appLinkTestUrl, "");
                }
                else if (s.Contains(appLinkUrl))
                {
                    s = s.Replace(appLinkUrl, "");
                }
                // Any current local login is ended before the token login. The row is kept with
                // its flags reset when Remember is 1, and the table is cleared otherwise. Every
                // exception, including the one thrown when GetFirst returns no row, is swallowed
                // so the token request still runs.
                try
                {
                    TalreLio.DAL.SQLite.Entity.UserAccount userAccount = TalreLio.DAL.SQLite.Entity.UserAccount.GetFirst();
                    if (userAccount.LoggedIn == 1)
                    {
                        if (userAccount.Remember == 1)
                        {
                            userAccount.LoggedIn = 0;
                            userAccount.LoginType = 0;
                            userAccount.Save();
                        }
                        else
                        {
                            userAccount.ClearTable();
                        }
                    }
                }
                catch (Exception)
                {
                }
                // The spinner stays up until the server call finishes. Success opens the account
                // tab bar; failure shows an alert saying the token has expired or an error
                // occurred.
                var result = await GetUserFromAppLinkToken(s);
                PlatformExtensions.DismissHud(this);

                if (result)
                {
                    Intent intent = new Intent(this, typeof(UserAccount.CreateUserAccount.UserAccoutTabBar));
                    StartActivity(intent);
                }
                else
                {
                    DialogHelper.ShowAlertDialog(this, "Din token er udløbet eller der er sket en fejl", "");
                }
            }
            catch (Exception)
            {
                PlatformExtensions.DismissHud(this);
            }
        }

        // A synchronous variant that waits on the task's Result. It opens the account screen only
        // on success and shows nothing on failure.
        private void HandleLoginFromAppLink(string s)
		{
			PlatformExtensions.ShowSpinnerHud(this);
			Task<bool> asyncResult = GetUserFromAppLinkToken(s);
			PlatformExtensions.DismissHud(this);

			if(asyncResult.Result)
			{
				Intent intent = new Intent(this, typeof(UserAccount.CreateUserAccount.UserAccoutTabBar));
				StartActivity(intent);
			}
		}

        // Posts the token as EncodedText and the provider id as Device to the "GetUserEncoded"
        // service, with a raw response format. The same response is parsed twice: once into a
        // DBReturnDTO, whose IsSuccess is returned, and once into a user object that is merged
        // locally. A null response or any exception returns false.
        public async Task<bool> GetUserFromAppLinkToken(string s)
        {
			int providerId = 0;
			// Provider id comes from CoreSettings row 1, defaulting to 0 as in Initialize.
			var coreSettings = CoreSettings.GetSingle(1);
			if (coreSettings != null)
			{
				if (coreSettings.NotificationProviderId > 0)
					providerId = coreSettings.NotificationProviderId;
			}
            try
            {
	            var proxy = new ServiceProxy<string>("GetUserEncoded")
				{
					Format = TalreLio.Global.DataFormat.Raw
				};

				var payload = new PostPayload();
                payload.AddItem("EncodedText", s);
                payload.AddItem("Device", providerId);

				string response = await proxy.Post(payload);

                if (response != null)
                {
                    JALLALIXUser user = new JALLALIXUser();
					DBReturnDTO dbReturnDTO = new DBReturnDTO(response);

					JALLALIXUser userObj = new JALLALIXUser();
					// The merge happens before IsSuccess is returned, but UserAccountMerge writes
					// nothing unless the user's DBReturn value is positive.
					userObj.ParseFromAppLinking(response);
                    UserAccountMerge(userObj);

                   return dbReturnDTO.IsSuccess;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                return false;
            }
        }

        // Writes the server user into the first local user row, or into a new row when none
        // exists, and saves it. MiddleName is replaced only when the incoming value is non-empty.
        // Birthday is stored as ticks and booleans as 1 or 0. When the user's own id is not
        // positive, UserId falls back to the DBReturn value; for example, UserId 0 with DBReturn
        // 512 stores 512.
        void UserAccountMerge(JALLALIXUser User)
        {
            if (User.DBReturn.Value > 0)
            {
                JALLALIXUser user = User;

                TalreLio.DAL.SQLite.Entity.UserAccount usrAcc = TalreLio.DAL.SQLite.Entity.UserAccount.GetFirst();

                if (usrAcc == null)
                    usrAcc = new TalreLio.DAL.SQLite.Entity.UserAccount();
                
                usrAcc.FirstName = User.FirstName;
                if (!string.IsNullOrEmpty(User.MiddleName))
                    usrAcc.MiddleName = User.MiddleName;

                usrAcc.LastName = User.LastName;
                usrAcc.Gender = User.Gender;
                usrAcc.Birthday = User.Birthday.Ticks;
                usrAcc.CommunicationDecided = User.CommunicationDecided ? 1 : 0;

                usrAcc.CountryId = User.CountryId;
                usrAcc.CountryName = User.CountryName;
                usrAcc.Address = User.Address;
                usrAcc.Street = User.Street;
                usrAcc.HouseNumber = User.HouseNumber;
                usrAcc.HouseLetter = User.HouseLetter;
                usrAcc.Floor = User.Floor;
                usrAcc.Side = User.Side;
                usrAcc.Zip = User.Zip;
                usrAcc.City = User.City;
                usrAcc.RegionId = User.RegionId;
                usrAcc.MunicipalId = User.MunicipalId;

                usrAcc.Email = User.Email;
                // Always 1 here, because the guard at the top already requires DBReturn.Value to
                // be greater than 0.
                usrAcc.LoggedIn = User.DBReturn.Value > 0 ? 1 : 0;
                usrAcc.Username = User.Username;
                usrAcc.Password = User.Password;
                usrAcc.UserId = User.UserId > 0 ? User.UserId : User.DBReturn.Value;
                usrAcc.PersonId = User.PersonId;
                usrAcc.FacebookId = User.Facebook;
                usrAcc.Save();
            }
        }

		// Always returns true; neither argument is read.
		public bool FinalizeLogin(int type, bool remember)
        {
            return true;
        }

        // Registers the token as an Android device. On completion, the returned provider id and
        // the registration time, stored as ticks, are saved to CoreSettings row 1, and IsFirstRun
        // is cleared. OnFailure only logs. Exceptions thrown while starting the request show a
        // dialog in developer builds; in other builds they are logged and retried once.
        public void UpdateDeviceToken(string token)
        {
            try
            {
			    var ubc = CoreSettings.GetSingle(1);
			    var dto = new DeviceReturn();
			    dto.OnComplete += (a, b) =>
			    {
				    ubc.NotificationProviderId = dto.ID;
				    ubc.DeviceRegistered = dto.Inserted.Ticks;
				    ubc.Save();
				    Global.Instance.IsFirstRun = false;

				    Console.WriteLine("UpdateDeviceRegisteredDate complete.\n\tProviderId: {0}\n\tDevice registered: {1}", dto.ID.ToString(), dto.Inserted.ToString());
			    };
			    dto.OnFailure += (a, b) =>
			    {
				    Console.WriteLine("DeviceReturn.UpdateDevice failed");
			    };
			    dto.UpdateDevice(token, (int)Global.DeviceType.Android);
            }
            catch (Exception ex)
            {
                if (Global.Instance.AppVersion.IsDeveloper)
                {
                    Helper.DialogHelper.ShowAlertDialog(this, "Exception in UpdateDeviceToken", string.Format("{0}\n\nStackTrace:\n{1}", ex.Message, ex.StackTrace));
                }
                else
                {
                    Console.WriteLine("Exception in UpdateDeviceToken: {0}", ex.Message);
                    UpdateDeviceTokenFailed(token);
                }
            }
        }

        // Retries only while the shared counter on Global is 0, and increments it first, so a
        // failure in the retry does not trigger another retry.
        void UpdateDeviceTokenFailed(string token)
        {
            if (Global.Instance.UpdateDeviceTokenRetryCount == 0)
            {
                ++Global.Instance.UpdateDeviceTokenRetryCount;
                Console.WriteLine("Retrying UpdateDeviceToken...");
                UpdateDeviceToken(token);
            }
        }


		// Writes a verbose log entry under a fixed tag.
		static void Trace(string message)
		{
			Android.Util.Log.Verbose("Haandbold_Launch", message);
		}

        // Static and run on the thread pool from Initialize. It loads districts through a new
        // HomeViewModel and maps each one to a spinner item holding the id as text, the name, the
        // short name and the numeric id. The result replaces GlobalUI.UnionList. It always returns
        // null; if the request fails or throws, the defaults set by InitGlobals stay in place.
        static async Task<object> GetDistrictList()
        {
            List<ComboButtonFactory.SpinnerItemData> items = new List<ComboButtonFactory.SpinnerItemData>();
            try
            {
                var hvm = new HomeViewModel();

				var result =
					await hvm.GetDistrictsImpl();

				if (!result)
					return null;
				
                items.Clear();

                hvm.Districts.ForEach((obj) =>
                {
                    items.Add(new ComboButtonFactory.SpinnerItemData(obj.Id.ToString(), obj.Name, obj.ShortName, obj.Id));
                });

                GlobalUI.GetInstance().UnionList = items;
                
            }
            catch (Exception)
            {
                if (Global.Instance.AppVersion.IsDeveloper){
                 Console.WriteLine("Der skete en fejl ved hentning af divisions listen");
                }
            }

            return null;
        }

		// Publishes a division list straight away, using the cached JSON from CoreSettings or the
		// built-in JSON when no cache exists. It then asks the server, and on success republishes
		// the list with a leading "Ikke valgt" entry with id "0" followed by the server divisions.
		// It always returns null; a failed server call keeps the first list.
		async Task<object> GetDivisionList()
		{
			List<ComboButtonFactory.SpinnerItemData> items = new List<ComboButtonFactory.SpinnerItemData>();
			string staticDivisions = @"[{""Id"":2,""Name"":""Senior""},
                                    {""Id"":1,""Name"":""Oldies""},
                                    {""Id"":19,""Name"":""U-19""},
                                    {""Id"":3,""Name"":""U-18""},
                                    {""Id"":18,""Name"":""U-17""},
                                    {""Id"":4,""Name"":""U-16""},
                                    {""Id"":17,""Name"":""U-15""},
                                    {""Id"":5,""Name"":""U-14""},
                                    {""Id"":16,""Name"":""U-13""},
                                    {""Id"":6,""Name"":""U-12""},
                                    {""Id"":15,""Name"":""U-11""},
                                    {""Id"":7,""Name"":""U-10""},
                                    {""Id"":8,""Name"":""U-9""},
                                    {""Id"":9,""Name"":""U-8""},
                                    {""Id"":10,""Name"":""U-7""},
                                    {""Id"":11,""Name"":""U-6""},
                                    {""Id"":12,""Name"":""U-5""},
                                    {""Id"":13,""Name"":""U-4""}]";

			try
			{
				var jsonDivisions = CoreSettings.GetDivisionList();

				if (jsonDivisions == null)
				{
					// The built-in JSON has the same Id and Name shape as the cached list.
					items = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ComboButtonFactory.SpinnerItemData>>(staticDivisions);
				}
				else
				{
					items = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ComboButtonFactory.SpinnerItemData>>(jsonDivisions);
				}

				GlobalUI.GetInstance().DivisionList = items;
				var hvm = new HomeViewModel();

				var result =
					await hvm.GetDivisionsImpl();

				if (!result)
					return null;

				items.Clear();
				items.Add(new ComboButtonFactory.SpinnerItemData("0", "Ikke valgt", "0", 0));

				hvm.Divisons.ForEach((obj) =>
				{
					items.Add(new ComboButtonFactory.SpinnerItemData(obj.Id, obj.Name, "", obj.Id.ToInt()));
				});

				GlobalUI.GetInstance().DivisionList = items;
			}
			catch (Exception)
			{
				if (Global.Instance.AppVersion.IsDeveloper)
				{
					Console.WriteLine("Der skete en fejl ved hentning af divisions listen");
				}
			}

			return null;
		}

        // Logs the Base64 SHA-1 digest of each signing certificate of the named package, as the
        // Java "SHA" algorithm name gives SHA-1. A missing package or an unavailable algorithm is
        // silently ignored.
        void PrintHashes()
        {
            try
            {
                PackageInfo info = PackageManager.GetPackageInfo("dk.jallalix.haandbold", PackageInfoFlags.Signatures);
                foreach (Android.Content.PM.Signature signature in info.Signatures)
                {
                    Java.Security.MessageDigest md = Java.Security.MessageDigest.GetInstance("SHA");
                    md.Update(signature.ToByteArray());
                    Console.WriteLine("KeyHash: {0}", Android.Util.Base64.EncodeToString(md.Digest(), Android.Util.Base64Flags.Default));
                }
            }
            catch (PackageManager.NameNotFoundException)
            {

            }
            catch (Java.Security.NoSuchAlgorithmException)
            {

            }
        }
    }
}
