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

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    /// <summary>
    /// The team chosen in TeamActivity, handed over in Global.Instance.PlannerTeam. "Rediger hold"
    /// opens AddTeamActivity in edit mode, which writes the saved team back to that instance, so the
    /// team is shown again from it on every resume.
    /// </summary>
    [Activity(Label = "TeamTrainingActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TeamTrainingActivity : BaseReactiveActivity
    {
        private View teamView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            tn = MainView;

            HideBottomBar();
            SetupNavigationBar(true, true, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Render();
            AppAnalyticsTracker.TrackPageView("Planner/TeamTraining");
        }

        private void Render()
        {
            PlannerTeam team = Global.Instance.PlannerTeam;
            SetTitle(team.Name);

            if (teamView != null)
                tn.RemoveView(teamView);

            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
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
        }
    }
}
