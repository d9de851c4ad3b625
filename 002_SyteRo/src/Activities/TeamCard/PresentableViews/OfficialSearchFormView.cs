/*
 * Builds a search screen for picking match officials on a team card. A scrolling form of name, ID,
 * passport, gender and address fields sends a search through the team-card view model. A non-empty
 * result replaces the form with a list whose rows carry four role checkboxes. The form and the
 * results view are created lazily on first use and then switched between visible and gone, with
 * the title-bar search button shown only over the results. Ticking a checkbox inserts or deletes
 * that role for the person through the view model, and every callback is posted back to the main
 * looper before it touches views.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.TeamCard.PresentableViews;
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
using static SyteRo.Helper.UIHelper.ComboButtonFactory;
using ComboButton = SyteRo.CustomUIControl.ComboButton;
using EditText = Android.Widget.EditText;
using LayoutParams = Android.Views.ViewGroup.LayoutParams;

namespace SyteRo.Activities.TeamCard.PresentableViews
{
    /// <summary>
    /// Search results, the selected team side, the match and the team-card id are read from the
    /// view model taken from Global in each constructor, not kept in this class; picker choices
    /// live in the two integer fields.
    /// </summary>
    class OfficialSearchFormView : PresentableView
    {
        private readonly TeamCardViewModel viewModel;

        #region Fields

        private HorizontalNavigationScrollView horizontalScrollView = null;
        /// <summary>
        /// Both views are built lazily by ShowSearchForm and ShowSearchResult, so null means not
        /// built yet; the results view is anchored to the right of the form through the form's Id.
        /// </summary>
        private ScrollView searchFormView = null;
        private RelativeLayout searchResultView = null;
        /// <summary>
        /// Assigned through the out parameter of the list factory the first time results are shown;
        /// after that only its adapter is replaced.
        /// </summary>
        private ExtendedListView searchResultListView = null;
        private LinearLayout scrollViewContent = null;

        private UserInputControl<EditText, RelativeLayout.LayoutParams> nameInput = null;
        private UserInputControl<ComboButton, RelativeLayout.LayoutParams> genderButton = null;
        private UserInputControl<EditText, RelativeLayout.LayoutParams> addressInput = null;
        private UserInputControl<EditText, RelativeLayout.LayoutParams> personIdInput = null;
        private UserInputControl<ComboButton, RelativeLayout.LayoutParams> passportButton = null;
        private ShinyButton searchButton = null;
        /// <summary>
        /// These are the spinners behind the two combo buttons. On OS major version 4 or later each
        /// is the combo's own inner spinner; otherwise it is one hidden spinner added to
        /// contentLayout once and reset each time it is reused.
        /// </summary>
        private ExtendedSpinner genderPicker = null;
        private ExtendedSpinner passportPicker = null;

        private Activity activityContext = null;
        /// <summary>
        /// Title-bar button that leads back from the results to the form; it is hidden whenever the
        /// form is showing.
        /// </summary>
        private View searchBtn = null;

        #region 

        private readonly int inputHeight = 70.Pixels();

        #endregion

        /// <summary>
        /// -1 means no gender filter; any other value is the Id of the chosen
        /// GlobalUI.Instance.GenderList entry.
        /// </summary>
        private int selectedGenderId = -1;
        /// <summary>
        /// -1 means not chosen, and 0 and 1 stand for the second and third picker rows; Search
        /// swaps 0 and 1 before sending.
        /// </summary>
        private int selectedPassportIndex = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes a null action to the base, so Close has no extra callback to run.
        /// </summary>
        public OfficialSearchFormView(Activity context) : base(context, (Action)null)
        {
            this.activityContext = context;

            this.viewModel = Global.GetTeamCardViewModel();
        }

        /// <summary>
        /// onSubmit goes to the base class and is invoked by Close after the base close returns.
        /// </summary>
        public OfficialSearchFormView(Activity context, Action onSubmit) : base(context, onSubmit)
        {
            this.activityContext = context;

            this.viewModel = Global.GetTeamCardViewModel();
        }

        /// <summary>
        /// Every show logs a page view, after the base show has run.
        /// </summary>
        public override void Show()
        {
            base.Show();
            GATrack();
        }

        /// <summary>
        /// The submit callback runs after base.Close returns, on every close that reaches this
        /// method.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if (onSubmit != null)
                onSubmit();
        }
        #endregion

        #region Class methods

        /// <summary>
        /// Sets up the title and both title-bar buttons, then opens straight onto the form. The
        /// search button starts hidden because its only use is to leave the results.
        /// </summary>
        protected override void InitView()
        {
            FindViewById<TextView>(Resource.Id.TitleLabel).Text = TXT.Get("search", "officials").ToUpper();

            View closeBtn = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(Context, TXT.Get("close"));
            FindViewById<RelativeLayout>(Resource.Id.ControlGroup).AddView(closeBtn);
            closeBtn.Click += (sender, e) => Close();

            searchBtn = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarLeftTextButton(Context, TXT.Get("search"));
            FindViewById<RelativeLayout>(Resource.Id.ControlGroup).AddView(searchBtn);
            searchBtn.Click += (sender, e) => ShowSearchForm();
            searchBtn.Gone();

            ShowSearchForm();
        }

        private void GoToSubview(ViewGroup v)
        {
            GoToSubview(v, 0);
        }

        /// <summary>
        /// The scroll is posted to a Handler on the calling thread's looper, so it runs after the
        /// current message has finished and v.Left reflects the layout. A positive delay waits that
        /// many milliseconds first; zero or a negative delay takes the plain-post path.
        /// </summary>
        private void GoToSubview(ViewGroup v, long delayMS)
        {
            if (delayMS > 0)
            {
                new Handler().PostDelayed(() =>
                {
                    horizontalScrollView.ScrollTo(v.Left, 0);
                }, delayMS);
            }
            else
            {
                new Handler().Post(() =>
                {
                    horizontalScrollView.ScrollTo(v.Left, 0);
                });
            }
        }

        /// <summary>
        /// The first call builds the whole form into a vertical LinearLayout inside a ScrollView.
        /// Later calls skip the build, so typed text and picker choices remain when the user comes
        /// back from the results.
        /// </summary>
        private void ShowSearchForm()
        {
            if (searchFormView == null)
            {
                searchFormView = new ScrollView(Context);
                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                searchFormView.LayoutParameters = lp;
                searchFormView.VerticalFadingEdgeEnabled = false;
                // The form's Id is needed later so the results view can be laid out to its right.
                searchFormView.Id = NextControlId();
                contentLayout.AddView(searchFormView);

                scrollViewContent = new LinearLayout(Context);
                scrollViewContent.Orientation = Orientation.Vertical;
                FrameLayout.LayoutParams fl = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
                scrollViewContent.LayoutParameters = fl;
                searchFormView.AddView(scrollViewContent);

                int margin = 8.Pixels();

                // Each input is a labelled control whose inner widget is Control; margins are set
                // on its RelativeLayout params before it is added to the column.
                nameInput = new UserInputControl<EditText, RelativeLayout.LayoutParams>(Context, 0, 0, LayoutParams.MatchParent, inputHeight, Orientation.Vertical, TXT.Get("name"), string.Empty);
                nameInput.Control.SetSingleLine(true);
                nameInput.Control.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
                (nameInput.LayoutParameters as RelativeLayout.LayoutParams)!.SetMargins(0, margin * 2, 0, margin);
                nameInput.Id = NextControlId();
                scrollViewContent.AddView(nameInput);

                personIdInput = new UserInputControl<EditText, RelativeLayout.LayoutParams>(Context, 0, 0, LayoutParams.MatchParent, inputHeight, Orientation.Vertical, "Håndbold-ID", string.Empty);
                personIdInput.Control.SetSingleLine(true);
                (personIdInput.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, controlId);
                    lp.SetMargins(0, margin * 2, 0, margin);
                });
                personIdInput.Id = NextControlId();
                scrollViewContent.AddView(personIdInput);

                // The passport and gender combo buttons are built with the activity rather than
                // Context, and they open spinners instead of taking typed text.
                passportButton = new UserInputControl<ComboButton, RelativeLayout.LayoutParams>(activityContext, 0, 0, LayoutParams.MatchParent, 68.Pixels(), Orientation.Vertical, "Håndboldpas", TXT.Get("not_chosen"));
                (passportButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, controlId);
                    lp.SetMargins(0, margin, 0, margin);
                });
                passportButton.Id = NextControlId();
                scrollViewContent.AddView(passportButton);
                // The sender is the combo button itself, which the picker method uses to reach its
                // inner spinner.
                passportButton.Control.Click += (s, e) => ShowPassportPickerSheet((ComboButton)s);

                genderButton = new UserInputControl<ComboButton, RelativeLayout.LayoutParams>(activityContext, 0, 0, LayoutParams.MatchParent, 68.Pixels(), Orientation.Vertical, TXT.Get("gender"), TXT.Get("not_chosen"));
                (genderButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.SetMargins(0, margin, 0, margin));
                genderButton.Id = NextControlId();
                scrollViewContent.AddView(genderButton);
                genderButton.Control.Click += (s, e) => ShowGenderPicker((ComboButton)s);

                addressInput = new UserInputControl<EditText, RelativeLayout.LayoutParams>(Context, 0, 0, LayoutParams.MatchParent, inputHeight, Orientation.Vertical, TXT.Get("address"), string.Empty);
                addressInput.Control.SetSingleLine(true);
                addressInput.Control.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
                (addressInput.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.SetMargins(0, margin, 0, margin));
                addressInput.Id = NextControlId();
                scrollViewContent.AddView(addressInput);

                searchButton = new ShinyButton(context: Context, title: TXT.Get("search"), fontSize: 20)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 60.Pixels())
                };
                (searchButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.SetMargins(20.Pixels(), margin * 3, 20.Pixels(), margin));
                scrollViewContent.AddView(searchButton);
                // This in-form button runs the search; the title-bar search button only returns to
                // this form.
                searchButton.Click += (s, e) => Search();
            }

            // These visibility switches run on every call, whether or not the form was just built;
            // the null-conditional calls cover a results view and title button that may not exist
            // yet.
            searchFormView?.Visible();
            searchResultView?.Gone();
            searchBtn?.Gone();
        }

        /// <summary>
        /// Built once as a RelativeLayout as wide as the display, placed to the right of the form
        /// in contentLayout. It holds a rounded list of five columns whose weights, 50 plus four
        /// times 12.5, add up to the total of 100.
        /// </summary>
        private void ShowSearchResult()
        {
            if (searchResultView == null)
            {
                searchResultView = new RelativeLayout(Context);
                searchResultView.LayoutParameters = new RelativeLayout.LayoutParams(GlobalUI.Instance.Display.Metrics.WidthPixels, LayoutParams.MatchParent);
                (searchResultView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, searchFormView.Id);
                contentLayout.AddView(searchResultView);

                if (searchResultListView == null)
                {
                    // The columns are the person and the four role checkboxes A to D; the factory
                    // hands the inner list back through searchResultListView.
                    var listView = UIHelper.ListViewFactory.CreateRoundedExtended(Context, GlobalUI.Instance.BaseSideMargin, new string[] { "Person", "A", "B", "C", "D" }, new GravityFlags[] { GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Center, GravityFlags.Center, GravityFlags.Center, GravityFlags.Center },
                        new int[] { 15.Pixels(), -15.Pixels(), 0, 0, 0 },
                        new float[] { 50f, 12.5f, 12.5f, 12.5f, 12.5f }, 100f, out searchResultListView);
                    searchResultListView.ScrollingCacheEnabled = false;
                    searchResultView.AddView(listView);
                }

                // A fresh adapter over the view model's current result list is set on every show,
                // in both branches, so each new search is reflected in the list.
                searchResultListView.Adapter = new SearchResultListAdapter(this, viewModel.ResponsibleSearchResult);
            }
            else
            {
                searchResultListView.Adapter = new SearchResultListAdapter(this, viewModel.ResponsibleSearchResult);
            }

            searchFormView?.Gone();
            searchResultView?.Visible();
            searchBtn?.Visible();
        }

        /// <summary>
        /// Shared handler for every row checkbox; the checkbox's Tag tells ChangeResponsible which
        /// role and which person it stands for.
        /// </summary>
        private void HandleListRowCheckBoxClicked(object sender, EventArgs e)
        {
            CheckBox<RelativeLayout.LayoutParams> checkbox = (CheckBox<RelativeLayout.LayoutParams>)sender;
            ChangeResponsible(checkbox);
        }

        /// <summary>
        /// Collects the form values, starts the button's progress wheel and hands both outcome
        /// callbacks to SearchResponsible.
        /// </summary>
        private void Search()
        {
            StartButtonProgress();

            // The stored index is swapped between 0 and 1 before sending, and -1 passes unchanged.
            // Picking the second picker row stores 0 and sends 1; picking the third row stores 1
            // and sends 0.
            var passportIndex = selectedPassportIndex;
            if (selectedPassportIndex == 0)
                passportIndex = 1;
            else if (selectedPassportIndex == 1)
                passportIndex = 0;

            // Text fields are trimmed and passed through ToZeroIfEmpty. The team id is the home or
            // away team of the match, depending on which side is selected.
            viewModel.SearchResponsible(nameInput.Control.Text.Trim().ToZeroIfEmpty(),
                selectedGenderId,
                addressInput.Control.Text.Trim().ToZeroIfEmpty(),
                viewModel.SelectedSide == TeamCardViewModel.TeamSide.Home ? viewModel.Match.HomeTeamId : viewModel.Match.AwayTeamId,
                personIdInput.Control.Text.Trim().ToZeroIfEmpty(),
                passportIndex.Clamp(-1, int.MaxValue),
                () =>
                {
                    // Callbacks are posted to the main looper, so stopping the progress wheel and
                    // showing dialogs happen on the UI thread, whichever thread invokes them.
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        StopButtonProgress();

                        // A null or empty result keeps the form showing and raises an alert
                        // instead of an empty list.
                        if (viewModel.ResponsibleSearchResult.NotNullAndAny())
                        {
                            ShowSearchResult();
                            return;
                        }

                        DialogHelper.ShowAlertDialog(Context, TXT.Get("searchresult_empty"), "");
                    });
                },
                () =>
                {
                    // On failure the form stays as it was, ready for another try, and a server
                    // error alert is shown.
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        StopButtonProgress();

                        DialogHelper.ShowAlertDialog(Context, TXT.Get("data_loading_error"),
                            TXT.Get("server_error"));
                    });
                });
        }

        /// <summary>
        /// Toggles one role for one person. The checkbox's RowData holds the official id for its
        /// column and the person the row was last bound to. The view model maps that id to a flag
        /// bit, and the person's current flags decide between insert and delete. After every
        /// outcome the list is redrawn, so each box ends up showing the person's flags again.
        /// </summary>
        private void ChangeResponsible(CheckBox<RelativeLayout.LayoutParams> checkbox)
        {
            try
            {
                // Clearing the box first means it shows unchecked while the request runs; GetView
                // later sets it again from the flags.
                checkbox.Checked = false;

                checkbox.StartProgress(CustomUIControl.ProgressView.WheelColor.Black).With(p =>
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent));

                var responsible = ((checkbox.Tag as RowData).Responsible);
                var officialId = (checkbox.Tag as RowData).OfficialId;
                var officialFlag = viewModel.GetTeamCardOfficialFlag(officialId);

                // For example, column B carries official id 1. If the person's flags lack the bit
                // mapped from 1, an insert is sent; otherwise a delete is sent.
                if (!responsible.OfficialTypeFlags.Has(officialFlag))
                {
                    viewModel.InsertOfficial(officialId, responsible.Id, (response) =>
                    {
                        new Handler(Looper.MainLooper).Post(() =>
                        {
                            checkbox.StopProgress();

                            // A positive Value counts as success; zero or a negative Value shows
                            // the response message as an error.
                            if (response.Value > 0)
                            {
                                // On success the positive value becomes the view model's
                                // TeamCardID, which GATrack reports on later shows.
                                viewModel.TeamCardID = response.Value;
                                // The role is added to the person's flags, as the card keeps
                                // any other role this person holds.
                                responsible.OfficialTypeFlags |= officialFlag;
                                // The card's officials are fetched again, so a new search ticks them.
                                viewModel.GetTeamCardResponsible(true, () => { }, () => { });

                                // Only one person in the results may hold the role, so everyone
                                // else with the bit has it removed. The Has filter ensures the bit
                                // is set, so the subtraction clears exactly that bit.
                                viewModel.ResponsibleSearchResult.Where(item => item.OfficialTypeFlags.Has(officialFlag) && item != responsible)
                                    .ForEach(i => i.OfficialTypeFlags -= (int)officialFlag);

                                ((searchResultListView.Adapter as SearchResultListAdapter) as ArrayAdapter).NotifyDataSetChanged();
                            }
                            else
                            {
                                DialogHelper.ShowAlertDialog(Context, response.Message, TXT.Get("error"));
                            }
                        });
                    },
                    () =>
                    {
                        // On a failed request the flags are untouched, so redrawing puts the box
                        // back to its earlier state.
                        new Handler(Looper.MainLooper).Post(() =>
                        {
                            checkbox.StopProgress();
                            ((searchResultListView.Adapter as SearchResultListAdapter) as ArrayAdapter).NotifyDataSetChanged();
                        });
                    });
                }
                else
                {
                    // Deleting needs only the official id, not the person.
                    viewModel.DeleteOfficial(officialId, (response) =>
                    {
                        new Handler(Looper.MainLooper).Post(() =>
                        {
                            checkbox.StopProgress();

                            if (response.Value > 0)
                            {
                                // This branch is reached only when the bit is set, so subtracting
                                // it clears just that bit.
                                responsible.OfficialTypeFlags -= (int)officialFlag;
                                // The card's officials are fetched again, as after an insert, and
                                // the empty callbacks ignore the outcome.
                                viewModel.GetTeamCardResponsible(true, () => { }, () => { });

                                ((searchResultListView.Adapter as SearchResultListAdapter) as ArrayAdapter).NotifyDataSetChanged();
                            }
                            else
                            {
                                DialogHelper.ShowAlertDialog(Context, response.Message, TXT.Get("error"));
                            }
                        });
                    },
                    () =>
                    {
                        new Handler(Looper.MainLooper).Post(() =>
                        {
                            checkbox.StopProgress();
                            ((searchResultListView.Adapter as SearchResultListAdapter) as ArrayAdapter).NotifyDataSetChanged();
                        });
                    });
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Disabling the button keeps a second tap from starting another search while one runs; the
        /// white wheel sits near the button's right edge.
        /// </summary>
        private void StartButtonProgress()
        {
            searchButton.IsEnabled = false;

            searchButton.StartProgress(CustomUIControl.ProgressView.WheelColor.White).With(p =>
            {
                (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 30.Pixels();
            });
        }

        /// <summary>
        /// Undoes StartButtonProgress; both search outcomes call it on the main looper.
        /// </summary>
        private void StopButtonProgress()
        {
            searchButton.With(btn =>
            {
                btn.IsEnabled = true;
                btn.StopProgress();
            });
        }

        /// <summary>
        /// Points passportPicker at a spinner, fills it with three fixed rows, selects the row for
        /// the current choice and opens it with PerformClick. The chosen row comes back through
        /// HandleOnPassportPickerItemSelected.
        /// </summary>
        private void ShowPassportPickerSheet(ComboButton combo)
        {
            // On OS major version 4 or later the combo's inner spinner is used and its handler is
            // attached again on each open. Older versions get one hidden spinner in contentLayout,
            // created once and reset on later opens.
            if (Global.Instance.OSVersion.Major >= 4)
            {
                passportPicker = combo.InnerSpinner;

                if (passportPicker != null)
                {
                    passportPicker.Visible();
                    passportPicker.ItemSelectedAction = new Action<int>(selectedIndex => HandleOnPassportPickerItemSelected(selectedIndex));
                }
            }
            else
            {
                if (passportPicker == null)
                {
                    passportPicker = new ExtendedSpinner(Context);
                    passportPicker.Visibility = ViewStates.Invisible;
                    contentLayout.AddView(passportPicker);
                    passportPicker.ItemSelectedAction = new Action<int>(selectedIndex => HandleOnPassportPickerItemSelected(selectedIndex));
                }
                else
                {
                    passportPicker.Reset();
                }

            }

            #region 

            var source = new List<string>
            {
                TXT.Get("not_chosen"),
                "Aktiveret",
                "Ikke aktiveret"
            };

            var adapter = UIHelper.ComboButtonFactory.CreateAdapter(Context);

            foreach (var entry in source)
                adapter.Add(entry);

            passportPicker.Prompt = TXT.Get("pick") + " håndboldpas status";

            passportPicker.Adapter = adapter;
            // Selects the row for the stored choice: -1 maps to row 0, 0 to row 1 and 1 to row 2.
            passportPicker.SetSelection(selectedPassportIndex == -1 ? 0 : selectedPassportIndex + 1);

            passportPicker.PerformClick();
            #endregion
        }

        /// <summary>
        /// Maps picker rows back to the stored index and the button text: row 0 gives -1, row 1
        /// gives 0, and any other row gives 1. Any exception is written to the console instead of
        /// being thrown.
        /// </summary>
        private void HandleOnPassportPickerItemSelected(int index)
        {
            try
            {
                if (index == 0)
                {
                    selectedPassportIndex = -1;
                    passportButton.Control.SetText(TXT.Get("not_chosen"));
                }
                else if (index == 1)
                {
                    selectedPassportIndex = 0;
                    passportButton.Control.SetText("Aktiveret");
                }
                else
                {
                    selectedPassportIndex = 1;
                    passportButton.Control.SetText("Ikke aktiveret");
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Follows the same flow as the passport picker. Its rows are a not-chosen entry followed
        /// by each GlobalUI gender in list order, so row n stands for GenderList[n - 1].
        /// </summary>
        private void ShowGenderPicker(ComboButton combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                genderPicker = combo.InnerSpinner;

                if (genderPicker != null)
                {
                    genderPicker.Visible();
                    genderPicker.ItemSelectedAction = new Action<int>(selectedIndex => HandleOnGenderPickerItemSelected(selectedIndex));
                }
            }
            else
            {
                if (genderPicker == null)
                {
                    genderPicker = new ExtendedSpinner(Context);
                    genderPicker.Visibility = ViewStates.Invisible;
                    contentLayout.AddView(genderPicker);
                    genderPicker.ItemSelectedAction = new Action<int>(selectedIndex => HandleOnGenderPickerItemSelected(selectedIndex));
                }
                else
                {
                    genderPicker.Reset();
                }
            }

            #region 

            var source = new List<string>();
            source.Add(TXT.Get("not_chosen"));

            foreach (var entry in GlobalUI.Instance.GenderList)
                source.Add(entry.DisplayText);

            var adapter = UIHelper.ComboButtonFactory.CreateAdapter(Context);

            foreach (var entry in source)
                adapter.Add(entry);

            genderPicker.Prompt = TXT.Get("pick", "gender");

            genderPicker.Adapter = adapter;
            // FindIndex gives -1 when no gender's Id matches, so the +1 lands on row 0. A match at
            // list position 2 selects row 3.
            genderPicker.SetSelection(
                GlobalUI.Instance.GenderList.FindIndex((SpinnerItemData g) => g.Id.ToInt() == selectedGenderId) + 1);

            genderPicker.PerformClick();
            #endregion
        }

        /// <summary>
        /// Row 0 clears the filter to -1; any other row takes the Id and display text from
        /// GenderList at the row minus one.
        /// </summary>
        private void HandleOnGenderPickerItemSelected(int index)
        {
            try
            {
                if (index == 0)
                {
                    selectedGenderId = -1;
                    genderButton.Control.SetText(TXT.Get("not_chosen"));
                }
                else
                {
                    selectedGenderId = GlobalUI.Instance.GenderList[index - 1].Id.ToInt();
                    genderButton.Control.SetText(GlobalUI.Instance.GenderList[index - 1].DisplayText);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reports a page view with the current TeamCardID; any exception is caught, so tracking
        /// cannot stop Show.
        /// </summary>
        void GATrack()
        {
            try
            {
                AppAnalyticsTracker.TrackPageView("TeamCard/Search/OfficialSearchForm",
                    new AlreTor.Analytics.Core.AnalyticsTrackingParameter("TeamCardId", viewModel.TeamCardID));
            }
            catch (Exception) { }
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Tag object for a role checkbox; it derives from Java.Lang.Object because a view's Tag
        /// must be a Java object. OfficialId is fixed when the row is created, and Responsible is
        /// reassigned on each bind.
        /// </summary>
        private class RowData : Java.Lang.Object
        {
            public int OfficialId { get; set; }
            public ResponsibleDTO Responsible { get; set; }
            public Global.TeamCardOfficial OfficialTypeFlags { get; set; }

            public RowData(int officialdId)
            {
                this.OfficialId = officialdId;
                this.OfficialTypeFlags = Global.TeamCardOfficial.None;
            }

            public RowData(int officialdId, ResponsibleDTO responsible, Global.TeamCardOfficial flags)
            {
                this.OfficialId = officialdId;
                this.Responsible = responsible;
                this.OfficialTypeFlags = flags;
            }
        }

        /// <summary>
        /// Binds each ResponsibleDTO to a row layout with name, address, year and id labels and
        /// four role checkboxes.
        /// </summary>
        public class SearchResultListAdapter : ArrayAdapter<ResponsibleDTO>
        {
            private readonly OfficialSearchFormView host;
            private readonly Context context;
            public List<ResponsibleDTO> Items { get; set; }

            public SearchResultListAdapter(OfficialSearchFormView host, List<ResponsibleDTO> items) : base(host.Context, Resource.Layout.searchuserlistitem, items)
            {
                this.host = host;
                this.context = host.Context;
                this.Items = items;
            }

            /// <summary>
            /// Rows are recycled, so only a fresh inflation creates the four checkboxes with their
            /// fixed ids, RowData tags and click handler. Every call, new or recycled, then rebinds
            /// the labels, the ticks and the Responsible in each tag to the item at position, so a
            /// reused row acts on its current person.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View v;

                if (convertView == null)
                {
                    LayoutInflater vi;
                    vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    v = vi.Inflate(Resource.Layout.searchuserlistitem, parent, false);

                    var innerLayout1 = new CheckBox<RelativeLayout.LayoutParams>(context, 30.Pixels(), new Color(230, 230, 230));
                    var innerLayout2 = new CheckBox<RelativeLayout.LayoutParams>(context, 30.Pixels(), new Color(230, 230, 230));
                    var innerLayout3 = new CheckBox<RelativeLayout.LayoutParams>(context, 30.Pixels(), new Color(230, 230, 230));
                    var innerLayout4 = new CheckBox<RelativeLayout.LayoutParams>(context, 30.Pixels(), new Color(230, 230, 230));
                    v.FindViewById<RelativeLayout>(Resource.Id.optionA).AddView(innerLayout1);
                    v.FindViewById<RelativeLayout>(Resource.Id.optionB).AddView(innerLayout2);
                    v.FindViewById<RelativeLayout>(Resource.Id.optionC).AddView(innerLayout3);
                    v.FindViewById<RelativeLayout>(Resource.Id.optionD).AddView(innerLayout4);
                    // The fixed ids let each rebind find the checkboxes again; they are looked up
                    // inside the row only.
                    innerLayout1.Id = 301;
                    innerLayout2.Id = 302;
                    innerLayout3.Id = 303;
                    innerLayout4.Id = 304;

                    // Columns A to D carry official ids 4, 1, 2 and 3, which ChangeResponsible
                    // turns into flag bits through the view model.
                    innerLayout1.Tag = new RowData(4);
                    innerLayout2.Tag = new RowData(1);
                    innerLayout3.Tag = new RowData(2);
                    innerLayout4.Tag = new RowData(3);

                    innerLayout1.Clicked += host.HandleListRowCheckBoxClicked;
                    innerLayout2.Clicked += host.HandleListRowCheckBoxClicked;
                    innerLayout3.Clicked += host.HandleListRowCheckBoxClicked;
                    innerLayout4.Clicked += host.HandleListRowCheckBoxClicked;
                }
                else
                {
                    v = convertView;
                }

                var item = Items[position];
                v.FindViewById<TextView>(Resource.Id.nameLabel).Text = item.FullName;
                v.FindViewById<TextView>(Resource.Id.addressLabel).Text = item.AddressView;
                v.FindViewById<TextView>(Resource.Id.yearLabel).Text = item.YearView;
                v.FindViewById<TextView>(Resource.Id.idLabel).Text = item.Id.ToString();
                // The id label's color comes from the item's PassportActivatedColor string, parsed
                // by Color.ParseColor.
                v.FindViewById<TextView>(Resource.Id.idLabel).SetTextColor(Color.ParseColor(item.PassportActivatedColor));

                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(301).Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Formand);
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(302).Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Scorer);
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(303).Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Tidsseddel);
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(304).Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Banelaeder);

                // Only column A's checkbox depends on IsUser; the other three are never disabled
                // here.
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(301).With(chk =>
                {
                    chk.Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Formand);
                    (chk.Tag as RowData).Responsible = Items[position];
                    chk.IsEnabled = item.IsUser;
                });
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(302).With(chk =>
                {
                    chk.Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Scorer);
                    (chk.Tag as RowData).Responsible = Items[position];
                });
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(303).With(chk =>
                {
                    chk.Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Tidsseddel);
                    (chk.Tag as RowData).Responsible = Items[position];
                });
                v.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(304).With(chk =>
                {
                    chk.Checked = item.OfficialTypeFlags.Has(Global.TeamCardOfficial.Banelaeder);
                    (chk.Tag as RowData).Responsible = Items[position];
                });

                return v;
            }
        }
        #endregion
    }
}
