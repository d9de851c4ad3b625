/*
 * Shows either one training or, when started with the fromgodttgang extra, one training category,
 * as a page built entirely in code inside a rounded scroll view. OnCreate creates the view models
 * and wires the reactive subscriptions. OnResume runs the fetch command, and the subscriptions
 * respond to the loaded SelectedTraining or SelectedTrainingCategory by calling Render or
 * RenderGodtIGang, each of which tears down and rebuilds the scroll view. A training page can show
 * a favourite or share icon, a list of video rows and a fold-out form that adds the training to
 * one of the user's teams on an optional date and time span. The form's state lives in fields
 * filled by the spinner and picker dialogs and read by SaveTeamTraining, and the row lists chain
 * each new row below the last view held in RowRelatve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using SyteRo.Activities.Base;
using SyteRo.Activities.Planner;
using SyteRo.Activities.UserAccount.Login;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using UIHelper = SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;

    /// <summary>
    /// Portrait only. Render and RenderGodtIGang size the page from the screen's height and width
    /// at the moment they run.
    /// </summary>
    [Activity(Label = "TrainingsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TrainingActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
    {
        /// <summary>
        /// Separate view model that loads the user's teams. Its MyTeams list feeds the team
        /// spinner, where spinner position minus one is the index into the list.
        /// </summary>
        PlannerTeamViewModel teamViewModel;
        /// <summary>
        /// Read from the intent's "Id" extra and 0 when that extra is absent. It is passed to
        /// GetTraningById in training mode and to GetTrainingByCat in category mode.
        /// </summary>
        int trainingId;
        /// <summary>
        /// Reassigned by every separator line created below, so after a render it refers to the
        /// last one made. Rows are anchored through RowRelatve, not through this field.
        /// </summary>
        RelativeLayout hLine;
        TextView descText;
        /// <summary>
        /// The white body of the current page. Both render methods replace it on every rebuild, and
        /// addRow appends to it, so rows can only be added after it has been set.
        /// </summary>
        RelativeLayout container;
        List<string> trainingList;
        /// <summary>
        /// selectedTeamId is -1 while no team is chosen, and ValidateSave refuses to save in that
        /// state.
        /// </summary>
        int ageGrp, selectedTeamId = -1;
        /// <summary>
        /// Set from the fromgodttgang extra. It switches OnResume to the category fetch and title,
        /// and therefore makes the SelectedTrainingCategory subscription drive the page.
        /// </summary>
        bool FromGodtIGang = false;
        /// <summary>
        /// Current favourite state. It is set from the view model's Result, flipped at once by
        /// AddToFav, and read by Render to pick the icon.
        /// </summary>
        private bool isFavTraining;
        private ImageView addFavImg;
        private ImageView sharedWithImg;
        RelativeLayout addTeamView, addTeamInfoBox;
        ComboButtonWhite teamCombo;
        ExtendedSpinner spinner;
        /// <summary>
        /// The date last picked. GetDatePicker and a successful save reset it to now, and
        /// SaveTeamTraining ignores it while the date field's text is empty.
        /// </summary>
        DateTime datePickerDate;
        TextView birthDatePicker, fromTimePicker, toTimePicker;
        /// <summary>
        /// Null until the user picks a time. SaveTeamTraining turns a null value into an empty
        /// string.
        /// </summary>
        private TimeSpan? timePickerFromTime, timePickerToTime;
        private View hostView;
        private BaseLoginView loginView;
        ComboButtonWhite addButton;
        /// <summary>
        /// Root of the code-built page. Each render removes the previous instance from the host
        /// layout before adding a new one, and the expand animation scrolls it.
        /// </summary>
        ScrollView scrollView;
        /// <summary>
        /// Whether the team form is open. It is flipped only inside the animation completion
        /// callbacks, so it reflects the finished state, not the animation in progress.
        /// </summary>
        bool expanded = false;
        /// <summary>
        /// Starts as the base class's title bar button. The SelectedTraining subscription replaces
        /// it with an edit button when the training may be edited.
        /// </summary>
        GradientButton navigationHomeBtn;
        /// <summary>
        /// Chain of views in the current list. The last element is the anchor the next row is
        /// placed below, and each addRow call appends its own row.
        /// </summary>
        List<ViewGroup> RowRelatve;

        private TrainingViewModel viewModel;
        /// <summary>
        /// RaiseAndSetIfChanged assigns the value and raises a change notification only when the
        /// new value differs, so ReactiveUI observers of this view see the swap.
        /// </summary>
        public TrainingViewModel ViewModel
        {
            get { return viewModel; }
            set { this.RaiseAndSetIfChanged(ref viewModel, value); }
        }
        /// <summary>
        /// Untyped IViewFor access. Setting a value that is not a TrainingViewModel throws
        /// InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return viewModel; }
            set { ViewModel = (TrainingViewModel)value; }
        }

        /// <summary>
        /// Subscribes to view-model properties and keeps every subscription in valueObservables.
        /// Handlers are marshalled with ObserveOn onto the synchronization context current when
        /// this runs, which is the thread calling OnCreate, so they can touch views directly. Most
        /// streams skip leading nulls, so a handler first runs when a response actually exists.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values, so HideProgress is not called before the
            // first ShowProgress. After the first true, every later change passes through.
            valueObservables.Add(
              ViewModel.WhenAnyValue(vm => vm.IsBusy)
              .SkipWhile(x => !x)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe(x => {
                  if (x)
                  {
                      ShowProgress(false);
                  }
                  else
                  {
                      HideProgress();
                  }
              }));

            valueObservables.Add(
              ViewModel.WhenAnyValue(vm => vm.Result)
              .SkipWhile(x => x == null)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe(x => {
                  // Only the flag is updated here. The favourite icon picks it up the next time
                  // Render builds it, and AddToFav toggles starting from it.
                  isFavTraining = ViewModel.Result.Value;
              }));

            valueObservables.Add(
              ViewModel.WhenAnyValue(vm => vm.UpdateSharingResult)
              .SkipWhile(x => x == null)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe(x =>
              {
                  // Each non-null sharing result is shown to the user as an alert carrying the
                  // server's message.
                  DialogHelper.ShowAlertDialog(this, viewModel.UpdateSharingResult.Message, "");
              }));

            valueObservables.Add(
             ViewModel.WhenAnyValue(vm => vm.DeletedTrainingResponse)
             .SkipWhile(x => x == null)
             .ObserveOn(SynchronizationContext.Current)
             .Subscribe(x =>
             {
                 // Once a delete response arrives, the user acknowledges its message, and pressing
                 // Ok finishes this activity and returns to the previous screen.
                 DialogHelper.ShowConfirmation(this, "Info", ViewModel.DeletedTrainingResponse.Message, "Ok", obj =>
                 {
                     this.Finish();
                 });
             }));

            valueObservables.Add(
              ViewModel.WhenAnyValue(vm => vm.SelectedTraining)
              .SkipWhile(x => x == null)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe(x => {
                  // Every loaded training rebuilds the whole page first, so the fields used below,
                  // such as teamCombo, refer to the new views.
                  Render();

                  // The edit button is shown only for the user's own trainings that are not
                  // IsJallalix.
                  if (!ViewModel.SelectedTraining.IsJallalix && ViewModel.SelectedTraining.IsMine)
                  {
                      var gi = GlobalUI.Instance;
                      // Removing the current button first keeps repeated loads, such as one after
                      // each OnResume, from stacking several buttons in the title bar.
                      base.FindViewById<RelativeLayout>(Resource.Id.inc_titlebar).RemoveView(navigationHomeBtn);
                      navigationHomeBtn = new GradientButton(this, gi.NavigationBarButtonWidth, gi.NavigationBarButtonHeight,
                                                   "Rediger", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, gi.BarButtonIconMargin, gi.BarButtonCornerRadius,
                                                   true, new int[] { gi.NavigationBarButtonPaddingH, gi.NavigationBarButtonPaddingV, gi.NavigationBarButtonPaddingH, gi.NavigationBarButtonPaddingV });
                      (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                      (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                      navigationHomeBtn.Click += (sender, e) => {
                          // The edit screen receives the training through the shared
                          // TrainingViewModel instance, not through this activity's own instance
                          // from GetNewInstance. The "edit" extra tells it to edit.
                          TrainingViewModel.GetInstance().SelectedTraining = ViewModel.SelectedTraining;
                          var intent = new Intent(this, typeof(AddTrainingActivity));
                          intent.PutExtra("edit", true);
                          this.StartActivity(intent);
                      };

                      base.FindViewById<RelativeLayout>(Resource.Id.inc_titlebar).AddView(navigationHomeBtn);

                  }

                  // Render has just created teamCombo for a training that can be added to a team,
                  // so the combo exists when the team results or the fallback text reach it.
                  if (x.CanBeAddedToTeam)
                  {
                      // A user id of 0 or below means nobody is logged in. In that case no teams
                      // are fetched and the combo shows the no-team text instead.
                      if (UserAccount.GetUserId() > 0)
                      {
                          teamViewModel.GetTeamsByUser.Execute(UserAccount.GetUserId()).Subscribe();
                      }
                      else
                      {
                          teamCombo.SetText(TXT.Get("no_team_available_short"));
                      }
                  }
              }));

            valueObservables.Add(
             ViewModel.WhenAnyValue(vm => vm.SelectedTrainingCategory)
             .SkipWhile(x => x == null)
             .ObserveOn(SynchronizationContext.Current)
             .Subscribe(x => {
                 // The category page has no team form. Only the rows and header are rebuilt from
                 // the loaded category.
                 RenderGodtIGang();
             }));

            valueObservables.Add(
             teamViewModel.WhenAnyValue(vm => vm.MyTeams)
             .SkipWhile(x => x == null)
             .ObserveOn(SynchronizationContext.Current)
             .Subscribe(x =>
             {
                 // A fresh non-empty team list resets the choice to unchosen, so selectedTeamId
                 // and the combo text start in step with the new list. An empty list shows the
                 // no-team text.
                 if (x.Any())
                 {
                     selectedTeamId = -1;
                     teamCombo.SetText(TXT.Get("not_chosen"));
                 }
                 else
                 {
                     teamCombo.SetText(TXT.Get("no_team_available_short"));
                 }
             }));

            valueObservables.Add(
              ViewModel.WhenAnyValue(vm => vm.TeamTrainingCreated)
              .ObserveOn(SynchronizationContext.Current)
              .SkipWhile(x => x == null)
              .Subscribe(created => {
                  DialogHelper.ShowConfirmation(this, "Info", created.Message, "Ok", obj =>
                  {
                      // The form is cleared only when the server reports success. On failure the
                      // team, date and times stay as entered.
                      if (created.IsSuccess)
                      {
                          selectedTeamId = -1;
                          birthDatePicker.Text = String.Empty;
                          // Reset to now so the next date dialog opens on today.
                          datePickerDate = DateTime.Now;
                          timePickerFromTime = null;
                          timePickerToTime = null;
                          // The time text views exist only after GetTimePicker has run, hence the
                          // null checks.
                          if (fromTimePicker.IsNotNull()) { fromTimePicker.Text = String.Empty; }
                          if (toTimePicker.IsNotNull()) { toTimePicker.Text = String.Empty; }
                          teamCombo.SetText(TXT.Get("not_chosen"));
                      }
                  });

              }));

        }
        /// <summary>
        /// Order matters here: the view models must exist before SetupRXValueObservables subscribes
        /// to them. The fetch itself waits until OnResume, so the subscriptions are in place before
        /// any result arrives.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.inc_training_container);

            FindViewById<ImageView>(Resource.Id.img_navigationbar_logo).LoadImageResource(this, Resource.Drawable.Logo_Header);

            tn = FindViewById<RelativeLayout>(Resource.Id.rl_training_footer_container);

            HideBottomBar();

            // GetNewInstance gives this screen its own view model, so two open training screens do
            // not share results. The edit button still hands data over through GetInstance.
            viewModel = TrainingViewModel.GetNewInstance();
            teamViewModel = new PlannerTeamViewModel();

            SetupRXValueObservables();

            SetupNavigationBar(true, false, false);

            // 0 when the extra is missing. The value is passed as it is to whichever fetch command
            // OnResume runs.
            trainingId = this.Intent.GetIntExtra("Id", 0);

            if (this.Intent.HasExtra("fromgodttgang"))
            {
                FromGodtIGang = this.Intent.GetBooleanExtra("fromgodttgang", false);
            }

            // The person and user ids are copied onto the view model once, for use by its
            // commands.
            viewModel.personId = UserAccount.GetPersonId();
            viewModel.UserId = UserAccount.GetUserId().ToString();
          
        }

        /// <summary>
        /// Fetches on every resume, so coming back from the edit, sharing or video screens reloads
        /// the data, and the subscriptions then rebuild the page.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (FromGodtIGang)
            {
                viewModel.GetTrainingByCat.Execute(trainingId).Subscribe();
                SetTitle("Godt i gang");
            }
            else
            {
                SetTitle("Træning");
                viewModel.GetTraningById.Execute(trainingId).Subscribe();
            }

        }

        /// <summary>
        /// Requires a logged-in user, meaning a user id other than 0. Otherwise the login view is
        /// shown and nothing else happens.
        /// </summary>
        public void ShowShared()
        {
            if (UserAccount.GetUserId() == 0)
            {
                PresentLoginView();
                return;
            }

            var intent = new Intent(this, typeof(TraningSharedActivity));
            // The sharing screen receives the training id as an int and whether the training is
            // the user's own.
            intent.PutExtra("TrainingId", ViewModel.SelectedTraining.Id.ToInt());
            intent.PutExtra("IsMine", ViewModel.SelectedTraining.IsMine);
            this.StartActivity(intent);
        }

        /// <summary>
        /// Toggles the favourite for the logged-in person, checked by person id rather than user
        /// id. The icon and flag change at once, before the command returns. The favorit image
        /// marks a training that is not yet a favourite, and the back image marks one that already
        /// is.
        /// </summary>
        public void AddToFav()
        {
            if (UserAccount.GetPersonId() == 0)
            {
                PresentLoginView();
                return;
            }

            if (isFavTraining)
            {
                ViewModel.personId = UserAccount.GetPersonId();
                // Removal passes the whole SelectedTraining object, while adding passes only the
                // id as a string.
                ViewModel.DeleteTrainingPerson.Execute(viewModel.SelectedTraining).Subscribe();
                addFavImg.SetImageResource(Resource.Drawable.favorit);
                isFavTraining = false;
            }
            else
            {
                ViewModel.personId = UserAccount.GetPersonId();
                ViewModel.AddTrainingPerson.Execute(trainingId.ToString()).Subscribe();
                addFavImg.SetImageResource(Resource.Drawable.back);
                isFavTraining = true;
            }
        }
         
        /// <summary>
        /// Builds the training page from SelectedTraining. It stacks a rounded top cap, a white
        /// container and a rounded bottom cap inside a new scroll view, then fills the container in
        /// order: title, foldable text, image view, the favourite or share row, the video rows and,
        /// if allowed, the team form. Each later view is placed with Below rules on ids from
        /// NextControlId, so views must be created in this order.
        /// </summary>
        public void Render()
        {
            // The screen size in dips is converted back to pixels and 10.Pixels() is subtracted.
            // For example, on a 1080 by 1920 pixel screen where 10.Pixels() is 30, the scroll view
            // is 1050 by 1890 before its 10-pixel margins.
            int height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            int width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            (tn as RelativeLayout).RemoveView(scrollView);
            // A new scroll view on each render. The previous one was removed from the host layout
            // just above, so repeated renders do not stack pages.
            scrollView = new ScrollView(this);

            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(width, height)
            {
                LeftMargin = 10.Pixels(),
                RightMargin = 10.Pixels(),
                TopMargin = 10.Pixels(),
                BottomMargin = 10.Pixels()
            };

            scrollView.LayoutParameters = layoutParams;
            scrollView.SetMinimumHeight(height);
            scrollView.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundedBorderWhite);
            scrollView.VerticalFadingEdgeEnabled = false;

            (tn as RelativeLayout).AddView(scrollView);

            RelativeLayout gRelative = new RelativeLayout(this);
            gRelative.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Ids are needed because RelativeLayout rules refer to sibling views by id.
            gRelative.Id = NextControlId();

            scrollView.AddView(gRelative);

            RelativeLayout top = new RelativeLayout(this);
            top.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10.Pixels());
            top.Id = NextControlId();
            top.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundedGreyBorderTop);
            gRelative.AddView(top);

            container = new RelativeLayout(this);
            container.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            (container.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.Below, top.Id));
            // The container's minimum height keeps the white area close to the full page height
            // even for a short training.
            container.SetMinimumHeight(height - 100.Pixels());
            container.Id = NextControlId();
            container.SetBackgroundColor(Color.White);
            gRelative.AddView(container);

            RelativeLayout bottom = new RelativeLayout(this);
            bottom.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10.Pixels());
            (bottom.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.Below, container.Id));
            bottom.Id = NextControlId();
            bottom.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundedGreyBorderBottom);
            gRelative.AddView(bottom);

            TextView titleText = UIHelper.TextViewFactory.Create(this, viewModel.SelectedTraining.Name, 0, 10.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 20, true, GravityFlags.Center);
            titleText.Id = NextControlId();
            container.AddView(titleText);

            var fText = new FoldableTextView(this, viewModel.SelectedTraining.Teaser, viewModel.SelectedTraining.Description, 500);
            fText.Id = NextControlId();
            (fText.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, titleText.Id);
                lp.SetMargins(0, 10.Pixels(), 0, 0.Pixels());
            });
            container.AddView(fText);

            // Added to the container without a Below rule and with no image loaded here. The
            // favourite and share controls anchor below its id.
            ExtendedImageView<RelativeLayout.LayoutParams> extendedImageView =
                new ExtendedImageView<RelativeLayout.LayoutParams>(this, 1, 1, 20.Pixels(), 20.Pixels());
            extendedImageView.Id = NextControlId();
            extendedImageView.imgMain.SetScaleType(ImageView.ScaleType.FitCenter);
            container.AddView(extendedImageView);

            // A right-aligned row below the text that holds either the favourite or the share
            // controls. Its 1-pixel minimum height keeps it measurable when it holds neither.
            RelativeLayout extraInfo = new RelativeLayout(this);
            extraInfo.Id = NextControlId();

            extraInfo.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            extraInfo.SetMinimumHeight(1.Pixels());

            ((RelativeLayout.LayoutParams)extraInfo.LayoutParameters).AddRule(LayoutRules.Below, fText.Id);
            ((RelativeLayout.LayoutParams)extraInfo.LayoutParameters).AddRule(LayoutRules.AlignParentRight);

            container.AddView(extraInfo);

            // IsJallalix trainings get the favourite toggle, the user's own trainings get the share
            // icon, and all others get neither.
            if (viewModel.SelectedTraining.IsJallalix)
            {
                addFavImg = new ImageView(this);
                addFavImg.Id = NextControlId();
                addFavImg.LayoutParameters = new RelativeLayout.LayoutParams(20.Pixels(), 20.Pixels());
                ((RelativeLayout.LayoutParams)addFavImg.LayoutParameters).AddRule(LayoutRules.Below, extendedImageView.Id);
                ((RelativeLayout.LayoutParams)addFavImg.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
                ((RelativeLayout.LayoutParams)addFavImg.LayoutParameters).SetMargins(0, 5.Pixels(), 30.Pixels(), 0);
                // The icon matches the current flag using the same pairing as AddToFav: back for a
                // favourite, favorit otherwise.
                if (isFavTraining)
                {
                    addFavImg.SetImageResource(Resource.Drawable.back);
                }
                else
                {
                    addFavImg.SetImageResource(Resource.Drawable.favorit);
                }
                addFavImg.SetScaleType(ImageView.ScaleType.CenterInside);
                addFavImg.Click += (sender, e) =>
                {
                    AddToFav();
                };
                extraInfo.AddView(addFavImg);

                // The label is placed left of the icon through the icon's id, so the icon must
                // receive its id before this rule is added.
                TextView favText = UIHelper.TextViewFactory.Create(this, "Klik her for at tilføje til favorit", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 11, false, GravityFlags.Right);
                ((RelativeLayout.LayoutParams)favText.LayoutParameters).AddRule(LayoutRules.Below, extendedImageView.Id);
                ((RelativeLayout.LayoutParams)favText.LayoutParameters).AddRule(LayoutRules.LeftOf, addFavImg.Id);
                ((RelativeLayout.LayoutParams)favText.LayoutParameters).SetMargins(0, 7.Pixels(), 5.Pixels(), 0);
                favText.Id = NextControlId();
                extraInfo.AddView(favText);
            }
            else if (ViewModel.SelectedTraining.IsMine)
            {
                sharedWithImg = new ImageView(this);
                sharedWithImg.Id = NextControlId();
                sharedWithImg.LayoutParameters = new RelativeLayout.LayoutParams(20.Pixels(), 20.Pixels());
                ((RelativeLayout.LayoutParams)sharedWithImg.LayoutParameters).AddRule(LayoutRules.Below, extendedImageView.Id);
                ((RelativeLayout.LayoutParams)sharedWithImg.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
                ((RelativeLayout.LayoutParams)sharedWithImg.LayoutParameters).SetMargins(0, 5.Pixels(), 30.Pixels(), 0);
                sharedWithImg.SetImageResource(Resource.Drawable.share);
                sharedWithImg.SetScaleType(ImageView.ScaleType.CenterInside);
                sharedWithImg.Click += (sender, e) =>
                {
                    ShowShared();
                };
                extraInfo.AddView(sharedWithImg);

                TextView shareText = UIHelper.TextViewFactory.Create(this, "Klik her for at se hvem træningen er delt med", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 11, false, GravityFlags.Right);
                ((RelativeLayout.LayoutParams)shareText.LayoutParameters).AddRule(LayoutRules.Below, extendedImageView.Id);
                ((RelativeLayout.LayoutParams)shareText.LayoutParameters).AddRule(LayoutRules.LeftOf, sharedWithImg.Id);
                ((RelativeLayout.LayoutParams)shareText.LayoutParameters).SetMargins(0, 7.Pixels(), 5.Pixels(), 0);
                shareText.Id = NextControlId();
                // Here the label is clickable as well as the icon, whereas the favourite label
                // above has no click handler.
                shareText.Click += (sender, e) =>
                {
                    ShowShared();
                };
                extraInfo.AddView(shareText);
            }

            // Video rows appear only for a non-empty list. A null list and an empty list both skip
            // this section, which also leaves the separator line out.
            if (viewModel.SelectedTraining.Videos != null && viewModel.SelectedTraining.Videos.Count() > 0)
            {
                hLine = new RelativeLayout(this);
                hLine.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels());
                ((RelativeLayout.LayoutParams)hLine.LayoutParameters).AddRule(LayoutRules.Below, extraInfo.Id);
                ((RelativeLayout.LayoutParams)hLine.LayoutParameters).SetMargins(10.Pixels(), 10.Pixels(), 10.Pixels(), 0.Pixels());
                hLine.Id = NextControlId();
                hLine.SetBackgroundColor(Color.Black);
                container.AddView(hLine);

                // The list starts with the separator, so the first row is placed below it. With
                // three videos the list ends up holding the line and three rows, and the last row
                // becomes the anchor for the team section.
                RowRelatve = new List<ViewGroup>();
                RowRelatve.Add(hLine);
                foreach (var item in viewModel.SelectedTraining.Videos)
                {
                    addRow(item);
                }
            }

            // The add-to-team section is built only for trainings flagged CanBeAddedToTeam. This
            // matches the branch in the SelectedTraining subscription that loads the teams.
            if (viewModel.SelectedTraining.CanBeAddedToTeam)
            {
                RelativeLayout addTeamTopLine = new RelativeLayout(this);
                addTeamTopLine.SetBackgroundColor(Color.Black);
                addTeamTopLine.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels());
                (addTeamTopLine.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.SetMargins(0, 10.Pixels(), 0, 0));
                // With no video list, the section sits below extraInfo. Otherwise it sits below
                // the last view in RowRelatve.
                if (RowRelatve.IsNull())
                {
                    ((RelativeLayout.LayoutParams)addTeamTopLine.LayoutParameters).AddRule(LayoutRules.Below, extraInfo.Id);

                }
                else
                {
                    ((RelativeLayout.LayoutParams)addTeamTopLine.LayoutParameters).AddRule(LayoutRules.Below, RowRelatve[RowRelatve.Count - 1].Id);
                }
                addTeamTopLine.Id = NextControlId();

                container.AddView(addTeamTopLine);

                // Collapsed header of the team form. Tapping it, or the open form, toggles between
                // the two through HandleDropDownAnimations.
                addTeamInfoBox = new RelativeLayout(this);
                addTeamInfoBox.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 45.Pixels());
                (addTeamInfoBox.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.Below, addTeamTopLine.Id));
                addTeamInfoBox.Id = NextControlId();
                addTeamInfoBox.Click += (sender, e) => { HandleDropDownAnimations(); };
                container.AddView(addTeamInfoBox);

                TextView addText = UIHelper.TextViewFactory.Create(this, TXT.Get("training_add_training_team"), 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 12, false, GravityFlags.Center);
                addText.Id = NextControlId();
                addTeamInfoBox.AddView(addText);

                TextView subText = UIHelper.TextViewFactory.Create(this, TXT.Get("training_clicktoadd"), 0, 2.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 10, false, GravityFlags.Center);
                (subText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, addText.Id);
                addTeamInfoBox.AddView(subText);

                RelativeLayout rArrow = new RelativeLayout(this);
                rArrow.LayoutParameters = new RelativeLayout.LayoutParams(45.ToPixels(), ViewGroup.LayoutParams.MatchParent);
                (rArrow.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.AlignParentRight));
                addTeamInfoBox.AddView(rArrow);
                var ivArrow = new ImageView(this);
                ivArrow.SetImageResource(Resource.Drawable.arrow_down_orange);
                ivArrow.SetAdjustViewBounds(true);
                ivArrow.SetScaleType(ImageView.ScaleType.CenterInside);
                ivArrow.LayoutParameters = new RelativeLayout.LayoutParams(18.ToPixels(), 18.ToPixels());
                (ivArrow.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.CenterVertical));
                rArrow.AddView(ivArrow);

                // The form shares the header's anchor and starts Gone, so header and form occupy
                // the same slot with only one of them visible. Its 250.Pixels() height matches the
                // height HandleDropDownAnimations expands it to.
                addTeamView = new RelativeLayout(this);
                addTeamView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 250.Pixels());
                (addTeamView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                                                {
                                                    lp.AddRule(LayoutRules.Below, addTeamTopLine.Id);
                                                    lp.TopMargin = 10.ToPixels();
                                                });
                addTeamView.Id = NextControlId();
                addTeamView.Visibility = ViewStates.Gone;
                addTeamView.Click += (sender, e) => { HandleDropDownAnimations(); };
                container.AddView(addTeamView);

                RelativeLayout addTeamBottomLine = new RelativeLayout(this);
                addTeamBottomLine.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels());
                (addTeamBottomLine.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.AlignParentBottom));
                addTeamBottomLine.Id = NextControlId();
                addTeamBottomLine.SetBackgroundColor(Color.Black);
                addTeamInfoBox.AddView(addTeamBottomLine);

                // Row height and margins shared by all fields of the team form.
                int rowHeight = 30.Pixels();
                int leftM = 10.Pixels();
                int topM = 5.Pixels();

                TextView lblTeam = UIHelper.TextViewFactory.Create(this, "Navn", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
                lblTeam.Id = NextControlId();
                (lblTeam.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.LeftMargin = leftM);
                addTeamView.AddView(lblTeam);

                // Recreated on every render, and the team subscriptions write to whichever combo
                // the field holds at that moment.
                teamCombo = new ComboButtonWhite(this, "Ikke valgt");
                teamCombo.Id = NextControlId();
                addTeamView.AddView(teamCombo);
                teamCombo.LayoutParameters = new RelativeLayout.LayoutParams(170.Pixels(), rowHeight);
                (teamCombo.LayoutParameters as RelativeLayout.LayoutParams)
                .With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, lblTeam.Id);
                    lp.LeftMargin = leftM;
                });
                // Opens the team spinner, which writes the choice back to this combo and to
                // selectedTeamId.
                teamCombo.Click += (sender, e) => {
                    ShowSpinner("Vælg hold", teamCombo);
                };

                TextView lblDate = UIHelper.TextViewFactory.Create(this, "Dato", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
                lblDate.Id = NextControlId();
                (lblDate.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, teamCombo.Id);
                    lp.LeftMargin = leftM;
                    lp.TopMargin = 10.Pixels();
                });
                addTeamView.AddView(lblDate);

                int displayWidth = DisplayHelper.ScreenSize.Width;
                // Half the screen width, less a gap. On a 1080-pixel-wide screen where
                // 20.ToPixels() is 60, each half is 540 minus 60, which is 480 pixels.
                int smallWidth = (displayWidth / 2) - 20.ToPixels();

                // GetDatePicker also resets datePickerDate to now and rebinds birthDatePicker to
                // the new text view. A re-render therefore discards any date picked earlier.
                RelativeLayout dp = GetDatePicker(smallWidth, rowHeight);
                (dp.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, lblDate.Id);
                    lp.TopMargin = 5.Pixels();
                    lp.LeftMargin = leftM;
                });
                addTeamView.AddView(dp);

                TextView lblFromTime = UIHelper.TextViewFactory.Create(this, "Fra tid", 0, 0, (int)smallWidth, Color.Black, 12, false, GravityFlags.Left);
                lblFromTime.Id = NextControlId();
                (lblFromTime.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, dp.Id);
                    lp.LeftMargin = leftM;
                    lp.TopMargin = 10.Pixels();
                });
                addTeamView.AddView(lblFromTime);

                TextView lblToTime = UIHelper.TextViewFactory.Create(this, "Til tid", 0, 0, (int)smallWidth, Color.Black, 12, false, GravityFlags.Left);
                lblToTime.Id = NextControlId();
                (lblToTime.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.RightOf, lblFromTime.Id);
                    lp.AddRule(LayoutRules.AlignTop, lblFromTime.Id);
                });
                addTeamView.AddView(lblToTime);

                // Each render rebinds fromTimePicker and toTimePicker to new text views. The
                // stored times only seed the initial time of each dialog.
                var fromTp = GetTimePicker(true, timePickerFromTime, smallWidth, rowHeight);
                // Replaces the full-width layout set inside GetTimePicker with a fixed half width,
                // so the from and to pickers sit side by side.
                fromTp.LayoutParameters = new RelativeLayout.LayoutParams(smallWidth, rowHeight);
                (fromTp.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, lblFromTime.Id);
                    lp.TopMargin = 5.Pixels();
                    lp.LeftMargin = leftM;
                });
                addTeamView.AddView(fromTp);

                var cb = GetTimePicker(false, timePickerToTime, smallWidth, rowHeight);
                cb.LayoutParameters = new RelativeLayout.LayoutParams(smallWidth, rowHeight);
                (cb.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.RightOf, fromTp.Id);
                    lp.AddRule(LayoutRules.AlignTop, fromTp.Id);
                });
                addTeamView.AddView(cb);

                addButton = new ComboButtonWhite(this, "Tilføj til hold", GravityFlags.Center);
                addButton.LayoutParameters = new RelativeLayout.LayoutParams(170.Pixels(), rowHeight);
                (addButton.LayoutParameters as RelativeLayout.LayoutParams)
                                           .With(lp => {
                                               lp.AddRule(LayoutRules.Below, fromTp.Id);
                                               lp.SetMargins(leftM, 20.Pixels(), leftM, 0.Pixels());
                                           });
                addTeamView.AddView(addButton);
                // Validates the choice and saves. The reply arrives through the
                // TeamTrainingCreated subscription.
                addButton.Click += (sender, e) => { AddTeam(); };

                // Separator pinned to the bottom of the 250-pixel form.
                RelativeLayout gRelativeBottomline = new RelativeLayout(this);
                gRelativeBottomline.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels());
                (gRelativeBottomline.LayoutParameters as RelativeLayout.LayoutParams)
                                              .With(lp =>
                                              {
                                                  lp.AddRule(LayoutRules.AlignParentBottom);
                                                  lp.SetMargins(0, 10.Pixels(), 0, 10.Pixels());
                                              });
                gRelativeBottomline.Id = NextControlId();
                gRelativeBottomline.SetBackgroundColor(Color.Black);
                addTeamView.AddView(gRelativeBottomline);
            }

        }

        /// <summary>
        /// Saves only when ValidateSave passes. ValidateSave shows its own alert when it fails.
        /// </summary>
        private void AddTeam()
        {
            if (this.ValidateSave())
            {
                SaveTeamTraining();
            }
        }

        /// <summary>
        /// Only the team is required. The date and times are optional and are saved as empty values
        /// when not set.
        /// </summary>
        private bool ValidateSave()
        {
            if (selectedTeamId == -1)
            {
                DialogHelper.ShowAlertDialog(this, "Du skal vælge et hold", "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the team training from the form fields. For example, team 12, no date text, a
        /// from time of 9:05 and no to time give TeamId "12", Date DateTime.MinValue, FromTime
        /// "09:05" and an empty ToTime.
        /// </summary>
        private void SaveTeamTraining()
        {
            var teamTraining = new PlannerTeamTraining()
            {
                TeamId = selectedTeamId.ToString(),
                Training = new PlannerTraining() { Id = trainingId.ToString() },
                Date = (birthDatePicker.Text.IsNullEmptyOrWhiteSpace() || datePickerDate == DateTime.MinValue) ? DateTime.MinValue : datePickerDate,
                FromTime = timePickerFromTime.HasValue ? timePickerFromTime.Value.ToString(@"hh\:mm") : String.Empty,
                ToTime = timePickerToTime.HasValue ? timePickerToTime.Value.ToString(@"hh\:mm") : String.Empty,
            };

            // The result comes back through TeamTrainingCreated, whose subscription shows the
            // message and clears the form on success.
            ViewModel.AddTeamTraining.Execute(teamTraining).Subscribe();
        }

        /// <summary>
        /// The out argument binds fromTimePicker or toTimePicker, chosen by isFrom, to the new
        /// control's text view, so TimePicked can later write the chosen time into it.
        /// </summary>
        private RelativeLayout GetTimePicker(bool isFrom, TimeSpan? ts, int width, int height)
        {
            CustomUIControl.TimePicker timePicker;

            if (isFrom)
            {
                timePicker = new CustomUIControl.TimePicker(this, "", width, height, out fromTimePicker);
            }
            else
            {
                timePicker = new CustomUIControl.TimePicker(this, "", width, height, out toTimePicker);
            }

            timePicker.Id = NextControlId();
            timePicker.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);

            // The dialog opens at 12:00 today unless a time was passed in. ts is read once, here,
            // when the control is built, not on each click.
            var date = DateTime.Now.Time(12, 0);

            if (ts.HasValue)
            {
                date = date.Time(ts.Value.Hours, ts.Value.Minutes);
            }

            timePicker.Click += (sender, e) =>
            {
                TimePickerDialog timePickerDlg =
                new TimePickerDialog(this, (sender1, e1) => TimePicked(sender1, e1, isFrom), date.Hour, date.Minute, true);
                timePickerDlg.Show();
            };

            return timePicker;
        }

        /// <summary>
        /// Builds a TimeSpan with zero seconds and stores it in the field that isFrom selects.
        /// Picking hour 14 and minute 7 stores 14:07 and shows "14:07".
        /// </summary>
        void TimePicked(object sender, TimePickerDialog.TimeSetEventArgs e, bool isFrom)
        {
            TimeSpan ts = new TimeSpan(e.HourOfDay, e.Minute, 0);

            if (isFrom)
            {
                timePickerFromTime = ts;
                fromTimePicker.Text = ts.ToString(@"hh\:mm");
            }
            else
            {
                timePickerToTime = ts;
                toTimePicker.Text = ts.ToString(@"hh\:mm");
            }
        }

        /// <summary>
        /// Creates the date field and resets datePickerDate to now. The out argument rebinds
        /// birthDatePicker, whose text SaveTeamTraining checks to decide whether a date was chosen.
        /// </summary>
        private RelativeLayout GetDatePicker(int width, int height)
        {
            datePickerDate = DateTime.Now;

            CustomUIControl.DatePicker datePicker = new CustomUIControl.DatePicker(this, "", width, height, out birthDatePicker);
            datePicker.Id = NextControlId();
            datePicker.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);

            datePicker.Click += (sender, e) =>
            {
                // DatePickerDialog counts months from zero, while DateTime counts them from 1,
                // hence Month - 1.
                DatePickerDialog datePickerDlg = new DatePickerDialog(this, DatePicked, datePickerDate.Year, datePickerDate.Month - 1, datePickerDate.Day);
                datePickerDlg.Show();
            };

            return datePicker;
        }

        /// <summary>
        /// e.Date already carries the normal 1-based month. The text is written as
        /// day-month-four-digit-year with dashes, and a non-empty text is what makes
        /// SaveTeamTraining keep the date.
        /// </summary>
        void DatePicked(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            datePickerDate = e.Date;
            birthDatePicker.Text = datePickerDate.ToString("dd-MM-yyyy");
        }

        /// <summary>
        /// Fills a spinner with an unchosen entry followed by the team names, preselects the
        /// current choice and opens it. Selections are routed to HandleOnSpinnerItemSelected.
        /// </summary>
        private void ShowSpinner(string title, ComboButtonWhite combo)
        {
            // From OS major version 4 on, the combo's own inner spinner is used. Below that, one
            // hidden ExtendedSpinner is created once, added to the host layout and reused on later
            // calls.
            if (Global.Instance.OSVersion.Major >= 4 )
            {
                spinner = combo.InnerSpinner;
                if (spinner.IsNotNull())
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = (selectedIndex) => { HandleOnSpinnerItemSelected(spinner, selectedIndex); };
                }
            }
            else if (spinner.IsNull())
            {
                spinner = new ExtendedSpinner(this);
                spinner.Visibility = ViewStates.Invisible;
                (tn as RelativeLayout).AddView(spinner);

                spinner.Visible();
                spinner.ItemSelectedAction = (selectedIndex) => { HandleOnSpinnerItemSelected(spinner, selectedIndex); };
            }

            int selectedIndex = 0;

            var adapter = SyteRo.Helper.UIHelper.ComboButtonFactory.CreateAdapter((Android.Content.Context)this);

            // Position 0 is the unchosen entry, so every team position is shifted up by one.
            adapter.Add("Ikke valgt");

            if (teamViewModel.MyTeams.IsNotNull())
            {
                // Maps the chosen team id to a spinner position. With team ids 7, 12 and 30 and
                // selectedTeamId 12, FindIndex gives 1 and the position is 2. An id not in the
                // list gives -1 plus 1, which is 0, the unchosen entry.
                selectedIndex = selectedTeamId == -1 ? 0 : teamViewModel.MyTeams.ToList().FindIndex(s => s.Id == selectedTeamId) + 1;

                teamViewModel.MyTeams.ForEach(s => { adapter.Add(s.Name); });
            }

            spinner.Prompt = title;
            spinner.Adapter = adapter;
            spinner.SetSelection(selectedIndex);
            // PerformClick opens the spinner's list at once.
            spinner.PerformClick();
        }

        /// <summary>
        /// Position 0 clears the choice. Any other position p selects MyTeams at p minus one, so
        /// position 2 picks the second team.
        /// </summary>
        private void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                selectedTeamId = -1;
                teamCombo.SetText("Ikke valgt");
                return;
            }

            teamViewModel.MyTeams[selectedIndex - 1].With(s =>
            {
                teamCombo.SetText(s.Name);
                selectedTeamId = s.Id;
            });

        }

        /// <summary>
        /// Swaps between the collapsed header and the open form with fades and a height animation.
        /// Both views are disabled while it runs, so taps are ignored until the completion callback
        /// re-enables them and flips expanded.
        /// </summary>
        private void HandleDropDownAnimations()
        {
            if (expanded)
            {
                addTeamInfoBox.Enabled = false;
                addTeamView.Enabled = false;
                addTeamInfoBox.FadeAlphaTo(100, 500);
                addTeamView.FadeAlphaTo(0, 500);
                // Collapse: the form shrinks to 45.Pixels(), the header's height, and is then
                // hidden while the header is shown again.
                addTeamView.AnimateHeight(45.Pixels(), 300, () =>
                {
                    addTeamView.Visibility = ViewStates.Gone;
                    addTeamInfoBox.Visibility = ViewStates.Visible;
                    addTeamInfoBox.Enabled = true;
                    addTeamView.Enabled = true;

                    addTeamInfoBox.FadeAlphaTo(100, 200);
                    expanded = !expanded;
                });
            }
            else
            {
                addTeamInfoBox.Enabled = false;
                addTeamView.Enabled = false;

                // Expand: the header is faded out almost at once, the form grows to 250.Pixels(),
                // and the scroll view then moves to the form's bottom so the add button comes into
                // view.
                addTeamInfoBox.FadeAlphaTo(0, 1);
                addTeamView.Visibility = ViewStates.Visible;
                addTeamView.FadeAlphaTo(100, 500);
                addTeamView.AnimateHeight(250.Pixels(), 300, () =>
                {
                    addTeamInfoBox.Visibility = ViewStates.Gone;
                    addTeamView.Visibility = ViewStates.Visible;
                    scrollView.SmoothScrollTo(0, addTeamView.Bottom);
                    addTeamInfoBox.Enabled = true;
                    addTeamView.Enabled = true;
                    expanded = !expanded;
                });
            }
        }

        /// <summary>
        /// Adds one tappable 40-pixel video row with a name, a right arrow and a bottom separator
        /// to the container.
        /// </summary>
        public RelativeLayout addRow(Video s)
        {
            RelativeLayout gRelativeRow = new RelativeLayout(this);
            // The row is anchored below the last view in RowRelatve, so RowRelatve must hold at
            // least one view before the first call.
            gRelativeRow.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 40.Pixels());
            ((RelativeLayout.LayoutParams)gRelativeRow.LayoutParameters).AddRule(LayoutRules.Below, RowRelatve[RowRelatve.Count - 1].Id);
            ((RelativeLayout.LayoutParams)gRelativeRow.LayoutParameters).SetMargins(10.Pixels(), 0, 10.Pixels(), 0);
            gRelativeRow.Id = NextControlId();
            // Each row captures its own video for the click handler.
            gRelativeRow.Click += (sender, e) => HandleClick(s);
            container.AddView(gRelativeRow);

            TextView topRow = UIHelper.TextViewFactory.Create(this, s.Name, 0, 10.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 12, true, GravityFlags.Left);
            ((RelativeLayout.LayoutParams)topRow.LayoutParameters).LeftMargin = 10.Pixels();
            ((RelativeLayout.LayoutParams)topRow.LayoutParameters).RightMargin = 20.Pixels();
            topRow.Id = NextControlId();
            gRelativeRow.AddView(topRow);

            ImageView ivArrow2 = new ImageView(this);
            ivArrow2.Id = NextControlId();
            ivArrow2.LayoutParameters = new RelativeLayout.LayoutParams(25.Pixels(), 25.Pixels());
            ((RelativeLayout.LayoutParams)ivArrow2.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
            ((RelativeLayout.LayoutParams)ivArrow2.LayoutParameters).SetMargins(0, 7.Pixels(), 17.Pixels(), 0);
            ivArrow2.SetImageResource(Resource.Drawable.ArrowRight);
            ivArrow2.SetScaleType(ImageView.ScaleType.CenterInside);
            gRelativeRow.AddView(ivArrow2);

            // The row's bottom separator is stored in hLine, overwriting the previous one.
            hLine = new RelativeLayout(this);
            hLine.LayoutParameters = new RelativeLayout.LayoutParams(-1, 1.Pixels());
            ((RelativeLayout.LayoutParams)hLine.LayoutParameters).AddRule(LayoutRules.AlignParentBottom);
            ((RelativeLayout.LayoutParams)hLine.LayoutParameters).SetMargins(0, 10.Pixels(), 0, 0);
            hLine.Id = NextControlId();
            hLine.SetBackgroundColor(Color.Black);
            gRelativeRow.AddView(hLine);

            RowRelatve.Add(gRelativeRow);

            // Returns the shared container, not the row. Every call in this class ignores the
            // returned value.
            return container;
        }

        /// <summary>
        /// Hands the video to the player screen through Global.Instance.Video rather than through
        /// an intent extra.
        /// </summary>
        public void HandleClick(Video s)
        {
            Global.Instance.Video = s;
            StartActivity(new Intent(this, typeof(VideoViewActivity)));
        }

        /// <summary>
        /// Builds the category page from SelectedTrainingCategory. It uses the same three-part
        /// frame as Render, but the pie image is loaded only when a URL is present, and it lists
        /// the category's training segments instead of videos. It has no favourite, share or team
        /// controls.
        /// </summary>
        public void RenderGodtIGang()
        {
            int height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            int width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            // A local scroll view, also kept in the field so a reload can remove it. This layout
            // has no team form, so HandleDropDownAnimations never needs it.
            if (this.scrollView != null)
            {
                (tn as RelativeLayout).RemoveView(this.scrollView);
            }
            ScrollView scrollView = new ScrollView(this);
            this.scrollView = scrollView;

            // Unlike Render, the height wraps the content, and no minimum height or rounded white
            // background is set on the scroll view itself.
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(width, ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = 10.Pixels(),
                RightMargin = 10.Pixels(),
                TopMargin = 10.Pixels(),
                BottomMargin = 10.Pixels()
            };

            scrollView.LayoutParameters = layoutParams;
            scrollView.VerticalFadingEdgeEnabled = false;

            (tn as RelativeLayout).AddView(scrollView);

            RelativeLayout gRelative = new RelativeLayout(this);
            gRelative.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            gRelative.Id = NextControlId();

            scrollView.AddView(gRelative);

            RelativeLayout top = new RelativeLayout(this);
            top.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10.Pixels());
            top.Id = NextControlId();
            top.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundedGreyBorderTop);
            gRelative.AddView(top);

            container = new RelativeLayout(this);
            container.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            (container.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.Below, top.Id));
            container.SetMinimumHeight(height - 100.Pixels());
            container.Id = NextControlId();
            container.SetBackgroundColor(Color.White);
            gRelative.AddView(container);

            RelativeLayout bottom = new RelativeLayout(this);
            bottom.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10.Pixels());
            (bottom.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.Below, container.Id));
            bottom.Id = NextControlId();
            bottom.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundedGreyBorderBottom);
            gRelative.AddView(bottom);

            TextView titleText = UIHelper.TextViewFactory.Create(this, viewModel.SelectedTrainingCategory.Name, 0, 15.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 20, true, GravityFlags.Center);
            titleText.Id = NextControlId();
            container.AddView(titleText);

            var fText = new FoldableTextView(this, viewModel.SelectedTrainingCategory.Teaser, viewModel.SelectedTrainingCategory.Description, 500);
            fText.Id = NextControlId();
            (fText.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, titleText.Id);
                lp.SetMargins(0, 10.Pixels(), 0, 0.Pixels());
            });
            container.AddView(fText);

            ExtendedImageView<RelativeLayout.LayoutParams> extendedImageView =
                new ExtendedImageView<RelativeLayout.LayoutParams>(this, 1, 1, 20.Pixels(), 20.Pixels());
            // Without a PieUrl the image view gets zero width. It takes no space but still anchors
            // the separator placed below it.
            extendedImageView.LayoutParameters = new RelativeLayout.LayoutParams(0.Pixels(), 20.Pixels());

            ((RelativeLayout.LayoutParams)extendedImageView.LayoutParameters).AddRule(LayoutRules.Below, fText.Id);
            ((RelativeLayout.LayoutParams)extendedImageView.LayoutParameters).SetMargins(0.Pixels(), 0.Pixels(), 0.Pixels(), 0.Pixels());
            extendedImageView.Id = NextControlId();

            // HasCharacters decides. With a URL, the image gets full width and a height of
            // 250.Pixels() and is loaded with LoadJallalixImage.
            if (viewModel.SelectedTrainingCategory.PieUrl.HasCharacters())
            {
                extendedImageView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 250.Pixels());

                ((RelativeLayout.LayoutParams)extendedImageView.LayoutParameters).AddRule(LayoutRules.Below, fText.Id);
                ((RelativeLayout.LayoutParams)extendedImageView.LayoutParameters).SetMargins(0.Pixels(), 0.Pixels(), 0.Pixels(), 0.Pixels());


                extendedImageView.LoadJallalixImage(viewModel.SelectedTrainingCategory.PieUrl);
                extendedImageView.imgMain.SetScaleType(ImageView.ScaleType.FitCenter);
            }

            container.AddView(extendedImageView);

            hLine = new RelativeLayout(this);
            hLine.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels());
            ((RelativeLayout.LayoutParams)hLine.LayoutParameters).AddRule(LayoutRules.Below, extendedImageView.Id);
            ((RelativeLayout.LayoutParams)hLine.LayoutParameters).SetMargins(10.Pixels(), 10.Pixels(), 10.Pixels(), 0.Pixels());
            hLine.Id = NextControlId();
            hLine.SetBackgroundColor(Color.Black);
            container.AddView(hLine);

            // In this method the list is always reset, before the segment check, so it starts with
            // the separator even when there are no segments.
            RowRelatve = new List<ViewGroup>();
            RowRelatve.Add(hLine);

            // The segment rows and the bottom spacer appear only for a non-empty segment list.
            if (viewModel.SelectedTrainingCategory.TrainingSegments != null && viewModel.SelectedTrainingCategory.TrainingSegments.Count() > 0)
            {
                foreach (var item in viewModel.SelectedTrainingCategory.TrainingSegments)
                {
                    addRow(item);
                }

                // A 15-pixel spacer below the last segment row, serving as bottom padding.
                RelativeLayout gRelativeBottomline = new RelativeLayout(this);
                gRelativeBottomline.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 15.Pixels());
                (gRelativeBottomline.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, RowRelatve[RowRelatve.Count - 1].Id);

                container.AddView(gRelativeBottomline);
            }
        }

        /// <summary>
        /// Adds one tappable 40-pixel segment row with a name, an orange arrow and a bottom
        /// separator. It is anchored below the last view in RowRelatve.
        /// </summary>
        public RelativeLayout addRow(PlannerTraining s)
        {
            RelativeLayout gRelativeRow = new RelativeLayout(this);
            gRelativeRow.LayoutParameters = new RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.MatchParent, 40.Pixels());
            (gRelativeRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, RowRelatve[RowRelatve.Count - 1].Id);
            (gRelativeRow.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 0.Pixels(), 10.Pixels(), 0.Pixels());
            gRelativeRow.Id = NextControlId();
            // s.Id is converted with ToInt. Tapping the row opens this activity again for that
            // training.
            gRelativeRow.Click += (sender, e) => HandleClick(s.Id.ToInt());
            container.AddView(gRelativeRow);

            TextView topRow = UIHelper.TextViewFactory.Create(this, s.Name, 0, 10.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 12, true, GravityFlags.Left);
            (topRow.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            topRow.Id = NextControlId();
            gRelativeRow.AddView(topRow);

            ImageView ivArrow2 = new ImageView(this);
            ivArrow2.Id = NextControlId();
            ivArrow2.LayoutParameters = new RelativeLayout.LayoutParams(20.Pixels(), 20.Pixels());
            ((RelativeLayout.LayoutParams)ivArrow2.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
            ((RelativeLayout.LayoutParams)ivArrow2.LayoutParameters).SetMargins(0.Pixels(), 10.Pixels(), 10.Pixels(), 0.Pixels());
            ivArrow2.SetImageResource(Resource.Drawable.ArrowRight_Orange);
            ivArrow2.SetScaleType(ImageView.ScaleType.CenterInside);
            gRelativeRow.AddView(ivArrow2);

            hLine = new RelativeLayout(this);
            hLine.LayoutParameters = new RelativeLayout.LayoutParams(-1, 1.Pixels());
            ((RelativeLayout.LayoutParams)hLine.LayoutParameters).AddRule(LayoutRules.AlignParentBottom);
            ((RelativeLayout.LayoutParams)hLine.LayoutParameters).SetMargins(0.Pixels(), 10.Pixels(), 0.Pixels(), 0.Pixels());
            hLine.Id = NextControlId();
            hLine.SetBackgroundColor(Color.Black);
            gRelativeRow.AddView(hLine);

            RowRelatve.Add(gRelativeRow);

            // Returns the shared container, not the row, and the caller ignores the value.
            return container;
        }

        /// <summary>
        /// Starts a new TrainingActivity without the fromgodttgang extra, so the new screen loads a
        /// single training through GetTraningById.
        /// </summary>
        public void HandleClick(int i)
        {
            Intent act = new Intent(this, typeof(TrainingActivity));
            act.PutExtra("Id", i);
            this.StartActivity(act);
        }

        private void PresentLoginView()
        {
            // The callback passed after login does nothing, so the current screen stays as it is.
            LoginPresenter.Present(this, () => { });
        }

        void Handle_LoginView_Close(object sender, EventArgs e)
        {
            // Closing the login view dismisses the global popup, which in turn raises its dismiss
            // event.
            GlobalUI.Instance.PopupWindow.Dismiss();
        }

        private void LoginView_DismissEventsEvent(object sender, EventArgs e)
        {

            // If the login view was closed with a follow-up action, cleanup waits 1500 ms.
            // Otherwise it runs at once.
            if (loginView.ActionAfterDismiss != BaseLoginView.DismissAction.None)
            {

                new Handler().PostDelayed(() =>
                {
                    FinalizeLoginView();
                }, 1500);
            }
            else
                FinalizeLoginView();
        }

        /// <summary>
        /// Detaches the handlers, cleans up the login view, disposes the global popup and sets the
        /// global reference to null, so later code sees no open popup. Any exception during these
        /// steps is caught and ignored.
        /// </summary>
        private void FinalizeLoginView()
        {
            try
            {
                loginView.Close -= Handle_LoginView_Close;
                loginView.CleanUp();

                GlobalUI.Instance.With(gi =>
                {
                    gi.PopupWindow.DismissEvent -= LoginView_DismissEventsEvent;
                    gi.PopupWindow.Dispose();
                    gi.PopupWindow = null;
                });
            }
            catch (Exception)
            {

            }
        }

    }
}
