/*
 * Builds the toolbox screen as a scrolling column of large buttons, each opening another activity.
 * Some buttons appear only for logged-in users or referees. OnCreate first reads the account
 * state. It then subscribes to the referee-card view model, renders the buttons and, when a user
 * id exists, starts loading user types. UserTypesLoaded stops the progress wheels that Render
 * started and enables those buttons only if loading succeeded. Buttons that need a login record a
 * target and show the login presenter, whose callback opens that target.
 */
#region Using Directives

using System;
using System.Threading;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using ReactiveUI;

using SyteRo.Activities.Base;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using SyteRo.Activities.JALLALIXActivity;
using SyteRo.Activities.MatchProgram;
using SyteRo.Activities.Course;
using SyteRo.Activities.Course.CourseSubViews;
using SyteRo.Activities.Planner;
using SyteRo.Activities.clubTasks;
using SyteRo.Activities.TeamCard;
using SyteRo.Activities.UpdateMatch;
using SyteRo.Activities.Referee;
using SyteRo.Activities.UserAccount.Login;
using SyteRo.Activities.IdentityCards;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;

using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.Helper;
using TalreLio.ViewModel;


#endregion

namespace SyteRo.Activities.ToolBox {
  using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
  [Activity (Label = "Sportstasken", ScreenOrientation = ScreenOrientation.Portrait)]
  public class ToolBoxActivity : BaseReactiveActivity {
    #region Member Declarations

    /// <summary>
    /// Which screen to open once a login finishes; None means nothing is pending.
    /// </summary>
    private enum TargetView {
      None,
      Video,
      MatchTeamCard,
      JALLALIXActivity
    }

    /// <summary>
    /// Set by the login-gated button handlers before the login is shown, and read again in
    /// LoginView_DismissEventsEvent.
    /// </summary>
    TargetView targetViewAfterLogin;
    BaseLoginView loginView;
    /// <summary>
    /// The team card and JALLALIX buttons are kept as fields because UserTypesLoaded changes their
    /// progress and enabled state after Render has built them.
    /// </summary>
    ShinyButton btnMatchTeamCard, btnJALLALIXActivity, btnCourse, btnTraining, btnIdentityCards;
    RefereeCardViewModel refViewModel;
    RelativeLayout contentLayout;

    /// <summary>
    /// Snapshot of the account taken in OnCreate; Render decides which buttons exist from these
    /// values, so the button set reflects the state at creation time.
    /// </summary>
    int userId, personId;
    bool isLoggedIn;
    bool isRef;


    #endregion

    #region Activity Life Cycle

    protected override void OnCreate(Bundle bundle) {
      // Assigned before the base OnCreate runs, so the value is already in place during the base
      // class's creation logic.
      this.recoverFromSavedInstanceState = true;
      base.OnCreate(bundle);
      SetContentView (Resource.Layout.ToolBookLayout);

      ImageView imgHeader = FindViewById<ImageView> (Resource.Id.head_bg);
      imgHeader.LoadImageResource (this, Resource.Drawable.img_headmro);

      contentLayout = FindViewById<RelativeLayout> (Resource.Id.content_layout);

      userId = UserAccount.GetUserId ();
      personId = UserAccount.GetPersonId ();
      isLoggedIn = UserAccount.IsLoggedIn ();
      // Type id 2 is stored as isRef and decides whether Render adds the two referee buttons.
      isRef = UserType.HasTypeID (2);

      // Must exist before SetupRXValueObservables, whose subscriptions read its properties.
      refViewModel = new RefereeCardViewModel ();

      SetupRXValueObservables ();

      SetTitle ("Sportstasken");
      HideBottomBar ();
      SetupNavigationBar (true, false, false);

      // Render must come after the account reads above, because button visibility depends on
      // isLoggedIn and isRef and the progress wheels depend on userId.
      Render ();

      // Same positive-id condition under which Render started the progress wheels, so the wheels
      // and the user-type load go together.
      if (userId > 0) {
        LoadUserTypes (userId);
      }
    }

    protected override void OnSaveInstanceState (Bundle outState) {
      base.OnSaveInstanceState (outState);
    }

    protected override void RestoreSavedInstanceState (Bundle savedInstanceState) {
      base.RestoreSavedInstanceState (savedInstanceState);
    }

