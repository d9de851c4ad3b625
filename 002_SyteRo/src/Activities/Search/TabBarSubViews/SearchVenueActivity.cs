/*
 * Runs a venue search screen that works either hosted inside a parent activity or standalone, with
 * its own layout, background, navigation bar and title. Stored favourite venues are loaded before
 * anything is shown. Each search subscribes to the VenueInfoViewModel's events, and whichever
 * result or failure arrives first unsubscribes them again. Results appear in a list whose adapter
 * marks favourite venues with a heart icon. Touching the heart adds or removes a FavoriteVenue
 * record, then reloads the favourites and redraws the list. Tapping a row opens the venue's info
 * screen through IntentHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using SyteRo.Activities;
using SyteRo.Classes;
using SyteRo.Classes.Helper;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;



namespace SyteRo.Activities.Search.TabBarSubViews
{
	[Activity(Label = "SearchVenueActivity")]
	public class SearchVenueActivity : BaseActivity
	{
		RelativeLayout searchBox;
		EditText searchInput;
		bool hasResult = false;
		ListView searchResultListView;
		RelativeLayout listViewLayout;
		private VenueInfoViewModel model;
		/// <summary>
		/// This snapshot of the stored favourites is handed to each new adapter and replaced after
		/// every add or remove. It becomes an empty list if loading fails.
		/// </summary>
		private List<FavoriteVenue> favorites;
		private bool standalone;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Parent is null when the activity is launched on its own rather than embedded in a
			// parent activity; this flag picks the layout and screen chrome.
			standalone = (Parent == null);

			if (standalone)
			{
				SetContentView(Resource.Layout.SearchVenueView);
				FindViewById<ImageView>(Resource.Id.backgroundImageView).LoadImageResource(this, Resource.Drawable.baggrund_englehaj);
				HideBottomBar();
				SetupNavigationBar(true, true, false);
				SetTitle("Søg spillested");
			}
			else { SetContentView(Resource.Layout.SearchClubView); }


			contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);

			// The model is not wired here; Search wires it before each request.
			model = new VenueInfoViewModel();

			// Favourites are loaded before any adapter exists, so the first result list can
			// already show the hearts.
			GetFavorites();

			Render();

			// Only the standalone screen takes focus at once.
			if (standalone) { searchInput.RequestFocus(); }

		}

		protected override void OnPause()
		{
			base.OnPause();

		}

		protected override void OnResume()
		{
			base.OnResume();

			if (hasResult == false)
				ShowKeyboard();

			GATrack();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ClearResult();
		}

		private void GATrack()
		{
			try
			{
				AppAnalyticsTracker.TrackPageView("Venue/VenueSearch");
			}
			catch (Exception)
			{

			}
		}

		private void GATrack(string parameterName, string parameterValue)
		{
			try
			{
				AppAnalyticsTracker.TrackPageView("Venue/VenueSearch", new AlreTor.Analytics.Core.AnalyticsTrackingParameter(parameterName, parameterValue));
			}
			catch (Exception)
			{

			}
		}

		private void ShowKeyboard()
		{
			UIHelper.OnScreenKeyboard.Show(this, searchInput);
		}

		private void HideKeyboard()
		{
			UIHelper.OnScreenKeyboard.Hide(this, searchInput);
		}

		private void WireModel()
		{
			model.OnDataReady += HandleModelOnDataReady;
			model.OnFailure += HandleModelOnFailure;
			model.OnServiceDataLoadFailure += HandleModelOnFailure;
		}

		/// <summary>
		/// This mirrors WireModel and is called from both handlers, so the next Search's WireModel
		/// does not add a second set of subscriptions.
		/// </summary>
		private void UnwireModel()
		{
			model.OnDataReady -= HandleModelOnDataReady;
			model.OnFailure -= HandleModelOnFailure;
			model.OnServiceDataLoadFailure -= HandleModelOnFailure;
		}

		private void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
		{
			// Hiding progress, unwiring and updating the views all run together on the UI thread.
			RunOnUiThread(() =>
			{
				HideProgress();
				UnwireModel();

				if (model.Venues.Count > 0)
				{
					ShowResult();
					// This is set only after ShowResult, so ClearResult can rely on the list view
					// existing.
					hasResult = true;
				}
				else
				{
					ShowNoResultMessage("Søgningen gav intet resultat");
				}
			});
		}

		private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
		{
			RunOnUiThread(() =>
			{
				HideProgress();
				UnwireModel();
				// Failure shows a message distinct from the empty-result message.
				ShowNoResultMessage("Data kunne ikke vises");
			});
		}

		private void Render()
		{
			var white = Color.White;
			var grey = new Color(225, 225, 225);
			var size = 40.ToPixels();

			searchBox = UIHelper.Graphics.CreateGradientRect(this, -1, -2, new Color[] { white, grey, white });
			searchBox.Id = 101;

			searchInput = LayoutHelper.Inflater.GetTextInput(this);
			searchInput.SetTextColor(Color.Black);
			searchInput.SetHintTextColor(Color.Gray);
			searchInput.SetSingleLine(true);
			searchInput.Hint = "Indtast spillestedets navn";

			var searchInputLayoutParams = new RelativeLayout.LayoutParams(-1, -2);
			searchInputLayoutParams.SetMargins(3, 3, size + 10, 3);
			searchInput.LayoutParameters = searchInputLayoutParams;
			searchInput.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
			searchInput.KeyPress += (s, e) =>
			{
				if (e.Event.Action == KeyEventActions.Down)
				{
					if (e.KeyCode == Keycode.Enter || e.KeyCode == Keycode.Search)
					{
						RunOnUiThread(() =>
						{
							Search(searchInput.Text);
						});
						e.Handled = true;
						return;
					}
				}

				e.Handled = false;
			};

			searchBox.AddView(searchInput);

			var searchIcon = new ImageView(this);
			searchIcon.LayoutParameters = new RelativeLayout.LayoutParams(size, size);
			(searchIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
			(searchIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
			(searchIcon.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = DisplayHelper.GetPixelsFromDips(3);
			searchIcon.SetAdjustViewBounds(true);
			searchIcon.SetScaleType(ImageView.ScaleType.CenterInside);
			searchIcon.SetImageResource(Android.Resource.Drawable.IcMenuSearch);
			searchBox.AddView(searchIcon);

			searchIcon.Click += (s, e) => { Search(searchInput.Text); };

			contentLayout.AddView(searchBox);
		}

		private void Search(string text)
		{
			text = text.Trim();

			// The trimmed text only decides whether to search. The model and the tracker get the
			// raw field text, leading and trailing spaces included.
			if (text.Length == 0) return;

			ShowProgress(true);
			ClearResult();
			RemoveNoResultMessage();
			// The events are wired before the request starts, so a response raised during
			// SearchVenues is still handled.
			WireModel();
			model.SearchVenues(searchInput.Text);
			GATrack("Search", searchInput.Text);
		}

		private void ClearResult()
		{
			// This is the same guard as in ClearResult's club version: hasResult is true only once
			// the list view exists.
			if (hasResult && searchResultListView.Adapter != null)
			{
				((searchResultListView.Adapter as VenueListAdapter)).Clear();
				((searchResultListView.Adapter as VenueListAdapter)).NotifyDataSetChanged();
				hasResult = false;
				listViewLayout.Visibility = ViewStates.Invisible;
			}
		}

		private void ShowResult()
		{
			if (listViewLayout == null)
			{
				var alignment = GravityFlags.Center | GravityFlags.Left;
				var textSize = DisplayHelper.GetPixelsFromDips(15);

				// On first use this builds a rounded one-column list below the search box with a
				// row-click handler attached once. Later results reuse it, and a new adapter is
				// built each time.
				listViewLayout = UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, 
				                                                        new string[] { "Spillestedets navn" },
				                                                        new GravityFlags[] { alignment },
				                                                        new int[] { textSize }, 
				                                                        new float[] { 1f },
				                                                        1f, out searchResultListView);
				
				(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchBox.Id);
				contentLayout.AddView(listViewLayout);

				searchResultListView.ItemClick += (sender, e) =>
				{
					var lv = (sender as ListView);
					var adapter = (lv.Adapter as VenueListAdapter);
					var item = adapter.Items[e.Position];

					IntentHelper.StartVenueInfoActivity(this, item);

				};
			}
			else
			{
				listViewLayout.Visibility = ViewStates.Visible;
			}
			// The adapter receives the current favourites list, which the activity later swaps out
			// after every favourite change.
			searchResultListView.Adapter = new VenueListAdapter(this, model.Venues, favorites);
		}

		/// <summary>
		/// Each row binds a Stadium's name and a heart icon that reflects whether the venue is in
		/// Favorites, and carries the data needed to add or remove it.
		/// </summary>
		public class VenueListAdapter : ArrayAdapter<Stadium>
		{
			/// <summary>
			/// This field is public so the activity can assign a reloaded list and call
			/// NotifyDataSetChanged, which makes every visible heart be evaluated again.
			/// </summary>
			public List<FavoriteVenue> Favorites;
			private Context context;

			public List<Stadium> Items { get; set; }

			public VenueListAdapter(Context context, List<Stadium> items, List<FavoriteVenue> favs) : base(context, Resource.Layout.ListItemTextOnly, items)
			{
				this.context = context;
				this.Items = items;
				this.Favorites = favs;
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				// This flag marks a freshly inflated row view, so the Touch handler is attached
				// only once per view. Recycled views already carry it, and attaching it on every
				// GetView would stack handlers.
				bool newlyInflated = false;

				View view = null;

				if (convertView == null)
				{
					var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
					view = inflater.Inflate(Resource.Layout.ListItemVenueSearchResult, parent, false);
					newlyInflated = true;
				}
				else { view = convertView; }

				var item = Items[position];
				var isAFavorite = false;
				int favoriteId = 0;

				// A linear scan matches the favourite's VenueID against the item's ID, and the
				// first match wins. favoriteId stays 0 when there is no match.
				if (Favorites != null && Favorites.Any())
				{
					foreach (var fav in Favorites)
					{
						if (fav.VenueID == item.ID)
						{
							isAFavorite = true;
							favoriteId = fav.Id;
							break;
						}
					}
				}

				var textView = view.FindViewById<TextView>(Resource.Id.textView);
				textView.Text = item.Name;

				// A favourite shows the "on" image at full opacity; any other venue shows the
				// "off" image at 0.35 alpha.
				if (isAFavorite)
				{
					int resourceId = Resource.Drawable.my_team_cell_markFavoriteTeam_on;
					ImageView heart = view.FindViewById<ImageView>(Resource.Id.favoriteIconView);
					heart.SetImageResource(resourceId);
					heart.SetAlpha(1.0f);
				}

				else
				{
					int resourceId = Resource.Drawable.my_team_cell_markFavoriteTeam_off;
					ImageView heart = view.FindViewById<ImageView>(Resource.Id.favoriteIconView);
					heart.SetImageResource(resourceId);
					heart.SetAlpha(0.35f);
				}

				// The Tag carries this row's venue as strings, because one shared touch handler
				// must tell which venue was touched. It is rewritten on every call because
				// recycled views change position. Booleans are stored as "1" or "0".
				var stadiumData = new JavaDictionary<string, string>();
				stadiumData["IsFavorite"] = isAFavorite ? "1" : "0";
				stadiumData["FavoriteId"] = favoriteId.ToString();

				stadiumData["Address"] = item.Address;
				stadiumData["AlternativeName"] = item.AlternativeName;
				stadiumData["City"] = item.City;
				stadiumData["DistrictID"] = item.DistrictID;
				stadiumData["DistrictName"] = item.DistrictName;
				stadiumData["Email"] = item.Email;
				stadiumData["IsPrimary"] = item.IsPrimary ? "1" : "0";
				stadiumData["LocalCity"] = item.LocalCity;
				stadiumData["Name"] = item.Name;
				stadiumData["Number"] = item.Number;
				stadiumData["Phone"] = item.Phone;
				stadiumData["ShortName"] = item.ShortName;
				stadiumData["VenueID"] = item.ID;
				stadiumData["WebPage"] = item.WebPage;
				stadiumData["Zip"] = item.Zip;
				// ToString may use a comma as the decimal separator; HandleFavoriteButtonClicked
				// later turns, for example, "55,67" into "55.67".
				stadiumData["Latitude"] = item.Latitude.ToString();
				stadiumData["Longitude"] = item.Longitude.ToString();

				var favoriteIconView = view.FindViewById<ImageView>(Resource.Id.favoriteIconView);
				if (newlyInflated)
				{
					favoriteIconView.Touch += favoriteIconView_Touch;
				}

				favoriteIconView.Tag = stadiumData;

				return view;
			}

			private void favoriteIconView_Touch(object sender, Android.Views.View.TouchEventArgs e)
			{
				// The handler acts only on finger release (Up) and does not mark the event
				// handled.
				if (e.Event.Action == MotionEventActions.Up)
				{
					var imageView = (sender as ImageView);
					var data = (JavaDictionary<string, string>)imageView.Tag;

					// For a favourite, it removes the record by the stored FavoriteId; otherwise
					// it adds a favourite built from the full row data. The nested class can call
					// the activity's private handlers through the context cast.
					if (data["IsFavorite"] == "1")
					{
						(context as SearchVenueActivity).HandleFavoriteButtonClicked(data["FavoriteId"]);
					}
					else
					{
						(context as SearchVenueActivity).HandleFavoriteButtonClicked(data);
					}
				}
			}
		}

		/// <summary>
		/// If reading the store throws, an empty list is used, so the adapter's favourite lookup
		/// still works.
		/// </summary>
		private void GetFavorites()
		{
			try
			{
				favorites = TalreLio.DAL.SQLite.Entity.FavoriteVenue.GetAll();
			}
			catch (Exception)
			{
				favorites = new List<TalreLio.DAL.SQLite.Entity.FavoriteVenue>();
			}
		}

        /// <summary>
        /// This overload adds a favourite. IsPrimary goes back from "1" or "0" to an int, and the
        /// coordinates are normalised to dot decimals before saving.
        /// </summary>
        void HandleFavoriteButtonClicked(JavaDictionary<string, string> data)
        {
            try
            {
                var favorite = new TalreLio.DAL.SQLite.Entity.FavoriteVenue()
                {
                    Address = data["Address"],
                    AlternativeName = data["AlternativeName"],
                    City = data["City"],
                    DistrictID = data["DistrictID"],
                    DistrictName = data["DistrictName"],
                    Email = data["Email"],
                    IsPrimary = data["IsPrimary"].ToInt(),
                    LocalCity = data["LocalCity"],
                    Name = data["Name"],
                    Number = data["Number"],
                    Phone = data["Phone"],
                    ShortName = data["ShortName"],
                    VenueID = data["VenueID"],
                    WebPage = data["WebPage"],
                    Zip = data["Zip"],
                    Latitude = data["Latitude"].Replace(",", "."),
                    Longitude = data["Longitude"].Replace(",", ".")
                };

                favorite.Save();

                SyteRo.Helper.DialogHelper.ShowAlertDialog(this, "Spillestedet blev føjet til Favoritter.", "");
                // Reloading from the store brings back the saved record's Id, which later lets
                // that heart remove it.
                GetFavorites();
                (searchResultListView.Adapter as VenueListAdapter).Favorites = favorites;
                (searchResultListView.Adapter as VenueListAdapter).NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                // On failure the message goes to the console, and neither the stored favourites
                // nor the list change.
                System.Console.WriteLine("Exception in HandleCellOnMyTeamToggledInactive: {0}", ex.Message);
            }
        }

        /// <summary>
        /// This overload removes a favourite by loading the record with the parsed id and deleting
        /// it, then alerting, reloading the favourites and redrawing the list. Any exception is
        /// ignored.
        /// </summary>
        void HandleFavoriteButtonClicked(string favoriteId)
        {
            try
            {
                var favorite = new TalreLio.DAL.SQLite.Entity.FavoriteVenue(favoriteId.ToInt());

                favorite.Delete();

                SyteRo.Helper.DialogHelper.ShowAlertDialog(this, "Spillestedet blev fjernet fra Favoritter.", "");
                GetFavorites();
                (searchResultListView.Adapter as VenueListAdapter).Favorites = favorites;
                (searchResultListView.Adapter as VenueListAdapter).NotifyDataSetChanged();
            }
            catch (Exception)
            {

            }
        }
	}
}
