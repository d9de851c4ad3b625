/*
 * Shows the signed-in user's planner teams as a tappable list inside a bordered container and
 * opens a training screen for the chosen team. OnCreate creates the view model and inflates the
 * layout, then builds the container and list through Render and RenderTable, and only then wires
 * the reactive subscriptions in SetUpRX. OnResume asks the view model to load the user's teams.
 * Each new MyTeams value goes to UpdateView, which either swaps in a fresh adapter or hides the
 * list and shows a message. Tapping a row stores that team on a global singleton and starts the
 * next activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using SyteRo.Activities.Base;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.WebService.AppService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.ViewModel;
using Java.Util;
using Newtonsoft.Json;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using static Android.OS.PowerManager;
using Color = Android.Graphics.Color;
using Math = System.Math;
using AlreTor.Analytics.Core.Events;
using AlreTor.Analytics.Firebase.Droid;
using AlreTor.Analytics.Core;
using ReactiveUI;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "TeamActivity",
              ScreenOrientation = ScreenOrientation.Portrait)]
    public class TeamActivity : BaseReactiveActivity, IViewFor<PlannerTeamViewModel>
    {
        public PlannerTeamViewModel ViewModel { get; set; }
        RelativeLayout tableContainerView;
        ListView teamsListView;
        RelativeLayout container;

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (PlannerTeamViewModel)value;
        }

        /// <summary>
        /// ObserveOn uses the SynchronizationContext captured when this runs from OnCreate, so HUD
        /// and list updates run on the UI thread. The subscriptions are kept in valueObservables
        /// rather than dropped.
        /// </summary>
        private void SetUpRX()
        {
            valueObservables.Add
              (ViewModel.WhenAnyValue(x => x.IsBusy)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe((busy) =>
              {
                  if (busy)
                      PlatformExtensions.ShowSpinnerHud(this);
                  else
                      PlatformExtensions.DismissHud(this);
              }));

            // SkipWhile drops only leading nulls, so an unloaded list never reaches UpdateView. A
            // later null would still get through, and UpdateView would then take its empty-list
            // branch.
            valueObservables.Add
              (ViewModel.WhenAnyValue(x => x.MyTeams)
              .ObserveOn(SynchronizationContext.Current)
              .SkipWhile(x => x is null)
              .Subscribe((busy) =>
              {
                  UpdateView();
              }));
        }

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            ViewModel = new PlannerTeamViewModel();

            SetContentView(Resource.Layout.layout_landing);

            // This must be found before Render, because Render adds the container to it.
            tn = FindViewById<RelativeLayout>(Resource.Id.tableNamesLayout);

            // Render must come before SetUpRX, since UpdateView dereferences the teamsListView
            // that RenderTable creates.
            Render();
            SetUpRX();

          
        }


        protected override void OnResume()
        {          
            base.OnResume();

            // This check runs on every resume, so the teams are reloaded each time the screen
            // comes back to the foreground.
            if (UserAccount.IsLoggedIn())
            {
                ViewModel.GetTeamsByUser.Execute(UserAccount.GetUserId()).Subscribe();
            }
            else
            {
                ShowNoResultMessage("Log in for at oprette hold");
            }
        }

        public void Render()
        {

            // The screen size is converted to pixels, then 10.Pixels() is taken off. For example,
            // if the width converts to 1080 and 10.Pixels() returns 30, the container is 1050
            // wide.
            var height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            var width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();
            container = new RelativeLayout(this);
            var layoutParams = new RelativeLayout.LayoutParams(width, height) { LeftMargin = 10.Pixels(), RightMargin = 10.Pixels(), TopMargin = 10.Pixels(), BottomMargin = 10.Pixels() };
            container.LayoutParameters = layoutParams;
            container.SetMinimumHeight(height - 150.Pixels());
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.bg_grid_corner);
            container.SetPadding(5.Pixels(), 5.Pixels(), 5.Pixels(), 5.Pixels());
            // A generated Id gives the container an identity that other views and layout rules can
            // refer to.
            container.Id = NextControlId();
            tn.AddView(container);

            
            RenderTable();
        }

        public void RenderTable()
        {
            var horizontalAlignment = GravityFlags.Center | GravityFlags.Left;
            var textSize = DisplayHelper.GetPixelsFromDips(15);

            teamsListView = ListViewFactory.Create(this);

            // When this runs from OnCreate, the teams are usually not loaded yet, so the adapter
            // stays unset until UpdateView assigns one.
            if (ViewModel.MyTeams != null && ViewModel.MyTeams.Count > 0)
            {
                teamsListView.Adapter = new ListTeamsAdapter(this, ViewModel.MyTeams, this);
            }

            container.AddView(teamsListView);
        }

        void UpdateView()
        {
            // The old message is removed first, so repeated updates never stack messages.
            RemoveNoResultMessage();

            if (ViewModel.MyTeams != null && ViewModel.MyTeams.Count > 0)
            {
                teamsListView.Visibility = ViewStates.Visible;
                // A new adapter is built on every update instead of changing the existing one.
                teamsListView.Adapter = new ListTeamsAdapter(this, ViewModel.MyTeams, this);
            }
            else
            {
                // Only this branch checks for null. The visible branch relies on RenderTable
                // having already created the list.
                if (teamsListView != null)
                {
                    teamsListView.Visibility = ViewStates.Gone;
                    ShowNoResultMessage("Der er ingen hold tilgængelige");
                }
                
            }
        }

        public class ListTeamsAdapter : ArrayAdapter<PlannerTeam>
        {
            private readonly Context context;
            public List<PlannerTeam> Items { get; set; }
            TeamActivity newParent;

            public ListTeamsAdapter(Context context, List<PlannerTeam> items, TeamActivity newParent) : base(context, Resource.Layout.planner_settings_team_select_item, items)
            {
                this.context = context;
                this.newParent = newParent;

                Items = items;
            }

            /// <summary>
            /// A new row is inflated on every call and convertView is not reused. Each row
            /// therefore gets its own click handler, bound to its own item.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View rowView = null;

                var item = Items[position];

                LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                rowView = inflater.Inflate(Resource.Layout.planner_settings_team_select_item, parent, false);
                
                // The lambda captures this position's item, so a tap always opens the team that
                // was shown in that row.
                rowView.Click += (sender, e) => HandleClick(item, newParent);

                // Builds a 110 by 110 rounded image with a 7 corner radius and a 0.5 black stroke,
                // loaded from the team's ImageUrl. It is centred in containerLayout.
                var img = UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImageWithStringAndPicasso(context, 110.Pixels(), 110.Pixels(), 7.Pixels(), 0.5f.Pixels(), Android.Graphics.Color.Black, item.ImageUrl);

                rowView.FindViewById<RelativeLayout>(Resource.Id.containerLayout).AddView(img);

                ((RelativeLayout.LayoutParams)img.LayoutParameters).AddRule(LayoutRules.CenterInParent);

                rowView.FindViewById<TextView>(Resource.Id.firstNameLabel).Text = item.Name;
                rowView.FindViewById<TextView>(Resource.Id.teamOwnerLabel).Text = item.DivisionName;
                rowView.FindViewById<TextView>(Resource.Id.squadNameLabel).Text = item.SquadName;

                return rowView;
            }

            public void HandleClick(PlannerTeam item, TeamActivity parent)
            {
                // The team is handed over through Global.Instance rather than through intent
                // extras. It has to be set before StartActivity so that TeamTrainingActivity can
                // read it.
                Global.Instance.PlannerTeam = item;

                Intent intent = new Intent(context, typeof(TeamTrainingActivity));
                context.StartActivity(intent);
            }
        }
    }


}