    protected override void OnResume () {
      base.OnResume ();

      // Refreshed on every return to the screen, but Render is not run again, so buttons added or
      // removed by a login change only show after the activity is recreated.
      isLoggedIn = UserAccount.IsLoggedIn ();
      isRef = UserType.HasTypeID (2);

      AppAnalyticsTracker.TrackPageView ("ToolBox");
    }
    protected override void SetupRXValueObservables () {
      // Guard so that a repeated call does not stack duplicate subscriptions while the list
      // already holds some.
      if (valueObservables.NotNullAndAny ()) {
        return;
      }

      valueObservables.Add (
        refViewModel.WhenAnyValue (x => x.IsBusy).ObserveOn (SynchronizationContext.Current).Subscribe (busy => {
          if (busy) {
            this.ShowSpinnerHud ();
          } else {
            this.DismissHud ();
          }
        })
      );

      valueObservables.Add (
        this.refViewModel.WhenAnyValue (vm => vm.SelectedACard)
            .SkipWhile (x => x == null)
                .Subscribe (x => {

                  // A card whose Id is 0 counts as a failed lookup: an alert is shown and the
                  // referee card screen is not opened.
                  if (refViewModel.SelectedACard != null & refViewModel.SelectedACard.Id == 0) {
                    DialogHelper.ShowAlertDialog (this, "Kunne ikke hente dommerkort", "");
                    return;
                  }

                  // The view model is handed over through the global singleton so
                  // RefereeCardActivity can read the loaded card; it has to be set before
                  // StartActivity.
                  Global.GetInstance ().refViewModel = this.refViewModel;
                  this.StartActivity (new Intent (this, typeof (RefereeCardActivity)));
                })
      );
    }

    protected override void OnDestroy () {
      base.OnDestroy ();
    }
    #endregion

    protected override void UserTypesLoaded (bool success) {
      // Ends the wheel Render started; with success false the button stays disabled.
      btnMatchTeamCard.StopProgress ();
      btnMatchTeamCard.IsEnabled = success;

      // Mirrors the developer check in Render, which only starts this button's wheel in developer
      // builds.
      if (Global.Instance.AppVersion.IsDeveloper) {
        btnJALLALIXActivity.StopProgress ();
        btnJALLALIXActivity.IsEnabled = success;
      }
    }

