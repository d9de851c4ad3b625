using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    /// <summary>
    /// The team chosen in TeamActivity, handed over in Global.Instance.PlannerTeam. "Rediger hold"
    /// opens AddTeamActivity in edit mode, which writes the saved team back to that instance without its picture's URL,
    /// so the team is fetched again on every resume, then shown above its trainings (TrainingViewModel); a tap opens the training.
    /// </summary>
    [Activity(Label = "TeamTrainingActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TeamTrainingActivity : BaseReactiveActivity
    {
        private View teamView;
        private ListView listView;
        private TrainingViewModel viewModel;
        private PlannerTeamViewModel teamViewModel = new PlannerTeamViewModel();

        protected override void SetupRXValueObservables()
        {
            valueObservables.Add(viewModel.WhenAnyValue(vm => vm.TeamTrainings).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                listView.Adapter = new TeamTrainingListAdapter(this, x);
            }));
            valueObservables.Add(teamViewModel.WhenAnyValue(vm => vm.MyTeams).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                Global.Instance.PlannerTeam = x.Find(t => t.Id == Global.Instance.PlannerTeam.Id) ?? Global.Instance.PlannerTeam;
                Render();
                viewModel.GetTeamTrainings.Execute(Global.Instance.PlannerTeam.Id).Subscribe();
            }));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            tn = MainView;

            HideBottomBar();
            SetupNavigationBar(true, true, false);

            viewModel = TrainingViewModel.GetNewInstance();
            SetupRXValueObservables();
        }

        protected override void OnResume()
        {
            base.OnResume();
            teamViewModel.GetTeamsByUser.Execute(TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId()).Subscribe();
            AppAnalyticsTracker.TrackPageView("Planner/TeamTraining");
        }

        private void Render()
        {
            PlannerTeam team = Global.Instance.PlannerTeam;
            SetTitle(team.Name);

            if (teamView != null)
                tn.RemoveView(teamView);

            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            layout.SetPadding(10.Pixels(), 10.Pixels(), 10.Pixels(), 10.Pixels());
            teamView = layout;
            tn.AddView(layout);

            // The same row as the team in TeamActivity's list.
            LayoutInflater inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
            View row = inflater.Inflate(Resource.Layout.planner_settings_team_select_item, layout, false);
            layout.AddView(row);

            var img = UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImageWithStringAndPicasso(this, 110.Pixels(), 110.Pixels(), 7.Pixels(), 0.5f.Pixels(), Android.Graphics.Color.Black, team.ImageUrl);
            row.FindViewById<RelativeLayout>(Resource.Id.containerLayout).AddView(img);
            ((RelativeLayout.LayoutParams)img.LayoutParameters).AddRule(LayoutRules.CenterInParent);

            row.FindViewById<TextView>(Resource.Id.firstNameLabel).Text = team.Name;
            row.FindViewById<TextView>(Resource.Id.teamOwnerLabel).Text = team.DivisionName;
            row.FindViewById<TextView>(Resource.Id.squadNameLabel).Text = team.SquadName;

            var editButton = new ShinyButton(this, "Rediger hold", 18f);
            editButton.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 50.Pixels());
            (editButton.LayoutParameters as LinearLayout.LayoutParams).TopMargin = 10.Pixels();
            layout.AddView(editButton);
            editButton.Click += delegate
            {
                var intent = new Intent(this, typeof(AddTeamActivity));
                intent.PutExtra("editTeam", true);
                StartActivity(intent);
            };

            listView = UIHelper.ListViewFactory.Create(this);
            listView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f) { TopMargin = 10.Pixels() };
            layout.AddView(listView);
            listView.ItemClick += (sender, e) =>
            {
                var item = ((TeamTrainingListAdapter)listView.Adapter).Items[e.Position];
                var intent = new Intent(this, typeof(TrainingActivity));
                intent.PutExtra("Id", item.Training.Id.ToInt());
                StartActivity(intent);
            };
        }

        /// <summary>
        /// One row per training on the team: its name, the date (blank when undated) and from-to time.
        /// </summary>
        public class TeamTrainingListAdapter : ArrayAdapter<PlannerTeamTraining>
        {
            Context context;
            public List<PlannerTeamTraining> Items { get; set; }

            public TeamTrainingListAdapter(Context context, List<PlannerTeamTraining> items) : base(context, Resource.Layout.TeamTrainingRow, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = convertView;
                if (view == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.TeamTrainingRow, parent, false);
                }

                PlannerTeamTraining item = Items[position];
                view.FindViewById<TextView>(Resource.Id.teamTraining_name).Text = item.Training.Name;
                view.FindViewById<TextView>(Resource.Id.teamTraining_date).Text = item.Date.HasValue ? item.Date.Value.ToShortDateString() : String.Empty;
                view.FindViewById<TextView>(Resource.Id.teamTraining_time).Text = item.FromTime.HasVisibleCharacters() || item.ToTime.HasVisibleCharacters() ? item.FromTime + " - " + item.ToTime : String.Empty;
                return view;
            }
        }
    }
}
