/*
 * Builds a form that collects a first name, a last name and a birth date and adds them as a
 * fictitious player to the current team through the team card view model. InitView lays out the
 * inputs and the submit button in a scroll view and wires their clicks. The date picker writes the
 * chosen date into the birthDate field, which Submit later reads. Submit checks the three inputs
 * in order, locks the button behind a progress wheel and hands the trimmed values to the view
 * model, whose callbacks are posted to the UI thread to close the form or report an error.
 */
namespace SyteRo.Activities.TeamCard.PresentableViews
{
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Widget;
	using Android.Views;
	using SyteRo.Classes;
	using SyteRo.CustomUIControl;
	using SyteRo.Factories;
	using SyteRo.Helper;
	using SyteRo.Views;
	using TalreLio;
	using TalreLio.ViewModel;
	using System;
	
	class AddFictitiousPlayerFormView : PresentableView
    {        
        #region Variables
        /// <summary>
        /// Team card view model fetched in the constructor; it supplies TeamID for the insert and
        /// TeamCardID for tracking, and it performs the insert itself.
        /// </summary>
        private TeamCardViewModel viewModel;

        private LinearLayout scrollViewContent;

        private UserInputControl<EditText, LinearLayout.LayoutParams> firstNameInput;
        private UserInputControl<EditText, LinearLayout.LayoutParams> lastNameInput;
        private UserInputControl<ComboButton, LinearLayout.LayoutParams> birthdayInput;

        private ShinyButton submitButton;

        /// <summary>
        /// Height of each text input, converted from 70 by the Pixels extension.
        /// </summary>
        private int inputHeight = 70.Pixels();

        /// <summary>
        /// Stays null until a date is picked; Submit refuses to proceed while it is null, and once
        /// set it is the date the picker opens on.
        /// </summary>
        private DateTime? birthDate;
        /// <summary>
        /// The date the picker was opened with, kept so HandleDateSet can tell whether the user
        /// changed it.
        /// </summary>
        private DateTime tempBirthDate;

        private Activity activityContext;
        #endregion
        
		public AddFictitiousPlayerFormView(Activity context, Action onSubmit) 
			: base(context, onSubmit)
		{            
            activityContext = context;

            viewModel = Global.GetTeamCardViewModel(false);
        }

        /// <summary>
        /// Shows the view through the base class first, then records a page view.
        /// </summary>
        public override void Show()
        {
            base.Show();

            GATrack();
        }

        #region Methods (override)
        /// <summary>
        /// Builds the title bar, then stacks the two name fields, the birth date button and the
        /// submit button vertically inside a scroll view; base.InitView runs last, after every
        /// control exists.
        /// </summary>
        protected override void InitView()
		{
			FindViewById<TextView>(Resource.Id.title_bar_title).Text = TXT.Get("add", "fictitious", "player").ToUpper();

			View btnCancel = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(Context, TXT.Get("close"));
			FindViewById<RelativeLayout>(Resource.Id.title_bar_root).AddView(btnCancel);
			btnCancel.Click += (sender, e) => Close();

			ScrollView scrollView = new ScrollView(Context)
			{
				LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
				VerticalFadingEdgeEnabled = false
			};
			contentLayout.AddView(scrollView);

			scrollViewContent = new LinearLayout(Context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent),
				Orientation = Orientation.Vertical
			};
			scrollView.AddView(scrollViewContent);

			int horizontalMargin = 0;
			int verticalMargin = 8.Pixels();

			this.firstNameInput = new UserInputControl<EditText, LinearLayout.LayoutParams>(Context,
				0, 0, LP.MatchParent, this.inputHeight,
				Orientation.Vertical,
				TXT.Get("first_name"),
				string.Empty);			
			(this.firstNameInput.Control as TextView).SetSingleLine(true);
			((this.firstNameInput.LayoutParameters as LinearLayout.LayoutParams)).SetMargins(horizontalMargin, verticalMargin * 2, horizontalMargin, verticalMargin);
			this.scrollViewContent.AddView(this.firstNameInput);

			this.lastNameInput = new UserInputControl<EditText, LinearLayout.LayoutParams>(Context,
				0, 0, LP.MatchParent, this.inputHeight,
				Orientation.Vertical,
				TXT.Get("last_name"),
				string.Empty);
			(this.lastNameInput.Control as TextView).SetSingleLine(true);
			((this.lastNameInput.LayoutParameters as LinearLayout.LayoutParams)).SetMargins(horizontalMargin, verticalMargin, horizontalMargin, verticalMargin);
			this.scrollViewContent.AddView(this.lastNameInput);

			// The birth date field is a button that shows the not-chosen text until a date is
			// picked; its click opens the date picker instead of taking typed input.
			this.birthdayInput = new UserInputControl<ComboButton, LinearLayout.LayoutParams>(this.activityContext,
				0, 0, LP.MatchParent, 68.Pixels(),
				Orientation.Vertical,
				TXT.Get("birthdate"),
				TXT.Get("not_chosen"));
			((this.birthdayInput.LayoutParameters as LinearLayout.LayoutParams)).SetMargins(horizontalMargin, verticalMargin, horizontalMargin, verticalMargin);
			this.scrollViewContent.AddView(this.birthdayInput);
			(this.birthdayInput.Control as ComboButton).Click += (s, e) => this.ShowBirthDatePicker();

