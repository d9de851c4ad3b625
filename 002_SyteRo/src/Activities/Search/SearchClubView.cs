/*
 * Provides a club search panel: a text field with a search icon above a list of matching club
 * names. Pressing Enter or Search, or tapping the icon, sends the trimmed text to the view model's
 * club load and shows progress. The model's events are subscribed once in the constructor, and
 * each load ends in either the result list or a no-result message. The views are built in Render
 * when the view is attached to a window, and ClubListAdapter binds each club's name into a row.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using TalreLio;
using SyteRo.Classes.Helper;
using SyteRo.Helper;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Android.Util;
using Android.OS;
using AlreTor.Analytics.Core;
using static SyteRo.Helper.UIHelper;
using Button = Android.Widget.Button;
using ImageView = Android.Widget.ImageView;
using View = Android.Views.View;

namespace SyteRo.Activities.Search
{
	using Club = TalreLio.DAL.WebService.AppService.DTO.Club;
	public class SearchClubView : ReactiveRelativeLayoutBase
	{
		private RelativeLayout searchBox;
		private EditText searchInput;
		/// <summary>
		/// True only while the list adapter holds a shown result, so ClearResult does nothing
		/// before the first result.
		/// </summary>
		private bool hasResult = false;
		private List<Club> clubs;
		private ListView searchResultListView;
		private RelativeLayout listViewLayout;
		private ClubSearchViewModel model;
		
		/// <summary>
		/// Wiring here subscribes the model's events once for the life of the view, however many
		/// searches run.
		/// </summary>
		public SearchClubView (Context c) : base (c)
		{
			model = new ClubSearchViewModel ();
			WireModel ();
		}
		
		/// <summary>
		/// The views are built on attach rather than in the constructor, so searchInput and the
		/// list are null until then.
		/// </summary>
		protected override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();
			
			Render ();	
		}
		
		/// <summary>
		/// Analytics errors are swallowed so tracking cannot interrupt the search flow.
		/// </summary>
		private void GATrack ()
		{
			try {
	            AppAnalyticsTracker.TrackPageView ("Club/ClubSearch", null);
		    } catch (Exception) {
		              
		    }
		}
		
		/// <summary>
		/// Uses the same page path as the overload without parameters and adds one name/value pair;
		/// Search sends the trimmed query under "Search".
		/// </summary>
		private void GATrack (string parameterName, string parameterValue)
		{
			try {
	            AppAnalyticsTracker.TrackPageView ("Club/ClubSearch", new [] {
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
		
	
		private void Render ()
		{
			Color gradientStableColor = Color.White;
			Color gradientVariableColor = new Color (225, 225, 225);
			// Serves as the icon's width and height and as part of the input's right margin.
			int rightViewSize = 40.ToPixels ();
			
			searchBox = UIHelper.Graphics.CreateGradientRect (Context, LP.MatchParent, LP.WrapContent, null, new Color[] { gradientStableColor, gradientVariableColor, gradientStableColor }, 0, Color.Transparent);
			// The generated id lets the result list be placed below the search box with a Below
			// rule.
			searchBox.Id = NextControlId ();
			
			searchInput = LayoutHelper.Inflater.GetTextInput (Context);
			searchInput.SetTextColor (Color.Black);
			searchInput.SetHintTextColor (Color.Gray);
			searchInput.SetSingleLine (true);
			searchInput.Hint = "Indtast foreningsnavn";
			
			LayoutParams searchInputLP = new LayoutParams (LP.MatchParent, LP.WrapContent);
			// The right margin is the icon size plus 10, so typed text stops before the icon that
			// is aligned to the parent's right edge.
			searchInputLP.SetMargins (3, 3, rightViewSize + 10, 3);
			searchInput.LayoutParameters = searchInputLP;
			
			searchInput.ImeOptions = ImeAction.Done;
			// Only the key-down event of Enter or Search starts a search, so one press does not
			// search twice on down and up.
			searchInput.KeyPress += (object sender, View.KeyEventArgs e) => {
				if (e.Event.Action == KeyEventActions.Down) {
					if (e.KeyCode == Keycode.Enter || e.KeyCode == Keycode.Search) {
						Search (searchInput.Text);
						e.Handled = true;
						return;
					}
				}
				// Other keys are left unhandled so the EditText still receives normal typing.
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
			
			AddView (searchBox);
			
			searchResultListView = new ListView (Context);
			searchResultListView.SetBackgroundColor (Color.Red);
			searchResultListView.LayoutParameters = new LayoutParams (LP.MatchParent, LP.MatchParent);
			(searchResultListView.LayoutParameters as LayoutParams).AddRule (LayoutRules.Below, searchBox.Id);
			(searchResultListView.LayoutParameters as LayoutParams).SetMargins (5.Pixels (), 5.Pixels (), 5.Pixels (), 5.Pixels ());
			// Starts with an empty adapter; ShowResult later replaces it with one over the loaded
			// clubs.
			searchResultListView.Adapter = new ClubListAdapter (Context, new List<Club> ());
			AddView (searchResultListView);
		}
		
		#region Search
		/// <summary>
		/// Whitespace-only input returns before any UI change. Otherwise the old result and message
		/// are removed before progress is shown and the load starts.
		/// </summary>
		private void Search (string text)
		{
			text = text.Trim ();

			if (text.Length == 0) {
				return;
			}
			
			HideKeyboard ();
			ClearResult ();
			RemoveNoResultMessage ();
			ShowProgress (true);
			// The outcome arrives through HandleModelOnDataReady or HandleModelOnFailure.
			model.LoadClubs (text);
			GATrack ("Search", text);
		}
		
		/// <summary>
		/// Both the general failure event and the service-data failure event land here and show the
		/// same message as an empty result.
		/// </summary>
		private void HandleModelOnFailure (object sender, ViewModelEventArgs e)
		{
			HideProgress ();
			ShowNoResultMessage ("Søgningen gav intet resultat");
		}
		
		private void HandleModelOnDataReady (object sender, ViewModelEventArgs e)
		{
			HideProgress ();
			clubs = model.Clubs;
			
			// An empty list is not treated as an error: it shows the no-result message and leaves
			// hasResult false.
			if (clubs.Count > 0) {
				hasResult = true;
				ShowResult ();
				return;
			}

			ShowNoResultMessage ("Søgningen gav intet resultat");
		}

		private void WireModel()
		{
			model.OnDataReady += HandleModelOnDataReady;
			model.OnFailure += HandleModelOnFailure;
			model.OnServiceDataLoadFailure += HandleModelOnFailure;
		}
		
		/// <summary>
		/// Empties the current adapter and notifies the list, so the old rows disappear while the
		/// next search runs.
		/// </summary>
		private void ClearResult () {
			if (hasResult && searchResultListView.Adapter != null) {
				(searchResultListView.Adapter as ClubListAdapter).Clear ();
				(searchResultListView.Adapter as ClubListAdapter).NotifyDataSetChanged ();
				hasResult = false;
			}
		}
		
		private void ShowResult ()
		{
			if (searchResultListView != null) {
				searchResultListView.Visibility = ViewStates.Visible;
			}

			// A new adapter is created over the loaded clubs rather than refilling the existing
			// one.
			searchResultListView.Adapter = new ClubListAdapter (Context, clubs);
		}
		#endregion
		
		#region Wiring ListView - club select
		/// <summary>
		/// Binds each club to a my_team_row row and shows only its name.
		/// </summary>
		public class ClubListAdapter : ArrayAdapter<Club>
		{
			private Context context;
			
			public List<Club> Items { get; set; }
			
			public ClubListAdapter (Context context, List<Club> items) : base (context, Resource.Layout.my_team_row, items)
			{
				this.context = context;
				Items = items;
			}
			
			/// <summary>
			/// Reuses the recycled row when the list supplies one and inflates a new one otherwise.
			/// In both cases the name is set again, so a reused row shows the club at this
			/// position.
			/// </summary>
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				View view = null;
				
				if (convertView == null) {
					// no view to re-use, create new
					LayoutInflater inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
					view = inflater.Inflate (Resource.Layout.my_team_row, parent, false);
				} else {
					view = convertView;
				}
				
				TextView title = view.FindViewById<TextView> (Resource.Id.append_to_team_team_name);
				title.Text = Items[position].Name;
				
				return view;
			}
		}
		#endregion
	}
}