    /// <summary>
    /// Builds the views in code inside contentLayout as ScrollView, then RelativeLayout, then a
    /// vertical LinearLayout. Every button is full width, 60 dp high and has a 28 dp top margin,
    /// and the order of AddView calls is the on-screen order.
    /// </summary>
    void Render () {

      ScrollView svMainScroll = new ScrollView (this);
      RelativeLayout.LayoutParams rlpMainScroll = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
      svMainScroll.LayoutParameters = rlpMainScroll;
      svMainScroll.VerticalFadingEdgeEnabled = false;
      svMainScroll.FillViewport = true;
      contentLayout.AddView (svMainScroll);

      RelativeLayout mainContent = new RelativeLayout (this);
      RelativeLayout.LayoutParams rlpContainer = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
      mainContent.LayoutParameters = rlpContainer;
      svMainScroll.AddView (mainContent);

      // Dip values are converted to pixels once and reused for every button.
      int buttonHeight = DisplayHelper.GetPixelsFromDips (60);
      int marginSide = DisplayHelper.GetPixelsFromDips (25);
      int topMargin = DisplayHelper.GetPixelsFromDips (28);

      LinearLayout linearButtonsMain = new LinearLayout (this);
      linearButtonsMain.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
      (linearButtonsMain.LayoutParameters as RelativeLayout.LayoutParams).SetMargins (marginSide, 0, marginSide, 50);
      linearButtonsMain.Orientation = Orientation.Vertical;
      mainContent.AddView (linearButtonsMain);

      ShinyButton btnResults = new ShinyButton (this, "Indberet resultat", 24f);
      btnResults.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
      (btnResults.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
      linearButtonsMain.AddView (btnResults);
      btnResults.Click += delegate {
        this.StartActivity (new Intent (this, typeof (MatchCheckActivity)));
      };

      btnMatchTeamCard = new ShinyButton (this, TXT.Get ("teamcard"), 24f);
      btnMatchTeamCard.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
      (btnMatchTeamCard.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
      linearButtonsMain.AddView (btnMatchTeamCard);
      // Checks login at click time, not the isLoggedIn snapshot. Without a login it stores the
      // target and presents the login, which opens the team card afterwards.
      btnMatchTeamCard.Click += delegate {
        if (UserAccount.IsLoggedIn ()) {
          OpenMatchTeamCard ();
        } else {
          this.targetViewAfterLogin = TargetView.MatchTeamCard;
          PresentLoginView (TargetView.MatchTeamCard);
        }
      };

      btnTraining = new ShinyButton (this, "Aldersrelateret træning", 20f);
      btnTraining.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
      (btnTraining.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
      linearButtonsMain.AddView (btnTraining);
      btnTraining.Click += delegate {
        this.StartActivity (new Intent (this, typeof (PlannerTrainingTabViews)));
      };

      btnCourse = new ShinyButton (this, "Kursus", 20f);
      btnCourse.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
      (btnCourse.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
      linearButtonsMain.AddView (btnCourse);
      // Logged-in users get the course tabs; others get the course search with the "standalone"
      // extra set to true.
      btnCourse.Click += delegate {
        if (UserAccount.IsLoggedIn ()) {
          this.StartActivity (new Intent (this, typeof (CourseTabActivity)));
        } else {
          Intent intent = new Intent (this, typeof (CourseSearchActivity));
          intent.PutExtra ("standalone", true);
          this.StartActivity (intent);
        }
      };

      ShinyButton btnVideo = new ShinyButton (this, "Videoer", 24f);
      btnVideo.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
      (btnVideo.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
      linearButtonsMain.AddView (btnVideo);
      btnVideo.Click += delegate {
        this.StartActivity (new Intent (this, typeof (SearchVideoActivity)));
      };

      // Added only if the user was logged in when the activity was created.
      if (isLoggedIn) {
        ShinyButton btnClubTasks = new ShinyButton (this, "Foreningsopgaver", 24f);
        btnClubTasks.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
        (btnClubTasks.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
        linearButtonsMain.AddView (btnClubTasks);
        btnClubTasks.Click += delegate {

          var clubTasks = new Intent (this, typeof (ClubTasksListActivity));
          this.StartActivity (clubTasks);
        };
      }

      if (isLoggedIn) {
        ShinyButton btnIdentityCards = new ShinyButton (this, "Mine kort", 24f);
        btnIdentityCards.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
        (btnIdentityCards.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
        linearButtonsMain.AddView (btnIdentityCards);
        btnIdentityCards.Click += delegate {

          var identityCards = new Intent (this, typeof (IdentityCardListActivity));
          this.StartActivity (identityCards);
        };
      }

      // The match program is opened with "Kind" set to "Referee".
      if (isRef) {
        ShinyButton btnRefProgram = new ShinyButton (this, "Dommer Kampprogram", 24f);
        btnRefProgram.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
        (btnRefProgram.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
        linearButtonsMain.AddView (btnRefProgram);
        btnRefProgram.Click += delegate {

          Intent matchProgram = new Intent (this, typeof (MatchProgramActivity));
          matchProgram.PutExtra ("Kind", "Referee");
          this.StartActivity (matchProgram);
        };
      }

      if (isRef) {
        ShinyButton btnRefCard= new ShinyButton (this, "Dommerkort", 24f);
        btnRefCard.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
        (btnRefCard.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
        linearButtonsMain.AddView (btnRefCard);
        btnRefCard.Click += delegate {
          // Execute returns an observable that does nothing until subscribed, so Subscribe is what
          // triggers the lookup for personId. The result arrives through the SelectedACard
          // subscription, which opens the card or shows the alert.
          refViewModel.GetRef.Execute(personId).Subscribe();
        };
      }

      btnJALLALIXActivity = new ShinyButton (this, TXT.Get ("dhfactivity"), 24f);
      btnJALLALIXActivity.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, buttonHeight);
      (btnJALLALIXActivity.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
      linearButtonsMain.AddView (btnJALLALIXActivity);
      btnJALLALIXActivity.Click += delegate {
        if (UserAccount.IsLoggedIn ()) {
          OpenJALLALIXActivity ();
        } else {
          this.targetViewAfterLogin = TargetView.JALLALIXActivity;
          PresentLoginView (TargetView.JALLALIXActivity);
        }
      };

      // While user types load, a white wheel sits at the right of the button, vertically centred
      // with a 30 right margin; UserTypesLoaded later sets the final enabled state.
      if (userId > 0) {

        btnMatchTeamCard.IsEnabled = true;
        btnMatchTeamCard.StartProgress (ProgressView.WheelColor.White)
                        .With (p => {
                          (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.AlignParentRight);
                          (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterVertical);
                          (p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 30.Pixels ();
                        });

        if (Global.Instance.AppVersion.IsDeveloper) {
          btnJALLALIXActivity.IsEnabled = true;
          btnJALLALIXActivity.StartProgress (ProgressView.WheelColor.White)
                          .With (p => {
                            (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.AlignParentRight);
                            (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterVertical);
                            (p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 30.Pixels ();
                          });
        }
      }
    }

    /// <summary>
    /// The callback passed to LoginPresenter.Present switches on the target given as the parameter;
    /// None and any unlisted value do nothing.
    /// </summary>
    void PresentLoginView (TargetView postTargetView) {
      LoginPresenter
        .Present (this, () => {
          switch (postTargetView) {
          case TargetView.Video:
            StartActivity (new Intent (this, typeof (SearchVideoActivity)));
            break;
          case TargetView.MatchTeamCard:
            OpenMatchTeamCard ();
            break;
          case TargetView.JALLALIXActivity:
            OpenJALLALIXActivity ();
            break;
          }
        });
    }

    #region Login Handling

    /// <summary>
    /// Only dismisses the shared popup window; FinalizeLoginView does the cleanup in response to
    /// the dismiss event.
    /// </summary>
    private void Handle_LoginView_Close (object sender, EventArgs e) {
      GlobalUI.Instance.PopupWindow.Dismiss ();
    }

    void LoginView_DismissEventsEvent (object sender, EventArgs e) {

      // doAfter is true when the dismissal carries a follow-up action, so cleanup waits until the
      // next screen has been started.
      bool doAfter = loginView.ActionAfterDismiss != BaseLoginView.DismissAction.None;

      switch (loginView.ActionAfterDismiss) {
      case BaseLoginView.DismissAction.LoggedIn:
        // Only Video and MatchTeamCard are handled after a login here; any other target opens
        // nothing.
        switch (this.targetViewAfterLogin) {
        case TargetView.Video:
          this.StartActivity (new Intent (this, typeof (SearchVideoActivity)));
          break;
        case TargetView.MatchTeamCard:
          this.OpenMatchTeamCard ();
          break;
        }
        break;
      case BaseLoginView.DismissAction.CreateAccount:
        this.StartActivity (new Intent (this, typeof (CreateUserAccountActivity)).PutExtra ("fromTab", 0));
        break;
      }

      // With a follow-up action, finalization is delayed by 1500 ms on the current thread's
      // looper; otherwise it runs at once.
      if (doAfter) {
        new Handler ().PostDelayed (() => {
          FinalizeLoginView ();
        }, 1500L);
      } else {
        FinalizeLoginView ();
      }
    }

    /// <summary>
    /// Unhooks both handlers, cleans up the login view, disposes the popup and clears the global
    /// reference, so a later popup starts without stale handlers. Any exception is logged to the
    /// database and not rethrown.
    /// </summary>
    void FinalizeLoginView () {
      try {
        loginView.Close -= Handle_LoginView_Close;
        loginView.CleanUp ();

        GlobalUI.Instance.With (gi => {
          gi.PopupWindow.DismissEvent -= LoginView_DismissEventsEvent;
          gi.PopupWindow.Dispose ();
          gi.PopupWindow = null;
        });

      } catch (Exception ex) {
        DBHelper.AddExceptionEntry (ex);
      }
    }
    #endregion

    void OpenMatchTeamCard () {
      // Type id 1 is required for the team card list; without it a localized info alert is shown
      // instead.
      if (UserType.HasTypeID (1)) {
        this.StartActivity (new Intent (this, typeof (TeamCardMatchListActivity)));
      } else {
        DialogHelper.ShowAlertDialog (this, TXT.Get ("teamcard_noaccess"), TXT.Get ("info"));
      }
    }

    /// <summary>
    /// Opens the list directly; the login requirement is checked by the callers.
    /// </summary>
    void OpenJALLALIXActivity () {
      this.StartActivity (new Intent (this, typeof (JALLALIXActivityListActivity)));
    }
  }
}
