/*
 * Shows the details of one match (score, kickoff, venue and referees) by building its views in
 * code from a ReactiveUI view model. OnCreate reads the match id from the launching Intent,
 * creates the view model, subscribes to it and runs the initial load; OnResume runs a reload each
 * time the screen returns. Every non-null MatchObj that reaches the subscription publishes the
 * match globally, rebuilds the whole view tree through Render, logs a page view and posts a
 * message-bus notice. Render assembles its sections from helper methods that each read
 * ViewModel.MatchObj, and OnDestroy disposes the subscriptions gathered along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using ReactiveUI;
using Android.Graphics;
using Android.Content;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using SyteRo.Classes;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using AlreTor.Analytics.Core;
using SyteRo.Activities.VenueInfo;
using TalreLio.ViewModel;
using Android.Content.Res;
using Android.Views.InputMethods;

namespace SyteRo.Activities.MatchInfo.MatchInfoSubViews
{
    using Referee = TalreLio.DAL.WebService.AppService.DTO.Referee;
    [Activity(Label = "Kampinfo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MatchInfoActivity : BaseActivity, IViewFor<MatchInfoViewModel>
    {
        #region IViewFor implementation

        public MatchInfoViewModel ViewModel { get; set; }

        /// <summary>
        /// Explicit IViewFor implementation that ReactiveUI uses; the setter casts, so assigning
        /// anything other than a MatchInfoViewModel throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (MatchInfoViewModel)value; }
        }

        #endregion

        /// <summary>
        /// Taken from the "matchId" Intent extra; it is passed again to ReloadMatchInfo on every
        /// resume.
        /// </summary>
        string matchId;
        bool active;
        bool standalone;
        /// <summary>
        /// The scroll view made by the latest Render call; it is kept so the next Render can clear
        /// it before building a new one.
        /// </summary>
        ScrollView scrollView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The standalone branch loads a full-screen container with a background image and its
            // own navigation bar; otherwise the card-child layout is used. Both layouts must
            // contain RelativeLayout_Container, which the following line looks up.
            if (standalone)
            {
                SetContentView(Resource.Layout.StandaloneContainerView);

                FindViewById<ImageView>(Resource.Id.ImageView_Container).LoadImageResource(this, Resource.Drawable.MainBG);
                HideBottomBar();
                SetupNavigationBar(true, true, false);
                SetTitle("Kamp Info");
            }
            else
            {
                SetContentView(Resource.Layout.CardViewChildLayout);
            }

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.RelativeLayout_Container);

            // Without a match id no view model is created and ViewModel stays null; OnResume
            // guards its reload with ?. for this reason.
            if (Intent.HasExtra("matchId"))
            {
                matchId = Intent.Extras.GetString("matchId");
                // The view model is created for the id of the stored user account, and the match
                // id is set on it before any command runs.
                ViewModel = MatchInfoViewModel.GetNewInstance(TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString());
                ViewModel.MatchId = matchId;

                // Subscriptions are set up before the first load, so a MatchObj produced by
                // GetMatchInfo is already observed; the SynchronizationContext captured there is
                // the UI one, since OnCreate runs on the main thread.
                SetupRXValueObservables();

                // Initially populate match info
                ViewModel.GetMatchInfo.Execute(matchId).Subscribe();
            }
            else
            {
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kan ikke vises");
            }
        }

        /// <summary>
        /// Collects every subscription made in SetupRXValueObservables so OnDestroy can dispose
        /// them all together.
        /// </summary>
        List<IDisposable> valueObservables = new List<IDisposable>();

        protected override void OnPause()
        {
            base.OnPause();

            // Hides any progress indicator still showing when the activity leaves the foreground.
            HideProgress();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Disposing stops the view model from calling Render on an activity that has been
            // destroyed; clearing afterwards drops the disposed handles.
            valueObservables?.ForEach(x => x.Dispose());
            valueObservables?.Clear();
        }

        protected void SetupRXValueObservables()
        {
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.IsBusy)
                .ObserveOn(System.Threading.SynchronizationContext.Current)
                .Subscribe(busy =>
            {
            }));

            // SkipWhile only drops the leading null values; once a match has arrived, a later null
            // still passes, which is why the handler checks for null again.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.MatchObj)
             .ObserveOn(System.Threading.SynchronizationContext.Current)
                                         .SkipWhile(x => x == null)
              .Subscribe(x =>
             {
                 if (ViewModel.MatchObj != null)
                 {
                     // Published globally before GATrack runs, because GATrack reads the match id
                     // from Global rather than from the view model.
                     Global.GetInstance().currentlySelectedMatch = ViewModel.MatchObj;
                     Render();
                     GATrack();
                     // Sends a null payload under the "AddMatchResultBtn" contract; listeners
                     // react to the contract name, not to the value.
                     MessageBus.Current.SendMessage<object>(null, "AddMatchResultBtn");
                 }
             }));
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Android calls OnResume right after OnCreate, so on first display both GetMatchInfo
            // and ReloadMatchInfo are executed for the same id.
            ViewModel?.ReloadMatchInfo.Execute(matchId).Subscribe();
        }

        void GATrack()
        {
            try
            {
                // Any exception from tracking, including a missing current match, is swallowed so
                // analytics can never stop the screen from rendering.
                AppAnalyticsTracker.TrackPageView("MatchObj/MatchObj", new AnalyticsTrackingParameter("MatchId", Global.GetInstance().currentlySelectedMatch.ID));
            }
            catch (Exception e) { }
        }

        void Render()
        {
            // Clears the children of the scroll view from the previous Render before the field is
            // pointed at a new scroll view.
            if (scrollView != null)
            {
                scrollView.RemoveAllViews();
                scrollView = null;
            }

            // The new scroll view fills the container, and a single vertical LinearLayout inside
            // it holds every section in order: result, time, stadium, referees, spacer.
            scrollView = new ScrollView(this);
            scrollView.LayoutParameters = new FrameLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            scrollView.VerticalFadingEdgeEnabled = false;
            contentLayout.AddView(scrollView);

            var linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
            {
                LeftMargin = GlobalUI.GetInstance().BaseSideMargin,
                RightMargin = GlobalUI.GetInstance().BaseSideMargin,
                TopMargin = GlobalUI.GetInstance().BaseSideMargin
            };
            linearLayout.Orientation = Android.Widget.Orientation.Vertical;
            scrollView.AddView(linearLayout);

            // Result
            try
            {
                // Each section is built inside its own try block, so an exception in one (for
                // example a null field on MatchObj) is written to the console and the other
                // sections still appear.
                linearLayout.AddView(GetResultView());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception while creating result view -> {0}", ex.Message);
            }

            // Match time
            try
            {
                linearLayout.AddView(GetMatchTimeView());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception while creating matchtime view -> {0}", ex.Message);
            }

            // Stadium
            try
            {
                linearLayout.AddView(GetStadiumView());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception while creating stadium view -> {0}", ex.Message);
            }

            // Referees
            try
            {
                // The referees section is added only when the list exists; an empty list still
                // produces the boxed header, with no rows.
                if (ViewModel.MatchObj.Referees != null)
                {
                    linearLayout.AddView(GetRefereesView());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception while creating referees view -> {0}", ex.Message);
            }

            // Spacer
            linearLayout.AddView(UIHelper.SpacerFactory.Create(this, 1, GlobalUI.Instance.BaseSideMargin * 2, 0, 0, 0, 0));
        }

        LinearLayout GetMatchTimeView()
        {
            var linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
            {
                LeftMargin = GlobalUI.GetInstance().BaseSideMargin,
                RightMargin = GlobalUI.GetInstance().BaseSideMargin,
                TopMargin = GlobalUI.GetInstance().BaseSideMargin,
                BottomMargin = GlobalUI.GetInstance().BaseSideMargin
            };
            linearLayout.Orientation = Android.Widget.Orientation.Vertical;

            // Builds the date and time line; a match on 3 May with Time "19:00" reads as the
            // culture's short date followed by " kl 19:00".
            var date = ViewModel.MatchObj.Date.ToShortDateString();
            var hourString = $"{date} kl {ViewModel.MatchObj.Time}";
            var matchNumber = $"Kampnr: {ViewModel.MatchObj.Number}";

            var hour = UIHelper.TextViewFactory.Create(this, hourString, 0, 0, LP.WrapContent, Color.White, 18, true, GravityFlags.Center);
            hour.Id = 201;
            var number = UIHelper.TextViewFactory.Create(this, matchNumber, 0, 0, LP.WrapContent, Color.White, 18, true, GravityFlags.Center);
            number.Id = 202;
            (number.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, hour.Id);

            // A long press on the match number copies it to the clipboard and shows a dialog
            // confirming the copied number.
            number.LongClick += (sender, e) =>
            {
                ClipboardManager clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                clipboard.Text = ViewModel.MatchObj.Number;
                DialogHelper.ShowAlertDialog(this, $"Kampnummer {ViewModel.MatchObj.Number} blev kopieret til udklipsholder", "");
            };

            linearLayout.AddView(hour);
            linearLayout.AddView(number);

            return linearLayout;
        }

        LinearLayout GetResultView()
        {
            var resultLayout = new LinearLayout(this);
            resultLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            resultLayout.Orientation = Android.Widget.Orientation.Horizontal;
            // WeightSum 2 with each team column weighted 1.0 gives the home and away columns
            // exactly half of the width each.
            resultLayout.WeightSum = 2;

            (resultLayout.LayoutParameters as LinearLayout.MarginLayoutParams).SetMargins(0, 0, 0, DisplayHelper.GetPixelsFromDips(15));
            resultLayout.SetPadding(0, DisplayHelper.GetPixelsFromDips(20), 0, 0);

            // HideGoalScore replaces both scores with "-" while keeping the boxes visible.
            var homeScore = (ViewModel.MatchObj.HideGoalScore) ? "-" : ViewModel.MatchObj.HomeScore;
            var awayScore = (ViewModel.MatchObj.HideGoalScore) ? "-" : ViewModel.MatchObj.AwayScore;

            // Scores appear only when IsMatchResult is true; otherwise both boxes get an empty
            // string. For example IsMatchResult true with HideGoalScore true shows "-" and "-",
            // while IsMatchResult false shows blank boxes whatever the scores are.
            resultLayout.AddView(GetTeamResultView(ViewModel.MatchObj.HomeTeam, (ViewModel.MatchObj.IsMatchResult) ? homeScore : ""));
            resultLayout.AddView(GetTeamResultView(ViewModel.MatchObj.AwayTeam, (ViewModel.MatchObj.IsMatchResult) ? awayScore : ""));

            return resultLayout;
        }

        /// <summary>
        /// Builds a titled info box with two columns, referee type on the left and name on the
        /// right, filled from ViewModel.MatchObj.Referees; the caller must ensure that list is not
        /// null.
        /// </summary>
        RelativeLayout GetRefereesView()
        {
            var iconTintWhite = Color.Black;
            var px30dp = DisplayHelper.GetPixelsFromDips(30);
            var px10dp = DisplayHelper.GetPixelsFromDips(10);

            var refereesTypeAndNameLayout = UIHelper.InfoBoxFactory.Create(this, DisplayHelper.GetPixelsFromDips(7), "Dommere");
            refereesTypeAndNameLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            (refereesTypeAndNameLayout.LayoutParameters as LinearLayout.LayoutParams).SetMargins(px30dp, px10dp, px30dp, 0);


            var containerLayout = new LinearLayout(this);
            containerLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            // Column weights 2.0 and 3.0 out of a sum of 5 split the width 40% for type and 60%
            // for name.
            containerLayout.WeightSum = 5;
            // The 42 dp top padding pushes the rows below the box header created by
            // InfoBoxFactory.
            containerLayout.SetPadding(GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(42), GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(15));
            containerLayout.Orientation = Android.Widget.Orientation.Horizontal;

            refereesTypeAndNameLayout.AddView(containerLayout);

            var typeLayout = new LinearLayout(this);
            var nameLayout = new LinearLayout(this);

            typeLayout.Id = 501;
            nameLayout.Id = 502;

            typeLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LP.WrapContent, 2.0f);
            nameLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LP.WrapContent, 3.0f);

            typeLayout.Orientation = Android.Widget.Orientation.Vertical;
            nameLayout.Orientation = Android.Widget.Orientation.Vertical;

            containerLayout.AddView(typeLayout);
            containerLayout.AddView(nameLayout);

            // The two loops walk the same list in the same order, so row i of the type column
            // matches row i of the name column.
            for (int i = 0; i < ViewModel.MatchObj.Referees.Count; i++)
            {
                Referee cur = ViewModel.MatchObj.Referees[i];
                // The top margin grows with the index: rows 0, 1 and 2 get 0, 15 and 30 dp. Both
                // columns use the same value so paired rows keep the same offset.
                int curTopMargin = (i * 15);

                var typeTV = UIHelper.TextViewFactory.Create(this, cur.Type, 0, DisplayHelper.GetPixelsFromDips(curTopMargin), LP.WrapContent, iconTintWhite, 14, true, GravityFlags.Left);
                typeLayout.AddView(typeTV);
            }

            for (int i = 0; i < ViewModel.MatchObj.Referees.Count; i++)
            {
                Referee cur = ViewModel.MatchObj.Referees[i];
                int curTopMargin = (i * 15);

                var nameTV = UIHelper.TextViewFactory.Create(this, cur.Name, 0, DisplayHelper.GetPixelsFromDips(curTopMargin), LP.WrapContent, iconTintWhite, 14, true, GravityFlags.Left);
                nameLayout.AddView(nameTV);
            }

            return refereesTypeAndNameLayout;
        }



        /// <summary>
        /// Builds the "Spillested" info box: the venue name, address, zip and city, and optionally
        /// a field line on the left, with a map button and an optional web-link button on the
        /// right.
        /// </summary>
        RelativeLayout GetStadiumView()
        {
            var iconTintWhite = Color.Black;
            var px30dp = DisplayHelper.GetPixelsFromDips(30);
            var px10dp = DisplayHelper.GetPixelsFromDips(10);
            var stadiumAreaLayout = UIHelper.InfoBoxFactory.Create(this, DisplayHelper.GetPixelsFromDips(7), "Spillested");
            stadiumAreaLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            (stadiumAreaLayout.LayoutParameters as LinearLayout.LayoutParams).SetMargins(px30dp, px10dp, px30dp, px10dp);

            var containerLayout = new LinearLayout(this);
            containerLayout.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent);

            containerLayout.SetPadding(GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(42),
                                       GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(20));

            // Weights 5.0 and 1.0 out of 6 give the text column five sixths of the width and the
            // icon column one sixth.
            containerLayout.WeightSum = 6;
            containerLayout.Orientation = Android.Widget.Orientation.Horizontal;

            stadiumAreaLayout.AddView(containerLayout);

            var leftLayout = new LinearLayout(this);
            var rightLayout = new LinearLayout(this);

            leftLayout.Id = 301;
            rightLayout.Id = 302;

            leftLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LP.WrapContent, 5.0f);
            rightLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LP.WrapContent, 1.0f);

            leftLayout.Orientation = Android.Widget.Orientation.Vertical;
            rightLayout.Orientation = Android.Widget.Orientation.Vertical;

            containerLayout.AddView(leftLayout);
            containerLayout.AddView(rightLayout);

            var stadiumName = UIHelper.TextViewFactory.Create(this, ViewModel.MatchObj.StadiumName, 0, 0, LP.WrapContent, iconTintWhite, 14, true, GravityFlags.Left);
            var stadiumAddr = UIHelper.TextViewFactory.Create(this, ViewModel.MatchObj.StadiumAddress, 0, 0, LP.WrapContent, iconTintWhite, 14, true, GravityFlags.Left);

            // Zip and city share one line, for example "8000 Aarhus"; a missing part leaves only
            // the separating space.
            var addr = $"{ViewModel.MatchObj.StadiumZip} {ViewModel.MatchObj.StadiumCity}";
            var stadiumCity = UIHelper.TextViewFactory.Create(this, addr, 0, 0, LP.WrapContent, iconTintWhite, 14, true, GravityFlags.Left);

            var field = $"Bane: {ViewModel.MatchObj.FieldName}";
            var fieldTV = UIHelper.TextViewFactory.Create(this, field, 0, 0, LP.WrapContent, iconTintWhite, 14, true, GravityFlags.Left);


            var px35dp = DisplayHelper.GetPixelsFromDips(35);
            var locationIcon = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Location, px35dp, px35dp);
            locationIcon.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            locationIcon.Id = 4325;
            // Tapping the location icon opens StadiumActivity with this venue's details.
            locationIcon.Click += (sender, e) =>
            {
                LaunchMapActivity();
            };

            leftLayout.AddView(stadiumName);
            leftLayout.AddView(stadiumAddr);
            leftLayout.AddView(stadiumCity);

            // The "Bane:" line is added only when FieldName passes HasVisibleCharacters.
            if (ViewModel.MatchObj.FieldName.HasVisibleCharacters())
            {
                leftLayout.AddView(fieldTV);
            }

            rightLayout.AddView(locationIcon);

            // The extra header and globe button appear only when there is a header text and at
            // least one club stadium, so the First() call in the click handler has an entry when
            // the section is built.
            if (ViewModel.MatchObj.StadiumInfoHeader.HasCharacters() && ViewModel.MatchObj.StadiumInfoList.ClubStadiums.Count > 0)
            {
                // Empty LinearLayouts of 15 and 10 pixels act as vertical spacing around the
                // header text in the left column.
                var topMargin = new LinearLayout(this);
                topMargin.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, AndroidViewExtensions.Pixels(15));
                leftLayout.AddView(topMargin);

                var hallTypeTextView = new TextView(this);
                hallTypeTextView.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, AndroidViewExtensions.Pixels(20));
                hallTypeTextView.Text = ViewModel.MatchObj.StadiumInfoHeader;
                hallTypeTextView.SetTypeface(null, TypefaceStyle.Bold);
                hallTypeTextView.SetTextColor(Color.Black);
                hallTypeTextView.Gravity = GravityFlags.CenterVertical;
                leftLayout.AddView(hallTypeTextView);

                var globeIcon = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Globe, px35dp, px35dp);
                globeIcon.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                (globeIcon.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = AndroidViewExtensions.Pixels(45);
                rightLayout.AddView(globeIcon);

                var bottomMargin = new LinearLayout(this);
                bottomMargin.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, AndroidViewExtensions.Pixels(10));
                leftLayout.AddView(bottomMargin);

                globeIcon.Click += (sender, e) =>
                {
                    // Opens the browser at the URL of the first club stadium; MatchObj is read
                    // when the tap happens, not when the view was built.
                    IntentHelper.StartBrowser(this, ViewModel.MatchObj.StadiumInfoList.ClubStadiums.First().Url);
                };
            }

            return stadiumAreaLayout;
        }


        /// <summary>
        /// Copies the stadium fields of the current match into Intent extras and sets ShowMap to
        /// true for the venue screen.
        /// </summary>
        void LaunchMapActivity()
        {
            var venue = new Intent(this, typeof(StadiumActivity));
            venue.PutExtra("Address", ViewModel.MatchObj.StadiumAddress);
            venue.PutExtra("City", ViewModel.MatchObj.StadiumCity);
            venue.PutExtra("Id", ViewModel.MatchObj.StadiumId);
            venue.PutExtra("LocalCity", ViewModel.MatchObj.StadiumLocalCity);
            venue.PutExtra("Name", ViewModel.MatchObj.StadiumName);
            venue.PutExtra("Number", ViewModel.MatchObj.StadiumNumber);
            venue.PutExtra("Zip", ViewModel.MatchObj.StadiumZip);
            venue.PutExtra("Latitude", ViewModel.MatchObj.StadiumLatitude);
            venue.PutExtra("Longitude", ViewModel.MatchObj.StadiumLongitude);
            venue.PutExtra("ShowMap", true);

            StartActivity(venue);
        }

        /// <summary>
        /// Builds one half of the result row: the team name on a single line, cut with an ellipsis
        /// at the end, above a 90 by 55 dp rounded white box that holds the score.
        /// </summary>
        LinearLayout GetTeamResultView(string name, string score)
        {
            var linearLayout = new LinearLayout(this);
            linearLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LP.WrapContent, 1.0f);
            linearLayout.Orientation = Android.Widget.Orientation.Vertical;
            linearLayout.SetPadding(DisplayHelper.GetPixelsFromDips(5), 0, DisplayHelper.GetPixelsFromDips(5), 0);
            var nameTV =  UIHelper.TextViewFactory.Create(this, name, 0, 0, LP.MatchParent, Color.White, fontSize: 16, bold: true, textAlignment: GravityFlags.Center);
            nameTV.SetSingleLine(true);
            nameTV.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            linearLayout.AddView(nameTV);

            var scoreLayout = new RelativeLayout(this);
            // The box is centred horizontally in its column, with a 10 dp gap below the team name.
            scoreLayout.LayoutParameters = new LinearLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(90), DisplayHelper.GetPixelsFromDips(55));
            (scoreLayout.LayoutParameters as LinearLayout.LayoutParams).Gravity = GravityFlags.CenterHorizontal;
            (scoreLayout.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, DisplayHelper.GetPixelsFromDips(10), 0, 0);
            linearLayout.AddView(scoreLayout);

            var radius = DisplayHelper.GetPixelsFromDips(7);
            // All eight corner radius values are 7 dp, giving every corner the same rounding; the
            // white gradient has no stroke.
            var backgroundView = UIHelper.Graphics.CreateGradientRect(this, LP.MatchParent, LP.MatchParent, new float[] { radius, radius, radius, radius, radius, radius, radius, radius }, new Color[] { Color.White, Color.White }, 0, Color.Transparent);
            scoreLayout.AddView(backgroundView);

            // The score text is added after the background, so RelativeLayout draws it on top of
            // the white box.
            var resultTV = UIHelper.TextViewFactory.Create(this, score, 0, 0, LP.MatchParent, Color.Black, fontSize: 36, bold: true, textAlignment: GravityFlags.Center);
            scoreLayout.AddView(resultTV);

            return linearLayout;
        }

        /// <summary>
        /// Marshals to the UI thread because the event may be raised elsewhere, then replaces the
        /// progress indicator with a failure message.
        /// </summary>
        void HandleOnServiceDataLoadFailure(object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kunne ikke hentes");
            });
        }

        /// <summary>
        /// Same handling as the service-load failure: hide progress and show the "could not be
        /// fetched" message on the UI thread.
        /// </summary>
        void HandleOnFailure(object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kunne ikke hentes");
            });
        }

        /// <summary>
        /// On the UI thread, hides progress and rebuilds every section from the current MatchObj
        /// through Render.
        /// </summary>
        void HandleOnDataReady(object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }
    }
}
