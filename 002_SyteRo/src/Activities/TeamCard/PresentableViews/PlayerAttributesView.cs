/*
 * Presents an edit screen for one team card player: the name, an optional youth-player checkbox, a
 * shirt number chosen from a popup list, and buttons to save or to remove the player. The shirt
 * number exists only as the text of numberInput; the popup rewrites it through OnItemClick, and
 * PlayerNumber parses it back when saving. Save and remove both call the team card view model with
 * the player's id and disable both buttons during the call. Their results are handled on the UI
 * thread: success closes the screen and invokes onSubmit, and failure re-enables the buttons and
 * shows an error. The view is its own item-click and dismiss listener for the number popup.
 */
namespace SyteRo.Activities.TeamCard.PresentableViews
{
	using Environment = System.Environment;
	using Android.Content;
	using Android.Graphics;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using SyteRo.Classes;
	using SyteRo.CustomUIControl;
	using SyteRo.Factories;
	using SyteRo.Helper;
	using static SyteRo.Helper.UIHelper;
	using SyteRo.Views;
	using TalreLio;
	using TalreLio.DAL.WebService.AppService.DTO;
	using TalreLio.ViewModel;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	/// <summary>
	/// Implements the list popup's item-click and dismiss callbacks itself, so OnItemClick and
	/// OnDismiss below are driven by the popup built in ShowPlayerNumberPicker.
	/// </summary>
	class PlayerAttributesView : PresentableView, AdapterView.IOnItemClickListener, PopupWindow.IOnDismissListener
    {      
        #region Variable
        private TeamCardViewModel viewModel;

        private TeamCardPlayerDTO player;        		

		private UserInputControl<RoundedBackgroundTextView<RelativeLayout.LayoutParams>, LinearLayout.LayoutParams> numberInput;
        private UserInputControl<CustomUIControl.CheckBox<RelativeLayout.LayoutParams>, LinearLayout.LayoutParams> uPlayerInput;
        
        /// <summary>
        /// Reads the shirt number back from the displayed text. "-" (set by the first popup entry)
        /// gives 0 and "7" gives 7. Text that does not parse, including the empty text shown for a
        /// player without a number, also gives 0 through the catch.
        /// </summary>
        public int PlayerNumber
        {
            get
            {
                try
                {
                    var str = this.numberInput.Control.Text.Trim();
                    return str == "-" ? 0 : int.Parse(str);
                }
                catch (Exception)
                {
                    return 0;
                }                
            }
        }

        private ExtendedSpinner playerNumberPicker;

        public bool HasDispensation { get; private set; }
        public bool IsUPlayer { get; private set; }

        private ShinyButton saveButton;
        private ShinyButton deleteButton;

        /// <summary>
        /// Recreated on each open and cleared by OnDismiss; OnItemClick uses it to close the popup
        /// after a choice.
        /// </summary>
        private ListPopupWindow playerNumberPickerList;
        /// <summary>
        /// Holds the same entries in the same order as the popup's adapter, so an item position
        /// maps straight back to its text: index 0 is the no-choice entry, and index 1 onward are
        /// the available numbers.
        /// </summary>
        private List<string> availablePlayerNumbersDisplayValues;
        #endregion

        public PlayerAttributesView(Context context, string title, TeamCardPlayerDTO player, Action onSubmit)
            : base(context, title, onSubmit)
        {
            this.viewModel = Global.GetTeamCardViewModel(false);

            this.player = player;
            // The dispensation flag has no control on this screen and is passed back unchanged on
            // save; the youth flag starts as the player has it, and its checkbox changes it.
            this.HasDispensation = player.HasDispensation;
            this.IsUPlayer = player.IsUPlayer;
        }
        public override void Show()
        {
            base.Show();

            GATrack();
        }

