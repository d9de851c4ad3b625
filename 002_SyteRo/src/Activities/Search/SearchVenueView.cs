/*
 * Provides a venue search panel whose result rows each carry a star that adds the venue to, or
 * removes it from, locally stored favorites. The constructor loads favorites and builds the search
 * box. A search subscribes to the view model's events and calls its venue search, and both outcome
 * handlers unsubscribe again, so the handlers are attached only while a search runs. The first
 * non-empty result creates the list container, and later results reuse it with a new adapter. A
 * star touch goes from the adapter back to the parent's HandleFavoriteButtonClicked overloads,
 * which save or delete a favorite, reload favorites and redraw the rows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.Classes.Helper;
using TalreLio;
using SyteRo.Helper;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Android.OS;
using TalreLio.DAL.SQLite.Entity;
using AlreTor.Analytics.Core;
using ImageView = Android.Widget.ImageView;

namespace SyteRo.Activities.Search
{
	public class SearchVenueView : ReactiveRelativeLayoutBase
	{
		private RelativeLayout searchBox;
		private EditText searchInput;
		/// <summary>
		/// Set once a result adapter is shown and cleared by ClearResult. While it is true,
		/// listViewLayout exists, because only ShowResult sets it.
		/// </summary>
		private bool hasResult = false;
		private ListView searchResultListView;
		private RelativeLayout listViewLayout;
		private VenueInfoViewModel model;
		/// <summary>
		/// Snapshot of stored favorites that the adapter uses to mark rows; it is replaced after
		/// each add or remove.
		/// </summary>
		private List<FavoriteVenue> favorites;
		private bool standalone;
		
		/// <summary>
		/// Favorites and the search box are set up right away. The model stays unsubscribed until
		/// Search calls WireModel.
		/// </summary>
		public SearchVenueView (Context c) : base (c)
		{
			model = new VenueInfoViewModel ();

			this.GetFavorites ();
			Render ();
		}

		private void GATrack ()
		{
			try {
	            AppAnalyticsTracker.TrackPageView ("Venue/VenueSearch", null);
		    } catch (Exception) {
		              
		    }
		}
		
		private void GATrack (string parameterName, string parameterValue)
		{
			try {
	            AppAnalyticsTracker.TrackPageView ("Venue/VenueSearch", new [] {
	                new AnalyticsTrackingParameter (parameterName, parameterValue)
	            });
		    } catch (Exception) {
		              
		    }
		}

		private void ShowKeyboard ()
		{
			UIHelper.OnScreenKeyboard.Show (Context, searchInput);
		}

		private void HideKeyboard ()
		{
			UIHelper.OnScreenKeyboard.Hide (Context, searchInput);
		}
		
		/// <summary>
		/// Called once per search. UnwireModel in each outcome handler removes these handlers, so
		/// the next call does not stack a second copy.
		/// </summary>
		private void WireModel ()
		{
			model.OnDataReady += HandleModelOnDataReady;
			model.OnFailure += HandleModelOnFailure;
			model.OnServiceDataLoadFailure += HandleModelOnFailure;
		}
		
		private void UnwireModel ()
		{
			model.OnDataReady -= HandleModelOnDataReady;
			model.OnFailure -= HandleModelOnFailure;
			model.OnServiceDataLoadFailure -= HandleModelOnFailure;
		}
		
		/// <summary>
		/// Unwiring ends this search's subscription. A non-empty Venues list is shown, and an empty
		/// one produces the no-result message.
		/// </summary>
		private void HandleModelOnDataReady (object sender, ViewModelEventArgs e)
		{
			HideProgress ();
			UnwireModel ();

			if (model.Venues.Count > 0) {
				ShowResult ();
				return;
			} 

			ShowNoResultMessage ("Søgningen gav intet resultat");
		}
		
		/// <summary>
		/// Uses a different message from an empty result, which tells a load problem apart from no
		/// matches.
		/// </summary>
		private void HandleModelOnFailure (object sender, ViewModelEventArgs e)
		{
			HideProgress ();
			UnwireModel ();
			ShowNoResultMessage ("Data kunne ikke vises");
		}
		
		private void Render ()
		{
			Color gradientStableColor = Color.White;
			Color gradientVariableColor = new Color (225, 225, 225);
			int rightViewSize = 40.ToPixels ();
			
			searchBox = UIHelper.Graphics.CreateGradientRect (Context, LP.MatchParent, LP.WrapContent, null, new Color[] { gradientStableColor, gradientVariableColor, gradientStableColor }, 0, Color.Transparent);
			searchBox.Id = NextControlId ();
			
			searchInput = LayoutHelper.Inflater.GetTextInput (Context);
			searchInput.SetTextColor (Color.Black);
			searchInput.SetHintTextColor (Color.Gray);
			searchInput.SetSingleLine (true);
			searchInput.Hint = "Indtast spillestedets navn";
			
			LayoutParams searchInputLP = new LayoutParams (LP.MatchParent, LP.WrapContent);
			// The right margin is the icon's rightViewSize plus 10, so typed text does not run
			// beneath the icon.
			searchInputLP.SetMargins (3, 3, rightViewSize + 10, 3);
			searchInput.LayoutParameters = searchInputLP;
			
			searchInput.ImeOptions = ImeAction.Done;
			// Only the key-down of Enter or Search starts a search and is marked handled; other
			// keys fall through to normal typing.
			searchInput.KeyPress += (object sender, View.KeyEventArgs e) => {
				if (e.Event.Action == KeyEventActions.Down) {
					if (e.KeyCode == Keycode.Enter || e.KeyCode == Keycode.Search) {
						Search (searchInput.Text);
						e.Handled = true;
						return;
					}
				}
				e.Handled = false;
			};

			searchBox.AddView (searchInput);
			
			ImageView searchButton = new ImageView (Context);
			searchButton.LayoutParameters = new LayoutParams (rightViewSize, rightViewSize);
			(searchButton.LayoutParameters as LayoutParams).AddRule (LayoutRules.AlignParentRight);
			(searchButton.LayoutParameters as LayoutParams).AddRule (LayoutRules.CenterVertical);
			(searchButton.LayoutParameters as LayoutParams).RightMargin = DisplayHelper.GetPixelsFromDips (3);
			searchButton.SetAdjustViewBounds (true);
			searchButton.SetScaleType (ImageView.ScaleType.CenterInside);
			searchButton.SetImageResource (Android.Resource.Drawable.IcMenuSearch);
			
			searchBox.AddView (searchButton);
			
			searchButton.Click += (object s, EventArgs e) => {
				Search (searchInput.Text);
			};
			
			// The result list is not created here; ShowResult builds it on the first non-empty
			// result.
			AddView (searchBox);
		}
		
		/// <summary>
		/// The emptiness check uses the trimmed text, while the model and the tracking call receive
		/// the input's text as typed.
		/// </summary>
		private void Search (string text)
		{
			text = text.Trim ();

			if (text.Length == 0) {
				return;
			}
			
			// Progress is shown first. Then any earlier result and message are removed before the
			// model is subscribed and the search starts.
			ShowProgress (true);
			ClearResult ();
			RemoveNoResultMessage ();
			WireModel ();
			model.SearchVenues (searchInput.Text);
			GATrack ("Search", searchInput.Text);
		}
		
		/// <summary>
		/// Hides the container as Invisible, which keeps its layout space. The hasResult guard
		/// means listViewLayout has already been created by ShowResult.
		/// </summary>
		private void ClearResult ()
		{
			if (hasResult && searchResultListView.Adapter != null) {
				(searchResultListView.Adapter as VenueListAdapter).Clear ();
				(searchResultListView.Adapter as VenueListAdapter).NotifyDataSetChanged ();
				hasResult = false;
				listViewLayout.Visibility = ViewStates.Invisible;
			}
		}
		
		private void ShowResult ()
		{
			// The factory returns the container and fills searchResultListView through its out
			// parameter, so both fields are set together on the first result.
			if (listViewLayout == null) {
				listViewLayout = UIHelper.ListViewFactory.CreateRounded (
                    Context, 
                    GlobalUI.Instance.BaseSideMargin,
                    null,
                    null,
                    null,
                    null,
                    0f,
                    out searchResultListView,
                    11f);

				listViewLayout.SetBackgroundColor (Color.Blue);
				(listViewLayout.LayoutParameters as LayoutParams).AddRule (LayoutRules.Below, searchBox.Id);

				AddView (listViewLayout);

				// item on click
				searchResultListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
					// The venue is read from the adapter current at click time, so a tap after a
					// later search opens a venue from the new results.
					ListView listView = (ListView)sender;
					var item = (listView.Adapter as VenueListAdapter).Items [e.Position];
					
				    IntentHelper.StartVenueInfoActivity(Context, item);
				};
			} else {
				listViewLayout.Visibility = ViewStates.Visible;
			}
						
			// The new adapter gets the current venues, the favorites snapshot and this view, which
			// its star handler calls back into.
			searchResultListView.Adapter = new VenueListAdapter (Context, model.Venues, favorites, this);
			hasResult = true;
		}
		
		#region Wiring ListView - venue select
		/// <summary>
		/// Rows use the venue_favorite_row layout. Each row's star image keeps the venue's fields
		/// in its Tag, so the touch handler can act without a position lookup.
		/// </summary>
		public class VenueListAdapter : ArrayAdapter<Stadium>
		{
			/// <summary>
			/// Public so the parent can hand in a reloaded favorites list before calling
			/// NotifyDataSetChanged.
			/// </summary>
			public List<FavoriteVenue> Favorites;

			private Context context;
			private SearchVenueView parent;
			
			public List<Stadium> Items { get; set; }
			
			public VenueListAdapter (Context context, List<Stadium> items, List<FavoriteVenue> favs, SearchVenueView parent) : base (context, Resource.Layout.my_team_row, items)
			{
				this.parent = parent;
				this.context = context;
				Items = items;
				this.Favorites = favs;
			}
			
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// Marks a newly inflated row, the only case in which the touch handler is
				// attached, so a recycled row never gains a second handler.
				bool firstInit = false;
                View view = null;
				
				if (convertView == null) {
					// no view to re-use, create new
					LayoutInflater inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
					view = inflater.Inflate (Resource.Layout.venue_favorite_row, parent, false);
					firstInit = true;
				} else {
					view = convertView;
				}
				
                Stadium venue = Items [position];

                // Check the favorite status
                bool isFavorite = false;
                int favoriteId = 0;
                // Scans the favorites for one whose VenueID equals the venue's ID, and the first
                // match supplies the stored Id used for deletion. For example, a match with Id 7
                // yields IsFavorite "1" and FavoriteId "7"; with no match both stay "0".
                if (Favorites != null && Favorites.Any()) {
                    foreach (FavoriteVenue fav in Favorites) {
                        if (fav.VenueID == venue.ID) {
                            isFavorite = true;
                            favoriteId = fav.Id;
                            break;
                        }
                    }
                }

                // set UI
				TextView title = view.FindViewById<TextView> (Resource.Id.append_to_team_team_name);
                title.Text = venue.Name;

                // Favorite icon view
                int favoriteIconResId;
                if (isFavorite) {
                    favoriteIconResId = Resource.Drawable.list_favorite;
                }
                else {
                    favoriteIconResId = Resource.Drawable.list_not_favorite;
                }
                ImageView favImage = (ImageView) view.FindViewById (Resource.Id.venue_row_favorite_star);
                favImage.SetImageResource (favoriteIconResId);
                // Non-favorites show a faded star at 0.35 opacity and favorites a fully opaque
                // one.
                favImage.SetAlpha (isFavorite ? 1f : 0.35f);

                // Set tag with venue data
                JavaDictionary<string, string> data = new JavaDictionary<string, string> ();
                // The dictionary is a Java object, so it can be stored as the view's Tag. It is
                // rebuilt on every bind, so a recycled star carries the venue now shown in its
                // row.
                data ["IsFavorite"] = isFavorite ? "1" : "0";
                data ["FavoriteId"] = favoriteId.ToString();
                data ["Address"] = venue.Address;
                data ["AlternativeName"] = venue.AlternativeName;
                data ["City"] = venue.City;
                data ["DistrictID"] = venue.DistrictID;
                data ["DistrictName"] = venue.DistrictName;
                data ["Email"] = venue.Email;
                data ["IsPrimary"] = venue.IsPrimary ? "1" : "0";
                data ["LocalCity"] = venue.LocalCity;
                data ["Name"] = venue.Name;
                data ["Number"] = venue.Number;
                data ["Phone"] = venue.Phone;
                data ["ShortName"] = venue.ShortName;
                data ["VenueID"] = venue.ID;
                data ["WebPage"] = venue.WebPage;
                data ["Zip"] = venue.Zip;
                // Coordinates go through ToString, which follows the current culture and may use a
                // comma as the decimal separator; the add handler turns that into a dot.
                data ["Latitude"] = venue.Latitude.ToString ();
                data ["Longitude"] = venue.Longitude.ToString ();
                
                if (firstInit) {
                    favImage.Touch += favoriteIconView_Touch;
                }
                favImage.Tag = data;



				return view;
			}

            /// <summary>
            /// Acts only on the touch-up and reads the Tag at that moment. A favorite row calls the
            /// string overload to delete by id, and any other row calls the dictionary overload to
            /// add. These private overloads are reachable because the adapter is nested in
            /// SearchVenueView.
            /// </summary>
            void favoriteIconView_Touch (object sender, View.TouchEventArgs e)
            {
                if (e.Event.Action == MotionEventActions.Up) {
                    JavaDictionary<string, string> data = (JavaDictionary<string, string>)(sender as ImageView).Tag;
                    if (data ["IsFavorite"] == "1") {
                        parent.HandleFavoriteButtonClicked (data ["FavoriteId"]);
                    } else {
                        parent.HandleFavoriteButtonClicked (data);
                    }
                }
            }
		}
        
        /// <summary>
        /// On any exception the list falls back to empty, so this method never leaves favorites
        /// null.
        /// </summary>
        private void GetFavorites ()
        {
        	try {
        		favorites = FavoriteVenue.GetAll ();
        	} catch (Exception) {
        		favorites = new List<FavoriteVenue> ();
        	}
        }

        #region Favorites

        /*
         *   Data => 'IsFavorite', 'FavoriteId', 'AlternativeName', 'Email', 'Phone', 'ShortName', 
         *   'VenueID', 'WebPage', 'Zip', 
         *   'IsPrimary', 'LocalCity', 'Number', 
         *   'DistrictID', 'DistrictName', 
         *   'Name', 'Address', 'City', 
         *   'Latitude', 'Longitude'
         */ 
        private void HandleFavoriteButtonClicked (JavaDictionary<string, string> data)
        {
            try {
                // Rebuilds a FavoriteVenue from the tag strings. IsPrimary "1" or "0" becomes an
                // int again, and a coordinate such as "55,6" becomes "55.6".
                FavoriteVenue favoriteVenue = new FavoriteVenue() { 
                    Address = data["Address"],
                    AlternativeName = data["AlternativeName"],
                    City = data["City"],
                    DistrictID = data["DistrictID"],
                    DistrictName = data["DistrictName"],
                    Email = data["Email"],
                    IsPrimary = data["IsPrimary"].ToInt (),
                    LocalCity = data["LocalCity"],
                    Name = data["Name"],
                    Number = data["Number"],
                    Phone = data["Phone"],
                    ShortName = data["ShortName"],
                    VenueID = data["VenueID"],
                    WebPage = data["WebPage"],
                    Zip = data["Zip"],
                    Latitude = data["Latitude"].Replace (",", "."),
                    Longitude = data["Longitude"].Replace (",", ".")
                };
                
                // After the save, an alert is shown, then favorites are reloaded and given to the
                // current adapter.
                favoriteVenue.Save ();

                DialogHelper.ShowAlertDialog (
                    Context, 
                    "Spillestedet blev føjet til Favoritter.", 
                    "");

                // The reload is needed because the adapter checks rows against its own list
                // reference, which lacks the new entry until it is replaced; the notify then
                // redraws the stars.
                GetFavorites();
	            (this.searchResultListView.Adapter as VenueListAdapter).Favorites = this.favorites;
	            (this.searchResultListView.Adapter as VenueListAdapter).NotifyDataSetChanged ();
            }
            catch (Exception ex) {
                System.Console.WriteLine ("Exception in HandleCellOnMyTeamToggledInactive: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Deletes by the favorite Id parsed from the tag's "FavoriteId" string, then alerts,
        /// reloads and redraws like the add path. An exception ends the method before the alert or
        /// the refresh.
        /// </summary>
        private void HandleFavoriteButtonClicked (string favoriteId)
        {
            try {
                FavoriteVenue favoriteVenue = new FavoriteVenue (favoriteId.ToInt ());
                favoriteVenue.Delete ();

                DialogHelper.ShowAlertDialog (
                    Context, 
                    "Spillestedet blev fjernet fra Favoritter.", 
                    "");

                GetFavorites();
				(this.searchResultListView.Adapter as VenueListAdapter).Favorites = this.favorites;
				(this.searchResultListView.Adapter as VenueListAdapter).NotifyDataSetChanged ();
            }
            catch (Exception) {            
            }
        }
        #endregion
        #endregion
	}
}
