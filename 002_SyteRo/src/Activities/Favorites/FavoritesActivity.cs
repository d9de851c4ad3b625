/*
 * Shows the user's locally stored favourite teams and venues as two tabs of one screen, with a
 * toolbar for edit mode, push notifications and a combined match program. The segmented control
 * decides which list is shown, and ShowTeams and ShowVenues reload the rows from SQLite, build
 * each rounded list once and rebind a new adapter on every visit. Deleting works through the
 * messenger hub: in edit mode a row's edit button publishes a Delete ActionMessage, and the
 * subscription made in OnCreate routes it to DeleteTeam or DeleteVenue by the selected tab. The
 * shared editing flag is read by the adapters, the item-click handlers and the toolbar, and
 * OnDestroy must drop the hub subscription.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Linq;
using Android;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Runtime;
using Android.Content.PM;
using Android.Util;
using SyteRo.CustomUIControl;
using TalreLio;
using TalreLio.Messaging.TinyMessenger;
using TalreLio.Messaging.Messages;
using SyteRo.Activities.UserAccount.Login;

using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Helper;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using WebView = Android.Webkit.WebView;
using Exception = System.Exception;


namespace SyteRo.Activities.Favorites
{
	[Activity (Label = "Favoritter", ScreenOrientation=ScreenOrientation.Portrait)]			
	public class FavoritesActivity : BaseActivity
	{
		/// <summary>
		/// True while the rows are shifted aside with delete buttons shown; item clicks are ignored
		/// and the segmented control is disabled while it is set.
		/// </summary>
		bool editing;
		/// <summary>
		/// Wrapper built by ListViewFactory around the team list; it stays null until the first
		/// time there is a team to show, and is nulled again when the last team is deleted.
		/// </summary>
		RelativeLayout favoriteTeamsContainer;
		ListView favoriteTeamsListView;
		List<FavoriteTeam> favoriteTeams;
		/// <summary>
		/// Venue counterpart of favoriteTeamsContainer, built lazily and torn down the same way.
		/// </summary>
		RelativeLayout favoriteVenuesContainer;
		ListView favoriteVenuesListView;
		List<FavoriteVenue> favoriteVenues;
		/// <summary>
		/// Hub subscription handle kept so OnDestroy can unsubscribe exactly this handler.
		/// </summary>
		TinyMessageSubscriptionToken messageToken;
		GradientButton toolbarEditButton, toolbarMatchProgramButton;
		SegmentedControl segmentedControl;
		GradientButton toolbarNotificationButton;
		/// <summary>
		/// Read after a login-popup dismissal to decide whether to open the match program; the
		/// notification button resets it to None.
		/// </summary>
		TargetView targetViewAfterLogin = TargetView.None;

		BaseLoginView loginView = null;

		protected override void OnCreate (Bundle bundle)
		{
			// The content area must be looked up before SetupSegmentedControl and ShowTeams,
			// because both add views to contentLayout.
			base.OnCreate (bundle);

			// Create your application here
			SetContentView (Resource.Layout.FavoritesLayout);

			// Header logo vertical place
			FindViewById<ImageView> (Resource.Id.FavoritesLayoutHeaderLogoImageView).LoadImageResource (this, Resource.Drawable.jallalix_logo);

			// Reset this
			contentLayout = FindViewById<RelativeLayout> (Resource.Id.contentArea);

			SetTitle("Favoritter");
			// ShowTeams(true) is the only call in this file with fromOnCreate set, so the toolbar
			// is built once here, whether or not any teams exist.
			setupFavoriteNavigationBar(true, false, true);

			SetupSegmentedControl ();

			ShowTeams(true);

			// Only Delete events reach this handler; the tab is read at delivery time, which
			// matches the row's list because the segmented control is disabled during editing.
			messageToken = Global.Instance.MessengerHub.Subscribe<ActionMessage> (m => {
				if(segmentedControl.SelectedIndex == 0)
					DeleteTeam(m);
				else
					DeleteVenue(m);
			}, m => m.Event == ActionMessage.ActionEvent.Delete);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Unsubscribing stops the hub from calling DeleteTeam or DeleteVenue on a destroyed
			// activity whose list views are gone.
			Global.Instance.MessengerHub.Unsubscribe<ActionMessage> (messageToken);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// On the first start the venue list view is still null, so the else branch runs and
			// ShowTeams or ShowVenues builds whatever is missing; later resumes only reload and
			// rebind the current tab.
			Classes.AppAnalyticsTracker.TrackPageView("Favorites/List");

            //second time running activity
            if (favoriteTeamsListView != null && favoriteVenuesListView != null)
			{
				RemoveNoResultMessage();

				// Update favorites teams
				if(segmentedControl.SelectedIndex == 0)
				{
					GetFavoriteTeams ();
					// A fresh adapter picks up favourites added on other screens, such as the
					// search screen opened by the add button.
					favoriteTeamsListView.Adapter = new FavoriteTeamsListAdapter(this, favoriteTeams);

				}
				// Update favorites venues
				else
				{
					GetFavoriteVenues();
					favoriteVenuesListView.Adapter = new FavoriteVenuesListAdapter(this, favoriteVenues);
				}
			}
			else
			{
				RemoveNoResultMessage();

				// Update favorites teams
				if(segmentedControl.SelectedIndex == 0)
				{
					GetFavoriteTeams ();
					// ShowTeams reloads favoriteTeams itself, so the GetFavoriteTeams call above
					// is repeated inside it.
					ShowTeams();
				}
				else
				{
					GetFavoriteVenues();
					ShowVenues ();
				}
			}
		}

		void GATrack ()
		{
			try {
				// Analytics failures are swallowed so a tracking error can't stop a tab from being
				// shown.
				Classes.AppAnalyticsTracker.TrackPageView("Favorites/" + (segmentedControl.SelectedIndex == 0 ? "Teams" : "Venues"));
            } catch (Exception) {
			}
		}

		void SetupSegmentedControl ()
		{
			// The fixed Id lets both list containers be placed below the control with
			// LayoutRules.Below.
			segmentedControl = new SegmentedControl (this, false) {
				Id = 50001
			};
			segmentedControl.AddSegment ("Hold", "teams");
			segmentedControl.AddSegment ("Spillesteder", "venues");
			segmentedControl.OnSegmentSelected += segmentedControl_OnSegmentSelected;

			contentLayout.AddView (segmentedControl);
			// Init runs after AddView so the control is already in the layout when it is set up.
			segmentedControl.Init (DisplayHelper.GetPixelsFromDips (10));
		}

		void segmentedControl_OnSegmentSelected (object sender, EventArgs e)
		{
			HideProgress ();

			// CoreSettings row 1 holds the notification device id; a value above zero means the
			// notification button was created by SetupToolbar.
			var settings = CoreSettings.GetSingle (1);

			switch ((sender as SegmentedControl).SelectedSegment.Tag.ToString ()) {
				case "teams":
					ShowTeams ();
					// The match program and notification buttons only concern teams, so they are
					// shown on the teams tab and hidden on the venues tab; the
					// NotificationProviderId check guards the notification button, which exists
					// only when that id is positive.
					toolbarMatchProgramButton.Visibility = ViewStates.Visible;
					if (settings.NotificationProviderId > 0)
						toolbarNotificationButton.Visibility = ViewStates.Visible;
					break;
				case "venues":
					ShowVenues ();
					toolbarMatchProgramButton.Visibility = ViewStates.Gone;
				if (settings.NotificationProviderId > 0)
					toolbarNotificationButton.Visibility = ViewStates.Gone;
					
					break;
			}
		}

		void GetFavoriteTeams ()
		{
			this.favoriteTeams = FavoriteTeam.GetAll ();
		}

		void GetFavoriteVenues ()
		{
			this.favoriteVenues = FavoriteVenue.GetAll ();
		}

		/// <summary>
		/// Index 0 gives the teams text, 1 the venues text, and any other index an empty string.
		/// </summary>
		String GetNoResultMessageText ()
		{
			if (segmentedControl.SelectedIndex == 0)
				return "Ingen hold er valgt\n\nKlik på plus knappen for at søge efter forening, og tryk på stjernen ud for dit ønskede favorithold.";
			if (segmentedControl.SelectedIndex == 1)
				return "Ingen spillesteder er valgt\n\nKlik på plus knappen for at søge efter spillesteder, og tryk på stjernen ud for dit ønskede spillested.";

			return "";
		}

		void ShowTeams (bool fromOnCreate = false)
		{
			GATrack ();

			// Sets the screen the add button opens while the teams tab is active.
			AddButtonActivityType = typeof(SyteRo.Activities.SearchClub.SearchClubActivity);

			RemoveNoResultMessage ();

			// The other tab's container is hidden, not removed, so switching back only toggles
			// visibility and rebinds.
			if (favoriteVenuesContainer != null)
				favoriteVenuesContainer.Visibility = ViewStates.Gone;

			favoriteTeams = FavoriteTeam.GetAll ();
			if (favoriteTeams.Any ()) {

				// The list and its click handler are created only when the view is null, which
				// happens on first use and after DeleteTeam has torn it down.
				if (favoriteTeamsListView == null) {
					favoriteTeamsContainer = UIHelper.ListViewFactory.CreateRounded (this, 
						GlobalUI.Instance.BaseSideMargin,
						new string[] { "Hold navn" }, 
						new GravityFlags[] { GravityFlags.CenterVertical | GravityFlags.Left },
						new int[] { SyteRo.Helper.DisplayHelper.GetPixelsFromDips (15) }, 
						new float[] { 100 }, 
						100,
						out favoriteTeamsListView, 11); 

					// The container is anchored under the segmented control by its Id.
					favoriteTeamsContainer.LayoutParameters.Cast<RelativeLayout.LayoutParams>().AddRule(LayoutRules.Below, segmentedControl.Id);
					favoriteTeamsListView.ScrollingCacheEnabled = false;

					contentLayout.AddView (favoriteTeamsContainer);

					favoriteTeamsListView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
						if(editing) return;
						var listView = (ListView)sender;
						// The team is taken from the adapter's Items at the tapped position, so it
						// matches the list as last bound.
						var team = (listView.Adapter as FavoriteTeamsListAdapter).Items[e.Position];

						// Pool, row, team id and the single-pooled-row flag are stored on the
						// shared globals before PoolActivity starts; a SinglePooledRow value of 1
						// becomes true and any other value false.
						Global.Instance.Pool = new TalreLio.DAL.WebService.AppService.DTO.Pool{ ID = team.PoolId, Name = team.PoolName };
						Global.Instance.Row = new Row{ ID = team.RowId, Name = team.RowName };

						GlobalUI.Instance.TeamId = team.TeamId;

						try {
							Global.Instance.SinglePooledRow = team.SinglePooledRow == 1 ? true : false;
						}
						catch (Exception) {
							
						}

						var intent = new Intent(this, typeof(SyteRo.Activities.Pool.PoolActivity));
						StartActivity(intent);
					};

					if(fromOnCreate)
						SetupToolbar(true);
				}
				else {
					favoriteTeamsContainer.Visibility = ViewStates.Visible;
				}

				// A new adapter is bound on every call, so the rows always come from the list just
				// read from the database.
				favoriteTeamsListView.Adapter = new FavoriteTeamsListAdapter (this, favoriteTeams);
			}
			else
			{
				// With no teams the placeholder text is shown and no list is built; any existing
				// team container was already hidden at the top of ShowVenues, or removed in
				// DeleteTeam.
				ShowNoResultMessage(GetNoResultMessageText() );
				
				if(fromOnCreate)
					SetupToolbar(false);
			}	
		}

		void ShowVenues (bool fromOnCreate = false)
		{
			GATrack ();

			// Sets the screen the add button opens while the venues tab is active.
			AddButtonActivityType = typeof(SyteRo.Activities.Search.TabBarSubViews.SearchVenueActivity);

			RemoveNoResultMessage ();

			if (favoriteTeamsContainer != null)
				favoriteTeamsContainer.Visibility = ViewStates.Gone;

			favoriteVenues = FavoriteVenue.GetAll ();
			if (favoriteVenues.Any ()) {
				if (favoriteVenuesListView == null) {
					favoriteVenuesContainer = UIHelper.ListViewFactory.CreateRounded (this, 
						GlobalUI.Instance.BaseSideMargin,
						new string[] { "Spillestedets navn" }, 
						new GravityFlags[] { GravityFlags.CenterVertical | GravityFlags.Left },
						new int[]{SyteRo.Helper.DisplayHelper.GetPixelsFromDips (15)}, 
						new float[] { 100 }, 
						100,
						out favoriteVenuesListView, 11); 

					favoriteVenuesContainer.LayoutParameters.Cast<RelativeLayout.LayoutParams>().AddRule(LayoutRules.Below, segmentedControl.Id);
					favoriteVenuesListView.ScrollingCacheEnabled = false;

					contentLayout.AddView (favoriteVenuesContainer);

					// Edit mode blocks navigation so taps during deletion don't open a venue.
					favoriteVenuesListView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
						if(editing) return;
						var listView = (ListView)sender;
						var intent = new Intent(this, typeof(SyteRo.Activities.VenueInfo.VenueInfoActivity));
						// VenueInfoActivity receives the venue id and name as the "Id" and "Name"
						// extras.
						intent.PutExtra("Id", ((listView.Adapter as FavoriteVenuesListAdapter).Items [e.Position] as FavoriteVenue).VenueID);
						intent.PutExtra("Name", ((listView.Adapter as FavoriteVenuesListAdapter).Items [e.Position] as FavoriteVenue).Name);
						StartActivity(intent);
					};

					if(fromOnCreate)
						SetupToolbar(true);
				}
				else {
					favoriteVenuesContainer.Visibility = ViewStates.Visible;
				}

				favoriteVenuesListView.Adapter = new FavoriteVenuesListAdapter(this, favoriteVenues);
			}
			else
			{
				ShowNoResultMessage(GetNoResultMessageText());

				if(fromOnCreate)
					SetupToolbar(false);
			}
		}

		/// <summary>
		/// Builds a horizontal bar of three equal slots (WeightSum 3, weight 1 each): edit,
		/// notifications and match program.
		/// </summary>
		void SetupToolbar (bool hasContent)
		{
			var mainActionBar = FindViewById<RelativeLayout> (Resource.Id.FavoritesLayoutCustomActionBarMainLayout);

			var linearLayoutTopBar = new LinearLayout (this);
			linearLayoutTopBar.Orientation = Orientation.Horizontal;
			linearLayoutTopBar.WeightSum = 3;
			linearLayoutTopBar.LayoutParameters = new RelativeLayout.LayoutParams (-1, -1);
			linearLayoutTopBar.LayoutParameters.Cast<RelativeLayout.LayoutParams> ().AddRule (LayoutRules.CenterVertical);
			mainActionBar.AddView (linearLayoutTopBar);

			RelativeLayout wrapperLayout = null;
			var globalUI = GlobalUI.Instance;
			var p = DisplayHelper.GetPixelsFromDips (5);

			AddRelativeLayout (out wrapperLayout, linearLayoutTopBar,  weight: 1);

			// Rediger
			toolbarEditButton = new GradientButton (this, -1, globalUI.ToolBarButtonHeight, "Rediger", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 12, globalUI.BarButtonCornerRadius, true, new int[] {p, globalUI.ToolBarButtonPaddingV, p, globalUI.ToolBarButtonPaddingV});
			wrapperLayout.AddView(toolbarEditButton);
			toolbarEditButton.Click += toolbarEditButton_Click;

			// The middle slot is always added, so the outer buttons keep their places even when no
			// notification button is created.
			AddRelativeLayout (out wrapperLayout, linearLayoutTopBar,  weight: 1);

			var cs = CoreSettings.GetSingle (1);
			// The notification button only exists when a notification device id is set; when
			// HasFavoritesNotifications is 1, the label offers to turn notifications off.
			if(cs.NotificationProviderId > 0)
			{
				string notificationText = "Notifikation til";
				if(cs.HasFavoritesNotifications == 1)
					notificationText = "Notifikation fra";
				
				toolbarNotificationButton = new GradientButton (this, -1, globalUI.ToolBarButtonHeight, notificationText, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 12, globalUI.BarButtonCornerRadius, true, new int[] {p, globalUI.ToolBarButtonPaddingV, p, globalUI.ToolBarButtonPaddingV});
				wrapperLayout.AddView(toolbarNotificationButton);
				toolbarNotificationButton.Click += toolbarNotificationButton_Click;
			}


			AddRelativeLayout (out wrapperLayout, linearLayoutTopBar,  weight: 1);

			// Samlet program
			toolbarMatchProgramButton = new GradientButton (this, -1, globalUI.ToolBarButtonHeight, "Samlet program", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 12, globalUI.BarButtonCornerRadius, true, new int[] {p, globalUI.ToolBarButtonPaddingV, p, globalUI.ToolBarButtonPaddingV});
			wrapperLayout.AddView(toolbarMatchProgramButton);
			toolbarMatchProgramButton.Click += toolbarMatchProgramButton_Click;
		}

		void toolbarNotificationButton_Click (object sender, EventArgs e)
		{
			// Without a login, the login popup is shown and no toggle happens; after login the
			// user must tap again.
			if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn ()) {
				if(favoriteTeams.Count == 0)
				{
					Helper.DialogHelper.ShowAlertDialog(this, "Tilføj hold via plus knappen", "");
					return;
				}

				var cs = CoreSettings.GetSingle(1);

				// A flag value of 1 means notifications are on, so the tap turns them off; any
				// other value turns them on.
				if(cs.HasFavoritesNotifications == 1)
				{
					RemoveNotification(cs);
				}
				else
				{
					InsertNotifications(cs);
				}
				
			} else {
				targetViewAfterLogin = TargetView.None;
				this.PresentLoginView (TargetView.None);
			}
		}

		/// <summary>
		/// Sends one DeviceTeamNotification per favourite team in a single Insert; for example, two
		/// teams give two items with the same Device id and their own TeamPoolRow.
		/// </summary>
		private void InsertNotifications(CoreSettings cs)
		{
			var dto = new DeviceTeamNotification();
			List< DeviceTeamNotification > dtos = new List<DeviceTeamNotification> ();

			foreach(var team in favoriteTeams)
			{
				var dtoItem = new DeviceTeamNotification();
				dtoItem.Device = cs.NotificationProviderId;
				// TeamId is stored as a string, so int.Parse throws a FormatException if it isn't
				// numeric.
				dtoItem.TeamPoolRow = int.Parse (team.TeamId);
				dtos.Add(dtoItem);
			}

			// The settings flag and the button label change only after the service reports
			// success; the callback is moved to the UI thread because it touches views.
			dto.OnComplete += delegate(object sender, DtoEventArgs  e) {
				RunOnUiThread(() =>{
					cs.HasFavoritesNotifications = 1;
					cs.Save();
					Helper.DialogHelper.ShowAlertDialog(this, "Notifikationer er nu slået til", "");
					toolbarNotificationButton.Title = "Notifikation fra";
				});
			};
			
			// On failure only a console line is written, so the flag and the label keep their old
			// state.
			dto.OnFailure += (sender, e) => {
				Console.WriteLine("DeviceTeamNotification.Insert failed");
			};
			
			dto.Insert (dtos);
		}

		private void RemoveNotification(CoreSettings cs)
		{
			var dto = new DeviceTeamNotification();

			// The delete request names only the device, not single teams.
			dto.AddRequestParameter("device", cs.NotificationProviderId.ToString());
			
			dto.OnComplete += delegate(object sender, DtoEventArgs  e) {
				RunOnUiThread(() =>{
					cs.HasFavoritesNotifications = 0;
					cs.Save();
					Helper.DialogHelper.ShowAlertDialog(this, "Notifikationer er nu slået fra", "");
					toolbarNotificationButton.Title = "Notifikation til";
				});
			};
			
			dto.OnFailure += (sender, e) => {
				Console.WriteLine("DeviceTeamNotification.Delete failed");
			};
			
			dto.Delete ();
		}

		/// <summary>
		/// Needs at least one favourite team; the activity it opens receives "Kind" = "TeamIDs".
		/// </summary>
		void toolbarMatchProgramButton_Click (object sender, EventArgs e)
		{

			if(favoriteTeams.Count == 0)
			{
				Helper.DialogHelper.ShowAlertDialog(this, "Tilføj hold via plus knappen", "");
				return;
			}

			// Edit mode is ended first so the rows aren't left shifted when the user comes back.
			if (IsEditing ()) {
				ToggleEdit ();
			}

			var intent = new Intent (this, typeof(SyteRo.Activities.MatchProgram.MatchProgramActivity));
			intent.PutExtra ("Kind", "TeamIDs");
			StartActivity (intent);
		}

		/// <summary>
		/// The callback runs after login and acts only for the MatchProgram target; with None, the
		/// login itself is the only effect.
		/// </summary>
		void PresentLoginView (TargetView postTargetView)
		{
			LoginPresenter.Present (this, () => {
				if (postTargetView == TargetView.MatchProgram) {

					if(favoriteTeams.Count == 0)
					{
						Helper.DialogHelper.ShowAlertDialog(this, "Tilføj hold via plus knappen", "");
						return;
					}

					var intent = new Intent (this, typeof(SyteRo.Activities.MatchProgram.MatchProgramActivity));
					intent.PutExtra ("Kind", "TeamIDs");
					StartActivity (intent);
				}

			});
		}

		void Handle_LoginView_Close (object sender, EventArgs e)
		{
			GlobalUI.Instance.PopupWindow.Dismiss();
		}

		void LoginView_DismissEventsEvent (object sender, EventArgs e)
		{
			// A dismissal with no action cleans up at once; otherwise the follow-up screen is
			// started first and cleanup is delayed by 1500 ms.
			if (loginView.ActionAfterDismiss != BaseLoginView.DismissAction.None) {
				switch (loginView.ActionAfterDismiss) {
				case BaseLoginView.DismissAction.LoggedIn:
					{
						switch (targetViewAfterLogin) {
						case TargetView.MatchProgram:
							{

								if(favoriteTeams.Count == 0)
								{
									Helper.DialogHelper.ShowAlertDialog(this, "Tilføj hold via plus knappen", "");
									return;
								}

								var intent = new Intent (this, typeof(SyteRo.Activities.MatchProgram.MatchProgramActivity));
								intent.PutExtra ("Kind", "TeamIDs");
								StartActivity (intent);
							}
							;
							break;
						}
					}
					;
					break;
				case BaseLoginView.DismissAction.CreateAccount:
					{
						var intent = new Intent (this, typeof(SyteRo.Activities.UserAccount.CreateUserAccount.CreateUserAccountActivity));
						// The account-creation screen gets "fromTab" set to 0.
						intent.PutExtra ("fromTab", 0);
						StartActivity (intent);
					}
					;
					break;
				}

				new Handler ().PostDelayed (() => {
					FinalizeLoginView ();
				}, 500 + 1000);
			} else {
				FinalizeLoginView ();
			}

		}

		/// <summary>
		/// Detaches the close and dismiss handlers, lets the view clean up, and disposes and nulls
		/// the shared popup so no later popup inherits these handlers; any exception is logged to
		/// the database.
		/// </summary>
		void FinalizeLoginView ()
		{
			try {
				loginView.Close -= Handle_LoginView_Close;
				loginView.CleanUp ();
				GlobalUI.Instance.With (gi => {
					gi.PopupWindow.DismissEvent -= LoginView_DismissEventsEvent;
					gi.PopupWindow.Dispose ();
					gi.PopupWindow = null;
				});
			} catch (Exception ex) {
				DBHelper.AddExceptionEntry (ex);
			}
		}

		/// <summary>
		/// The page to open after a successful login.
		/// </summary>
		enum TargetView
		{
			None,
			MatchProgram,
		};

		/// <summary>
		/// Edit mode can only start when the current tab has at least one favourite; leaving it
		/// always passes the guard, because a list with rows exists while editing.
		/// </summary>
		void toolbarEditButton_Click (object sender, EventArgs e)
		{

			if(segmentedControl.SelectedIndex == 0)
			{
				if(favoriteTeams.Count == 0)
				{
					Helper.DialogHelper.ShowAlertDialog(this, "Tilføj hold via plus knappen", "");
					return;
				}
			}
			else if(segmentedControl.SelectedIndex == 1)
			{
				if( favoriteVenues.Count == 0)
				{
					Helper.DialogHelper.ShowAlertDialog(this, "Tilføj spillesteder via plus knappen", "");
					return;
				}
			}

			ToggleEdit();
		}

		void UpdateToolbar (bool hasContent)
		{
			toolbarEditButton.Title = "Rediger";
		}

		/// <summary>
		/// Animates only the rows that are on screen; rows scrolled in later get their edit state
		/// from the adapters' GetView through IsEditing.
		/// </summary>
		void ToggleEdit ()
		{
			try {
				// 45 dp is how far the main part of each row slides right to make room for the
				// delete button.
				var rightMost = DisplayHelper.GetPixelsFromDips(45);

				if(segmentedControl.SelectedIndex == 0)
				{
					// Leaving edit mode: the button fades out over 250 ms, and 200 ms later the
					// row slides back from 45 dp to 0 over 350 ms, so the slide overlaps the
					// fade's end.
					if (editing) {
						for (int i = 0; i < favoriteTeamsListView.ChildCount; i++) {						
							var rowView = (LinearLayout)favoriteTeamsListView.GetChildAt (i);
							var linearLayout = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoritCell_Root);
							(linearLayout as RelativeLayout).SetBackgroundResource (Resource.Drawable.EvenListViewSkin);
							var btnEdit = rowView.FindViewById<ImageView> (Resource.Id.FavoritCell_BtnEdit);
							btnEdit.FadeOutFull (250);
							new Handler ().PostDelayed (() => {
								var editParent = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoriteCellMainWrapper);
								editParent.SlideBetween(rightMost, 0, 0, 0, 350);
							}, 200);
						}
					} else {
						// Entering edit mode is the reverse: the row slides out over 350 ms, and
						// after 250 ms the button fades in over 350 ms.
						for (int i = 0; i < favoriteTeamsListView.ChildCount; i++) {
							var rowView = (LinearLayout)favoriteTeamsListView.GetChildAt (i);
							var linearLayout = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoritCell_Root);
							(linearLayout as RelativeLayout).SetBackgroundResource (Resource.Drawable.EvenListViewSkinSelected);
							var editParent = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoriteCellMainWrapper);
							editParent.SlideBetween(0, rightMost, 0, 0, 350);
							new Handler().PostDelayed(()=> {
								var btnEdit = rowView.FindViewById<ImageView>(Resource.Id.FavoritCell_BtnEdit);
								btnEdit.FadeInFull(350);
							}, 250);
						}
					}
				}
				else if(segmentedControl.SelectedIndex == 1)
				{
					// Same leaving and entering animations as the teams branch, applied to the
					// venue rows.
					if (editing) {
						for (int i = 0; i < favoriteVenuesListView.ChildCount; i++) {						
							var rowView = (LinearLayout)favoriteVenuesListView.GetChildAt (i);
							var linearLayout = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoritCell_Root);
							(linearLayout as RelativeLayout).SetBackgroundResource (Resource.Drawable.EvenListViewSkin);
							var btnEdit = rowView.FindViewById<ImageView> (Resource.Id.FavoritCell_BtnEdit);
							btnEdit.FadeOutFull (250);
							new Handler ().PostDelayed (() => {
								var editParent = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoriteCellMainWrapper);
								editParent.SlideBetween(rightMost, 0, 0, 0, 350);
							}, 200);
						}
					} else {
						for (int i = 0; i < favoriteVenuesListView.ChildCount; i++) {
							var rowView = (LinearLayout)favoriteVenuesListView.GetChildAt (i);
							var linearLayout = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoritCell_Root);
							(linearLayout as RelativeLayout).SetBackgroundResource (Resource.Drawable.EvenListViewSkinSelected);
							var editParent = (rowView as LinearLayout).FindViewById<RelativeLayout> (Resource.Id.FavoriteCellMainWrapper);
							editParent.SlideBetween (0, rightMost, 0, 0, 350);
							new Handler().PostDelayed(()=> {
								var btnEdit = rowView.FindViewById<ImageView>(Resource.Id.FavoritCell_BtnEdit);
								btnEdit.FadeInFull(350);
							}, 250);
						}
					}
				}

				// The flag flips only after the animations have been started for the old state; if
				// an exception is thrown first, editing and the button title keep their old
				// values.
				editing = !editing;
				toolbarEditButton.Title = editing ? "Afslut rediger" : "Rediger";
				// Disabling the segmented control keeps the tab fixed, which the Delete
				// subscription relies on to route messages.
				segmentedControl.SetEnabled (!editing);
			}
			catch (Exception ex) {

			}
		}

		bool IsEditing ()
		{
			return editing;
		}

		/// <summary>
		/// The message data is the int array published by the adapter, { row Id, position }; only
		/// the Id is used here.
		/// </summary>
		void DeleteTeam (ActionMessage m)
		{
			// All work runs on the UI thread because it rebinds adapters and removes views.
			RunOnUiThread (() => {

				try {
					var values = (int[])m.Data;

					var fav = new FavoriteTeam (values [0]);
					fav.Delete ();

					// The list is reloaded from the database, not edited in memory, so it matches
					// what was actually deleted.
					favoriteTeams = FavoriteTeam.GetAll();
					favoriteTeamsListView.Adapter = new FavoriteTeamsListAdapter(this, favoriteTeams);
					// Once the last team is gone, the container and list view are detached,
					// disposed and nulled. This makes the next ShowTeams build them again, because
					// it checks favoriteTeamsListView for null. The segmented control is
					// re-enabled here, and the editing flag is cleared.
					if (favoriteTeams.Count() == 0) {
						contentLayout.RemoveView(favoriteTeamsContainer);
						favoriteTeamsContainer.RemoveView(favoriteTeamsListView);
						favoriteTeamsListView.Dispose();
						favoriteTeamsListView = null;
						favoriteTeamsContainer.Dispose();
						favoriteTeamsContainer = null;
						editing = false;
						ShowNoResultMessage (GetNoResultMessageText());
						UpdateToolbar (false);
						segmentedControl.SetEnabled (true);
					}
				} catch (Exception ex) {
					// Any failure, such as unexpected message data, is shown to the user in a
					// dialog and not rethrown.
					Helper.DialogHelper.ShowAlertDialog(this, string.Format("Exception while deleting team!\n\n{0}", ex.Message), "");
				}

			});
		}

		/// <summary>
		/// Venue counterpart of DeleteTeam, using the venue row Id from the message.
		/// </summary>
		void DeleteVenue (ActionMessage m)
		{
			RunOnUiThread (() => {

				try {
					var values = (int[])m.Data;

					var fav = new FavoriteVenue (values [0]);
					fav.Delete ();

					GetFavoriteVenues();
					favoriteVenuesListView.Adapter = new FavoriteVenuesListAdapter(this, favoriteVenues);
					// When the last venue is gone, the venue views are torn down and nulled and
					// edit mode ends, just as for teams, so the next ShowVenues rebuilds them.
					if (favoriteVenues.Count() == 0) {
						contentLayout.RemoveView(favoriteVenuesContainer);
						favoriteVenuesContainer.RemoveView(favoriteVenuesListView);
						favoriteVenuesListView.Dispose();
						favoriteVenuesListView = null;
						favoriteVenuesContainer.Dispose();
						favoriteVenuesContainer = null;
						editing = false;
						ShowNoResultMessage (GetNoResultMessageText());
						UpdateToolbar (false);
						segmentedControl.SetEnabled (true);
					}
				} catch (Exception ex) {
					Helper.DialogHelper.ShowAlertDialog(this, string.Format("Exception while deleting team!\n\n{0}", ex.Message), "");
				}
			});
		}

		#region Adapters

		/// <summary>
		/// Binds FavoriteTeam rows; Items keeps the same list that the click handler and the delete
		/// button index into.
		/// </summary>
		public class FavoriteTeamsListAdapter : ArrayAdapter<FavoriteTeam>
		{
			Context context;
			public List<FavoriteTeam> Items {get; set;}

			public FavoriteTeamsListAdapter (Context context, List<FavoriteTeam> items)
				: base(context,  Resource.Layout.FavoriteCellWithButton, items)
			{
				this.context = context;
				this.Items = items;
			}

			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// The edit state is read from the owning activity, so rows created while editing
				// come up already shifted.
				bool editing = (context as FavoritesActivity).IsEditing();

				var inflater = context.GetSystemService (Context.LayoutInflaterService).JavaCast<LayoutInflater> ();
				// A new row is inflated on every call; convertView isn't reused.
				var view = inflater.Inflate (Resource.Layout.FavoriteCellWithButton, parent, false);
				view.FindViewById<TextView> (Resource.Id.Favorite_TeamName).Text = Items [position].TeamName;
				view.FindViewById<TextView> (Resource.Id.Favorite_Rekke).Text = string.Format("{0} ({1})", Items[position].RowName, Items[position].PoolName);


				// A season is shown only when TourYear has visible characters, and such rows are
				// 65 dp high to make room for the extra line.
				if (Items [position].TourYear.HasVisibleCharacters ()) {
					view.FindViewById<TextView> (Resource.Id.Favorite_TourYear).Text = string.Format ("Sæson {0}", Items [position].TourYear);

					var lp = view.LayoutParameters;
					lp.Height = Helper.DisplayHelper.GetPixelsFromDips(65);

				} else {
					view.FindViewById<TextView> (Resource.Id.Favorite_TourYear).Text = "";
				}

				// While editing, the main wrapper is moved at once (duration 0) to the shifted
				// position; otherwise the edit button is hidden at once.
				if (editing) {
					var editParent = view.FindViewById<RelativeLayout> (Resource.Id.FavoriteCellMainWrapper);
					editParent.SlideBetween(0, 60, 0, 0, 0);
				} else {
					var btnEdit = view.FindViewById<ImageView> (Resource.Id.FavoritCell_BtnEdit);
					btnEdit.FadeOutFull (0);
				}

				// The button sits in every row, but it publishes a Delete message only in edit
				// mode; the activity's subscription then deletes the row by its Id.
				view.FindViewById<ImageView> (Resource.Id.FavoritCell_BtnEdit).Click += (s, e) => {
					if((context as FavoritesActivity).IsEditing()) {
						Global.Instance.MessengerHub.Publish (new ActionMessage (this, ActionMessage.ActionEvent.Delete, new int[]{ Items [position].Id, position }));
					}
				};

				return view;
			}
		}

		/// <summary>
		/// Binds FavoriteVenue rows with the same edit and delete behaviour as the team adapter,
		/// but shows only the venue name.
		/// </summary>
		public class FavoriteVenuesListAdapter : ArrayAdapter<FavoriteVenue>
		{
			Context context;
			public List<FavoriteVenue> Items {get; set;}

			public FavoriteVenuesListAdapter (Context context, List<FavoriteVenue> items)
				: base(context,  Resource.Layout.FavoriteCellWithButton, items)
			{
				this.context = context;
				this.Items = items;
			}

			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				bool editing = (context as FavoritesActivity).IsEditing();

				var inflater = context.GetSystemService (Context.LayoutInflaterService).JavaCast<LayoutInflater> ();
				// Venue rows use their own cell layout, with the same view ids the team code looks
				// up.
				var view = inflater.Inflate (Resource.Layout.FavoriteCellWithButtonVenue, parent, false);
				view.FindViewById<TextView> (Resource.Id.Favorite_TeamName).Text = Items [position].Name;

				if (editing) {
					var editParent = view.FindViewById<RelativeLayout> (Resource.Id.FavoriteCellMainWrapper);
					editParent.SlideBetween(0, 60, 0, 0, 0);
				} else {
					var btnEdit = view.FindViewById<ImageView> (Resource.Id.FavoritCell_BtnEdit);
					btnEdit.FadeOutFull (0);
				}

				// As in the team adapter, a Delete carrying { Id, position } is published only
				// while editing.
				view.FindViewById<ImageView> (Resource.Id.FavoritCell_BtnEdit).Click += (s, e) => {
					if((context as FavoritesActivity).IsEditing()) {
						Global.Instance.MessengerHub.Publish (new ActionMessage (this, ActionMessage.ActionEvent.Delete, new int[]{ Items [position].Id, position }));
					}
				};

				return view;
			}
		}

		#endregion
	}
}
