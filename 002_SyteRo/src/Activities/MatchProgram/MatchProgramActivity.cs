/*
 * Shows a list of upcoming matches for one of three kinds of program: a venue, the user's favorite
 * teams, or the signed-in referee. OnCreate reads the venue from intent extras. The first OnResume
 * creates the view model and calls LoadData. The model's events then run Render, or show a failure
 * message, on the UI thread. Each load asks for a window from the chosen start date to 14 more
 * days per load so far. The reload row, the re-search button and the date picker all call LoadData
 * again. The fields searchCount, loadingData, active and reloadOnResume are shared across these
 * calls and decide when a load starts, is skipped or is deferred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHUD;

using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.ViewModel;
using TalreLio.Utils;
using AlreTor.Analytics.Core;

using SyteRo.Activities.MatchInfo;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;


namespace SyteRo.Activities.MatchProgram
{
	using DatePicker = Android.Widget.DatePicker;
	using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
	using MatchProgram = TalreLio.DAL.WebService.AppService.DTO.MatchProgram;

	/// <summary>
	/// Portrait-only screen that owns the search window state and builds its list and no-result
	/// views in code inside contentLayout.
	/// </summary>
	[Activity (Label = "Kort", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MatchProgramActivity : BaseActivity
	{
		/// <summary>
		/// Created on the first OnResume; its events are wired to the handlers below.
		/// </summary>
		private MatchProgramViewModel model;
		/// <summary>
		/// True between OnResume and OnPause; the model handlers use it to defer results that
		/// arrive while paused.
		/// </summary>
		private bool active;
		private ExtendedListView listView;
		private MatchProgramKind matchProgramKind;

		/// <summary>
		/// Blocks overlapping requests; it is cleared only by a result handler or by
		/// LoadAgainOnResume.
		/// </summary>
		private bool loadingData = false;
		/// <summary>
		/// Set when a result was dropped while paused, so OnResume starts the same load again.
		/// </summary>
		private bool reloadOnResume = false;

		/// <summary>
		/// Number of 14-day windows requested since the start date was last set; LoadData turns it
		/// into the end date.
		/// </summary>
		private int searchCount = 0;
		private DateTime searchStartDateTime;
		private DateTime searchEndDateTime;

		/// <summary>
		/// The end date of the most recent request; it is not set until the first LoadData.
		/// </summary>
		public DateTime EndSearchDate
		{
			get
			{
				return searchEndDateTime;
			}
		}

		private class saveableData
		{
			public String unionId = "0";
			public String clubName = "0";
			public String genderId = "0";
			public String divisionId = "0";
		}
			
		/// <summary>
		/// Chosen by parsing the "Kind" extra by member name; it decides which model call LoadData
		/// makes and how the list is placed.
		/// </summary>
		public enum MatchProgramKind
		{
			ByVenue,
			TeamIDs,
			Referee
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			recoverFromSavedInstanceState = true;

			SetContentView (Resource.Layout.Main);

			// Imageview full page
            FindViewById< ImageView > (Resource.Id.fullScreenImage).LoadImageResource (this,
				Resource.Drawable.background_mask
			);

			contentLayout = FindViewById<RelativeLayout> (Resource.Id.contentLayout);

			SetTitle ("Kampprogram");
			HideBottomBar ();
			SetupNavigationBar (
				true,
				true,
				false
			);

			// Each venue field is filled from the intent extra with the same key, before the
			// Stadium is built from them below.
			TrySetFromIntent(Intent, "Address", ref address);
			TrySetFromIntent(Intent, "AlternativeName", ref alternativeName);
			TrySetFromIntent(Intent, "City", ref city);
			TrySetFromIntent(Intent, "Country", ref country);
			TrySetFromIntent(Intent, "DistrictID", ref districtID);
			TrySetFromIntent(Intent, "DistrictName", ref districtName);
			TrySetFromIntent(Intent, "Email", ref email);
			TrySetFromIntent(Intent, "Id", ref id);
			TrySetFromIntent(Intent, "IsPrimary", ref isPrimary);
			TrySetFromIntent(Intent, "LocalCity", ref localCity);
			TrySetFromIntent(Intent, "Name", ref name);
			TrySetFromIntent(Intent, "Number", ref number);
			TrySetFromIntent(Intent, "Phone", ref phone);
			TrySetFromIntent(Intent, "ShortName", ref shortName);
			TrySetFromIntent(Intent, "WebPage", ref webPage);
			TrySetFromIntent(Intent, "Zip", ref zip);

			// Enum.Parse throws on a name that is not a member; without the extra the field keeps
			// its default, ByVenue.
			if (Intent.HasExtra ("Kind"))
			{
				matchProgramKind = (MatchProgramKind) Enum.Parse (typeof(MatchProgramKind), Intent.Extras.GetString ("Kind"));
			}
						
			// The venue supplies the id for venue requests and analytics and the sub-header title,
			// and it is what saved state keeps.
			venue = new Stadium
			{
				Address = address,
				AlternativeName = alternativeName,
				City = city,
				DistrictID = districtID,
				DistrictName = districtName,
				Email = email,
				ID = id,
				IsPrimary = isPrimary,
				LocalCity = localCity,
				Name = name,
				Number = number,
				Phone = phone,
				ShortName = shortName,
				WebPage = webPage,
				Zip = zip
			};

			// Setup default start and end date for search
			searchStartDateTime = DateTime.Now;
		}
			
		/// <summary>
		/// Only the venue is saved, as JSON under "saved_Items"; the dates and searchCount start
		/// over after recreation.
		/// </summary>
		protected override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutString ("saved_Items", venue.ToJson());

			base.OnSaveInstanceState(outState);
		}
			
		/// <summary>
		/// Reads back the JSON that OnSaveInstanceState wrote, under the same key.
		/// </summary>
		protected override void RestoreSavedInstanceState(Bundle savedInstanceState)
		{
			base.RestoreSavedInstanceState(savedInstanceState);

			venue = savedInstanceState.GetObjectFromJson<Stadium> ("saved_Items");
		}

		/// <summary>
		/// Sends one page view per kind; for a venue, Days is searchCount * 14, e.g. after two
		/// loads "28". Any tracking exception is ignored.
		/// </summary>
		private void GATrack()
		{
			try
			{
				switch (matchProgramKind)
				{
					case MatchProgramKind.TeamIDs:
						AppAnalyticsTracker.TrackPageView ("MatchProgram/FavoriteTeams", null);
					break;
					case MatchProgramKind.ByVenue:
						AppAnalyticsTracker.TrackPageView ("MatchProgram/ByStadium", new AnalyticsTrackingParameter[] {
							new AnalyticsTrackingParameter ("StadiumId", venue.ID),
							new AnalyticsTrackingParameter ("Days", (searchCount * 14).ToString())
						});
					break;
					case MatchProgramKind.Referee:
						AppAnalyticsTracker.TrackPageView("MatchProgram/Referee", null);
					break;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Clearing active makes results that arrive after this point go through LoadAgainOnResume
		/// instead of touching views.
		/// </summary>
		protected override void OnPause ()
		{
			base.OnPause ();

			HideProgress ();

			active = false;
		}
			
		/// <summary>
		/// The first resume creates the model and loads; later resumes load again only if a result
		/// was dropped while paused.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();

			active = true;

			if (model == null)
			{
				CreateModel ();
				LoadData ();
			}
			else if (reloadOnResume)
			{
				reloadOnResume = false;
				LoadData ();
			}
		}

		/// <summary>
		/// The old model's handlers are removed before it is replaced, so its events no longer
		/// reach this activity.
		/// </summary>
		private void CreateModel()
		{
			if (model != null)
			{
				UnwireModel ();
			}

			model = new MatchProgramViewModel ();

			WireModel ();
		}

		private void WireModel()
		{
			model.OnDataReady += HandleModelOnDataReady;
			model.OnFailure += HandleModelOnFailure;
			model.OnServiceDataLoadFailure += HandleModelOnFailure;
		}

		private void UnwireModel()
		{
			model.OnDataReady -= HandleModelOnDataReady;
			model.OnFailure -= HandleModelOnFailure;
			model.OnServiceDataLoadFailure -= HandleModelOnFailure;
		}

		// The window just asked for is asked for again when the screen resumes.
		private void LoadAgainOnResume()
		{
			// Undoes LoadData's increment so the load on resume asks for the same window: a count
			// of 3 drops to 2, then LoadData raises it back to 3. Clearing loadingData keeps that
			// call from being skipped.
			searchCount--;
			reloadOnResume = true;
			loadingData = false;
		}

		private void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
		{
			// Results that arrive while the screen is paused are dropped, so no UI is touched on
			// an inactive activity. The same window is loaded again on resume.
			if (!active)
			{
				LoadAgainOnResume();
				return;
			}

			// Views are changed on the UI thread; loadingData is cleared only after Render, so a
			// tap during rendering cannot start a second load.
			this.RunOnUiThread (delegate {
				HideProgress();
				Render ();

				loadingData = false;
			});
		}

		/// <summary>
		/// Handles both OnFailure and OnServiceDataLoadFailure; it re-enables the list that
		/// LoadData disabled and shows an error text.
		/// </summary>
		private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
		{
			if (!active)
			{
				LoadAgainOnResume();
				return;
			}

			this.RunOnUiThread (
				delegate {
					HideProgress();
					if (listView != null)
					{
						listView.Enabled = true;
					}
					ShowNoResultMessage (
						Color.DarkGray,
						"Kampprogram kunne ikke hentes"
					);

					loadingData = false;
				}
			);
		}

		/// <summary>
		/// Each call widens the window rather than paging: the start stays at searchStartDateTime
		/// and only the end moves out by 14 more days.
		/// </summary>
		public void LoadData()
		{
			if ( loadingData )
			{
				// Skip. Already loading data...
				return;
			}

			loadingData = true;
			ShowProgress (false);

			if (listView != null)
			{
				// The scroll position saved here is restored by Render's RestoreY, so the list
				// keeps its place when the longer result replaces it.
				listView.SaveY ();
				listView.Enabled = false;
			}

			// With a start on day D, the first load ends on D+14 and the second on D+28, each with
			// its time set by Time(23, 59, 59, 0).
			searchCount++;

			switch (matchProgramKind)
			{
				case MatchProgramKind.ByVenue:
						searchEndDateTime = new DateTime(searchStartDateTime.Year, searchStartDateTime.Month, searchStartDateTime.Day)
							.AddDays (14 * searchCount)
							.Time(23, 59, 59, 0) ;

						model.LoadVenueProgram (venue.ID, searchStartDateTime, searchEndDateTime);
				break;

				case MatchProgramKind.TeamIDs:
						searchEndDateTime = new DateTime(searchStartDateTime.Year, searchStartDateTime.Month, searchStartDateTime.Day)
						.AddDays (14 * searchCount)
						.Time(23, 59, 59, 0) ; ;

						model.LoadFavoritesProgram (FavoriteTeam.GetAll (), searchStartDateTime, searchEndDateTime);
				break;

				case MatchProgramKind.Referee:
						searchEndDateTime = new DateTime(searchStartDateTime.Year, searchStartDateTime.Month, searchStartDateTime.Day)
						.AddDays (14 * searchCount)
						.Time(23, 59, 59, 0) ;

						model.LoadRefereeProgram (UserAccount.GetPersonId (), searchStartDateTime, searchEndDateTime);
				break;
			}
		}

		/// <summary>
		/// The subheader, list and date picker are built on the first call only; later calls
		/// refresh the adapter and the no-content state.
		/// </summary>
		private void Render()
		{
			if (subHeaderBar == null)
			{
				SetupSubHeader ();
			}

			// List layout
			RelativeLayout listViewLayout = null;
			if (listView == null)
			{
				// The factory returns the wrapping layout and hands back the list through the out
				// parameter, with two columns weighted 82 to 18.
				listViewLayout = SyteRo.Helper.UIHelper.ListViewFactory.CreateRoundedExtended (
					this,
					GlobalUI.Instance.BaseSideMargin,
					new string[] { "Hold / Tidspunkt", "Mål" },
					new GravityFlags[] { GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Center },
					new int[] { DisplayHelper.GetPixelsFromDips(10), 0 },
					new float[] { 82, 18 },
					100,
					out listView
				);

				// Favorites and referee lists get a top margin; the venue list is placed below the
				// view with id 50000.
				if (matchProgramKind == MatchProgramKind.TeamIDs)
				{
					(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
				}
				else if (matchProgramKind == MatchProgramKind.Referee)
				{
					(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
				}
				else
				{
					(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.Below, 50000);
					(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 0;
				}

				listView.ScrollingCacheEnabled = false;
				listView.DividerHeight = 0;

				// Add list layout to this (Activity base layout)
				contentLayout.AddView (listViewLayout);

				// Looks up the tapped row in the adapter's Items; the reload row asks for 14 more
				// days, and any other row opens match details.
				listView.ItemClick += (sender, e) =>
				{
					ListView view = (ListView) sender;
					MatchProgramListAdapter adapter = view.Adapter as MatchProgramListAdapter;
					MatchProgram item = adapter.Items[e.Position];

					if ( item.IsReloadItem )
					{
						LoadData ();
						return;
					}
						
					LaunchMatchActivity (item);
				};
			}

			// Add reload button item at the bottom of the list
			switch (matchProgramKind) 
			{
				case MatchProgramKind.ByVenue:
				case MatchProgramKind.TeamIDs:
				case MatchProgramKind.Referee:
					try
					{
						// The reload row is appended only when matches exist, so an empty result
						// shows the no-content view instead of a lone reload row.
						if (model.Items.Any()) 
						{
							model.Items.Add (new MatchProgram { IsReloadItem = true });
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine ("Error adding reload item: {0}", ex.Message);
						Console.WriteLine (ex.StackTrace);
					}

					// Setup the start date picker button
					if (startDatePickerCombo == null)
					{
						// This runs on the first render, when listViewLayout was also just
						// created, so the list can be anchored above the picker at the bottom.
						SetupStartDatePicker ();
						(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.Above, startDatePickerCombo.Id);
					}
				break;
			}

			// Populate list
			if (listView.Adapter == null)
			{
				// A new adapter over model.Items is set on every render, so rows from the last
				// result are replaced, not merged.
				listView.Adapter = new MatchProgramListAdapter (this, model.Items);
			}
			else
			{
				listView.Adapter = new MatchProgramListAdapter (this, model.Items);
			}

			// Tabular data
			foreach ( var item in model.Items )
			{	
				// The reload row has no match data, so it gets no display text.
				if ( item.IsReloadItem )
				{
					continue;
				}
				
				// Builds "Home - Away", then the date text with ", " and the time added when Time
				// is not blank.
				item.DisplayText1 = String.Format (
					"{0} - {1}",
					item.SelectHomeTeamName(),
					item.SelectAwayTeamName ()
				);

				item.DisplayText2 = DateHelper.GetMatchProgramTableRowDateString (item.Date);

				if ( !item.Time.IsNullEmptyOrWhiteSpace() ) {
					item.DisplayText2 += String.Format(", {0}", item.Time);
				}

				item.DisplayScoreText = item.GetMatchResult ();
			}
				
			listView.RestoreY ();

			if (listView.Enabled == false) {
				listView.Enabled = true;
			}

			// Because the reload row is in Items only when matches exist, Any() is true exactly
			// when there are matches.
			if (model.Items.Any())
			{
				RemoveNoContent ();
			}
			else
			{
				ShowNoContent ();
			}
		}

		/// <summary>
		/// Names the last searched end date and offers a button that calls LoadData for 14 more
		/// days; both views are created once and the text is updated later.
		/// </summary>
		protected void ShowNoContent()
		{
			string message = String.Format ("Ingen kampe blev fundet til og med{0}{1}", System.Environment.NewLine, DateHelper.GetTopscorersAndQuaratinesUpdatedDateString (searchEndDateTime));

			if (noResultMessageText == null)
			{
				noResultMessageText = SyteRo.Helper.UIHelper.TextViewFactory.Create (
					this,
					message,
					0, 0, -1,
					Color.DarkGray, 16,
					true,
					GravityFlags.Center,
					true
				);

				(noResultMessageText.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterVertical);
				// This id lets the re-search button be placed below the message.
				noResultMessageText.Id = 50002;

				contentLayout.AddView (noResultMessageText);
			}
			else {
				noResultMessageText.Text = message;
			}

			if (reSearchButton == null)
			{
				reSearchButton = new ShinyButton (this, "Søg 14 dage længere frem", 14);
				reSearchButton.LayoutParameters = new RelativeLayout.LayoutParams (DisplayHelper.GetPixelsFromDips(200), DisplayHelper.GetPixelsFromDips(45));
				(reSearchButton.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(28);
				(reSearchButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterHorizontal);
				(reSearchButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.Below, noResultMessageText.Id);

				contentLayout.AddView (reSearchButton);

				reSearchButton.Click += (a, b) =>
				{
					LoadData();
				};
			}
		}

		/// <summary>
		/// Removes and disposes both views and sets them to null, so the next ShowNoContent creates
		/// them again.
		/// </summary>
		private void RemoveNoContent()
		{
			if (noResultMessageText != null)
			{
				contentLayout.RemoveView (noResultMessageText);
				noResultMessageText.Dispose ();

				noResultMessageText = null;
			}

			if (reSearchButton != null)
			{
				contentLayout.RemoveView (reSearchButton);
				reSearchButton.Dispose ();

				reSearchButton = null;
			}
		}

		/// <summary>
		/// The combo with id 201 sits at the bottom of the screen and shows the current start date.
		/// </summary>
		private void SetupStartDatePicker()
		{
			startDatePickerCombo = new ComboButton (this, "Fra: " + DateHelper.GetMatchProgramStartDateString (searchStartDateTime), 15);
			startDatePickerCombo.Id = 201;
			startDatePickerCombo.LayoutParameters = new RelativeLayout.LayoutParams (LP.MatchParent, 40.ToPixels());
			(startDatePickerCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.AlignParentBottom);
			(startDatePickerCombo.LayoutParameters as RelativeLayout.LayoutParams).SetMargins (GlobalUI.Instance.BaseSideMargin,
				0,
				GlobalUI.Instance.BaseSideMargin,
				GlobalUI.Instance.BaseSideMargin
			);
			contentLayout.AddView (startDatePickerCombo);

			startDatePickerCombo.Click += (a, b) =>
			{
				// Android date pickers count months from 0, so the month is reduced by 1 here and
				// raised by 1 in HandleStartDateSet.
				DatePickerDialog datePickerDialog = new DatePickerDialog(
					this,
					new DatePickerDialogListener (this),
					searchStartDateTime.Year,
					searchStartDateTime.Month - 1,
					searchStartDateTime.Day
				);

				datePickerDialog.Show ();
			};
		}

		/// <summary>
		/// Java-bridged listener that passes the picked date back to the activity that created it.
		/// </summary>
		private class DatePickerDialogListener : Java.Lang.Object, DatePickerDialog.IOnDateSetListener
		{
			private MatchProgramActivity parent;

			public DatePickerDialogListener(MatchProgramActivity parent)
			{
				this.parent = parent;
			}

			public void OnDateSet (DatePicker view, int year, int monthOfYear, int dayOfMonth)
			{
				this.parent.HandleStartDateSet (year, monthOfYear, dayOfMonth);
			}
		}

		private void HandleStartDateSet(int year, int monthOfYear, int dayOfMonth)
		{
			// The new start is the picked day at 00:30; the month is raised back to the 1-based
			// value.
			searchStartDateTime = new DateTime (year, monthOfYear + 1, dayOfMonth, 0, 30, 0);
			startDatePickerCombo.SetText ("Fra: " + DateHelper.GetMatchProgramStartDateString (searchStartDateTime));

			// Reset search count
			searchCount = 0;

			// searchCount is zero at this point, so LoadData raises it to 1 and asks for 14 days
			// from the new start, after a 500 ms delay.
			new Handler ().PostDelayed (delegate {
				LoadData ();
			}, 500);
		}

		/// <summary>
		/// Uses the venue name as the centered sub-header; any exception is ignored and leaves no
		/// sub-header.
		/// </summary>
		private void SetupSubHeader()
		{
			try
			{
				SetupSubHeader (
					venue.Name,
					GravityFlags.Center,
					0, 0
				);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Empties the adapter and refreshes the list; a missing adapter causes an exception that
		/// is ignored.
		/// </summary>
		private void ClearListView()
		{
			try
			{
				(listView.Adapter as MatchProgramListAdapter).Clear ();
				(listView.Adapter as MatchProgramListAdapter).NotifyDataSetChanged ();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Opens match details with the match id and flags; isRef is true only for the referee
		/// program.
		/// </summary>
		private void LaunchMatchActivity(MatchProgram item)
		{
			Intent intent = new Intent (this, typeof(MatchInfoTabViews));
			intent.PutExtra ("matchId", item.ID);
			intent.PutExtra ("isRef", matchProgramKind == MatchProgramKind.Referee);
			intent.PutExtra ("hasMatchResult", item.IsMatchResult);
			intent.PutExtra ("isBeach", item.IsBeach);

			StartActivity (intent);
		}

		/// <summary>
		/// Adapter over the same list as model.Items, so the reload row added in Render is shown as
		/// the last row.
		/// </summary>
		public class MatchProgramListAdapter : ArrayAdapter<MatchProgram>
		{
			Context context;
			public List<MatchProgram> Items { get; set; }

			public MatchProgramListAdapter (Context context, List<MatchProgram> items)
				: base (context, Resource.Layout.MatchProgramTableColumn, items)
			{
				this.context = context;
				Items = items;
			}

			/// <summary>
			/// Two layouts share the list and are told apart by Tag, "item" or "reload". A recycled
			/// view is reused only when its tag matches the row's kind; otherwise the right layout
			/// is inflated fresh. Only the three listed kinds produce a view.
			/// </summary>
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				View view = null;

				LayoutInflater inflater;

				var item = Items [position];

				switch ((this.context as MatchProgramActivity).matchProgramKind)
				{
					case MatchProgramKind.ByVenue:
					case MatchProgramKind.TeamIDs:
					case MatchProgramKind.Referee:

						if (convertView == null)
						{
							inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);

							if (item.IsReloadItem)
							{
								view = inflater.Inflate (Resource.Layout.MatchProgramTableReloadColumn, parent, false);
								view.FindViewById<TextView> (Resource.Id.textViewReload).Text = "Hent 14 dage længere frem";
								view.FindViewById<RelativeLayout> (Resource.Id.iconLayout).Visibility = ViewStates.Visible;
								view.Tag = "reload";
							}
							else
							{
								view = inflater.Inflate (Resource.Layout.MatchProgramTableColumn, parent, false);
								view.Tag = "item";
							}
						}
						else if (item.IsReloadItem && convertView.Tag.ToString () == "item")
						{
							inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
							view = inflater.Inflate (Resource.Layout.MatchProgramTableReloadColumn, parent, false);
							view.FindViewById<TextView> (Resource.Id.textViewReload).Text = "Hent 14 dage længere frem";
							view.FindViewById<RelativeLayout> (Resource.Id.iconLayout).Visibility = ViewStates.Visible;
							view.Tag = "reload";
						}
						else if (!item.IsReloadItem && convertView.Tag.ToString () == "reload")
						{
							inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
							view = inflater.Inflate (Resource.Layout.MatchProgramTableColumn, parent, false);
							view.Tag = "item";
						}
						else
						{
							view = convertView;
						}

						if (view.Tag.ToString() == "item") {
							view.FindViewById<TextView> (Resource.Id.txtHomeAwayTeam).Text = item.DisplayText1;

							if (item.RowShortName.HasVisibleCharacters()) {
								view.FindViewById<TextView> (Resource.Id.txtDate).Text = String.Format(item.DisplayText2);
							} else {
								view.FindViewById<TextView> (Resource.Id.txtDate).Text = item.DisplayText2;
							}

							view.FindViewById<TextView> (Resource.Id.txtScore).Text = item.DisplayScoreText;
							view.FindViewById<TextView> (Resource.Id.txtMatchPlaceName).Text = item.FieldName;

							// Match kind
							if (item.RowShortName.IsNullEmptyOrWhiteSpace () && item.MatchLength.IsNullEmptyOrWhiteSpace ()) {
								view.FindViewById<TextView> (Resource.Id.txtMatchKind).Visibility = ViewStates.Gone;
							} else {
								view.FindViewById<TextView> (Resource.Id.txtMatchKind).Visibility = ViewStates.Visible;
								view.FindViewById<TextView> (Resource.Id.txtMatchKind).Text = ("(" + item.RowShortName.Trim () + ") " + item.MatchLength + " min.").Trim ();
							}
						}

					break;
				}
				return view;
			}
		}














		#region - Variables -

		private ComboButton startDatePickerCombo;
		private ShinyButton reSearchButton;
		/// <summary>
		/// Filled from intent extras in OnCreate and copied into venue.
		/// </summary>
		private string address, alternativeName, city, country, districtID, districtName;
		private string email, id;
		private bool isPrimary;
		private string localCity, name, number, phone, shortName, webPage, zip;
		private Stadium venue;

		#endregion

	}
}
