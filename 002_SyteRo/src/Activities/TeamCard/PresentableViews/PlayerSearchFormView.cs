/*
 * Builds a player search form for a team card and runs the search. The form has name and ID text
 * inputs and combo buttons for passport status, gender, division and squad, stacked in a scrolling
 * RelativeLayout above a search button. Each combo opens a spinner, and the chosen row is stored
 * in one of the selected* fields, where -1 means nothing chosen. Search turns those fields and the
 * trimmed text into a viewModel.SearchPlayers call whose callbacks are posted to the main looper;
 * they set GotResult and either close the form or show an alert. Close always invokes onSubmit
 * after the base close, so the caller reads the outcome from GotResult. Squads are fetched once
 * during InitView.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using SyteRo.Views;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using AlreTor.Analytics.Core;
using System;
using System.Collections.Generic;
using static Android.Views.ViewGroup;

namespace SyteRo.Activities.TeamCard.PresentableViews
{
    class PlayerSearchFormView : PresentableView
    {
        /// <summary>
        /// Shared team card view model: its Squads list feeds the squad picker and selection
        /// handler, and it performs both the squad fetch and the player search.
        /// </summary>
        TeamCardViewModel viewModel;
        RelativeLayout scrollViewContent;

        UserInputControl<EditText, RelativeLayout.LayoutParams> nameInput;
        UserInputControl<EditText, RelativeLayout.LayoutParams> personIdInput;
        UserInputControl<ComboButton, RelativeLayout.LayoutParams> genderButton;
        UserInputControl<ComboButton, RelativeLayout.LayoutParams> divisionButton;
        UserInputControl<ComboButton, RelativeLayout.LayoutParams> squadButton;
        UserInputControl<ComboButton, RelativeLayout.LayoutParams> passportButton;

        ShinyButton searchButton;

        ExtendedSpinner genderPicker;
        ExtendedSpinner divisionPicker;
        ExtendedSpinner squadPicker;
        ExtendedSpinner passportPicker;

        Activity activityContext;

        public bool GotResult { get; private set; }

        /// <summary>
        /// Height shared by the two text inputs; the combo rows use their own Pixels(68) height.
        /// </summary>
        int inputHeight = AndroidViewExtensions.Pixels(70);

        /// <summary>
        /// -1 means not chosen for all four fields. Division, gender and squad hold real ids taken
        /// from their lists, while the passport field holds 0 or 1, which Search translates before
        /// sending.
        /// </summary>
        int selectedDivisionId = -1;
        int selectedGenderId = -1;
        int selectedSquadId = -1;
        int selectedPassportIndex = -1;

        /// <summary>
        /// The Activity is kept separately because the combo buttons are constructed with
        /// activityContext while the other views use this.Context.
        /// </summary>
        public PlayerSearchFormView(Activity context, Action onSubmit) : base(context, onSubmit)
        {
            activityContext = context;
            viewModel = Global.GetTeamCardViewModel(false);
        }

        /// <summary>
        /// Shows a spinner on the squad button, then asks the view model for squads. The button's
        /// text is set only when the request finishes, so it stays empty until then.
        /// </summary>
        void LoadSquads()
        {
            squadButton.Control.StartProgress(ProgressView.WheelColor.White)
                .With(p =>
                {
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignLeft);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = AndroidViewExtensions.Pixels(10);
                });

            viewModel.GetSquads(
                () => //Success
                {
                    // Both callbacks post to the main looper, so the button is updated on the UI
                    // thread whichever thread the callback arrives on.
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        squadButton.Control.StopProgress();

                        if (viewModel.Squads.NotNullAndAny())
                        {
                            // The squad choice is reset whenever a non-empty list arrives, so a
                            // stored id never refers to an entry from an earlier list.
                            selectedSquadId = -1;
                            squadButton.Control.SetText(TXT.Get("not_chosen"));
                        }
                        else
                        {
                            // With a null or empty list, ShowSquadPicker refuses to open, so this
                            // text is all the user sees.
                            squadButton.Control.SetText(TXT.Get("no_squads_available_short"));
                        }
                    });
                },
                (ex, err) => //Fail
                {
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        // On failure the button shows the same no-squads text as an empty result,
                        // and an alert names squads as what failed to load.
                        squadButton.Control.SetText(TXT.Get("no_squads_available_short"));

                        squadButton.StopProgress();
                        DialogHelper.ShowAlertDialog(this.Context, TXT.Get("woops_error_while_loading_", "squads"), TXT.Get("error"));
                    });
                });
        }

        /// <summary>
        /// Disables the button, maps the form state to search arguments, and reacts on the UI
        /// thread to a result, an empty result or an error.
        /// </summary>
        void Search()
        {
            StartButtonProgress();

            // Maps the stored passport choice to the value sent. Stored 0 (Aktiveret) becomes 1,
            // stored 1 (Ikke aktiveret) becomes 0, and -1 (not chosen) is left as -1.
            var passportValue = selectedPassportIndex;
            if (selectedPassportIndex == 0)
            {
                passportValue = 1;//Active
            }
            else if(selectedPassportIndex == 1)
            {
                passportValue = 0;//Non-active
            }

            // Clamping with a floor of 0 turns each -1 not-chosen id into 0 before it is sent,
            // e.g. no gender picked gives 0. The passport floor is -1, so its not-chosen value
            // passes through unchanged.
            viewModel.SearchPlayers(nameInput.Control.Text.Trim().ToZeroIfEmpty(),
                selectedGenderId.Clamp(0, int.MaxValue),
                selectedSquadId.Clamp(0, int.MaxValue),
                selectedDivisionId.Clamp(0, int.MaxValue),
                personIdInput.Control.Text.Trim().ToZeroIfEmpty(),
                passportValue.Clamp(-1, int.MaxValue),
            (gotResult) =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    StopButtonProgress();
                    // GotResult is set before Close so that the onSubmit callback, run inside
                    // Close, already sees the new value.
                    GotResult = gotResult;
                    if (GotResult)
                    {
                        Close();
                    }
                    else
                    {
                        DialogHelper.ShowAlertDialog(this.Context, TXT.Get("searchresult_empty"), TXT.Get("info"));
                    }
                });
            },
            (ex, err) =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    StopButtonProgress();
                    // An error counts as no result, so a caller checking GotResult after a later
                    // close sees false.
                    GotResult = false;
                    DialogHelper.ShowAlertDialog(this.Context, TXT.Get("data_loading_error"), TXT.Get("server_error"));
                });
            });
        }

        /// <summary>
        /// Builds the title bar close button and the form controls in top-to-bottom order, starts
        /// analytics and the squad fetch, then runs the base initialization.
        /// </summary>
        protected override void InitView()
        {
            FindViewById<TextView>(Resource.Id.common_title_bar_title).Text = TXT.Get("search").ToUpper();

            View rightButton = new Factories.ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(this.Context, TXT.Get("close"));
            FindViewById<RelativeLayout>(Resource.Id.content_titlebar).AddView(rightButton);

            // The close button goes through Close as well, so onSubmit fires even when no search
            // ran; GotResult then keeps its last value, false by default.
            rightButton.Click += (sender, e) => { Close(); };


            // The fading edge is disabled, and a RelativeLayout inside the scroll view holds all
            // the controls so that the form can scroll as one block.
            ScrollView scrollView = new ScrollView(this.Context);
            scrollView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            scrollView.VerticalFadingEdgeEnabled = false;
            contentLayout.AddView(scrollView);

            scrollViewContent = new RelativeLayout(this.Context);
            scrollViewContent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            scrollView.AddView(scrollViewContent);

            // No horizontal margin and 8 px-converted vertical spacing. The two text inputs get
            // double top spacing (16) and the search button triple (24).
            int mH = 0;
            int mV = AndroidViewExtensions.Pixels(8);

            nameInput = new UserInputControl<EditText, RelativeLayout.LayoutParams>(this.Context, 0, 0, LP.MatchParent, inputHeight, Android.Widget.Orientation.Vertical, TXT.Get("name"), string.Empty);
            nameInput.Control.SetSingleLine();
            (nameInput.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(mH, mV * 2, mH, mV);
            nameInput.Id = NextControlId();
            scrollViewContent.AddView(nameInput);

            personIdInput = new UserInputControl<EditText, RelativeLayout.LayoutParams>(this.Context, 0, 0, LP.MatchParent, inputHeight, Android.Widget.Orientation.Vertical, "Håndbold-ID", string.Empty);
            personIdInput.Control.SetSingleLine();
            (personIdInput.LayoutParameters as RelativeLayout.LayoutParams).With(lp => 
            {
                // Every control after the first is anchored Below controlId from the base view.
                // The Id of each control is assigned with NextControlId only after this rule is
                // added, so the stacking order follows the order of these blocks.
                lp.AddRule(LayoutRules.Below, controlId);
                lp.SetMargins(mH, mV * 2, mH, mV);
            });
            personIdInput.Id = NextControlId();
            scrollViewContent.AddView(personIdInput);

            passportButton = new UserInputControl<ComboButton, RelativeLayout.LayoutParams>(activityContext, 0, 0, LP.MatchParent, AndroidViewExtensions.Pixels(68), Android.Widget.Orientation.Vertical, "Håndboldpas", TXT.Get("not_chosen"));
            (passportButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, controlId);
                lp.SetMargins(mH, mV, mH, mV);
            });
            passportButton.Id = NextControlId();
            scrollViewContent.AddView(passportButton);
            // Each combo button opens its own picker, passing the clicked ComboButton so that its
            // inner spinner can be used on newer OS versions.
            passportButton.Control.Click += (s, e) => { ShowPassportPickerSheet(s as ComboButton); };

            genderButton = new UserInputControl<ComboButton, RelativeLayout.LayoutParams>(activityContext, 0, 0, LP.MatchParent, AndroidViewExtensions.Pixels(68), Android.Widget.Orientation.Vertical, TXT.Get("gender"), TXT.Get("not_chosen"));
            (genderButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, controlId);
                lp.SetMargins(mH, mV, mH, mV);
            });
            genderButton.Id = NextControlId();
            scrollViewContent.AddView(genderButton);
            genderButton.Control.Click += (s, e) => { ShowGenderPicker(s as ComboButton); };

            divisionButton = new UserInputControl<ComboButton, RelativeLayout.LayoutParams>(activityContext, 0, 0, LP.MatchParent, AndroidViewExtensions.Pixels(68), Android.Widget.Orientation.Vertical, TXT.Get("year2"), TXT.Get("not_chosen"));
            (divisionButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, controlId);
                lp.SetMargins(mH, mV, mH, mV);
            });
            divisionButton.Id = NextControlId();
            scrollViewContent.AddView(divisionButton);
            divisionButton.Control.Click += (s, e) => { ShowDivisionPicker(s as ComboButton); };

            // The squad button starts with empty text; LoadSquads fills it in once the fetch
            // succeeds or fails.
            squadButton = new UserInputControl<ComboButton, RelativeLayout.LayoutParams>(activityContext, 0, 0, LP.MatchParent, AndroidViewExtensions.Pixels(68), Android.Widget.Orientation.Vertical, TXT.Get("squad"), "");
            (squadButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, controlId);
                lp.SetMargins(mH, mV, mH, mV);
            });
            squadButton.Id = NextControlId();
            scrollViewContent.AddView(squadButton);
            squadButton.Control.Click += (s, e) => { ShowSquadPicker(s as ComboButton); };

            searchButton = new ShinyButton(this.Context, TXT.Get("search"), 20);
            searchButton.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, AndroidViewExtensions.Pixels(60));
            (searchButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, controlId);
                lp.SetMargins(AndroidViewExtensions.Pixels(20), mV * 3, AndroidViewExtensions.Pixels(20), mV);
            });
            scrollViewContent.AddView(searchButton);
            // No Id is assigned to the search button, and nothing is anchored below it.
            searchButton.Click += (s, e) => { Search(); };

            GATrack();
            // LoadSquads must run after squadButton exists because it starts a progress spinner on
            // that control straight away.
            LoadSquads();
            base.InitView();
        }

        /// <summary>
        /// Closes through the base class, then always notifies the owner through onSubmit, whether
        /// the close came from a successful search or the close button.
        /// </summary>
        public override void Close()
        {
            base.Close();
            onSubmit();
        }

        void StartButtonProgress()
        {
            // The button is disabled while a search is pending, so repeated taps do not start
            // overlapping searches. StopButtonProgress re-enables it on both success and error.
            searchButton.IsEnabled = false;
            searchButton.StartProgress(ProgressView.WheelColor.White)
                .With(p =>
                {
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignRight);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                    (p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = AndroidViewExtensions.Pixels(30);
                });
        }

        void StopButtonProgress()
        {
            searchButton.With(btn =>
            {
                btn.IsEnabled = true;
                btn.StopProgress();
            });
        }

        /// <summary>
        /// The same three-way pattern is used for every picker. On OS major version 4 or higher it
        /// uses the combo's own inner spinner and rebinds its selection callback on each open. On
        /// older versions it creates one hidden spinner in contentLayout the first time and resets
        /// it on later opens.
        /// </summary>
        void ShowPassportPickerSheet(ComboButton combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                passportPicker = combo.InnerSpinner;
                if (passportPicker != null)
                {
                    passportPicker.Visible();
                    passportPicker.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnPassportPickerItemSelected(selectedIndex);
                    };
                }
            }
            else if (passportPicker == null)
            {
                // The hidden spinner exists only to show its selection popup; it stays invisible,
                // and the callback wiring happens only at creation.
                passportPicker = new ExtendedSpinner(this.Context);
                passportPicker.Visibility = ViewStates.Invisible;
                contentLayout.AddView(passportPicker);

                passportPicker.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnPassportPickerItemSelected(selectedIndex);
                };
            }
            else
            {
                passportPicker.Reset();
            }


            // Row order matters: HandleOnPassportPickerItemSelected maps row 0 to not chosen, row
            // 1 to Aktiveret and any other row to Ikke aktiveret.
            var displayValues = new List<string>() { 
                TXT.Get("not_chosen"),
                "Aktiveret",
                "Ikke aktiveret"
            };

            var adapter = ComboButtonFactory.CreateAdapter(this.Context);
            displayValues.ForEach(s => adapter.Add(s));

            passportPicker.Prompt = $"{TXT.Get("pick")} håndboldpas status";
            passportPicker.Adapter = adapter;
            // Converts the stored choice back to a row: -1 gives row 0, stored 0 gives row 1 and
            // stored 1 gives row 2.
            passportPicker.SetSelection(selectedPassportIndex == -1 ? 0 : (selectedPassportIndex + 1));
            // PerformClick opens the spinner's selection popup straight away, so one tap on the
            // combo shows the choices.
            passportPicker.PerformClick();
        }

        /// <summary>
        /// Row index is shifted down by one into the stored value (row 1 becomes 0, row 2 becomes
        /// 1), and the button text is updated to match.
        /// </summary>
        void HandleOnPassportPickerItemSelected(int index)
        {
            try
            {
                if (index == 0)
                {
                    selectedPassportIndex = -1;
                    passportButton.Control.SetText(TXT.Get("not_chosen"));
                }
                else if(index == 1)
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
            catch (Exception ex)
            {
                // Any exception while handling a selection is written to the console and
                // swallowed, leaving the previous choice in place.
                Console.WriteLine(ex.Message);
            }
        }

        void ShowGenderPicker(ComboButton combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                genderPicker = combo.InnerSpinner;
                if (genderPicker != null)
                {
                    genderPicker.Visible();
                    genderPicker.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnGenderPickerItemSelected(selectedIndex);
                    };
                }
            }
            else if (genderPicker == null)
            {
                genderPicker = new ExtendedSpinner(this.Context);
                genderPicker.Visibility = ViewStates.Invisible;
                contentLayout.AddView(genderPicker);

                genderPicker.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnGenderPickerItemSelected(selectedIndex);
                };
            }
            else
            {
                genderPicker.Reset();
            }

            List<string> displayValues = new List<string>();
            displayValues.Add(TXT.Get("not_chosen"));
            // A not-chosen row is prepended, so spinner row n corresponds to GenderList[n - 1].
            GlobalUI.Instance.GenderList.ForEach(g => { displayValues.Add(g.DisplayText); });

            var adapter = ComboButtonFactory.CreateAdapter(this.Context);
            displayValues.ForEach(s => adapter.Add(s));

            genderPicker.Prompt = TXT.Get("pick", "gender");
            genderPicker.Adapter = adapter;
            // FindIndex returns -1 when no gender is chosen, and +1 turns that into row 0, the
            // not-chosen row; a stored id at list position 2 selects row 3.
            genderPicker.SetSelection(GlobalUI.Instance.GenderList.FindIndex(g => g.Id.ToInt() == selectedGenderId) + 1);
            genderPicker.PerformClick();
        }

        void HandleOnGenderPickerItemSelected(int index)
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
                    // The -1 offset undoes the prepended not-chosen row, e.g. row 1 reads
                    // GenderList[0].
                    selectedGenderId = GlobalUI.Instance.GenderList[index - 1].Id.ToInt();
                    genderButton.Control.SetText(GlobalUI.Instance.GenderList[index - 1].DisplayText);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void ShowDivisionPicker(ComboButton combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                divisionPicker = combo.InnerSpinner;
                if (divisionPicker != null)
                {
                    divisionPicker.Visible();
                    divisionPicker.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnDivisionPickerItemSelected(selectedIndex);
                    };
                }
            }
            else if (divisionPicker == null)
            {
                divisionPicker = new ExtendedSpinner(this.Context);
                divisionPicker.Visibility = ViewStates.Invisible;
                contentLayout.AddView(divisionPicker);

                divisionPicker.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnDivisionPickerItemSelected(selectedIndex);
                };
            }
            else
            {
                divisionPicker.Reset();
            }

            // Unlike the other pickers, no not-chosen row is prepended here, so spinner rows line
            // up directly with DivisionList indices.
            List<string> displayValues = new List<string>();
            GlobalUI.Instance.DivisionList.ForEach(d => { displayValues.Add(d.DisplayText); });


            var adapter = ComboButtonFactory.CreateAdapter(this.Context);
            displayValues.ForEach(s => adapter.Add(s));

            divisionPicker.Prompt = TXT.Get("pick", "year2");
            divisionPicker.Adapter = adapter;
            // The stored id is looked up without a +1 offset because rows and list indices match
            // one to one.
            divisionPicker.SetSelection(GlobalUI.Instance.DivisionList.FindIndex(d => d.Id.ToInt() == selectedDivisionId));
            divisionPicker.PerformClick();
        }

        void HandleOnDivisionPickerItemSelected(int index)
        {
            try
            {
                // Row 0 clears the division choice, so the first DivisionList entry is handled as
                // not chosen rather than stored as an id.
                if (index == 0)
                {
                    selectedDivisionId = -1;
                    divisionButton.Control.SetText(TXT.Get("not_chosen"));
                }
                else
                {
                    // The index is used unshifted, e.g. row 2 stores the id of DivisionList[2].
                    selectedDivisionId = GlobalUI.Instance.DivisionList[index].Id.ToInt();
                    divisionButton.Control.SetText(GlobalUI.Instance.DivisionList[index].DisplayText);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void ShowSquadPicker(ComboButton combo)
        {
            // The picker opens only when squads are loaded and non-empty; otherwise the tap does
            // nothing.
            if (viewModel.Squads.NotNullAndAny())
            {
                if (Global.Instance.OSVersion.Major >= 4)
                {
                    squadPicker = combo.InnerSpinner;
                    if (squadPicker != null)
                    {
                        squadPicker.Visible();
                        squadPicker.ItemSelectedAction = (selectedIndex) =>
                        {
                            HandleOnSquadPickerItemSelected(selectedIndex);
                        };
                    }
                }
                else if (squadPicker == null)
                {
                    squadPicker = new ExtendedSpinner(this.Context);
                    squadPicker.Visibility = ViewStates.Invisible;
                    contentLayout.AddView(squadPicker);

                    squadPicker.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnSquadPickerItemSelected(selectedIndex);
                    };
                }
                else
                {
                    squadPicker.Reset();
                }

                List<string> displayValues = new List<string>();
                displayValues.Add(TXT.Get("not_chosen"));
                // Squad names follow a prepended not-chosen row, so row n maps to Squads[n - 1].
                viewModel.Squads.ForEach(s => { displayValues.Add(s.Name); });

                var adapter = ComboButtonFactory.CreateAdapter(this.Context);
                displayValues.ForEach(s => adapter.Add(s));

                squadPicker.Prompt = TXT.Get("pick", "squad");
                squadPicker.Adapter = adapter;
                // Squad ids are compared as they are, without ToInt. A missing or -1 choice gives
                // FindIndex -1, which becomes row 0.
                squadPicker.SetSelection(viewModel.Squads.FindIndex(s => s.Id == selectedSquadId) + 1);
                squadPicker.PerformClick();
            }
        }

        void HandleOnSquadPickerItemSelected(int index)
        {
            try
            {
                if (index == 0)
                {
                    selectedSquadId = -1;
                    squadButton.Control.SetText(TXT.Get("not_chosen"));
                }
                else
                {
                    // The -1 offset undoes the prepended row; the squad's Id is stored as it is,
                    // unlike gender and division, which go through ToInt.
                    selectedSquadId = viewModel.Squads[index - 1].Id;
                    squadButton.Control.SetText(viewModel.Squads[index - 1].Name);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Records a page view tagged with the team card id. Any exception is discarded, so
        /// analytics problems never interrupt InitView.
        /// </summary>
        void GATrack()
        {
            try
            {
                Classes.AppAnalyticsTracker.TrackPageView("TeamCard/Search/PlayerSearchForm", new AnalyticsTrackingParameter("TeamCardId", viewModel.TeamCardID));
            }
            catch (Exception)
            {
            }
        }
    }
}
