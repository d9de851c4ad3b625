/*
 * Runs a club search screen: a search box sends the trimmed query to a ClubSearchViewModel, and
 * the returned clubs are listed; tapping a club opens ClubActivity with the club's name and id.
 * OnCreate builds the model and subscribes its events once, then Render builds the search box.
 * Search runs on the Enter or Search key or on a tap on the icon. It hides the keyboard, clears
 * the previous outcome, shows progress, starts LoadClubs and logs the query. The model's events
 * reach the handlers, which pass the view work to the UI thread. ShowResult builds the list on the
 * first non-empty result and reuses it after that.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyteRo.Classes;
using SyteRo.Classes.Helper;
using SyteRo.Helper;
using TalreLio;
using TalreLio.ViewModel;

namespace SyteRo.Activities.Search.TabBarSubViews
{
	[Activity(Label = "SearchClubActivity")]
	public class SearchClubActivity : BaseActivity
	{
		RelativeLayout searchBox;
		EditText searchInput;
		/// <summary>
		/// Set to true only after a non-empty result is shown, and reset by ClearResult. While it
		/// is false, OnResume opens the keyboard and ClearResult does nothing, so ClearResult never
		/// touches a list view that has not been built.
		/// </summary>
		bool hasResult = false;
		List<TalreLio.DAL.WebService.AppService.DTO.Club> clubs;
		ListView searchResultListView;
		RelativeLayout listViewLayout;
		private ClubSearchViewModel model; 

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.SearchClubView);

			contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);

			model = new ClubSearchViewModel();
			// Subscribed once for the life of the activity; every later Search reuses these
			// handlers.
			WireModel();

			Render();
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

		/// <summary>
		/// Any exception from the tracker is swallowed, so analytics cannot interrupt the screen.
		/// </summary>
		private void GATrack()
		{
			try
			{
				AppAnalyticsTracker.TrackPageView("Club/ClubSearch");
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Uses the same page name plus one parameter; Search passes "Search" and the query text.
		/// </summary>
		private void GATrack(string parameterName, string parameterValue)
		{
			try
			{
				AppAnalyticsTracker.TrackPageView("Club/ClubSearch", new AlreTor.Analytics.Core.AnalyticsTrackingParameter(parameterName, parameterValue));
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

		private void Render()
		{
			var white = Color.White;
			var grey = new Color(225, 225, 225);
			// This pixel size is used for the icon's width and height. It is also used in the
			// input's right margin (size + 10), which keeps typed text from running under the
			// icon.
			var size = 40.ToPixels();

			searchBox = UIHelper.Graphics.CreateGradientRect(this, -1, -2, new Color[] { white, grey, white });
			// The fixed id lets ShowResult place the list Below this box.
			searchBox.Id = 101;

			searchInput = LayoutHelper.Inflater.GetTextInput(this);
			searchInput.SetTextColor(Color.Black);
			searchInput.SetHintTextColor(Color.Gray);
			searchInput.SetSingleLine(true);
			searchInput.Hint = "Indtast foreningsnavn";

			var searchInputLayoutParams = new RelativeLayout.LayoutParams(-1, -2);
			searchInputLayoutParams.SetMargins(3, 3, size + 10, 3);
			searchInput.LayoutParameters = searchInputLayoutParams;
			searchInput.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
			// Only a key-down of Enter or Search starts a search and is marked handled. Every
			// other key returns unhandled, so normal typing still reaches the field.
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

			searchIcon.Click += (s, e) =>
			{
				Search(searchInput.Text);
			};

			contentLayout.AddView(searchBox);
		}

		private void Search(string text)
		{
			// Whitespace-only input trims to "" and returns before any request is made or any
			// state changes.
			text = text.Trim();

			if (text.Length == 0)
				return;

			HideKeyboard();
			// Clearing the old list and message before showing progress keeps the previous outcome
			// from staying on screen during the new search.
			ClearResult();
			RemoveNoResultMessage();
			ShowProgress(true);
			model.LoadClubs(text);
			GATrack("Search", text);
		}

		/// <summary>
		/// Both failure events route here and show the same message as an empty result.
		/// </summary>
		void HandleModelOnFailure(object sender, ViewModelEventArgs e)
		{
			HideProgress();
			RunOnUiThread(() =>
			{
				ShowNoResultMessage("Søgningen gav intet resultat");
			});
		}

		void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
		{
			HideProgress();
			clubs = model.Clubs;
			// An empty list is reported as no result rather than shown as an empty table.
			if (clubs.Count > 0)
			{
				hasResult = true;
				RunOnUiThread(() =>
				{
					ShowResult();
				});
			}
			else
			{
				RunOnUiThread(() =>
				{
					ShowNoResultMessage("Søgningen gav intet resultat");
				});
			}
		}

		private void WireModel()
		{
			model.OnDataReady += HandleModelOnDataReady;
			model.OnFailure += HandleModelOnFailure;
			model.OnServiceDataLoadFailure += HandleModelOnFailure;
		}

		private void ClearResult()
		{
			// hasResult implies that ShowResult has run, so the list view and its layout exist
			// here. The layout is made Invisible rather than removed, so it can be shown again.
			if (hasResult && searchResultListView.Adapter != null)
			{
				((searchResultListView.Adapter as ClubListAdapter)).Clear();
				((searchResultListView.Adapter as ClubListAdapter)).NotifyDataSetChanged();
				hasResult = false;
				listViewLayout.Visibility = ViewStates.Invisible;
			}
		}

		private void ShowResult()
		{
			// On the first result this builds a rounded list with one header column, places it
			// below the search box and attaches the item-click handler once. Later results only
			// make the layout visible again. Either way, a new adapter is built from the latest
			// clubs.
			if (listViewLayout == null)
			{
				var alignment = GravityFlags.Center | GravityFlags.Left;
				var textSize = DisplayHelper.GetPixelsFromDips(15);

				listViewLayout = UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, new string[] { "Foreningsnavn" },
				new GravityFlags[] { alignment }, new int[] { textSize }, new float[] { 1f }, 1f, out searchResultListView);
				(listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchBox.Id);
				contentLayout.AddView(listViewLayout);

				searchResultListView.ItemClick += (sender, e) =>
				{
					var lv = (sender as ListView);
					var adapter = (lv.Adapter as ClubListAdapter);
					// The position indexes the adapter's Items, the same list the rows were drawn
					// from.
					var item = adapter.Items[e.Position];

					var intent = new Intent(this, typeof(Activities.Club.ClubActivity));
					intent.PutExtra("club_name", item.Name);
					intent.PutExtra("club_id", item.ID);

					StartActivity(intent);
				};
			}
			else
			{
				listViewLayout.Visibility = ViewStates.Visible;
			}

			searchResultListView.Adapter = new ClubListAdapter(this, clubs);
		}

		/// <summary>
		/// Each row shows only the club's Name, and a recycled convertView is reused instead of
		/// inflating a new row.
		/// </summary>
		public class ClubListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.Club>
		{
			private Context context;
			public List<TalreLio.DAL.WebService.AppService.DTO.Club> Items { get; set; }

			public ClubListAdapter(Context context, List<TalreLio.DAL.WebService.AppService.DTO.Club> items)
				: base(context, Resource.Layout.ListItemTextOnly, items)
			{
				this.context = context;
				this.Items = items;
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				View view = null;

				if (convertView == null)
				{
					var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
					view = inflater.Inflate(Resource.Layout.ListItemTextOnly, parent, false);
				}
				else
				{
					view = convertView;
				}

				var textView = view.FindViewById<TextView>(Resource.Id.textView);

				textView.Text = Items[position].Name;

				return view;
			}
		}
	}
}
