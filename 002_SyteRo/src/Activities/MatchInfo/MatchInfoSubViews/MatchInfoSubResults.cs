/*
 * Shows a match's partial results. OnCreate reads a match id from the launching Intent, builds a
 * view model for that id, asks it to load service data and then waits for its events. On data
 * ready, the handler moves to the UI thread, hides the progress indicator and calls Render. Render
 * builds a bordered box of six stacked rows from the model's MatchInfo scores, while either
 * failure event shows a gray message instead. Each row is a RelativeLayout holding a three-column
 * LinearLayout and is placed below the previous row through fixed view ids 100 to 105, so the row
 * builders must run in the order Render calls them. Without the extra, OnCreate builds no model
 * and shows a message.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.UserAccount.Login;
using Android.Graphics;
using TalreLio;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using Android.Icu.Text;
using TalreLio.ViewModel;
using Microsoft.AppCenter.Crashes;
using Android.Runtime;

namespace SyteRo.Activities.MatchInfo.MatchInfoSubViews
{
    /// <summary>
    /// Registered as an activity locked to portrait, so the rows are only ever laid out at portrait
    /// width.
    /// </summary>
    [Activity(Label = "Del resultater", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MatchInfoSubResults: BaseActivity
    {
        public RelativeLayout layout;
        /// <summary>
        /// Taken from the "matchId" Intent extra and handed to the view model constructor; it stays
        /// null when the extra is absent.
        /// </summary>
        private string matchId;
        /// <summary>
        /// Created by InitModel. OnResume treats null here as "no model built yet". Render and the
        /// row builders read model.MatchInfo, so they may only run once the data-ready event has
        /// fired.
        /// </summary>
        private MatchInfoViewModelOLD model;
        private bool active;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.screen_standing_results);

            // Render adds its views to contentLayout, so this lookup must follow SetContentView;
            // before inflation FindViewById finds nothing.
            contentLayout = FindViewById<Android.Widget.RelativeLayout>(SyteRo.Resource.Id.layout);

            // The model is only built when a match id was passed; otherwise the screen shows a
            // message instead of results.
            if (Intent.HasExtra("matchId"))
            {
                matchId = Intent.Extras.GetString("matchId");

                // Progress is shown before loading starts, and every event handler that InitModel
                // wires up hides it again.
                ShowProgress(false);
                InitModel();
            }
            else
            {
                ShowNoResultMessage(Android.Graphics.Color.DarkGray, "Kampinfo kan ikke vises");
            }

            Title = "Delresultater";

            active = true;
        }


        /// <summary>
        /// Builds the view model for the current matchId and starts its service load. It wires
        /// three events that drive the screen: data ready leads to Render, and both failure events
        /// lead to the same gray message.
        /// </summary>
        void InitModel()
        {
            model = new MatchInfoViewModelOLD(matchId);

            model.LoadServiceData();
            model.OnDataReady += HandleOnDataReady;
            model.OnFailure += HandleOnFailure;
            model.OnServiceDataLoadFailure += HandleOnServiceDataLoadFailure;

        }

        /// <summary>
        /// Has the same visible outcome as HandleOnFailure: progress hidden and a "could not be
        /// fetched" message shown.
        /// </summary>
        private void HandleOnServiceDataLoadFailure(object sender, ViewModelEventArgs e)
        {
            // Ensure that we are updating the UI.
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kunne ikke hentes");
            });
        }

        /// <summary>
        /// Marshals onto the UI thread like the other handlers, because view calls such as
        /// HideProgress must run there.
        /// </summary>
        private void HandleOnFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kunne ikke hentes");
            });
        }

        /// <summary>
        /// The only shown path to Render: it runs only after the model reports its data as ready,
        /// which is when MatchInfo can be read.
        /// </summary>
        private void HandleOnDataReady(object sender, ViewModelEventArgs e)
        {
            // Ensure that we are updating the UI.
            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// OnResume follows OnCreate, so when OnCreate has already built the model this check does
        /// nothing; it only builds one while model is still null.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (model == null)
            {
                InitModel();
            }
        }

        void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            if (!active)
                return;

            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }

        void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (!active)
                return;

            RunOnUiThread(() =>
            {
                ShowNoResultMessage(Android.Graphics.Color.DarkGray, "Pulje info ikke tilgængelig");
            });
        }


        /// <summary>
        /// Builds the whole results view and appends it to contentLayout. The nesting is
        /// contentLayout, then a full-size LinearLayout, then a bordered RelativeLayout box, then
        /// six rows. Each row after the first is passed the previous row so it can anchor below
        /// that row's id. Without those anchors every row would overlap at the top of the box.
        /// </summary>
        public void Render()
        {
            // Only used for Spacing reasons.
            int margin = 10 * 2;
            // Both values are 20 px, so the box gets equal 20 px margins on all four sides.
            int marginSmall = 10 * 2;


            // We add a LinearLayout to a RelativeLayout. This LinearLayout will then be laid out in after the rules
            LinearLayout linear = new LinearLayout(this);
            // Fills contentLayout in both directions, so the bordered box can stretch to the
            // available space minus its margins.
            linear.LayoutParameters = new LinearLayout.LayoutParams(
                LinearLayout.LayoutParams.MatchParent,
                LinearLayout.LayoutParams.MatchParent);

            contentLayout.AddView(linear);



            // We wrap the contents in a RelativeLayout with a border, that RelativeLayout is then wrapped in a LinearLayout
            RelativeLayout rootLayout = SyteRo.Helper.UIHelper.InfoBoxFactory.Create(this, DisplayHelper.GetPixelsFromDips(7), "");
            // The box gets LinearLayout.LayoutParams because its parent is a LinearLayout. That is
            // also what lets the cast below succeed, so the margins are applied; with any other
            // params type the null-conditional call would skip them silently.
            rootLayout.LayoutParameters = new LinearLayout.LayoutParams(
                     LinearLayout.LayoutParams.MatchParent,
                     LinearLayout.LayoutParams.MatchParent);

            // Get the LayoutParams of the root layout and modify (if it is of type LinearLayout.LayoutParams)
            (rootLayout.LayoutParameters as LinearLayout.LayoutParams)?.With(lp => {
                lp.SetMargins(margin, marginSmall, margin, marginSmall);
            });

            // The box is attached before any rows are added; each row is then added to the box so
            // all six are siblings and can reference each other's ids.
            linear.AddView(rootLayout);

            // Add the header
            RelativeLayout matchSetTitle = MatchSetTitle();
            (matchSetTitle.LayoutParameters as RelativeLayout.LayoutParams)?.With(lp => {
                // Pushes the header 25 px down from the top of the box. The cast works because
                // MatchSetTitle gives its row RelativeLayout.LayoutParams.
                lp.SetMargins(0, 25, 0, 0);
            });
            // The header has no Below rule, so it sits at the top of the box and is the anchor for
            // everything after it.
            rootLayout.AddView(matchSetTitle);

            // First set
            RelativeLayout setOne = SetOne(matchSetTitle);
            // Score rows get a light gray background while title rows keep the box's own
            // background, so titles and scores alternate visually.
            setOne.SetBackgroundColor(Color.LightGray);
            rootLayout.AddView(setOne);


            // Anchored below the first score row through id 101.
            RelativeLayout matchSetTitleTwo = MatchSetTitleTwo(setOne);
            rootLayout.AddView(matchSetTitleTwo);

            // Second set
            RelativeLayout setTwo = SetTwo(matchSetTitleTwo);
            setTwo.SetBackgroundColor(Color.LightGray);
            rootLayout.AddView(setTwo);


            // Anchored below the second score row through id 103, placing the shootout section
            // last.
            RelativeLayout matchSetTitleShootout = MatchSetTitleShootout(setTwo);
            rootLayout.AddView(matchSetTitleShootout);

            // ShootOut
            RelativeLayout shootOut = ShootOut(matchSetTitleShootout);
            shootOut.SetBackgroundColor(Color.LightGray);
            rootLayout.AddView(shootOut);
        }

        /// <summary>
        /// Builds the header row: three equal columns holding the home team label, "Set 1" and the
        /// away team label. It sets no Below rule, so its position comes only from Render adding it
        /// first.
        /// </summary>
        public RelativeLayout MatchSetTitle()
        {
            RelativeLayout matchSetTitle = new RelativeLayout(this);
            matchSetTitle.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, cellHeight);
            matchSetTitle.SetMinimumHeight(50);

            // SetOne's Below rule points at this id. Ids 100 to 105 must stay distinct within the
            // box, or a Below rule could resolve to the wrong sibling and rows would overlap.
            matchSetTitle.Id = 100;

            LinearLayout linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            // A weight sum of 3 with three children of weight 1 gives each column a third of the
            // row; on a 900 px wide row each column is 300 px.
            linearLayout.WeightSum = 3.0f;
            matchSetTitle.AddView(linearLayout);

            var linearLayoutOne = new LinearLayout(this);
            // Width 0 with weight 1 lets the weight alone set the column width, so the column
            // contents do not affect the split.
            linearLayoutOne.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            // Centering each column puts the label in the middle of its third, both horizontally
            // and vertically.
            linearLayoutOne.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutOne);

            var linearLayoutTwo = new LinearLayout(this);
            linearLayoutTwo.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutTwo.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutTwo);

            var linearLayoutThree = new LinearLayout(this);
            linearLayoutThree.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutThree.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutThree);



            TextView title = new TextView(this);
            title.SetTextColor(Color.Black);
            title.Text = "Set 1";
            linearLayoutTwo.AddView(title);

            TextView textViewOne = new TextView(this);
            textViewOne.SetTextColor(Color.Black);
            textViewOne.Text = "Hjemmehold";
            linearLayoutOne.AddView(textViewOne);

            TextView textViewThree = new TextView(this);
            textViewThree.SetTextColor(Color.Black);
            textViewThree.Text = "Udehold";
            linearLayoutThree.AddView(textViewThree);

            return matchSetTitle;
        }

        /// <summary>
        /// Builds the first score row and anchors it below the row passed in. The score strings
        /// from MatchInfo are shown as given, with " - " between them in the middle column.
        /// </summary>
        public RelativeLayout SetOne(RelativeLayout re)
        {
            RelativeLayout setOne = new RelativeLayout(this);
            setOne.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, cellHeight);
            (setOne.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, re.Id);
            // A 50 px floor on top of the cellHeight value given in the layout params.
            setOne.SetMinimumHeight(50);
            // MatchSetTitleTwo anchors below this id.
            setOne.Id = 101;

            LinearLayout linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            linearLayout.WeightSum = 3.0f;
            setOne.AddView(linearLayout);

            var linearLayoutOne = new LinearLayout(this);
            linearLayoutOne.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutOne.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutOne);

            var linearLayoutTwo = new LinearLayout(this);
            linearLayoutTwo.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutTwo.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutTwo);

            var linearLayoutThree = new LinearLayout(this);
            linearLayoutThree.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutThree.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutThree);



            TextView textViewOne = new TextView(this);
            textViewOne.SetTextColor(Color.Black);
            // This reads model.MatchInfo directly, so calling SetOne before the data-ready event
            // would touch the model before its data is loaded.
            textViewOne.Text = model.MatchInfo.halfTimeHomeTeamScore;

            TextView textViewTwo = new TextView(this);
            textViewTwo.SetTextColor(Color.Black);
            textViewTwo.Text = " - ";

            TextView textViewThree = new TextView(this);
            textViewThree.SetTextColor(Color.Black);
            textViewThree.Text = model.MatchInfo.halfTimeAwayTeamScore;
          

            // The views are added in column order: home score left, separator middle, away score
            // right.
            linearLayoutOne.AddView(textViewOne);
            linearLayoutTwo.AddView(textViewTwo);
            linearLayoutThree.AddView(textViewThree);

            return setOne;
        }

        /// <summary>
        /// Builds the "Set 2" title row below the row passed in. Only the middle column gets text;
        /// the empty outer columns still take their thirds, which keeps the title centered.
        /// </summary>
        public RelativeLayout MatchSetTitleTwo(RelativeLayout re)
        {
            RelativeLayout matchSetTitleTwo = new RelativeLayout(this);
            matchSetTitleTwo.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, cellHeight);
            (matchSetTitleTwo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, re.Id);
            matchSetTitleTwo.SetMinimumHeight(50);

            // SetTwo anchors below this id.
            matchSetTitleTwo.Id = 102;

            LinearLayout linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            linearLayout.WeightSum = 3.0f;
            matchSetTitleTwo.AddView(linearLayout);

            var linearLayoutOne = new LinearLayout(this);
            linearLayoutOne.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutOne.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutOne);

            var linearLayoutTwo = new LinearLayout(this);
            linearLayoutTwo.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutTwo.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutTwo);

            var linearLayoutThree = new LinearLayout(this);
            linearLayoutThree.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutThree.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutThree);

            TextView title = new TextView(this);
            title.SetTextColor(Color.Black);
            title.Text = "Set 2";
            linearLayoutTwo.AddView(title);
			
			return matchSetTitleTwo;
        }

        /// <summary>
        /// Builds the second score row from the second-half home and away scores, using the same
        /// three-column layout as SetOne.
        /// </summary>
        public RelativeLayout SetTwo(RelativeLayout re)
        {
            RelativeLayout setTwo = new RelativeLayout(this);
            setTwo.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, cellHeight);
            (setTwo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, re.Id);
            setTwo.SetMinimumHeight(50);
            // MatchSetTitleShootout anchors below this id.
            setTwo.Id = 103;

            LinearLayout linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            linearLayout.WeightSum = 3.0f;
            setTwo.AddView(linearLayout);

            var linearLayoutOne = new LinearLayout(this);
            linearLayoutOne.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutOne.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutOne);

            var linearLayoutTwo = new LinearLayout(this);
            linearLayoutTwo.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutTwo.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutTwo);

            var linearLayoutThree = new LinearLayout(this);
            linearLayoutThree.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutThree.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutThree);

            TextView textViewOne = new TextView(this);
            textViewOne.SetTextColor(Color.Black);
            textViewOne.Text = model.MatchInfo.secondHalfHomeTeamScore;

            TextView textViewTwo = new TextView(this);
            textViewTwo.SetTextColor(Color.Black);
            textViewTwo.Text = " - ";

            TextView textViewThree = new TextView(this);
            textViewThree.SetTextColor(Color.Black);
            textViewThree.Text = model.MatchInfo.secondHalfAwayTeamScore;

            linearLayoutOne.AddView(textViewOne);
            linearLayoutTwo.AddView(textViewTwo);
            linearLayoutThree.AddView(textViewThree);
			
			return setTwo;
        }

        /// <summary>
        /// Builds the "Shoot Out" title row below the row passed in, filling only the middle column
        /// like the "Set 2" title row.
        /// </summary>
        public RelativeLayout MatchSetTitleShootout(RelativeLayout re)
        {
			RelativeLayout matchSetTitleShootout = new RelativeLayout(this);
			matchSetTitleShootout.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, cellHeight);
			(matchSetTitleShootout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, re.Id);
            // ShootOut anchors below this id.
            matchSetTitleShootout.Id = 104;
            matchSetTitleShootout.SetMinimumHeight(50);

			LinearLayout linearLayout = new LinearLayout(this);
			linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
			linearLayout.WeightSum = 3.0f;
			matchSetTitleShootout.AddView(linearLayout);

			var linearLayoutOne = new LinearLayout(this);
			linearLayoutOne.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
			linearLayoutOne.SetGravity(GravityFlags.Center);
			linearLayout.AddView(linearLayoutOne);

			var linearLayoutTwo = new LinearLayout(this);
			linearLayoutTwo.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
			linearLayoutTwo.SetGravity(GravityFlags.Center);
			linearLayout.AddView(linearLayoutTwo);

			var linearLayoutThree = new LinearLayout(this);
			linearLayoutThree.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
			linearLayoutThree.SetGravity(GravityFlags.Center);
			linearLayout.AddView(linearLayoutThree);

			TextView shoutOutTitle = new TextView(this);
			shoutOutTitle.SetTextColor(Color.Black);
			shoutOutTitle.Text = "Shoot Out";
			linearLayoutTwo.AddView(shoutOutTitle);
			
			return matchSetTitleShootout;
        }


        /// <summary>
        /// Builds the last score row from the shootout home and away scores. Nothing in Render
        /// anchors below its id 105.
        /// </summary>
        public RelativeLayout ShootOut(RelativeLayout re)
        {
            RelativeLayout shootOut = new RelativeLayout(this);
            shootOut.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, cellHeight);
            (shootOut.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, re.Id);
            shootOut.SetMinimumHeight(50);
            shootOut.Id = 105;

            LinearLayout linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            linearLayout.WeightSum = 3.0f;
            shootOut.AddView(linearLayout);

            var linearLayoutOne = new LinearLayout(this);
            linearLayoutOne.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutOne.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutOne);

            var linearLayoutTwo = new LinearLayout(this);
            linearLayoutTwo.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutTwo.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutTwo);

            var linearLayoutThree = new LinearLayout(this);
            linearLayoutThree.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            linearLayoutThree.SetGravity(GravityFlags.Center);
            linearLayout.AddView(linearLayoutThree);

            TextView textViewOne = new TextView(this);
            textViewOne.SetTextColor(Color.Black);
            // Like the other score rows, this needs MatchInfo to have been filled before Render
            // runs.
            textViewOne.Text = model.MatchInfo.shootOutHomeTeaScore;

            TextView textViewTwo = new TextView(this);
            textViewTwo.SetTextColor(Color.Black);
            textViewTwo.Text = " - ";

            TextView textViewThree = new TextView(this);
            textViewThree.SetTextColor(Color.Black);
            textViewThree.Text = model.MatchInfo.shootOutAwayTeamScore;

            linearLayoutOne.AddView(textViewOne);
            linearLayoutTwo.AddView(textViewTwo);
            linearLayoutThree.AddView(textViewThree);
			
			return shootOut;
        }


        /// <summary>
        /// The fixed row height passed to every row builder. As an instance field initializer it is
        /// set when the activity object is constructed, before OnCreate, so it is ready whenever
        /// Render runs.
        /// </summary>
        public int cellHeight = 50.Pixels();
    }

}