			this.submitButton = new ShinyButton(Context, TXT.Get("add"), 20f)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, 60.Pixels())
			};
			(this.submitButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.SetMargins(20.Pixels(), verticalMargin * 3, 20.Pixels(), verticalMargin));
			this.scrollViewContent.AddView(this.submitButton);
			this.submitButton.Click += (s, e) => this.Submit();

			base.InitView();
		}
        #endregion

        #region Methods (private)
        /// <summary>
        /// Opens a date picker on the stored birth date, or on today when none has been chosen yet.
        /// </summary>
        private void ShowBirthDatePicker()
        {
            this.tempBirthDate = this.birthDate.HasValue ? this.birthDate.Value : DateTime.Now;

            // DatePickerDialog takes a zero-based month, hence Month - 1: a stored date in March
            // (Month 3) opens the dialog on month index 2.
            DatePickerDialog datePicker = new DatePickerDialog(Context, new EventHandler<DatePickerDialog.DateSetEventArgs>(HandleDateSet), tempBirthDate.Year, tempBirthDate.Month - 1, tempBirthDate.Day);

            datePicker.SetTitle(TXT.Get("choose", "date"));
            datePicker.Show();
        }

        private void HandleDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {            
            // Stores the picked date only when its calendar day differs from the day the dialog
            // opened on; the time part is dropped on both sides before comparing.
            if (this.tempBirthDate.Date != e.Date.Date)
            {
                this.birthDate = e.Date;

                // Shows the date in the current culture's short date pattern.
                this.birthdayInput.Control.SetText(this.birthDate.Value.ToString("d"));
            }
        }

        /// <summary>
        /// Validates in a fixed order (first name, last name, birth date) and stops at the first
        /// gap with an alert naming it, so a tap produces at most one alert.
        /// </summary>
        private void Submit()
        {
            // The text is trimmed before the check, so a name made only of spaces counts as
            // missing; the same trimmed value is what gets sent.
            if (this.firstNameInput.Control.Text.Trim().IsNullEmptyOrWhiteSpace())
            {
                DialogHelper.ShowAlertDialog(Context, TXT.Get("please", "add", "first_name"), "");
                return;
            }

            if (this.lastNameInput.Control.Text.Trim().IsNullEmptyOrWhiteSpace())
            {
                DialogHelper.ShowAlertDialog(Context, TXT.Get("please", "add", "last_name"), "");
                return;
            }

            if (this.birthDate.HasValue == false)
            {
                DialogHelper.ShowAlertDialog(Context, TXT.Get("please", "add", "birthdate"), "");
                return;
            }

            // Disabling the button before the call keeps repeated taps from sending several
            // inserts while one is in flight.
            this.StartButtonProgress();

            this.viewModel.InsertFictitiousTeamCardPlayer(this.viewModel.TeamID, this.firstNameInput.Control.Text.Trim(), this.lastNameInput.Control.Text.Trim(), this.birthDate.Value,
                (dbReturn) =>
            {
                // The result is posted to the main looper so closing the form and showing dialogs
                // run on the UI thread, whatever thread the callback arrives on.
                new Handler(Looper.MainLooper).Post(() =>
                {
                    // The form closes and onSubmit fires on every success callback, even when
                    // dbReturn carries a negative value; in that case a non-blank message is shown
                    // afterwards as an info alert.
                    Close();     

                    this.onSubmit.Invoke();

                    if(dbReturn != null
                        && dbReturn.Value < 0
                        && dbReturn.Message.IsNullEmptyOrWhiteSpace() == false)
                    {
                        DialogHelper.ShowAlertDialog(Context, dbReturn.Message, TXT.Get("info"));                        
                    }
                });
            }, (ex, err) =>
            {                                
                // On failure the form stays open and the button progress is stopped, so the
                // submit button can be tapped again.
                new Handler(Looper.MainLooper).Post(() =>
                {
                    this.StopButtonProgress();
                    DialogHelper.ShowAlertDialog(Context, TXT.Get("error_processing"), TXT.Get("error"));
                });
            });
        }

        /// <summary>
        /// Disables the submit button and places a white progress wheel at its right edge,
        /// vertically centred and 30 units in from the right.
        /// </summary>
        private void StartButtonProgress()
        {                        
            this.submitButton.IsEnabled = false;

            this.submitButton.StartProgress(ProgressView.WheelColor.White)
                .With(p =>
                {
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 30.Pixels();
                });
        }

        /// <summary>
        /// Reverses StartButtonProgress; only the failure path calls it, since success closes the
        /// form.
        /// </summary>
        private void StopButtonProgress()
        {
            this.submitButton.With(btn =>
            {
                btn.IsEnabled = true;
                btn.StopProgress();
            });
        }

        /// <summary>
        /// Records a page view tagged with the team card id; any exception from tracking is caught
        /// and dropped, so Show still completes.
        /// </summary>
        private void GATrack()
        {
            try
            {
				Classes.AppAnalyticsTracker.TrackPageView("TeamCard/AddFictitiousPlayerForm", new AlreTor.Analytics.Core.AnalyticsTrackingParameter("TeamCardId", this.viewModel.TeamCardID));               
            }
            catch(Exception)
            {
                
            }            
        }
        #endregion
    }
}
