/*
 * Searches clubs by name and opens the chosen club. Render builds a search box with a text input
 * and an icon, and the Enter or Search key and a tap on the icon both call Search. Search trims
 * the text, clears the old result, shows progress and sends a Club request with a Name parameter.
 * On completion the clubs are kept and either shown in a list or replaced by a no-result message,
 * and on failure a name-resolution exception is told apart as a network error. Choosing a row
 * starts ClubActivity with the club's name and id as extras.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Activities.Club;
using SyteRo.Classes;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio.ViewModel;
using AlreTor.Analytics.Core;
using Console = System.Console;

namespace SyteRo.Activities.SearchClub
{
    /// <summary>
    /// The keyboard is shown on entry and the window pans instead of resizing; the screen is locked
    /// to portrait.
    /// </summary>
    [Activity(Label = "Søg Forening", WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustPan, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SearchClubActivity : BaseActivity
    {
        RelativeLayout searchBox;
        EditText searchInput;
        /// <summary>
        /// True once a search returned at least one club, and cleared by ClearResult; it decides
        /// whether the keyboard shows on resume and whether there is a list to clear.
        /// </summary>
        bool hasResult;
        /// <summary>
        /// Output of the last successful search, given to a new adapter in ShowResult.
        /// </summary>
        List<TalreLio.DAL.WebService.AppService.DTO.Club> clubs;

        ListView searchResultListView;
        RelativeLayout listViewLayout;
        ClubSearchViewModel model;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Screen_AutoSearch);

            FindViewById<ImageView>(SyteRo.Resource.Id.imgNavBackground).LoadImageResource(this, SyteRo.Resource.Drawable.SecondaryHeaderBackground);

            contentLayout = FindViewById<RelativeLayout>(SyteRo.Resource.Id.rlContent);

            SetTitle("Søg forening");
            HideBottomBar();
            SetupNavigationBar(backButton: true);

            model = new ClubSearchViewModel();

            // Render must come before RequestFocus, because it creates searchInput.
            Render();

            searchInput.RequestFocus();
        }

        protected override void OnPause()
        {
            base.OnPause();
            HideKeyboard();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The keyboard opens only when no result is shown, so coming back to a filled list
            // leaves the list in view.
            if (!hasResult)
            {
                ShowKeyboard();
            }

            GATrack();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Empties the result adapter when the activity is destroyed.
            ClearResult();
        }

        /// <summary>
        /// Any analytics exception is swallowed, so tracking cannot break the screen.
        /// </summary>
        static void GATrack()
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
        /// Adds one tracking parameter, for example ("Search", the typed text).
        /// </summary>
        void GATrack(string parameterName, string parameterValue)
        {
            try
            {
                AppAnalyticsTracker.TrackPageView("Club/ClubSearch", new AnalyticsTrackingParameter(parameterName, parameterValue));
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
			Color color1 = Color.White;
            Color color2 = new Color(225, 225, 225);

            // The 40 dp height sets the icon size and, plus 10 px, the input's right margin, so
            // the text does not run under the icon.
            int height = DisplayHelper.GetPixelsFromDips(40);
            searchBox = UIHelper.Graphics.CreateGradientRect(this, LP.MatchParent, LP.WrapContent, null, new Color[] { color1, color2, color1 }, 0, Color.Transparent);
            // This id lets ShowResult place the result list below the search box.
            searchBox.Id = 101;

            // add search input:
            searchInput = new EditText(this);
            searchInput.SetSingleLine();
            searchInput.Hint = "Indtast foreningsnavn";
            searchInput.SetTextColor(Color.Black);
            searchInput.SetHintTextColor(Color.Gray);
            RelativeLayout.LayoutParams inputParams = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            inputParams.SetMargins(3, 3, height + 10, 3);
            searchInput.LayoutParameters = inputParams;
            // Shows a search action key on the soft keyboard.
            searchInput.ImeOptions = ImeAction.Search;
            searchInput.KeyPress += (object sender, View.KeyEventArgs e) =>
            {
                // Only key-down of Enter or Search starts a search; every other event is left
                // unhandled, so normal typing still reaches the EditText.
                if (e.Event.Action == KeyEventActions.Down)
                {
                    if (e.KeyCode == Keycode.Enter || e.KeyCode == Keycode.Search)
                    {
                        RunOnUiThread(() => this.Search(searchInput.Text));
                        e.Handled = true;
                        return;
                    }
                }
                e.Handled = false;
            };
            searchBox.AddView(searchInput);

            // add icon:
            ImageView image = new ImageView(this);
            image.LayoutParameters = new RelativeLayout.LayoutParams(height, height);
            (image.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (image.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (image.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = DisplayHelper.GetPixelsFromDips(3);
            image.SetAdjustViewBounds(true);
            image.SetScaleType(ImageView.ScaleType.CenterInside);
            image.SetImageResource(Android.Resource.Drawable.IcMenuSearch);
            searchBox.AddView(image);

            // The icon searches the same current input text.
            image.Click += (s, e) => this.Search(searchInput.Text);
            contentLayout.AddView(searchBox);
        }

        private void Search(string text)
        {
            // Whitespace-only input is ignored: "  " trims to "" and returns at once.
            text = text.Trim();
            if (text.Length == 0)
            {
                return;
            }

            HideKeyboard();
            // Hides the old list and its message before the new request starts.
            ClearResult();

            RemoveNoResultMessage();
            ShowProgress(true);
            this.GATrack("Search", text);

            TalreLio.DAL.WebService.AppService.DTO.Club dto = new TalreLio.DAL.WebService.AppService.DTO.Club();
            dto.AddRequestParameter("Name", text);

            // A non-empty result sets hasResult and shows the list on the UI thread; an empty one
            // shows the no-result message.
            dto.OnComplete += (object sender, DtoEventArgs e) =>
            {
                HideProgress();
                clubs = dto.Output;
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
                    RunOnUiThread(() => {
                        ShowNoResultMessage("Søgningen gav intet resultat");
                    });
                }
            };

            dto.OnFailure += (object sender, DtoEventArgs e) =>
            {
                HideProgress();
                // A network error is detected by the exception type name, lowercased and
                // containing "nameresolutionfailure"; any other failure, including one without an
                // exception, gets the data loading dialog.
                bool isNetworkError = e.Exception != null && e.Exception.GetType().ToString().ToLower().Contains("nameresolutionfailure");
                if (isNetworkError)
                {
                    RunOnUiThread(() => DialogHelper.ShowNetworkErrorMessage(this));
                }
                else
                {
                    RunOnUiThread(() => DialogHelper.ShowDataLoadingErrorMessage(this));
                }
            };
            dto.Fetch();

            this.GATrack("Search", text);
        }

        // Errors *************************************************************
        void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            HideProgress();
            RunOnUiThread(() =>
            {
                ShowNoResultMessage("Søgningen gav intet resultat");
            });
        }
        // Data Ready *********************************************************
        void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            HideProgress();
            clubs = model.Clubs;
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
                RunOnUiThread(() => {
                    ShowNoResultMessage("Søgningen gav intet resultat");
                });
            }
        }

        void WireModel()
        {
            model.OnDataReady += HandleModelOnDataReady;
            model.OnFailure += HandleModelOnFailure;
            model.OnServiceDataLoadFailure += HandleModelOnFailure;
        }

        private void ClearResult()
        {
            // When hasResult is false the list may never have been created, and this condition
            // stops the adapter from being touched.
            if (hasResult && searchResultListView.Adapter != null)
            {
                (searchResultListView.Adapter as ClubListAdapter).Clear();
                (searchResultListView.Adapter as ClubListAdapter).NotifyDataSetChanged();
                hasResult = false;
                // Invisible hides the list but keeps its layout space.
                listViewLayout.Visibility = ViewStates.Invisible;
            }
        }

        private void ShowResult()
        {
            // The first result creates the list layout and its click handler; later results make
            // it visible again, and each result gets a fresh adapter.
            if (listViewLayout == null)
            {
                GravityFlags align = GravityFlags.Left | GravityFlags.CenterVertical; // column 1: name
                int marginLeft = DisplayHelper.GetPixelsFromDips(15);
                listViewLayout = UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, new string[] { "Foreningsnavn" }, new GravityFlags[] { align }, new int[] { marginLeft }, new float[] { 1 }, 1, out searchResultListView, 11);
                (listViewLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchBox.Id);
                contentLayout.AddView(listViewLayout);

                // Event handler for row selection
                searchResultListView.ItemClick += (sender, e) =>
			    {
					// Passes the club name and id under the same extra keys that ClubTeamsActivity
					// reads.
					var chosenClub = (sender as ListView).Adapter as ClubListAdapter;

              		TalreLio.DAL.WebService.AppService.DTO.Club club = chosenClub.Items[e.Position];

					Intent intent = new Intent(this, typeof(ClubActivity));
					intent.PutExtra("club_name", club.Name);
					intent.PutExtra("club_id", club.ID);
					StartActivity(intent);
			    };
			}
			else
			{
				listViewLayout.Visibility = ViewStates.Visible;
			}

            searchResultListView.Adapter = new ClubListAdapter(this, clubs);
        }

		private void LaunchClubActivity(string clubId, string clubName)
		{
		}

        public class ClubListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.Club>
        {
            public List<TalreLio.DAL.WebService.AppService.DTO.Club> Items { get; set; }
            Context context;

            public ClubListAdapter(Context context, List<TalreLio.DAL.WebService.AppService.DTO.Club> items)
                : base(context, Resource.Layout.SimpleListItem1, items)
            {
                this.context = context;
                Items = items;
            }

            /// <summary>
            /// Reuses convertView when one is given and otherwise inflates SimpleListItem1, then
            /// puts the club's name into text1.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row = null;

                if (convertView == null)
                {
                    var service = context.GetSystemService(Context.LayoutInflaterService);
                    var layout = (LayoutInflater)service;
                    row = layout.Inflate(Resource.Layout.SimpleListItem1, parent, false);
                }
                else
                {
                    row = convertView;
                }

                var text = row.FindViewById<TextView>(Resource.Id.text1);
                text.Text = Items[position].Name;

                return row;
            }
        }
    }
}
