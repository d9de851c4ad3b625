/*
 * Shows an Android screen with two tabs of open team-card matches: one for the user's own teams
 * and one for the club's teams. A segmented control switches between the tabs, and each tab reads
 * its list from the shared view model. When that list is null, the tab starts a load, and the
 * load's callback redraws the tab if it is still the selected one. Each tab's list view is built
 * the first time its list has entries and is then reused with a new adapter. Tapping a row stores
 * the match and team side on the view model and starts TeamCardActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using TalreLio;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;

namespace SyteRo.Activities.TeamCard
{
    [Activity(Label = "TeamCardMatchListActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TeamCardMatchListActivity : BaseActivity
    {
        /// <summary>
        /// Shared view model that holds both match lists and receives the chosen match and side
        /// before TeamCardActivity is started.
        /// </summary>
        TeamCardViewModel viewModel;

        SegmentedControl segmentedControl;

        /// <summary>
        /// Tab containers stay null until their list is first shown with at least one entry; the
        /// Hide methods check for that null.
        /// </summary>
        RelativeLayout myTeamsView;
        RelativeLayout clubTeamsView;

        ExtendedListView myTeamsListView;
        ExtendedListView clubTeamsListView;

        /// <summary>
        /// Counts OnResume calls so that the resume right after OnCreate does not load again; for
        /// example, the first resume gives 1 and loads nothing, and coming back from
        /// TeamCardActivity gives 2 and reloads the selected tab.
        /// </summary>
        int resumeCount;

        protected override void OnCreate(Bundle bundle)
        {
            recoverFromSavedInstanceState = true;
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Activity);

            FindViewById<ImageView>(Resource.Id.StaticBackgroundImage).LoadImageResource(this, Resource.Drawable.Background);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.ContentLayout);

            viewModel = TalreLio.Global.GetTeamCardViewModel(false);

            SetupNavigationBar(true, true, false);
            SetTitle(TXT.Get("matches"));

            SetupSegmentedControl();

            HideBottomBar();

            // ShowMyTeams chooses between loading and displaying by whether MyOpenTeamCardMatches
            // is null, so the clear has to come before that call.
            viewModel.ClearOpenTeamCardMatches();
            ShowMyTeams();
        }

        protected override void OnResume()
        {
            base.OnResume();

            viewModel.ClearTeamCardSettings();
            viewModel.ClearOpenTeamCardMatches();

            resumeCount++;
            // Index 0 is the "my" segment because it is added first in SetupSegmentedControl.
            if (resumeCount > 1) LoadMatches(segmentedControl.SelectedIndex == 0);
        }

        private void SetupSegmentedControl()
        {
            segmentedControl = new SegmentedControl(this, false);
            // Both list containers are placed below this id through their Below rule, so the id
            // and those rules must change together.
            segmentedControl.Id = 50001;
            segmentedControl.AddSegment(TXT.Get("my_teams"), "my");
            segmentedControl.AddSegment(TXT.Get("club_teams"), "club");
            (segmentedControl.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = (int)10.Pixels();
            segmentedControl.OnSegmentSelected += segmentedControl_OnSegmentSelected;
            contentLayout.AddView(segmentedControl);
            segmentedControl.Init();
        }

        private void segmentedControl_OnSegmentSelected(object sender, EventArgs e)
        {
            // A load started for the other tab may still be showing its progress indicator; its
            // callback only hides progress and then returns, because the selected tab no longer
            // matches.
            HideProgress();

            // The tag is the key given in AddSegment; any other key leaves both tabs as they are.
            string key = (sender as SegmentedControl).SelectedSegment.Tag.ToString();
            switch (key) 
            {
                case "my":
                    ShowMyTeams();
                    break;
                case "club":
                    ShowClubTeams();
                    break;
            }
        }

        /// <summary>
        /// Shows progress and asks the view model for one tab's matches. Both callbacks switch to
        /// the UI thread before touching views. On success the tab is redrawn from the list the
        /// view model now holds.
        /// </summary>
        private void LoadMatches(bool my)
        {
            ShowProgress(true);
            viewModel.GetMatches(
                my,
                () =>
                {
                    RunOnUiThread(() =>
                    {
                        HideProgress();

                        // A load that ends after the user picked the other tab leaves that tab
                        // as it is; its list is shown when the tab is picked again.
                        if (my != (segmentedControl.SelectedIndex == 0)) return;
                        if (my) ShowMyTeams();
                        else ShowClubTeams();
                    });
                },
                (ex, err) => 
                { 
                    RunOnUiThread(() =>
                    {
                        HideProgress();
                        // A failed load for a tab that is no longer selected shows no error.
                        if (my != (segmentedControl.SelectedIndex == 0)) return;
                        ShowErrorMessage();
                    });
                });
        }

        /// <summary>
        /// Hides the club tab first, which also removes any message. Then a null list starts a
        /// load, an empty list shows the no-content message, and a filled list is shown. The page
        /// view is tracked on every call, so a tab that needs a load is tracked once when the load
        /// starts and once more when the load's callback redraws it.
        /// </summary>
        private void ShowMyTeams()
        {
            HideClubTeams();

            if (viewModel.MyOpenTeamCardMatches == null)
            {
                LoadMatches(true);
            }
            else
            {
                if (viewModel.MyOpenTeamCardMatches.Any())
                {
                    // The list view is made once and then only shown again, with a new adapter
                    // for the list a later reload put in MyOpenTeamCardMatches, as the club tab.
                    if (myTeamsView == null)
                    {
                        myTeamsView = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, null, null, null, null, 0f, out myTeamsListView, 11f);
                        myTeamsListView.ScrollingCacheEnabled = false;
                        (myTeamsView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                            {
                                lp.AddRule(LayoutRules.Below, 50001);
                            });
                        contentLayout.AddView(myTeamsView);

                        // This handler is attached only once, because this branch runs only while
                        // myTeamsView is null. The row position indexes the view model's list,
                        // which is the list the adapter was built from.
                        myTeamsListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => HandleListRowSelected(e.Position, true);
                        myTeamsListView.Adapter = new ListAdapter(this, viewModel.MyOpenTeamCardMatches);
                    }
                    else
                    {
                        myTeamsListView.Adapter = new ListAdapter(this, viewModel.MyOpenTeamCardMatches);
                        myTeamsView.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    ShowNoContentMessage();
                }
            }
            GATrack("MyTeams");
        }

        /// <summary>
        /// Also removes the tab message, so a message from one tab does not stay over the other.
        /// </summary>
        private void HideMyTeams()
        {
            HideMessage();

            if (myTeamsView != null)
            {
                myTeamsView.Visibility = ViewStates.Gone;
            }
        }

        private void ShowClubTeams()
        {
            HideMyTeams();

            if (viewModel.ClubOpenTeamCardMatches == null)
            {
                LoadMatches(false);
            }
            else
            {
                if (viewModel.ClubOpenTeamCardMatches.Any())
                {
                    if (clubTeamsView == null)
                    {
                        clubTeamsView = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, null, null, null, null, 0f, out clubTeamsListView, 11f);
                        clubTeamsListView.ScrollingCacheEnabled = false;
                        (clubTeamsView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                        {
                            lp.AddRule(LayoutRules.Below, 50001);
                        });
                        contentLayout.AddView(clubTeamsView);

                        clubTeamsListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => HandleListRowSelected(e.Position, false);
                        clubTeamsListView.Adapter = new ListAdapter(this, viewModel.ClubOpenTeamCardMatches);
                    }
                    else
                    {
                        // Refresh list
                        clubTeamsListView.Adapter = new ListAdapter(this, viewModel.ClubOpenTeamCardMatches);
                        clubTeamsView.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    ShowNoContentMessage();
                }
            }
            GATrack("ClubTeams");
        }

        private void HideClubTeams()
        {
            HideMessage();

            if (clubTeamsView != null)
            {
                clubTeamsView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// If the match has a team card for both sides, a dialog asks for a side, with the first
        /// button for home and the second for away. Otherwise the side follows HomeTeamCard: true
        /// gives home, and false gives away even when AwayTeamCard is also false. Any exception,
        /// such as a position past the end of a list that has changed, is swallowed, so the tap
        /// does nothing.
        /// </summary>
        private void HandleListRowSelected(int rowIndex, bool my)
        {
            try
            {
                var match = my ? viewModel.MyOpenTeamCardMatches[rowIndex] : viewModel.ClubOpenTeamCardMatches[rowIndex];
                if (match.HomeTeamCard && match.AwayTeamCard)
                {
                    DialogHelper.ShowConfirmation(this,
                        TXT.Get("choose", "team"),
                        TXT.Get("teamcard_choose_side_dialog_message"),
                        TXT.Get("the_hometeam"),
                        TXT.Get("the_awayteam"),
                        (dialog) =>
                        {
                            // The match and side are both set before UpdateTeamCardSettings is
                            // called, here and in the other two branches.
                            viewModel.Match = match;
                            viewModel.SelectedSide = TeamCardViewModel.TeamSide.HomeTeam;
                            viewModel.UpdateTeamCardSettings();

                            this.StartActivity(new Android.Content.Intent(this, typeof(TeamCardActivity)));
                        },
                        (dialog) =>
                        {
                            viewModel.Match = match;
                            viewModel.SelectedSide = TeamCardViewModel.TeamSide.AwayTeam;
                            viewModel.UpdateTeamCardSettings();

                            this.StartActivity(new Android.Content.Intent(this, typeof(TeamCardActivity)));
                        });
                }
                else
                {
                    // Side and match are assigned in the reverse order here, but
                    // UpdateTeamCardSettings still runs after both.
                    viewModel.SelectedSide = match.HomeTeamCard ? TeamCardViewModel.TeamSide.HomeTeam : TeamCardViewModel.TeamSide.AwayTeam;
                    viewModel.Match = match;
                    viewModel.UpdateTeamCardSettings();

                    this.StartActivity(new Android.Content.Intent(this, typeof(TeamCardActivity)));
                }
            }
            catch (Exception) { }
        }

        private void ShowNoContentMessage()
        {
            var color = Android.Graphics.Color.White;
            var lbl = TXT.Get("no_matches_available");

            ShowNoResultMessage(color, lbl);
        }

        private void ShowErrorMessage()
        {
            var color = Android.Graphics.Color.White;
            var lbl = TXT.Get("woops_error_while_loading_", "available_matches");

            ShowNoResultMessage(color, lbl);
        }

        private void HideMessage()
        {
            RemoveNoResultMessage();
        }

        private TextView GetMessageLabel()
        {
            return GetMessageLabel(string.Empty);
        }

        private TextView GetMessageLabel(string msg)
        {
            return null;
        }

        /// <summary>
        /// Builds rows from the same list object it was given, which for this screen is the view
        /// model's list, so Items and the view model share entries.
        /// </summary>
        public class ListAdapter : ArrayAdapter<TeamCardMatchDTO>
        {
            readonly Context context;

            public List<TeamCardMatchDTO> Items { get; set; }
            public ListAdapter(Context context, List<TeamCardMatchDTO> items) : base(context, Resource.Layout.TeamCardMatchListItemCell, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;

                // Rows that scroll off screen come back as convertView and are filled again rather
                // than inflated again.
                if (convertView == null)
                { // no view to re-use, create new
                    var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.TeamCardMatchListItemCell, parent, false);
                }
                else // Reuse!
                    view = convertView;

                try
                {
                    var item = Items[position];

                    // The title is written only when both team names are non-blank; for example,
                    // home "Lions" and away "Eagles" give "Lions - Eagles".
                    if (!item.SelectHomeTeamName().IsNullEmptyOrWhiteSpace() &&
                        !item.SelectAwayTeamName().IsNullEmptyOrWhiteSpace())
                    {
                        view.FindViewById<TextView>(Resource.Id.matchTitleLabel).Text = string.Format("{0} - {1}", item.SelectHomeTeamName(), item.SelectAwayTeamName());
                    }

                    // The description needs all four fields. For example, the 5th of March, time
                    // "19:30", row " Serie 1 " and pool "Pool A" give "5/3 kl. 19:30 - Serie 1,
                    // Pool A"; row and pool are trimmed, but the time is not.
                    if (item.Date.IsNotNull() &&
                        !item.Time.IsNullEmptyOrWhiteSpace() &&
                        !item.RowName.IsNullEmptyOrWhiteSpace() &&
                        !item.PoolName.IsNullEmptyOrWhiteSpace())
                    {
                        view.FindViewById<TextView>(Resource.Id.matchDescriptionLabel).Text = string.Format("{0} kl. {1} - {2}, {3}", item.Date.ToString("d/M"), item.Time, item.RowName.Trim(), item.PoolName.Trim());
                    }
                }
                catch (Exception ex)
                {
                    // An exception while filling the row is only written to the console, and the
                    // view is returned with whatever text it already had.
                    Console.WriteLine(ex);
                }

                return view;
            }
        }

        /// <summary>
        /// Records a page view such as "TeamCard/MatchList/MyTeams". A failure in the tracker is
        /// swallowed, so it cannot stop a tab from being shown.
        /// </summary>
        static void GATrack(string kind)
        {
            try
            {
				AppAnalyticsTracker.TrackPageView("TeamCard/MatchList/" + kind);
            }
            catch (Exception) { }
        }
    }
}
