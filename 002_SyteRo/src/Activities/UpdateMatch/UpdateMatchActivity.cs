/*
 * Builds, entirely in code, a screen where the user reports the result of the match held in the
 * shared Global MatchReport, then submits that report and reacts to its outcome events. OnCreate
 * resets report state and calls Render, which stacks sections inside one RelativeLayout. Each
 * section is placed below the previous one through a control id kept in a field, so the section
 * methods must run in Render's order. Beach matches get three home/away score rows and other
 * matches one pair of score boxes. Two status combos switch the report between submitting scores
 * and notifying a failure code, and they grey out score entry when a failure is chosen. Submitting
 * copies the inputs into the report, wires the result events and calls Submit; each result handler
 * unwires those events on the UI thread.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI.Mobile;
using static SyteRo.Helper.UIHelper;
using static SyteRo.Helper.UIHelper.ComboButtonFactory;
using Android.Content.Res;

namespace SyteRo.Activities.UpdateMatch
{
    /// <summary>
    /// Fixed to portrait; all input views are kept in fields because the key handlers, the status
    /// handler, SetUiActive and SubmitReport read them after Render returns.
    /// </summary>
    [Activity(Label = "Indberetning", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateMatchActivity : BaseActivity
    {
        /// <summary>
        /// Reassigned by every AddSet call and by AddClubs, so after a beach Render they reference
        /// the shoot-out pair; in club mode they are the only score boxes that SetUiActive and
        /// SubmitReport read.
        /// </summary>
        EditText homeTeamScore;
        EditText awayTeamScore;

        /// <summary>
        /// Last beach row added. AddSet places rows 2 and 3 below it and AddStatusSpinners places
        /// the status block below it, so it must be set before either reads it.
        /// </summary>
        LinearLayout lastSetContainer;
        /// <summary>
        /// Club score row; in non-beach mode it is the anchor the status block is placed below.
        /// </summary>
        LinearLayout clubContainer;
        LinearLayout beachTitleContainer;
        /// <summary>
        /// Layout anchors: matchLayout is placed below spinnerLayout, and the save button container
        /// below matchLayout.
        /// </summary>
        RelativeLayout spinnerLayout;
        RelativeLayout matchLayout;

        /// <summary>
        /// Spinner used for the current status pick. On OS major version 4 and up it is the tapped
        /// combo's inner spinner; below that it is a single hidden spinner created on first use and
        /// shared by both combos.
        /// </summary>
        ExtendedSpinner spinner;

        /// <summary>
        /// Used both as raw pixels for margins and as the input to ToPixels, so on its own it is
        /// not a density-independent size.
        /// </summary>
        const int margin = 20;

        ComboButton homeCombo;
        ComboButton awayCombo;

        /// <summary>
        /// Current status entries. ShowSpinner compares list items with == against these to
        /// preselect a row, so they must be items taken from homeList and awayList.
        /// </summary>
        ComboButtonFactory.SpinnerItemData selectedHomeStatus;
        ComboButtonFactory.SpinnerItemData selectedAwayStatus;

        /// <summary>
        /// Built by setUpLists. Their order must match the adapter rows, because
        /// HandleOnSpinnerItemSelected indexes them by SelectedItemPosition.
        /// </summary>
        List<ComboButtonFactory.SpinnerItemData> homeList;
        List<ComboButtonFactory.SpinnerItemData> awayList;

        /// <summary>
        /// Combined in OnCreate before Render so that AddStatusSpinners attaches non-null delegates
        /// to the combos' Click events.
        /// </summary>
        EventHandler HomeEvenHandler;
        EventHandler AwayEventHandler;

        /// <summary>
        /// Beach-only per-row references. They are needed because homeTeamScore and awayTeamScore
        /// are overwritten by each AddSet call.
        /// </summary>
        EditText firstHalfHomeTeam;
        EditText firstHalfAwayTeam;
        EditText secondHalfHomeTeam;
        EditText secondHalfAwayTeam;
        EditText shootOutHome;
        EditText shootOutAway;

        /// <summary>
        /// Set true only when Render sees a beach match. It selects the beach or club path in
        /// AddStatusSpinners, SetUiActive and SubmitReport.
        /// </summary>
        bool beach;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.mainPage);

            var logo = FindViewById<ImageView>(Resource.Id.headerBackButton);
            logo.LoadImageResource(this, Resource.Mipmap.clubJALLALIX);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            SetupNavigationBar(true, true, false);

            // Writes fixed values into the shared report object before any input is taken.
            Global.GetInstance().MatchReport.PhoneNumber = "1";
            Global.GetInstance().MatchReport.DeviceId2 = 1;

            // Must come before Render. AddStatusSpinners adds these delegate fields to the combo
            // Click events, and adding a still-null delegate would attach nothing.
            HomeEvenHandler += OpenHomeCombo;
            AwayEventHandler += OpenAwayCombo;

            SetTitle("Indberet resultat");
            SetupNavigationBar(true, true, false);
            HideBottomBar();

            // -1 is also the value the status handler restores when a combo returns to its first
            // entry, so a new screen starts with no failure code set.
            Global.GetInstance().MatchReport.FailureStatus = -1;

            Render();
        }

        void Render()
        {
            // Reads the match nested inside the shared report. A null anywhere on this chain
            // throws before any view is added.
            TalreLio.DAL.WebService.AppService.DTO.Match match = Global.GetInstance().MatchReport.MatchInfo.MatchInfo;

            // The scroll view fills contentLayout and holds a single RelativeLayout, so every
            // section is positioned with Below rules inside that one container.
            var scrollView = new ScrollView(this);
            RelativeLayout.LayoutParams param = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            scrollView.LayoutParameters = param;
            scrollView.VerticalFadingEdgeEnabled = false;
            contentLayout.AddView(scrollView);

            var container = new RelativeLayout(this);
            // WrapContent height lets the container grow with its sections, which is what gives
            // the scroll view something to scroll.
            RelativeLayout.LayoutParams paramContainer = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            container.LayoutParameters = paramContainer;
            scrollView.AddView(container);

            // Beach mode builds the title row and then rows 1, 2 and 3, each below the previous
            // one, leaving lastSetContainer on row 3; club mode builds one row and sets
            // clubContainer instead.
            if (match.isbeach)
            {
                beach = true;
                BeachTitle(container, match);
                AddSet(container, match, 1);
                AddSet(container, match, 2);
                AddSet(container, match, 3);
            }
            else
            {
                AddClubs(container, match);
            }
            // Each remaining call anchors below a field set by the call before it: the status
            // block below the score rows, the match info below spinnerLayout, and the button below
            // matchLayout. Reordering them leaves a Below rule reading a null field.
            AddStatusSpinners(container);

            AddMatchInfo(container, match);

            AddButton(container);
        }

        /// <summary>
        /// View-id counter for RelativeLayout rules. Incrementing before returning makes the first
        /// id 1, and ids then rise by one per call. For example, a beach Render gives
        /// beachTitleContainer 1, its home cell 2 and the home team name 3.
        /// </summary>
        int controlId = 0;
        public int nextControlId()
        {
            controlId++;
            return controlId;
        }

        /// <summary>
        /// Adds the beach header row: a horizontal LinearLayout with WeightSum 3 whose three
        /// children each have width 0 and weight 1. That gives equal thirds for the home team name,
        /// an empty middle cell above the row labels, and the away team name.
        /// </summary>
        private void BeachTitle(RelativeLayout container, TalreLio.DAL.WebService.AppService.DTO.Match match)
        {
            int container_height = DisplayHelper.GetPixelsFromDips(25);
            int editText_height = DisplayHelper.GetPixelsFromDips(50);
            int editText_width = DisplayHelper.GetPixelsFromDips(45);

            // No Below rule is added, so this row sits at the top of the container, offset only by
            // its top margin.
            beachTitleContainer = new LinearLayout(this)
            {
                WeightSum = 3,
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, container_height),
            };
            (beachTitleContainer.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margin;
            beachTitleContainer.Id = nextControlId();
            beachTitleContainer.Orientation = Orientation.Horizontal;
            container.AddView(beachTitleContainer);

            RelativeLayout homeContainer = new RelativeLayout(this);
            LinearLayout.LayoutParams paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            homeContainer.LayoutParameters = paramsHome;
            homeContainer.Id = nextControlId();
            beachTitleContainer.AddView(homeContainer);

            var homeTeamSet = UIHelper.TextViewFactory.Create(this, match.HomeTeam,0,0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Center);
            homeTeamSet.Id = nextControlId();
            homeContainer.AddView(homeTeamSet);

            RelativeLayout setContainer = new RelativeLayout(this);
            paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            setContainer.LayoutParameters = paramsHome;
            setContainer.Id = nextControlId();
            beachTitleContainer.AddView(setContainer);

            RelativeLayout awayContainer = new RelativeLayout(this);
            paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            awayContainer.LayoutParameters = paramsHome;
            awayContainer.Id = nextControlId();
            beachTitleContainer.AddView(awayContainer);

            var awayTeamSet = UIHelper.TextViewFactory.Create(this, match.AwayTeam, 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Center);
            awayTeamSet.Id = nextControlId();
            awayContainer.AddView(awayTeamSet);
        }

        /// <summary>
        /// Adds one beach score row for setInt 1 to 3, laid out in thirds as home box, label and
        /// away box. It then stores the boxes in the matching per-row fields and prefills them from
        /// the match. Row 1 anchors below beachTitleContainer and later rows below
        /// lastSetContainer, so the calls must run in order 1, 2, 3 after BeachTitle.
        /// </summary>
        void AddSet(RelativeLayout container, TalreLio.DAL.WebService.AppService.DTO.Match match, int setInt)
        {
            int container_height = DisplayHelper.GetPixelsFromDips(75);
            int editText_height = DisplayHelper.GetPixelsFromDips(50);
            int editText_width = DisplayHelper.GetPixelsFromDips(45);

            LinearLayout setContainer = new LinearLayout(this)
            {
                WeightSum = 3,
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, container_height),
            };

            (setContainer.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margin;

            // Only row 1 is placed relative to the title. Any other setInt needs an earlier call
            // to have set lastSetContainer.
            if (setInt == 1)
            {
                (setContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, beachTitleContainer.Id);
            }
            else
            {
                (setContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastSetContainer.Id);
            }
            setContainer.Id = nextControlId();
            setContainer.Orientation = Orientation.Horizontal;
            container.AddView(setContainer);

            RelativeLayout homeContainer = new RelativeLayout(this);
            LinearLayout.LayoutParams paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            homeContainer.LayoutParameters = paramsHome;
            homeContainer.Id = nextControlId();

            homeTeamScore = UIHelper.EditTextFactory.Create(this, string.Empty, string.Empty, editText_height, editText_width, Color.Black, margin, false, GravityFlags.Center);
            homeTeamScore.SetTextColor(Color.White);
            // Phone-class input brings up a phone-style keypad, and the length filter caps entry
            // at 3 characters; SubmitReport later reads the text with Int32.Parse.
            homeTeamScore.InputType = Android.Text.InputTypes.ClassPhone;
            homeTeamScore.SetSingleLine(true);
            homeTeamScore.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });
            // On an Enter key-down with both homeTeamScore and awayTeamScore non-empty, this opens
            // the confirmation dialog and consumes the key. With only the home field filled, it
            // moves the keyboard and focus to the away field; all other cases leave the key
            // unhandled. Key-up and non-Enter keys are never handled here, so ordinary typing
            // passes through.
            homeTeamScore.KeyPress += delegate (object sender, View.KeyEventArgs e)
            {
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    if (homeTeamScore.Text.Length > 0 && awayTeamScore.Text.Length > 0)
                    {
                        RunOnUiThread(() => { ShowConfimationDialog(); });
                        e.Handled = true;
                    }
                    else if (homeTeamScore.Text.Length > 0 && awayTeamScore.Text.Length == 0)
                    {
                        UIHelper.OnScreenKeyboard.Show(this, awayTeamScore);
                        awayTeamScore.RequestFocus();
                    }
                    else 
                    {
                        e.Handled = false;
                    }
                        
                }
                else
                {
                    e.Handled = false;
                }
            };
            (homeTeamScore.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
            (homeTeamScore.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal, homeContainer.Id);
            homeContainer.AddView(homeTeamScore);

            setContainer.AddView(homeContainer);

            RelativeLayout setTextContainer = new RelativeLayout(this);
            paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            setTextContainer.LayoutParameters = paramsHome;
            setTextContainer.Id = nextControlId();
            setContainer.AddView(setTextContainer);

            // Rows 1 and 2 get their number followed by ". Halvleg", and any setInt of 3 or more
            // gets the shoot-out label. For example, setInt 2 gives "2. Halvleg".
            string setText = "";
            if(setInt < 3)
            {
                setText = setInt + ". Halvleg";
            }else
            {
                setText = "Shoot out";
            }
            var setTextView = UIHelper.TextViewFactory.Create(this, setText, 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Center);
            setTextView.Id = nextControlId();
            
            (setTextView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal, setTextContainer.Id);
            (setTextView.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margin;
            setTextContainer.AddView(setTextView);

            RelativeLayout awayContainer = new RelativeLayout(this);
            paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            awayContainer.LayoutParameters = paramsHome;
            awayContainer.Id = nextControlId();

            awayTeamScore = UIHelper.EditTextFactory.Create(this, string.Empty, string.Empty, editText_height, editText_width, Color.Black, margin, false, GravityFlags.Center);
            awayTeamScore.SetTextColor(Color.White);
            awayTeamScore.InputType = Android.Text.InputTypes.ClassPhone;
            awayTeamScore.SetSingleLine(true);
            awayTeamScore.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });
            // Mirrors the home handler. When only the away field is filled, Enter sends the
            // keyboard and focus back to the home field.
            awayTeamScore.KeyPress += delegate (object sender, View.KeyEventArgs e)
            {
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    if (homeTeamScore.Text.Length > 0 && awayTeamScore.Text.Length > 0)
                    {
                        RunOnUiThread(() => { ShowConfimationDialog(); });
                        e.Handled = true;
                    }
                    else if (homeTeamScore.Text.Length == 0 && awayTeamScore.Text.Length > 0)
                    {
                        UIHelper.OnScreenKeyboard.Show(this, homeTeamScore);
                        homeTeamScore.RequestFocus();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    e.Handled = false;
                }
            };
            awayTeamScore.Click += delegate
            {
                awayTeamScore.RequestFocus();
            };
            homeTeamScore.Click += delegate
            {
                homeTeamScore.RequestFocus();
            };

            (awayTeamScore.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
            (awayTeamScore.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal, awayContainer.Id);
            awayContainer.AddView(awayTeamScore);
            
            setContainer.AddView(awayContainer);

            // Keeps this row's boxes in dedicated fields and fills them from the match's strings.
            // Any setInt other than 1 or 2 is treated as the shoot-out row.
            if(setInt == 1)
            {
                firstHalfHomeTeam = homeTeamScore;
                firstHalfAwayTeam = awayTeamScore;

                firstHalfHomeTeam.Text = match.halfTimeHomeTeamScore;
                firstHalfAwayTeam.Text = match.halfTimeAwayTeamScore;
            }
            else if(setInt == 2)
            {
                secondHalfHomeTeam = homeTeamScore;
                secondHalfAwayTeam = awayTeamScore;

                secondHalfHomeTeam.Text = match.secondHalfHomeTeamScore;
                secondHalfAwayTeam.Text = match.secondHalfAwayTeamScore;
            }else
            {
                shootOutHome = homeTeamScore;
                shootOutAway = awayTeamScore;

                shootOutHome.Text = match.shootOutHomeTeaScore;
                shootOutAway.Text = match.shootOutAwayTeamScore;
            }

            // Recorded last so that the next row, or the status block after row 3, can anchor
            // below this row.
            lastSetContainer = setContainer;
        }

        /// <summary>
        /// Adds the single club score row as two equal halves (WeightSum 2). Each half holds the
        /// team name with a white, black-text score box beneath it. The boxes stay in homeTeamScore
        /// and awayTeamScore for SetUiActive and SubmitReport.
        /// </summary>
        void AddClubs(RelativeLayout container, TalreLio.DAL.WebService.AppService.DTO.Match match)
        {
            int container_height = DisplayHelper.GetPixelsFromDips(75);
            int editText_height = DisplayHelper.GetPixelsFromDips(50);
            int editText_width = DisplayHelper.GetPixelsFromDips(45);
            
            // Like the beach title, this row has no Below rule and sits at the top of the
            // container.
            clubContainer = new LinearLayout(this)
            {
                WeightSum = 2,
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, container_height),
            };

            (clubContainer.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margin;
            clubContainer.Id = nextControlId();
            clubContainer.Orientation = Orientation.Horizontal;
            container.AddView(clubContainer);

            RelativeLayout homeContainer = new RelativeLayout(this);
            LinearLayout.LayoutParams paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            homeContainer.LayoutParameters = paramsHome;
            homeContainer.Id = nextControlId();

            var homeTeamSet = UIHelper.TextViewFactory.Create(this, match.HomeTeam, 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Center);
            homeTeamSet.Id = nextControlId();
            homeContainer.AddView(homeTeamSet);

            homeTeamScore = UIHelper.EditTextFactory.Create(this, string.Empty, string.Empty, editText_height, editText_width, Color.Black, margin, false, GravityFlags.Center);
            homeTeamScore.SetTextColor(Color.Black);
            homeTeamScore.InputType = Android.Text.InputTypes.ClassPhone;
            homeTeamScore.SetBackgroundColor(Color.White);
            homeTeamScore.SetSingleLine(true);
            homeTeamScore.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });
            // Same Enter logic as the beach rows: both boxes filled opens the confirmation dialog,
            // home-only jumps to away, and anything else lets the key pass through.
            homeTeamScore.KeyPress += delegate (object sender, View.KeyEventArgs e)
            {
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    if (homeTeamScore.Text.Length > 0 && awayTeamScore.Text.Length > 0)
                    {
                        RunOnUiThread(() => { ShowConfimationDialog(); });
                        e.Handled = true;
                    }
                    else if (homeTeamScore.Text.Length > 0 && awayTeamScore.Text.Length == 0)
                    {
                        UIHelper.OnScreenKeyboard.Show(this, awayTeamScore);
                        awayTeamScore.RequestFocus();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    e.Handled = false;
                }
            };
            (homeTeamScore.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
            (homeTeamScore.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, homeTeamSet.Id);
            (homeTeamScore.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal, homeTeamSet.Id);
            // The box sits 10dp below its team name through the Below rule and is centered
            // horizontally in its half.
            homeContainer.AddView(homeTeamScore);

            clubContainer.AddView(homeContainer);

            RelativeLayout awayContainer = new RelativeLayout(this);
            paramsHome = new LinearLayout.LayoutParams(0, container_height, 1);
            awayContainer.LayoutParameters = paramsHome;
            awayContainer.Id = nextControlId();

            var awayTeamSet = UIHelper.TextViewFactory.Create(this, match.AwayTeam, 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Center);
            awayTeamSet.Id = nextControlId();
            awayContainer.AddView(awayTeamSet);

            awayTeamScore = UIHelper.EditTextFactory.Create(this, string.Empty, string.Empty, editText_height, editText_width, Color.Black, margin, false, GravityFlags.Center);
            awayTeamScore.SetTextColor(Color.Black);
            awayTeamScore.SetBackgroundColor(Color.White);
            awayTeamScore.InputType = Android.Text.InputTypes.ClassPhone;
            awayTeamScore.SetSingleLine(true);
            awayTeamScore.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });
            // With only the away box filled, Enter returns the keyboard and focus to the home box.
            awayTeamScore.KeyPress += delegate (object sender, View.KeyEventArgs e)
            {
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    if (homeTeamScore.Text.Length > 0 && awayTeamScore.Text.Length > 0)
                    {
                        RunOnUiThread(() => { ShowConfimationDialog(); });
                        e.Handled = true;
                    }
                    else if (homeTeamScore.Text.Length == 0 && awayTeamScore.Text.Length > 0)
                    {
                        UIHelper.OnScreenKeyboard.Show(this, homeTeamScore);
                        homeTeamScore.RequestFocus();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    e.Handled = false;
                }
            };
            awayTeamScore.Click += delegate
            {
                awayTeamScore.RequestFocus();
            };
            homeTeamScore.Click += delegate
            {
                homeTeamScore.RequestFocus();
            };

            (awayTeamScore.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
            (awayTeamScore.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, awayTeamSet.Id);
            (awayTeamScore.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal, awayTeamSet.Id);
            awayContainer.AddView(awayTeamScore);

            clubContainer.AddView(awayContainer);
        }

        /// <summary>
        /// Adds a full-width save button, 60dp tall, below matchLayout; tapping it opens the
        /// confirmation dialog directly. Empty or non-numeric boxes surface later, when
        /// SubmitReport's Int32.Parse throws and the error dialog is shown.
        /// </summary>
        void AddButton(RelativeLayout container)
        {
            var buttonContainerParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);

            // Each margin is the raw margin value (20) plus ToPixels(margin), so it is 20 pixels
            // larger than the converted value on the left, top and right.
            buttonContainerParams.LeftMargin = margin + AndroidViewExtensions.ToPixels(margin);
            buttonContainerParams.TopMargin = margin + AndroidViewExtensions.ToPixels(margin);
            buttonContainerParams.RightMargin = margin + AndroidViewExtensions.ToPixels(margin);

            RelativeLayout buttonContainer = new RelativeLayout(this) { LayoutParameters = buttonContainerParams };
            (buttonContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, matchLayout.Id);
            container.AddView(buttonContainer);

            int heigth = DisplayHelper.GetPixelsFromDips(60);
            ShinyButton button = new ShinyButton(this, "Gem", 24)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, heigth)
            };

            buttonContainer.AddView(button);

            button.Click += (object sender, EventArgs e) =>
            {
                ShowConfimationDialog();
            };
        }
		
		/// <summary>
		/// Adds a block below spinnerLayout showing the match number, the date and time, and the
		/// stadium name in one RelativeLayout. The three text views have no rules between them; the
		/// factory's fourth argument steps through 0, h4_margin and 2 × h4_margin (22dp steps) to
		/// separate the lines. matchLayout gets an id so that AddButton can anchor below it.
		/// </summary>
		void AddMatchInfo(RelativeLayout container, TalreLio.DAL.WebService.AppService.DTO.Match match)
        {
            matchLayout = new RelativeLayout(this);
            RelativeLayout.LayoutParams layoutParamsContainer = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent) { TopMargin = margin , LeftMargin = margin , RightMargin = margin };
            matchLayout.LayoutParameters = layoutParamsContainer;
            matchLayout.Id = nextControlId();
            (matchLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, spinnerLayout.Id);

            TextView textView;

            var h4_margin = DisplayHelper.GetPixelsFromDips(22);
            
            // The short date follows the current culture's format and is joined with " kl " to the
            // raw Time value.
            var date = match.Date.ToShortDateString() + " kl " + match.Time;

            textView = UIHelper.TextViewFactory.Create(this, match.Number, 0, 0, Android.Widget.LinearLayout.LayoutParams.WrapContent, Color.White,16, false, GravityFlags.Center);
            matchLayout.AddView(textView);

            textView = UIHelper.TextViewFactory.Create(this, date, 0, h4_margin, RelativeLayout.LayoutParams.WrapContent, Color.White,16, false, GravityFlags.Center);
            matchLayout.AddView(textView);

            textView = UIHelper.TextViewFactory.Create(this, match.StadiumName, 0, h4_margin * 2, RelativeLayout.LayoutParams.WrapContent, Color.White, 16, false, GravityFlags.Center);
            matchLayout.AddView(textView);

            container.AddView(matchLayout);
        }
		
		/// <summary>
		/// Adds the status block: a heading, then the home and away ComboButtons stacked with Below
		/// rules, each opening a status picker on tap. The block anchors below the last beach row
		/// or the club row depending on beach. It builds the status lists and shows each list's
		/// first entry as the initial choice.
		/// </summary>
		void AddStatusSpinners(RelativeLayout container)
        {
            spinnerLayout = new RelativeLayout(this);
            RelativeLayout.LayoutParams layoutParamsContainer = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent) { TopMargin = margin, LeftMargin = margin, RightMargin = margin , BottomMargin = margin};
            spinnerLayout.LayoutParameters = layoutParamsContainer;
            spinnerLayout.Id = nextControlId();   
            if(beach)
            {
                (spinnerLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastSetContainer.Id);

            }
            else
            {
                (spinnerLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, clubContainer.Id);
            }
            


            var textView = UIHelper.TextViewFactory.Create(this, "Taberdømt", 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 16, false, GravityFlags.Left);
            textView.Id = nextControlId();

            spinnerLayout.AddView(textView);

            var spinnerLayoutHeight = DisplayHelper.GetPixelsFromDips(40);

            // Must run before the combos read homeList[0] and awayList[0]. Both lists get at least
            // three entries, so index 0 exists.
            setUpLists();

            var horizontalMargin =  AndroidViewExtensions.ToPixels(margin);

            // homeCombo takes an id from nextControlId so that awayCombo can be placed below it.
            homeCombo = new ComboButton(this, "Hjemmehold", 16) { Id = nextControlId(), LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, spinnerLayoutHeight) { LeftMargin = horizontalMargin, TopMargin = horizontalMargin, RightMargin = horizontalMargin } };
            (homeCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, textView.Id);
            spinnerLayout.AddView(homeCombo);

            // HomeEvenHandler already holds OpenHomeCombo from OnCreate, so each tap calls
            // ShowSpinner with type 1.
            homeCombo.Click += HomeEvenHandler;

            // Index 0 is the neutral entry. When picked, HandleOnSpinnerItemSelected maps it to
            // Submit and FailureStatus -1; the report's Type itself is not touched here.
            selectedHomeStatus = homeList[0];
            homeCombo.SetText(selectedHomeStatus.DisplayText);

            // The away combo takes no id from nextControlId, since nothing anchors to it. Its top
            // margin is then overridden to 30dp, and it sits below homeCombo.
            awayCombo = new ComboButton(this, "Udehold", 16) { LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, spinnerLayoutHeight) { LeftMargin = horizontalMargin, TopMargin = horizontalMargin, RightMargin = horizontalMargin, BottomMargin = horizontalMargin } };
            (awayCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(30);
            (awayCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, homeCombo.Id);
            spinnerLayout.AddView(awayCombo);

            awayCombo.Click += AwayEventHandler;

            selectedAwayStatus = awayList[0];
            awayCombo.SetText(selectedAwayStatus.DisplayText);

            container.AddView(spinnerLayout);
        }

        /// <summary>
        /// The number passed on becomes the spinner's Tag, which tells HandleOnSpinnerItemSelected
        /// whether to update the home side (1) or the away side (2).
        /// </summary>
        public void OpenHomeCombo(object sender, EventArgs e)
        {
            ShowSpinner(1, "Vælg status", spinnerLayout, homeCombo);
        }

        public void OpenAwayCombo(object sender, EventArgs e)
        {
            ShowSpinner(2, "Vælg status", spinnerLayout, awayCombo);
        }

        /// <summary>
        /// Rebuilds both lists. Entry 0 is the team label itself, entries 1 and 2 are absence
        /// statuses, and entry 3 is added only when the match flags an illegal team for that side.
        /// Each entry's string id and last argument equal its list position, and
        /// HandleOnSpinnerItemSelected relies on positions 0 to 3 in that order.
        /// </summary>
        private void setUpLists()
        {
            homeList = new List<ComboButtonFactory.SpinnerItemData>();
            awayList = new List<ComboButtonFactory.SpinnerItemData>();

            homeList.Add(new ComboButtonFactory.SpinnerItemData("0", "Hjemmehold", string.Empty, 0));
            homeList.Add(new ComboButtonFactory.SpinnerItemData("1", "Udeblevet med afbud", string.Empty, 1));
            homeList.Add(new ComboButtonFactory.SpinnerItemData("2", "Udeblevet uden afbud", string.Empty, 2));
            if(Global.GetInstance().MatchReport.MatchInfo.MatchInfo.HomeHasIllegalTeam) {
                homeList.Add(new ComboButtonFactory.SpinnerItemData("3", "Anmeldt ulovligt hold", string.Empty, 3));
            }

            awayList.Add(new ComboButtonFactory.SpinnerItemData("0", "Udehold", string.Empty, 0));
            awayList.Add(new ComboButtonFactory.SpinnerItemData("1", "Udeblevet med afbud", string.Empty, 1));
            awayList.Add(new ComboButtonFactory.SpinnerItemData("2", "Udeblevet uden afbud", string.Empty, 2));
            if(Global.GetInstance().MatchReport.MatchInfo.MatchInfo.AwayHasIllegalTeam) {
                awayList.Add(new ComboButtonFactory.SpinnerItemData("3", "Anmeldt ulovligt hold", string.Empty, 3));
            }
        }

        /// <summary>
        /// Fills a fresh adapter from the list chosen by type, preselects the current status, tags
        /// the spinner with type, and opens its dropdown programmatically. On OS major version 4
        /// and up it uses the tapped combo's inner spinner; below that it uses one invisible
        /// ExtendedSpinner added to scrollViewContent.
        /// </summary>
        private void ShowSpinner(int type, string title, RelativeLayout scrollViewContent, ComboButton combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
                    // The selection callback is reassigned on every open.
                    // HandleOnSpinnerItemSelected reads the side from Tag rather than from this
                    // closure.
                    spinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnSpinnerItemSelected();
                    };
                }
            }
            else if (spinner == null)
            {
                // Created only once. Later calls on older OS versions skip this block and reuse
                // the same spinner with a new adapter and tag.
                spinner = new ExtendedSpinner(this);
                spinner.Visibility = ViewStates.Invisible;
                scrollViewContent.AddView(spinner);

                spinner.ItemSelectedAction = selectedIndex =>
                {
                    HandleOnSpinnerItemSelected();
                };

            }

            // A new adapter is built on every open, so rows are never appended twice to the same
            // adapter.
            var adapter = GetAdapter();

            // Defaults to row 0 when no list item equals the stored selection. For example, with
            // selectedAwayStatus set to awayList[2], case 2 adds three or four rows and
            // selectedItemIndex ends at 2.
            var selectedItemIndex = 0;
            switch (type)
            {
                case 1:
                    for (var i = 0; i < homeList.Count(); i++)
                    {
                        var item = homeList[i];
                        adapter.Add(item.DisplayText);

                        if (item == selectedHomeStatus)
                        {
                            selectedItemIndex = i;
                        }
                    }
                    break;
                case 2:
                    for (var i = 0; i < awayList.Count(); i++)
                    {
                        var item = awayList[i];
                        adapter.Add(item.DisplayText);

                        if (item == selectedAwayStatus)
                        {
                            selectedItemIndex = i;
                        }
                    }
                    break;
            }

            spinner.Prompt = title;
            // Tag carries the side to HandleOnSpinnerItemSelected, which casts it back to int.
            // With one shared spinner on older OS versions, this is how the callback tells the
            // home and away pickers apart.
            spinner.Tag = type;
            spinner.Adapter = adapter;
            spinner.SetSelection(selectedItemIndex);
            // SetSelection runs before PerformClick so that the dropdown opens on the current
            // status.
            spinner.PerformClick();
        }

        /// <summary>
        /// When b is false, greys out and disables the score boxes for the current mode. When b is
        /// true, it restores white backgrounds, enables the boxes and also re-enables both combos.
        /// Disabling the opposite combo is left to HandleOnSpinnerItemSelected.
        /// </summary>
        public void SetUiActive(bool b)
        {
            var color = Color.LightGray;

            if (b)
            {
                color = Color.White;

                homeCombo.Enabled = b;
                awayCombo.Enabled = b;
            }

            // Beach mode uses the six per-row fields, which are set only after three AddSet calls;
            // club mode uses the two score fields.
            if (beach)
            {
                firstHalfHomeTeam.SetBackgroundColor(color);
                firstHalfHomeTeam.Enabled = b;

                firstHalfAwayTeam.SetBackgroundColor(color);
                firstHalfAwayTeam.Enabled = b;

                secondHalfHomeTeam.SetBackgroundColor(color);
                secondHalfHomeTeam.Enabled = b;

                secondHalfAwayTeam.SetBackgroundColor(color);
                secondHalfAwayTeam.Enabled = b;

                shootOutHome.SetBackgroundColor(color);
                shootOutHome.Enabled = b;

                shootOutAway.SetBackgroundColor(color);
                shootOutAway.Enabled = b;
            }
            else
            {
                homeTeamScore.SetBackgroundColor(color);
                homeTeamScore.Enabled = b;

                awayTeamScore.SetBackgroundColor(color);
                awayTeamScore.Enabled = b;
            }
        }

        /// <summary>
        /// Applies a picked status. It stores the list entry, updates the combo text, and sets the
        /// shared report's Type to Submit for row 0 or Notify otherwise. A nonzero row disables
        /// score entry and the opposite combo and records a FailureStatus code; row 0 re-enables
        /// everything and resets FailureStatus to -1. For example, picking home row 2 gives Notify,
        /// FailureStatus 5, grey score boxes and a disabled away combo.
        /// </summary>
        private void HandleOnSpinnerItemSelected()
        {
            var type = (int)spinner.Tag;

            switch (type)
            {
                case 1:
                    // Indexing by SelectedItemPosition relies on ShowSpinner having filled the
                    // adapter rows from homeList in list order.
                    selectedHomeStatus = homeList[spinner.SelectedItemPosition];
                    homeCombo.SetText(selectedHomeStatus.DisplayText);

                    Global.GetInstance().MatchReport.Type = spinner.SelectedItemPosition == 0 ? MatchReportModel.ReportType.Submit : MatchReportModel.ReportType.Notify;

                    if (spinner.SelectedItemPosition > 0)
                    {
                        SetUiActive(false);
                        awayCombo.Enabled = false;

                        // Home rows map 1 to 3, 2 to 5 and 3 to 6.
                        switch (spinner.SelectedItemPosition)
                        {
                            case 1:
                                Global.GetInstance().MatchReport.FailureStatus = 3;
                                break;
                            case 2:
                                Global.GetInstance().MatchReport.FailureStatus = 5;
                                break;
                            case 3:
                                Global.GetInstance().MatchReport.FailureStatus = 6;
                                break;
                        }
                    }
                    else
                    {
                        SetUiActive(true);
                        Global.GetInstance().MatchReport.FailureStatus = -1;
                    }
                    break;
                case 2:
                    selectedAwayStatus = awayList[spinner.SelectedItemPosition];
                    awayCombo.SetText(selectedAwayStatus.DisplayText);

                    Global.GetInstance().MatchReport.Type = spinner.SelectedItemPosition == 0 ? MatchReportModel.ReportType.Submit : MatchReportModel.ReportType.Notify;

                    if (spinner.SelectedItemPosition > 0)
                    {
                        SetUiActive(false);
                        homeCombo.Enabled = false;

                        // Away rows map 1 to 4, 2 to 6 and 3 to 7, so home row 3 and away row 2
                        // store the same code, 6.
                        switch (spinner.SelectedItemPosition)
                        {
                            case 1:
                                Global.GetInstance().MatchReport.FailureStatus = 4;
                                break;
                            case 2:
                                Global.GetInstance().MatchReport.FailureStatus = 6;
                                break;
                            case 3:
                                Global.GetInstance().MatchReport.FailureStatus = 7;
                                break;
                        }
                    }
                    else
                    {
                        // Returning either side to row 0 re-enables both combos through
                        // SetUiActive(true).
                        SetUiActive(true);
                        Global.GetInstance().MatchReport.FailureStatus = -1;
                    }
                    break;
            }
        }
		
        /// <summary>
        /// Asks the user to confirm the report's source. "Bekræft" runs SubmitReport and "Annuller"
        /// shows a cancellation notice. Because the dialog is cancelable, dismissing it with back
        /// or an outside tap runs neither.
        /// </summary>
        void ShowConfimationDialog()
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetMessage("For at sikre validiteten af din resultatindberetning, vil din mobiltelefons ID blive sendt med denne resultatindberetning. Du skal være tilknyttet hjemme- eller udehold, hvis du fortsætter. Misbrug kan medføre anmeldelse.");
            alert.SetTitle("Bekræft kilde");
            alert.SetCancelable(true);
            alert.SetPositiveButton("Bekræft", (o, e) => { Console.WriteLine("Bekræftet"); SubmitReport(); });
            alert.SetNegativeButton("Annuller", (o, e) => { Console.WriteLine("Annulleret"); HandleCancelSubmit(); });

            Android.App.AlertDialog alertDialog = alert.Create();

            if(beach)
            {
                alertDialog.Show();
            }
            else
            {
                alertDialog.Show();
            }
        }

        /// <summary>
        /// When the report's Type is Submit, copies the entered scores into the shared report; it
        /// then shows progress, wires the result events and calls report.Submit. In Notify mode no
        /// score box is read or parsed. Any exception, including Int32.Parse failing on an empty or
        /// non-numeric box, is logged and shown as a generic error dialog.
        /// </summary>
        private void SubmitReport()
        {
            try
            {
                var report = Global.GetInstance().MatchReport;
                // Set before any parsing, so the flag stays set on the shared report even when a
                // parse below throws.
                report.SourceConfirmed = true;

                    if (beach)
                    {
                        if (report.Type == MatchReportModel.ReportType.Submit)
                        {
                            // The four half scores are parsed into a new UpdateMatchResult. Every
                            // half box must hold an integer, or Int32.Parse throws into the catch
                            // below before Submit is reached.
                            report.m = new UpdateMatchResult
                            {
                                MatchId = report.MatchInfo.MatchInfo.ID,
                                FirstHalfAwayScore = Int32.Parse(firstHalfAwayTeam.Text),
                                FirstHalfHomeScore = Int32.Parse(firstHalfHomeTeam.Text),
                                SecondHomeScore = Int32.Parse(secondHalfHomeTeam.Text),
                                SecondAwayScore = Int32.Parse(secondHalfAwayTeam.Text),

                            };

                            // Shoot-out scores are optional. They are parsed only when both boxes
                            // hold non-blank text, so a shoot-out with only one side entered is
                            // left out rather than failing.
                            if (!(shootOutHome.Text).IsNullEmptyOrWhiteSpace() && !(shootOutAway.Text).IsNullEmptyOrWhiteSpace())
                            {
                                report.m.ShootOutHomeScore = Int32.Parse(shootOutHome.Text);
                                report.m.ShootOutAwayScore = Int32.Parse(shootOutAway.Text);
                            }
                               
                            

                            report.isBeach = true;
                        }

                        // Progress is shown and the handlers are wired before Submit, so a result
                        // event raised during or after the call finds them attached.
                        ShowProgress(true);
                        this.WireUpdateMatchEvents();
                        report.Submit();
                    }
                
                
                else
                {
                    if (report.Type == MatchReportModel.ReportType.Submit)
                    {
                        report.MatchId = report.MatchId;
                        // Club scores come from the two boxes. For example, home "3" with an empty
                        // away box makes Int32.Parse throw, so the flow reaches the error dialog
                        // instead of submitting.
                        report.HomeScore = Int32.Parse(homeTeamScore.Text);
                        report.AwayScore = Int32.Parse(awayTeamScore.Text);
                        report.isBeach = false;
                    }

                    ShowProgress(true);
                    this.WireUpdateMatchEvents();
                    report.Submit();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("OnFailure Exception > {0}", ex.Message);

                RunOnUiThread(() =>
                {
                    DialogHelper.ShowAlertDialog(this, "Der opstod en fejl", "");
                });
            }
        }

        /// <summary>
        /// Only informs the user. The report keeps whatever Type and FailureStatus the combos set,
        /// so a later confirmation submits with them.
        /// </summary>
        private void HandleCancelSubmit()
        {
            DialogHelper.ShowAlertDialog(this, "Indberetningen blev annulleret", "");
        }
        
        /// <summary>
        /// Adds this activity's three handlers to the shared report's events. Each handler calls
        /// UnWireUpdateMatchEvents, so whichever result event fires first removes all three.
        /// </summary>
        void WireUpdateMatchEvents()
        {
            Global.GetInstance().MatchReport.OnUpdateMatchResultSuccess += HandleOnUpdateMatchResultSuccess;
            Global.GetInstance().MatchReport.OnUpdateMatchResultFailure += HandleOnUpdateMatchResultFailure;
            Global.GetInstance().MatchReport.OnUpdateMatchResultMissingRights += HandleOnUpdateMatchResultMissingRights;
        }

        void UnWireUpdateMatchEvents()
        {
            Global.GetInstance().MatchReport.OnUpdateMatchResultSuccess -= this.HandleOnUpdateMatchResultSuccess;
            Global.GetInstance().MatchReport.OnUpdateMatchResultFailure -= this.HandleOnUpdateMatchResultFailure;
            Global.GetInstance().MatchReport.OnUpdateMatchResultMissingRights -= this.HandleOnUpdateMatchResultMissingRights;
        }

        /// <summary>
        /// Shows a fixed completion message whose OK button closes the activity.
        /// </summary>
        private void ShowReportComplete()
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetMessage("Indberetning gennemført");
            alert.SetPositiveButton("Ok", (sender, e) => { Finish(); });            
            Android.App.AlertDialog alertDialog = alert.Create();
            alertDialog.Show();
        }

        /// <summary>
        /// Runs on the UI thread because it touches views and dialogs. It hides progress and
        /// unwires before showing the message, leaving the activity open.
        /// </summary>
        void HandleOnUpdateMatchResultMissingRights(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                this.UnWireUpdateMatchEvents();
                DialogHelper.ShowAlertDialog(this, "Du har ikke rettighed til at indberette resultat på denne kamp", "");
            });
        }

        /// <summary>
        /// Shows the DTO's message when present, otherwise a default completion text. Pressing OK
        /// finishes the activity.
        /// </summary>
        void HandleOnUpdateMatchResultSuccess(object sender, TalreLio.DAL.WebService.AppService.DTO.DBReturnDTO e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                this.UnWireUpdateMatchEvents();

                string message = "";
                if (e != null && e.Message != null)
                {
                    message = e.Message;
                }
                else
                {
                    message = "Indberetning gennemført";
                }

                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetMessage(message);
                alert.SetPositiveButton("Ok", (sender1, e1) => { Finish(); });
                Android.App.AlertDialog alertDialog = alert.Create();
                alertDialog.Show();
            });
        }

        /// <summary>
        /// Shows the DTO's message when present, otherwise a default failure text. Unlike the
        /// success case, the activity stays open, so the user can edit the input and submit again,
        /// which wires the events anew.
        /// </summary>
        void HandleOnUpdateMatchResultFailure(object sender, TalreLio.DAL.WebService.AppService.DTO.DBReturnDTO e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                this.UnWireUpdateMatchEvents();

                string message = "";
                if (e != null && e.Message != null)
                {
                    message = e.Message;
                    DialogHelper.ShowAlertDialog(this, e.Message, "");
                }
                else
                {
                    DialogHelper.ShowAlertDialog(this, "Indberetningen kunne ikke gennemføres", "");
                }

            });
        }

        /// <summary>
        /// Returns a new, empty adapter from ComboButtonFactory on each call; ShowSpinner then adds
        /// each list entry's display text to it.
        /// </summary>
        private ArrayAdapter<ComboButtonFactory.SpinnerItemData> GetAdapter()
        {
            var adapter = ComboButtonFactory.CreateAdapter(this);
            return adapter;
        }
    }
}