        #region Methods (override)
        /// <summary>
        /// Builds the title bar with a close button, then a vertical column in a scroll view
        /// holding the name label, the optional checkbox, the number field and the two action
        /// buttons.
        /// </summary>
        protected override void InitView()
		{
			FindViewById<TextView>(Resource.Id.title_bar_title).Text = "REDIGER SPILLER";

			View btnCancel = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(Context, "Luk");
			FindViewById<RelativeLayout>(Resource.Id.title_bar_root).AddView(btnCancel);
			btnCancel.Click += (sender, e) => Close();

			ScrollView scrollView = new ScrollView(Context)
			{
				LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
				VerticalFadingEdgeEnabled = false
			};
			contentLayout.AddView(scrollView);

			int controlHeight = 50.Pixels();
			int gap = 10.Pixels();
			int vMargin = 8.Pixels();

			LinearLayout scrollInputRoot = new LinearLayout(Context)
			{
				LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent),
				Orientation = Orientation.Vertical
			};
			(scrollInputRoot.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
				lp.TopMargin = gap;
			});
			scrollView.AddView(scrollInputRoot);

			var nameLbl = UIHelper.TextViewFactory.Create<LinearLayout.LayoutParams>(Context,
				this.player.FullName,
				0, 0, LP.MatchParent,
				Color.White,
				18,
				true,
				GravityFlags.Center);
			(nameLbl.LayoutParameters as LinearLayout.LayoutParams).SetMargins(gap, 25.Pixels(), gap, 30.Pixels());
			scrollInputRoot.AddView(nameLbl);
			
			// When the match hides the youth-player option the checkbox is never created, so
			// a save sends the flag the player already had.
			if(viewModel.Match.HideIsUPlayer == false) ///skjul hvis den er sat til true
            {
				this.uPlayerInput = new UserInputControl<CustomUIControl.CheckBox<RelativeLayout.LayoutParams>, LinearLayout.LayoutParams>(Context,
                        0, 0, LP.MatchParent, 40.Pixels(),
                        Orientation.Horizontal,
                        TXT.Get("uPlayer"), this.player.IsUPlayer,
                        new int[] { 20.Pixels(), 13.Pixels() });
                (this.uPlayerInput.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, vMargin, 12.Pixels(), vMargin);
                scrollInputRoot.AddView(uPlayerInput);

                // IsUPlayer follows the checkbox after a click; saving without touching it sends
                // the flag the player had.
                this.uPlayerInput.Control.Clicked += (s, e) => this.IsUPlayer = this.uPlayerInput.Control.Checked;
            }
			
			// A missing number and a number of zero or less both display as empty text, which
			// PlayerNumber turns back into 0 on save.
			string numberText = "";
			if (this.player.Number.HasValue)
			{
				if (this.player.Number.Value > 0)
				{
					numberText = this.player.Number.Value.ToString();
				}
			}

            this.numberInput = new UserInputControl<RoundedBackgroundTextView<RelativeLayout.LayoutParams>, LinearLayout.LayoutParams>(Context,
                    0, 0, LP.MatchParent, controlHeight,
                    Orientation.Horizontal,
                    TXT.Get("shirt_number"), numberText);
            (this.numberInput.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, vMargin, 0, vMargin);
			// Tapping the number field opens the popup anchored to that field, so the number is
			// picked from a list rather than typed.
			scrollInputRoot.AddView(this.numberInput);
            
            (this.numberInput.Control as View).Click += (s, e) => this.ShowPlayerNumberPicker(this.numberInput.Control);

