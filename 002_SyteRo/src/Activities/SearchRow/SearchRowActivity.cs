/*
 * Shows a search form for rows with three combo buttons (union, gender, age group) and a free-text
 * club name, and on search opens RowSelectActivity with the chosen ids. OnCreate prepares the base
 * layout and calls Render, which builds the view tree and stores the combos and the default
 * selections in fields. Tapping a combo calls ShowSpinner with a type code from 1 to 3. That code
 * is kept in the spinner's Tag and read back by HandleOnSpinnerItemSelected to update the matching
 * selection field and combo text. Search reads those fields and the club text box, and it requires
 * either a union or a club name.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalreLio;
using SyteRo.Activities.RowSelect;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using System;

namespace SyteRo.Activities.SearchRow
{
    /// <summary>
    /// Portrait is locked, and AdjustPan makes Android pan the window to keep the focused field
    /// visible when the keyboard opens, instead of resizing the layout.
    /// </summary>
    [Activity(Label = "Søg Række", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]

    public class SearchRowActivity : BaseActivity
    {
        /// <summary>
        /// Holds the inner spinner of whichever combo was opened last; each ShowSpinner call
        /// overwrites it, and the selection callback reads it when it runs.
        /// </summary>
        ExtendedSpinner spinner;

        EditText txtClubName;
        RelativeLayout scrollViewContent;

        /// <summary>
        /// The current choice for each combo: ShowSpinner reads these to preselect a row,
        /// HandleOnSpinnerItemSelected writes them, and Search sends their Ids.
        /// </summary>
        ComboButtonFactory.SpinnerItemData selectedDivision;
        ComboButtonFactory.SpinnerItemData selectedUnion;
        ComboButtonFactory.SpinnerItemData selectedGender;

        ComboButton divisionCombo;
        ComboButton unionCombo;
        ComboButton genderCombo;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // contentLayout is inherited and assigned here; Render adds its ScrollView into it, so
            // this must run before Render.
            SetContentView(Resource.Layout.BaseLayout);
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            FindViewById<ImageView>(Resource.Id.imgDMLogoCenter).LoadImageResource(this, Resource.Drawable.LogoDarkBlueRounded);

            SetTitle("Søg række");
            HideBottomBar();
            SetupNavigationBar();
            Render();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so returning from RowSelectActivity records another page view.
            AppAnalyticsTracker.TrackPageView("Row/RowSearch");
        }

        void Render()
        {
            // A ScrollView may hold only one direct child, so everything goes into the single
            // scrollViewContent layout added below.
            var sv = new ScrollView(this);
            sv.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            sv.VerticalFadingEdgeEnabled = false;
            contentLayout.AddView(sv);

            scrollViewContent = new RelativeLayout(this);
            scrollViewContent.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            sv.AddView(scrollViewContent);

            // Sizes are given in dp and converted to pixels so spacing scales with screen density.
            var btnHeight = DisplayHelper.GetPixelsFromDips(40);
            var groupMargin = DisplayHelper.GetPixelsFromDips(25);
            var groupTopMargin = DisplayHelper.GetPixelsFromDips(20);
            var labelSideMargin = DisplayHelper.GetPixelsFromDips(10);
            var labelBottomMargin = DisplayHelper.GetPixelsFromDips(5);

            #region Search form
            var searchFormLayout = new LinearLayout(this);
            searchFormLayout.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            (searchFormLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(groupMargin, 0, groupMargin, 0);
            searchFormLayout.Orientation = Orientation.Vertical;
            scrollViewContent.AddView(searchFormLayout);

            #region Union combo
            var unionComboGroup = GetComboGroupLayout(groupTopMargin);
            searchFormLayout.AddView(unionComboGroup);

            var unionLabel = TextViewFactory.Create(this, "Forbund", 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Left);
            // A manual id is needed so the combo below can be placed with LayoutRules.Below inside
            // the same RelativeLayout; each group uses its own id from 101 to 104.
            unionLabel.Id = 101;
            (unionLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = labelSideMargin;
            (unionLabel.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = labelBottomMargin;
            unionComboGroup.AddView(unionLabel);

            unionCombo = new ComboButton(this, "Ikke valgt");
            unionCombo.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, btnHeight);
            (unionCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, unionLabel.Id);

            unionComboGroup.AddView(unionCombo);
            unionCombo.Click += (sender, e) =>
            {
                // Type 1 means union; ShowSpinner stores it in the spinner's Tag so the selection
                // handler knows which list was shown.
                ShowSpinner(1, "Vælg forbund", unionCombo);
            };

            // The placeholder is built here with Id "0" rather than taken from UnionList, and it
            // matches the extra "Ikke valgt" row that ShowSpinner puts at position 0 of the union
            // list.
            selectedUnion = new ComboButtonFactory.SpinnerItemData("0", "Ikke valgt", "", 0);
            unionCombo.SetText(selectedUnion.DisplayText);
            #endregion

            #region Club field
            var clubFieldGroup = GetComboGroupLayout(groupTopMargin);
            searchFormLayout.AddView(clubFieldGroup);

            var clubLabel = TextViewFactory.Create(this, "Forening", 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Left);
            clubLabel.Id = 102;
            (clubLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = labelSideMargin;
            (clubLabel.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = labelBottomMargin;
            clubFieldGroup.AddView(clubLabel);

            // Search reads this text directly, so a typed club name needs no separate selection
            // handling.
            txtClubName = new EditText(this);
            txtClubName.Hint = "Indtast foreningsnavn";
            txtClubName.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
            txtClubName.SetTextColor(Color.White);
            txtClubName.SetTextSize(ComplexUnitType.Sp, 16);
            txtClubName.SetSingleLine(true);
            txtClubName.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            (txtClubName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, clubLabel.Id);
            clubFieldGroup.AddView(txtClubName);

            //Invisible field that takes the focus so the keyboard stays hidden
            var emptyView = new EditText(this);
            emptyView.Visibility = ViewStates.Invisible;
            emptyView.RequestFocus();
            clubFieldGroup.AddView(emptyView);
            // The hidden field takes focus before the keyboard is hidden, so the club name box is
            // not focused when the screen opens.
            OnScreenKeyboard.Hide(this, emptyView);
            #endregion

            #region Gender
            var genderComboGroup = GetComboGroupLayout(groupTopMargin);
            searchFormLayout.AddView(genderComboGroup);

            var genderLabel = TextViewFactory.Create(this, "Køn", 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Left);
            genderLabel.Id = 103;
            (genderLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = labelSideMargin;
            (genderLabel.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = labelBottomMargin;
            genderComboGroup.AddView(genderLabel);

            genderCombo = new ComboButton(this, "Ikke valgt");
            genderCombo.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, btnHeight);
            (genderCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, genderLabel.Id);

            genderComboGroup.AddView(genderCombo);
            genderCombo.Click += (sender, e) =>
            {
                ShowSpinner(2, "Vælg køn", genderCombo);
            };

            // The first gender entry is the default, so GenderList must not be empty here or the
            // indexer throws.
            selectedGender = GlobalUI.Instance.GenderList[0];
            genderCombo.SetText(selectedGender.DisplayText);
            #endregion

            #region Age group combo
            var ageGroupComboGroup = GetComboGroupLayout(groupTopMargin);
            searchFormLayout.AddView(ageGroupComboGroup);

            var ageGroupLabel = TextViewFactory.Create(this, "Aldersgruppe", 0, 0, RelativeLayout.LayoutParams.MatchParent, Color.White, 12, false, GravityFlags.Left);
            ageGroupLabel.Id = 104;
            (ageGroupLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = labelSideMargin;
            (ageGroupLabel.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = labelBottomMargin;
            ageGroupComboGroup.AddView(ageGroupLabel);

            // The age group defaults to the second entry, not the first, so DivisionList needs at
            // least two entries.
            selectedDivision = GlobalUI.Instance.DivisionList[1];
            divisionCombo = new ComboButton(this, GlobalUI.Instance.DivisionList[1].DisplayText);
            divisionCombo.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, btnHeight);
            (divisionCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, ageGroupLabel.Id);

            ageGroupComboGroup.AddView(divisionCombo);
            divisionCombo.Click += (sender, e) =>
            {
                ShowSpinner(3, "Vælg aldersgruppe", divisionCombo);
            };

            divisionCombo.SetText(selectedDivision.DisplayText);
            #endregion

            #region Search button
            var btnSearch = new ShinyButton(this, "Søg", 20);
            // The button is 1.5 times the combo height (40 dp becomes 60 dp), and its top margin
            // is 1.4 times the group margin (20 dp becomes 28 dp), both rounded to whole pixels.
            btnSearch.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)Math.Round(Convert.ToDouble(btnHeight) * 1.5));
            (btnSearch.LayoutParameters as LinearLayout.LayoutParams).TopMargin = (int)Math.Round((Convert.ToDouble(groupTopMargin) * 1.4));
            searchFormLayout.AddView(btnSearch);

            btnSearch.Click += (sender, e) =>
            {
                Search();
            };
            #endregion
            #endregion
        }

        /// <summary>
        /// Uses LinearLayout parameters because each group is added to the vertical
        /// searchFormLayout, while its own children are placed with RelativeLayout rules.
        /// </summary>
        RelativeLayout GetComboGroupLayout(int topMargin)
        {
            var layout = new RelativeLayout(this);
            layout.LayoutParameters = new LinearLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            (layout.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
            return layout;
        }

        /// <summary>
        /// Rebuilds the adapter from the global list on every call, selects the current choice, and
        /// opens the combo's spinner. The type argument picks the list, and the handler reads it
        /// back from Tag.
        /// </summary>
        void ShowSpinner(int type, string title, ComboButton combo)
        {
            spinner = combo.InnerSpinner;

            if (spinner != null)
            {
                spinner.Visible();
                // The lambda reads the spinner field when it runs, not when it is created, and
                // hands it to the handler along with the index.
                spinner.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnSpinnerItemSelected(spinner, selectedIndex);
                };
            }

            var selectedIndex = 0;
            var adapter = ComboButtonFactory.CreateAdapter(this);

            switch (type)
            {
                // Union rows are shifted by one because "Ikke valgt" comes first; for example, if
                // selectedUnion is UnionList[2], selectedIndex becomes 3. The placeholder does not
                // come from the list, so unless it equals an entry, selectedIndex stays 0.
                case 1:
                    adapter.Add("Ikke valgt");
                    for (var i = 0; i < GlobalUI.Instance.UnionList.Count; i++)
                    {
                        var division = GlobalUI.Instance.UnionList[i];
                        adapter.Add(division.DisplayText);

                        if (division == selectedUnion)
                        {
                            selectedIndex = i + 1;
                        }
                    }
                    break;
                // Gender and age group lists have no placeholder row, so adapter positions equal
                // list indexes.
                case 2:
                    for (var i = 0; i < GlobalUI.Instance.GenderList.Count; i++)
                    {
                        var division = GlobalUI.Instance.GenderList[i];
                        adapter.Add(division.DisplayText);

                        if (division == selectedGender)
                        {
                            selectedIndex = i;
                        }
                    }
                    break;
                case 3:
                    for (var i = 0; i < GlobalUI.Instance.DivisionList.Count; i++)
                    {
                        var division = GlobalUI.Instance.DivisionList[i];
                        adapter.Add(division.DisplayText);

                        if (division == selectedDivision)
                        {
                            selectedIndex = i;
                        }
                    }
                    break;
            }

            // The Tag stores the boxed type code, which the handler casts back to int.
            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = adapter;
            // The current choice is selected before PerformClick opens the picker, so the picker
            // starts on the row now shown in the combo.
            spinner.SetSelection(selectedIndex);

            spinner.PerformClick();
        }

        /// <summary>
        /// Maps the spinner's SelectedItemPosition back to a list entry by its Tag type; the
        /// selectedIndex argument is not used.
        /// </summary>
        void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            try
            {
                switch ((int)spinner.Tag)
                {
                    case 1:
                        // Position 0 is the "Ikke valgt" row, which gets a fresh placeholder; any
                        // other position p maps to UnionList[p - 1], so position 3 gives
                        // UnionList[2].
                        if (spinner.SelectedItemPosition == 0)
                            selectedUnion = new ComboButtonFactory.SpinnerItemData("0", "Ikke valgt", "", 0);
                        else
                            selectedUnion = GlobalUI.Instance.UnionList[spinner.SelectedItemPosition - 1];

                        unionCombo.SetText(selectedUnion.DisplayText);
                        break;
                    case 2:
                        selectedGender = GlobalUI.Instance.GenderList[spinner.SelectedItemPosition];
                        genderCombo.SetText(selectedGender.DisplayText);
                        break;
                    case 3:
                        selectedDivision = GlobalUI.Instance.DivisionList[spinner.SelectedItemPosition];
                        divisionCombo.SetText(selectedDivision.DisplayText);
                        break;
                    // An unknown Tag changes nothing; any exception thrown in this method is
                    // caught and ignored, so the earlier selection may stay.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        void Search()
        {
            // Writes the current criteria to the console, with a club name lacking visible
            // characters shown as "0", the same value that is sent below.
            Console.WriteLine(@"Union: {0}   Forening: {1}   Køn: {2}   Aldersgruppe: {3}", selectedUnion.DisplayText, txtClubName.Text.HasVisibleCharacters() ? txtClubName.Text : "0", selectedGender.DisplayText, selectedDivision.DisplayText);

            // Only the union or the club name makes a search valid; gender and age group always
            // hold a value and do not count. The union test compares the display text with "Ikke
            // valgt", not the Id.
            if (selectedUnion.DisplayText != "Ikke valgt" || txtClubName.Text.HasVisibleCharacters())
            {
                var activity = new Intent(this, typeof(RowSelectActivity));
                // The extras pass the Ids of the selected items, and the union Id is "0" when the
                // placeholder is chosen.
                activity.PutExtra("unionId", selectedUnion.Id);
                // A blank club name is sent as "0" rather than as an empty string.
                activity.PutExtra("clubName", txtClubName.Text.HasVisibleCharacters() ? txtClubName.Text : "0");
                activity.PutExtra("genderId", selectedGender.Id);
                activity.PutExtra("divisionId", selectedDivision.Id);
                StartActivity(activity);
            }
            else
            {
                // Neither a union nor a club name was given, so the screen stays and only this
                // alert is shown.
                DialogHelper.ShowAlertDialog(this, "Du skal vælge forbund/kreds eller indtaste navnet på en forening!");
            }
        }
    }
}