            // Save and remove are both full-width buttons, each tap routed to its own handler;
            // both are disabled together while either call runs.
            this.saveButton = new ShinyButton(Context, TXT.Get("save", "changes"), 20f)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LP.MatchParent,
                    AndroidViewExtensions.Pixels(60))
            };
            (this.saveButton.LayoutParameters as LinearLayout.LayoutParams).With(lp =>
            {
                lp.SetMargins(gap, gap * 2, gap, gap);
            });
            scrollInputRoot.AddView(this.saveButton);

            (this.saveButton as ShinyButton).Click += (s, e) => this.Submit();

            this.deleteButton = new ShinyButton(Context, TXT.Get("remove", "from", "teamcard"), 20f)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LP.MatchParent,
                    AndroidViewExtensions.Pixels(60))
            };
            (this.deleteButton.LayoutParameters as LinearLayout.LayoutParams).With(lp =>
            {
                lp.SetMargins(gap, gap, gap, gap);
            });
            scrollInputRoot.AddView(this.deleteButton);
            (this.deleteButton as ShinyButton).Click += (s, e) => this.ShowDeleteConfirmationDialog();
        }
        #endregion

        #region Methods (private)
        private void ShowPlayerNumberPicker_old()
        {
            if(this.playerNumberPicker == null)
            {
                this.playerNumberPicker = new ExtendedSpinner(Context, selectedItemPosition =>
                {
                    try
                    {
                        string str = this.playerNumberPicker.SelectedItem.ToString();
                        this.numberInput.Control.Text = str == "Intet valgt" ? "-" : str;
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }                    
                }, SpinnerMode.Dropdown);
                this.playerNumberPicker.Visibility = ViewStates.Invisible;

                this.contentLayout.AddView(this.playerNumberPicker);
            }
            else
            {
                this.playerNumberPicker.Reset();
            }

            var availablePlayerNumbers = this.player.Number.Value > 0 ?
                this.viewModel.GetAvailablePlayerNumbers(this.player.Number.Value)
                : this.viewModel.GetAvailablePlayerNumbers();

            var displayValues = new List<string> { "Intet valgt"};
            availablePlayerNumbers.ForEach(i => displayValues.Add(i.ToString()));
            
            var indexOfSelectedPlayerNumberInDisplayValues = displayValues.FindIndex(v => v == this.PlayerNumber.ToString());            

            var adapter = UIHelper.ComboButtonFactory.CreateAdapter(Context);
            foreach (var str in displayValues) adapter.Add(str);

            this.playerNumberPicker.Prompt = TXT.Get("pick", "shirt_number");
            this.playerNumberPicker.Adapter = adapter;
            this.playerNumberPicker.SetSelection(indexOfSelectedPlayerNumberInDisplayValues);

            this.playerNumberPicker.PerformClick();
        }

        /// <summary>
        /// Builds a fresh popup on every open, listing a no-choice entry followed by the numbers
        /// the view model reports as available.
        /// </summary>
        private void ShowPlayerNumberPicker(View anchorView)
        {
            // GetValueOrDefault treats a player without a number like one numbered 0, so only a
            // positive current number is passed on. A player numbered 10 calls
            // GetAvailablePlayerNumbers(10), while one with no number calls the overload without
            // arguments.
            var availablePlayerNumbers = this.player.Number.GetValueOrDefault() > 0 ?
                this.viewModel.GetAvailablePlayerNumbers(this.player.Number.Value)
                : this.viewModel.GetAvailablePlayerNumbers();
                        
            this.availablePlayerNumbersDisplayValues = new List<string> { "Intet valgt" };
            availablePlayerNumbers.ForEach(i => this.availablePlayerNumbersDisplayValues.Add(i.ToString()));            
            
            var adapter = UIHelper.ListPopupWindowFactory.CreateAdapter(Context);
            foreach (var str in this.availablePlayerNumbersDisplayValues) adapter.Add(str);

            this.playerNumberPickerList = new ListPopupWindow(Context);            
            this.playerNumberPickerList.SetAdapter(adapter);
            // A modal popup receives all touch and key input while it is shown.
            this.playerNumberPickerList.Modal = true;
            this.playerNumberPickerList.SetContentWidth(100.Pixels());                                
            this.playerNumberPickerList.AnchorView = anchorView;
            this.playerNumberPickerList.SetOnItemClickListener(this);
            this.playerNumberPickerList.Show();

            // The dismiss listener is registered after Show; OnDismiss then drops the reference,
            // and the next open builds a new popup.
            this.playerNumberPickerList.SetOnDismissListener(this);
        }

        /// <summary>
        /// Sends the player's id with the parsed shirt number and both flags; PlayerNumber yields 0
        /// when the field shows "-" or anything that does not parse.
        /// </summary>
        private void Submit()
        {
            this.StartButtonProgress(this.saveButton);            

            this.viewModel.UpdateTeamCardPlayerAttributes(this.player.Id, this.PlayerNumber, this.IsUPlayer, this.HasDispensation,
                (dbReturn) =>
            {
                // Handled on the main looper so that stopping progress, closing and onSubmit all
                // run on the UI thread; progress is stopped before the view closes.
                new Handler(Looper.MainLooper).Post(() =>
                {
                    this.StopButtonProgress();

                    Close();

                    this.onSubmit.Invoke();
                });
            }, (ex, err) =>
            {
                // On failure the screen stays open with both buttons enabled again, so the user
                // can retry the save.
                new Handler(Looper.MainLooper).Post(() =>
                {
                    this.StopButtonProgress();

                    DialogHelper.ShowAlertDialog(Context, TXT.Get("error_saving_changes") + Environment.NewLine + TXT.Get("retry_please"), TXT.Get("error"));
                });
            });
        }

        /// <summary>
        /// Asks for confirmation with the player's full name formatted into the message; disabling
        /// the buttons and calling RemoveTeamCardPlayer happen only inside the callback passed to
        /// the dialog.
        /// </summary>
        private void ShowDeleteConfirmationDialog()
        {
            DialogHelper.ShowConfirmation(Context, TXT.Get("confirm"), string.Format(TXT.Get("teamcard_remove_confirmation_message"), this.player.FullName),
                TXT.Get("remove"), TXT.Get("cancel"),
                (dialog) =>
                {
                    this.StartButtonProgress(this.deleteButton);

                    // The result path mirrors Submit: success closes the screen and calls
                    // onSubmit, while failure re-enables the buttons and shows a deletion error.
                    this.viewModel.RemoveTeamCardPlayer(this.player.Id,
                        (dbReturn) =>
                        {
                            new Handler(Looper.MainLooper).Post(() =>
                            {
                                this.StopButtonProgress();

                                Close();

                                this.onSubmit.Invoke();
                            });
                        }, (ex, err) =>
                        {
                            new Handler(Looper.MainLooper).Post(() =>
                            {
                                this.StopButtonProgress();

                                DialogHelper.ShowAlertDialog(Context, TXT.Get("error_deleting") + Environment.NewLine + TXT.Get("retry_please"), TXT.Get("error"));
                            });
                        });
                });
        }

        /// <summary>
        /// Disables both buttons whichever one was tapped, so a save and a removal cannot overlap;
        /// only the tapped button shows the wheel, at its right edge and 30 units in.
        /// </summary>
        private void StartButtonProgress(ShinyButton button)
        {                        
            this.saveButton.IsEnabled = false;           
            this.deleteButton.IsEnabled = false;                        
                        
            button.StartProgress(ProgressView.WheelColor.White)
                .With(p =>
                {
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);                    
                    (p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 30.Pixels();
                });
        }

        /// <summary>
        /// Re-enables both buttons and stops progress on both, because the caller does not say
        /// which one was started.
        /// </summary>
        private void StopButtonProgress()
        {
            this.saveButton.With(btn =>
            {
                btn.IsEnabled = true;
                btn.StopProgress();
            });
            this.deleteButton.With(btn =>
            {
                btn.IsEnabled = true;
                btn.StopProgress();
            });
        }

        /// <summary>
        /// Records a page view tagged with the team card id; any exception from tracking is caught
        /// and ignored.
        /// </summary>
        private void GATrack()
        {
            try
            {
                AppAnalyticsTracker.TrackPageView("TeamCard/PlayerAttributes", new AlreTor.Analytics.Core.AnalyticsTrackingParameter("TeamCardId", this.viewModel.TeamCardID));                
            }
            catch (Exception)
            {                
            }            
        }
        #endregion

        #region Methods (interface)
        /// <summary>
        /// Maps the tapped position back through the display list, then closes the popup. With
        /// ["Intet valgt", "4", "9"], position 0 writes "-" and position 2 writes "9".
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                string str = this.availablePlayerNumbersDisplayValues[position];
                this.numberInput.Control.Text = str == "Intet valgt" ? "-" : str;

                this.playerNumberPickerList.Dismiss();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Clears the popup reference whenever the popup closes, whether after a choice or for any
        /// other reason.
        /// </summary>
        public void OnDismiss()
        {
            this.playerNumberPickerList = null;
        }
        #endregion
    }
}
