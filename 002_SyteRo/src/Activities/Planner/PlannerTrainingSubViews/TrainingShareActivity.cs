/*
 * Shows a screen where the user searches for persons by name, club and squad and picks the ones a
 * training is shared with, then saves that share. OnCreate builds the view model and subscribes to
 * its busy flag and result properties, and OnResume asks for clubs and squads while none are
 * loaded. When clubs and squads arrive, Render builds an expandable search panel and an empty
 * result area. The first search result creates the list and later results swap its adapter. The
 * nested adapter toggles rows in and out of the activity's persons list, the save button sends
 * that list with the training id, and a save result closes the screen.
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
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using ReactiveUI;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Factories;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using static SyteRo.Helper.UIHelper.ComboButtonFactory;
using Font = Android.Graphics.Typeface;
using Size = Android.Util.Size;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// Portrait only, and AdjustPan makes the window pan rather than resize when the keyboard opens
    /// for the name field.
    /// </summary>
    [Activity(Label = "TrainingShareActivity", WindowSoftInputMode = SoftInput.AdjustPan, ScreenOrientation = ScreenOrientation.Portrait)]
    public class TrainingShareActivity : BaseAppCompatActivity, ReactiveUI.IViewFor<TrainingViewModel>
    {
        /// <summary>
        /// Read from the "TrainingId" intent extra, which falls back to 0 when the extra is absent,
        /// and sent together with the selected persons on save.
        /// </summary>
        private int trainingId;

        /// <summary>
        /// Root panel added by Render; topInfoBox, searchView, usersView and any noContent text are
        /// laid out inside it.
        /// </summary>
        private RelativeLayout container;
        /// <summary>
        /// Collapsed header shown while the search form is hidden; tapping it expands the form
        /// again.
        /// </summary>
        private RelativeLayout topInfoBox;
        /// <summary>
        /// Expanded search form with the name, club and squad fields; it swaps places with
        /// topInfoBox in HandleDropDownAnimations.
        /// </summary>
        private RelativeLayout searchView;
        /// <summary>
        /// Holds the result ListView and is anchored below whichever of topInfoBox or searchView is
        /// visible.
        /// </summary>
        private RelativeLayout usersView;

        /// <summary>
        /// Inner spinner of the combo tapped last; ShowClubSpinner and ShowSpinnerSquad each
        /// reassign it before filling it.
        /// </summary>
        private ExtendedSpinner spinner;

        /// <summary>
        /// Stays null until RenderNoData first runs, which is why every use is guarded by a null
        /// check.
        /// </summary>
        private TextView noContent;

        private EditText txtName;
        private ComboButtonWhite clubCombo;
        private ComboButtonWhite squadCombo;

        /// <summary>
        /// True while the search form is shown; Render sets it and only the completion callbacks of
        /// the height animations flip it.
        /// </summary>
        private bool expanded;
        /// <summary>
        /// Spinner positions where 0 is the "Ikke valgt" placeholder and position i maps to
        /// UserClubs[i - 1] or UserSquads[i - 1]; for example 2 selects UserClubs[1].
        /// </summary>
        private int selectedClubIndex = 0;
        private int selectedSquadIndex = 0;

        private ListView listView;
        /// <summary>
        /// Persons chosen for sharing; the adapter adds and removes entries, RenderTable resets it,
        /// and HandleSaveClick sends it.
        /// </summary>
        public List<PersonDTO> persons = new List<PersonDTO>();

        #region IViewFor

        public TrainingViewModel ViewModel { get; set; }

        /// <summary>
        /// Non-generic IViewFor member that ReactiveUI uses; the setter casts directly, so
        /// assigning any other type throws InvalidCastException.
        /// </summary>
        object ReactiveUI.IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TrainingViewModel)value;
        }

        #endregion

        /// <summary>
        /// ObserveOn captures SynchronizationContext.Current at the moment of this call, so this
        /// must run on the UI thread for the callbacks to touch views safely.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.IsBusy).ObserveOn(SynchronizationContext.Current).Subscribe((busy) =>
            {
                if (busy)
                    this.ShowSpinnerHud();
                else
                    this.DismissHud();
            }));

            // SkipWhile ignores only the leading nulls; after the first loaded value, every later
            // change of this property runs Render again.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.UpdatededClubsAndSquads)
                .ObserveOn(SynchronizationContext.Current).SkipWhile(x => x == null).Subscribe(x =>
                {
                    Render();
                }));

            // The list is built only on the first result, while later results just refill it
            // through FillTable.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.PersonsForShare)
                .ObserveOn(SynchronizationContext.Current).SkipWhile(x => x == null).Subscribe(x =>
                {
                    if (TalreLio.Extensions.IsNull(listView))
                        RenderTable();

                    FillTable();

                }));

            // Any non-null save result ends the activity and returns to the previous screen.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.AddedShareResult)
                .ObserveOn(SynchronizationContext.Current).SkipWhile(x => x == null).Subscribe(x =>
                {
                    Finish();
                }));

        }

        /// <summary>
        /// Order matters here: the layout must be set before ContentLayout and the navigation bar
        /// are looked up, and ViewModel must exist before SetupRXValueObservables dereferences it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_base);

            this.ContentLayout = FindViewById<RelativeLayout>(Resource.Id.ContentLayout);

            this.FindViewById<ImageView>(Resource.Id.backgroundImage).LoadImageResource(this, Resource.Drawable.loginBackground);

            // Missing extra yields 0, which is then sent as the training id on save.
            trainingId = Intent.GetIntExtra("TrainingId", 0);

            // The user id is stored on the view model as a string.
            ViewModel = new TrainingViewModel { UserId = UserAccount.GetUserId().ToString() };
            SetupRXValueObservables();

            SetupNavigationBar(true, true, false);

            HideBottomBar();

            var globals = GlobalUI.Instance;

            // Save button ("Gem") placed at the right end of the navigation bar.
            var navColor = new GradientButton(this, globals.NavigationBarButtonWidth,
                                               globals.NavigationBarButtonHeight, "Gem", GradientButton.ButtonType.BarButton,
                                                GradientButton.ColorProfile.BarDarkGrayOrangeBorder, globals.BarButtonIconMargin, globals.BarButtonCornerRadius, true, new int[] { globals.NavigationBarButtonPaddingH, globals.NavigationBarButtonPaddingV, globals.NavigationBarButtonPaddingH, globals.NavigationBarButtonPaddingV });

            (navColor.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (navColor.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);

            navColor.Click += delegate
            {
                HandleSaveClick();
            };

            var navBar = FindViewById<RelativeLayout>(Resource.Id.navigationBarLayout);

            navBar.AddView(navColor);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Only fetches while UserClubs is null, so returning to the screen after clubs are
            // loaded does not fetch them again.
            if (ViewModel.UserClubs == null)
                ViewModel.GetClubsAndSquads.Execute().Subscribe();

            GATrack();
        }

        /// <summary>
        /// Sends the current persons list instance as it stands, including an empty list when
        /// nothing is selected.
        /// </summary>
        public void HandleSaveClick()
        {
            ViewModel.AddTrainingShare.Execute(new Tuple<int, List<PersonDTO>>(trainingId, persons)).Subscribe();
        }


        #region Render
        /// <summary>
        /// Builds the whole screen once clubs and squads are loaded; it relies on
        /// ViewModel.UserClubs being non-null because GetSearchView calls Any() on it.
        /// </summary>
        public void Render()
        {
            // Screen size is converted from dips back to pixels and reduced by 20.Pixels(),
            // leaving room for the 10.Pixels() margin on each side.
            var container_height = SyteRo.Helper.DisplayHelper.GetPixelsFromDips((int)SyteRo.Helper.DisplayHelper.ScreenSizeDips().Height) - 20.Pixels();
            var container_width = SyteRo.Helper.DisplayHelper.GetPixelsFromDips((int)SyteRo.Helper.DisplayHelper.ScreenSizeDips().Width) - 20.Pixels();

            #region CONTAINER

            container = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(container_width, container_height) { LeftMargin = 10.Pixels(), RightMargin = 10.Pixels(), TopMargin = 10.Pixels(), BottomMargin = 10.Pixels() },
            };

            // Minimum height is the container height minus 150.Pixels(); searchView and usersView
            // use the same floor.
            container.SetMinimumHeight(container_height - 150.Pixels());
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.editTextGrayBorderBlackFont);
            container.SetPadding(5.Pixels(), 5.Pixels(), 5.Pixels(), 5.Pixels());
            container.Id = NextControlId();

            ContentLayout.AddView(container);
            #endregion

            #region Click Info
            // Fixed 50.Pixels() header, matching the height searchView shrinks to when the form
            // collapses.
            topInfoBox = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, 50.Pixels()),
            };

            topInfoBox.Id = NextControlId();

            (topInfoBox.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentTop);
            topInfoBox.Click += delegate
            {
                HandleDropDownAnimations();
            };

            container.AddView(topInfoBox);



            var showInfo = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "Find andre at dele med", 0, 5.Pixels(), -2, Android.Graphics.Color.Black, 12, false, GravityFlags.Center);

            showInfo.Id = NextControlId();
            topInfoBox.AddView(showInfo);


            var text = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "Tryk her for at søge", 0, 2.Pixels(), -2, Android.Graphics.Color.Black, 12, false, GravityFlags.Center);

            (text.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, showInfo.Id);
            topInfoBox.AddView(text);
            #endregion

            #region Search box
            // Height of 230.Pixels() is the same value HandleDropDownAnimations grows searchView
            // back to.
            searchView = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, 230.Pixels()),

            };

            searchView.Id = NextControlId();


            searchView.SetMinimumHeight(container_height - 150.Pixels());
            searchView.Click += delegate
            {
                HandleDropDownAnimations();
            };


            // The separator is added to topInfoBox, so it shows only in the collapsed header;
            // searchView gets its own line2.
            var line = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, 1.Pixels()),
            };
            line.Id = NextControlId();

            (line.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            (line.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 10.Pixels(), 10.Pixels(), 0);
            line.SetBackgroundColor(Android.Graphics.Color.Black);

            topInfoBox.AddView(line);


            container.AddView(searchView);


            // Fills searchView with the form controls; it needs searchView to already exist.
            GetSearchView();

            #endregion

            #region Table with content

            // Fills the rest of the container below the active panel; the ListView is added here
            // later by RenderTable.
            usersView = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent),
            };

            usersView.SetMinimumHeight(container_height - 150.Pixels());

            (usersView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id); ;
            usersView.Id = NextControlId();

            container.AddView(usersView);
            #endregion


            // The screen opens in the expanded state, so the Below rule set on usersView just
            // above is replaced to point at searchView, because AddRule with the same verb
            // overwrites the earlier anchor.
            topInfoBox.Visibility = Android.Views.ViewStates.Gone;
            searchView.Visibility = Android.Views.ViewStates.Visible;

            (usersView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);

            // A no-data text left over from an earlier render is re-anchored below the form as
            // well.
            if (TalreLio.Extensions.IsNotNull(noContent))
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);

            expanded = true;
        }

        /// <summary>
        /// Builds, top to bottom, the name label and box, the club label and combo, the squad label
        /// and combo, the search button and a bottom separator, each anchored Below the previous
        /// one by control id.
        /// </summary>
        public void GetSearchView()
        {
            var tvH = SyteRo.Helper.DisplayHelper.GetPixelsFromDips(100);

            var textBoxHeight = SyteRo.Helper.DisplayHelper.GetPixelsFromDips(30);
            var comboButtonHeight = SyteRo.Helper.DisplayHelper.GetPixelsFromDips(25);
            var buttonHeight = SyteRo.Helper.DisplayHelper.GetPixelsFromDips(20);

            var textMargin = SyteRo.Helper.DisplayHelper.GetPixelsFromDips(10);
            var spacingMargin = SyteRo.Helper.DisplayHelper.GetPixelsFromDips(5);

            var tvName = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "Navn", 0, 0, -1, Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            tvName.Id = NextControlId();

            (tvName.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            (tvName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();

            searchView.AddView(tvName);

            txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtName.Hint = "Navn";
            txtName.Gravity = GravityFlags.Left;
            txtName.SetTextColor(Android.Graphics.Color.Black);
            txtName.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            txtName.SetSingleLine(true);
            txtName.SetHighlightColor(Android.Graphics.Color.Black);
            txtName.LayoutParameters = new RelativeLayout.LayoutParams(-1, -2);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, tvName.Id);

            (txtName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = textMargin;
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = textMargin;

            txtName.Id = NextControlId();

            searchView.AddView(txtName);

            var tvClub = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "Forening", 0, 7.Pixels(), -1, Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            tvClub.Id = NextControlId();

            (tvClub.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtName.Id);

            (tvClub.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = textMargin;
            (tvClub.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels(); 

            searchView.AddView(tvClub);



            // Placeholder shown when the user has no clubs; otherwise the first club is shown and
            // selectedClubIndex becomes 1, so a search can run without opening the club spinner.
            string firstItem = "Ikke valgt";
           

            if (ViewModel.UserClubs.Any())
            {
                firstItem = ViewModel.UserClubs[0].Name;
                selectedClubIndex = 1;
            }

                clubCombo = new ComboButtonWhite(this, firstItem)
                {
                    Id = NextControlId(),
                    LayoutParameters = new RelativeLayout.LayoutParams(-1, textBoxHeight),
                };

                (clubCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, tvClub.Id);

                (clubCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);

                (clubCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = textMargin;
                (clubCombo.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = textMargin;
                (clubCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();

                clubCombo.Click += delegate
                {
                    ShowClubSpinner("Vælg forening", clubCombo);
                };

                clubCombo.SetText(firstItem);
               

            searchView.AddView(clubCombo);



            // Unlike the other labels, the squad label text comes from TXT.Get("squad").
            var tvSquad = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, TXT.Get("squad"), 170.Pixels(), 7.Pixels(), 100.Pixels(), Android.Graphics.Color.Black, 12, false, GravityFlags.NoGravity);
            tvSquad.Id = NextControlId();

            (tvSquad.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, clubCombo.Id);

            (tvSquad.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            (tvSquad.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();

            searchView.AddView(tvSquad);

      
            // Squad combo always starts on the placeholder, which HandleSearch turns into squad id
            // 0.
            squadCombo = new ComboButtonWhite(this, "Ikke valgt")
            {
                Id = NextControlId(),
                LayoutParameters = new RelativeLayout.LayoutParams(-1, textBoxHeight),
            };

            (squadCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, tvSquad.Id);

            (squadCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);

            (squadCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = textMargin;
            (squadCombo.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = textMargin;
            (squadCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
 
            squadCombo.Click += delegate
            {
                ShowSpinnerSquad("Vælg trup", squadCombo);
            };

            squadCombo.SetText("Ikke valgt");

            searchView.AddView(squadCombo);


            var searchButton = new ComboButtonWhite(this, "Søg", GravityFlags.Center)
            {
                Id = NextControlId(),
                LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), textBoxHeight),
            };

            (searchButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);

            (searchButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, squadCombo.Id);

            (searchButton.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 20.Pixels();
            (searchButton.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();

            searchView.AddView(searchButton);

            // Starts a search; HandleSearch checks that a club is chosen.
            searchButton.Click += delegate { HandleSearch(); };


            var line2 = new RelativeLayout(this)
            {
                Id = NextControlId(),
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, 1.Pixels()),

            };
            (line2.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            (line2.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 10.Pixels(), 10.Pixels(), 0);
            line2.SetBackgroundColor(Android.Graphics.Color.Black);


            searchView.AddView(line2);
        }

        /// <summary>
        /// Turns the spinner positions into ids and starts the search; a club is required and the
        /// squad is optional. Example: selectedClubIndex 1 and selectedSquadIndex 0 give clubId =
        /// UserClubs[0].ID and squadId 0, so the parameters are (that id, the name text, "0").
        /// </summary>
        public void HandleSearch()
        {
            int clubId = 0;
            int squadId = 0;
            var execute = true;

            if (selectedSquadIndex > 0)
                squadId = ViewModel.UserSquads[selectedSquadIndex - 1].Id;

            if (selectedClubIndex > 0)
            {
                clubId = ViewModel.UserClubs[selectedClubIndex - 1].ID.ToInt();
            }
            else
            {
                // Without a club nothing is sent and the form stays open, showing an alert
                // instead.
                execute = false;

                this.ShowAlertDialog("Forening skal vælges", "");
            }

            if (execute)
            {
                var searchParams = new Tuple<string, string, string>(clubId.ToString(), txtName.Text, squadId.ToString());
                // Person id is set on the view model before the command runs.
                ViewModel.personId = UserAccount.GetPersonId();
                ViewModel.GetPersonsForShare.Execute(searchParams).Subscribe();

                // The form collapses right after the search starts, without waiting for results.
                HandleDropDownAnimations();
            }


        }

        /// <summary>
        /// Creates the result ListView once, adds it to usersView and clears any earlier selection.
        /// </summary>
        private void RenderTable()
        {
            listView = SyteRo.Helper.UIHelper.ListViewFactory.Create(this);

            listView.ChoiceMode = ChoiceMode.Multiple;


            // The adapter is attached only when the user has clubs; FillTable attaches it again on
            // every result anyway.
            if (TalreLio.Extensions.IsNotNull(ViewModel.UserClubs) && ViewModel.UserClubs.Count > 0)
            {
                listView.Adapter = new PersonListAdapter(this, ViewModel.PersonsForShare, this) { Items = ViewModel.PersonsForShare };
            }

            usersView.AddView(listView);
            persons = new List<PersonDTO>();
        }

        /// <summary>
        /// Hides the no-data text, then either shows the list with a new adapter over
        /// PersonsForShare or hides the list and shows the no-data text. The branch depends on
        /// UserClubs having entries. The persons list is kept, so rows whose entries match are
        /// highlighted again.
        /// </summary>
        public void FillTable()
        {

            if (TalreLio.Extensions.IsNotNull(noContent))
                noContent.Visibility = ViewStates.Gone;

            if (TalreLio.Extensions.IsNotNull(ViewModel.UserClubs) && ViewModel.UserClubs.Count > 0)
            {
                usersView.Visibility = ViewStates.Visible;

               

                listView.Adapter = new PersonListAdapter(this, ViewModel.PersonsForShare, this);

                return;
            }


            usersView.Visibility = ViewStates.Gone;

            
            RenderNoData();

        }

        /// <summary>
        /// Builds a new no-data text, anchors it below whichever panel is visible and adds it to
        /// the container; the new text view replaces the noContent reference.
        /// </summary>
        public void RenderNoData()
        {
            if (TalreLio.Extensions.IsNotNull(noContent))
            {
                noContent = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "Søgning gav intet resultat",
                                                                         0, 14.Pixels(), -2, Android.Graphics.Color.Black,
                                                                               14, false, GravityFlags.Center);
                if (searchView.Visibility == Android.Views.ViewStates.Gone)
                    (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
                else
                    (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);


                noContent.Visibility = ViewStates.Visible;

                container.AddView(noContent);

                return;
            }

            noContent = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "Søgning gav intet resultat",
                                                                      0, 14.Pixels(), -2, Android.Graphics.Color.Black,
                                                                            14, false, GravityFlags.Center);
            if (searchView.Visibility == Android.Views.ViewStates.Gone)
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
            else
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);


            noContent.Visibility = ViewStates.Visible;

            container.AddView(noContent);

        }

        #endregion

        #region Custom control area



        /// <summary>
        /// Rebuilds the squad spinner on each tap: the placeholder at position 0, then every squad
        /// in order, preselects selectedSquadIndex and opens the drop-down with PerformClick.
        /// </summary>
        private void ShowSpinnerSquad(string title, ComboButtonWhite combo)
        {
            spinner = combo.InnerSpinner;

            if (spinner != null)
            {
                spinner.Visible();

                // The callback is replaced on each open, so only the latest assignment handles a
                // pick.
                spinner.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnSpinnerSquadSelected(this.spinner, selectedIndex);
                };
            }

            var adapter = CreateAdapter(this);

            adapter.Add("Ikke valgt");

            if (ViewModel.UserSquads != null)
            {
                for (int i = 0; i < ViewModel.UserSquads.Count; i++)
                {
                    var data = ViewModel.UserSquads[i];

                    adapter.Add(data.Name);
                }
            }

            spinner.Prompt = title;

            spinner.Adapter = adapter;

            spinner.SetSelection(selectedSquadIndex);

            spinner.PerformClick();
        }
        /// <summary>
        /// Saves the picked position and shows the squad name, or the placeholder text when
        /// position 0 is picked.
        /// </summary>
        private void HandleOnSpinnerSquadSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            selectedSquadIndex = selectedIndex;

            if (selectedIndex == 0)
            {
                squadCombo.SetText("Ikke valgt");
                return;
            }

            squadCombo.SetText(ViewModel.UserSquads[selectedSquadIndex - 1].Name);


        }


        /// <summary>
        /// Same flow as ShowSpinnerSquad for clubs; picking a club only updates selectedClubIndex
        /// and the combo text.
        /// </summary>
        private void ShowClubSpinner(string title, ComboButtonWhite combo)
        {
            spinner = combo.InnerSpinner;

            if (spinner != null)
            {
                spinner.Visible();

                spinner.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnSpinnerClubSelected(spinner, selectedIndex);
                };
            }

            var adapter = CreateAdapter(this);

            adapter.Add("Ikke valgt");

            if (ViewModel.UserClubs != null)
            {
                for (int i = 0; i < ViewModel.UserClubs.Count; i++)
                {
                    var data = ViewModel.UserClubs[i];

                    adapter.Add(data.Name);
                }
            }

            spinner.Prompt = title;

            spinner.Adapter = adapter;

            spinner.SetSelection(selectedClubIndex);

            spinner.PerformClick();
        }
        /// <summary>
        /// Position 0 leaves selectedClubIndex at 0, which makes HandleSearch refuse to search
        /// until a club is picked.
        /// </summary>
        private void HandleOnSpinnerClubSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            selectedClubIndex = selectedIndex;

            if (selectedIndex == 0)
            {
                clubCombo.SetText("Ikke valgt");
                return;
            }

            clubCombo.SetText(ViewModel.UserClubs[selectedClubIndex-1].Name);


        }

        #endregion


        /// <summary>
        /// Toggles between the expanded form and the collapsed header. Both panels are disabled
        /// while a 300 ms height animation runs, so a tap during it cannot start a second toggle.
        /// expanded flips only in the completion callback.
        /// </summary>
        private void HandleDropDownAnimations()
        {
            if (expanded)
            {

                searchView.Enabled = false;
                topInfoBox.Enabled = false;


                // The keyboard is closed first, so it does not stay over the list after the form
                // collapses.
                SyteRo.Helper.UIHelper.OnScreenKeyboard.Hide(this, txtName);



                topInfoBox.FadeAlphaTo(100.0f, 500);
                searchView.FadeAlphaTo(0, 500);


                // Shrinks the form to the header height, and only then re-anchors the list and
                // no-data text below topInfoBox and swaps which panel is visible.
                searchView.AnimateHeight(50.Pixels(), 300, delegate
                {

                    (usersView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id); ;

                    if (TalreLio.Extensions.IsNotNull(noContent))
                        (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);


                    searchView.Visibility = Android.Views.ViewStates.Gone;
                    topInfoBox.Visibility = Android.Views.ViewStates.Visible;

                    searchView.Enabled = true;
                    topInfoBox.Enabled = true;

                    topInfoBox.FadeAlphaTo(100.0f, 210);

                    expanded = !expanded;
                });



            }
            else
            {
                searchView.Enabled = false;
                topInfoBox.Enabled = false;

                (usersView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id); ;

                if (TalreLio.Extensions.IsNotNull(noContent))
                    (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);

                topInfoBox.FadeAlphaTo(0, 1);

                searchView.Visibility = Android.Views.ViewStates.Visible;

                searchView.FadeAlphaTo(100.0f, 500);

                // Grows back to 230.Pixels(), the height Render gave searchView.
                searchView.AnimateHeight(230.Pixels(), 300, delegate
                {

                    topInfoBox.Visibility = Android.Views.ViewStates.Gone;
                    searchView.Visibility = Android.Views.ViewStates.Visible;

                    searchView.Enabled = true;
                    topInfoBox.Enabled = true;
                    expanded = !expanded;
                });
            }
        }


        /// <summary>
        /// Records the page view; any exception from the tracker is swallowed so analytics cannot
        /// break OnResume.
        /// </summary>
        private void GATrack()
        {
            try
            {
                SyteRo.Classes.AppAnalyticsTracker.TrackPageView("Planner/Training/SharedWith", null);
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Row adapter for search results; selection is kept in the activity's persons list rather
        /// than in the ListView's checked items.
        /// </summary>
        public class PersonListAdapter : ArrayAdapter<PersonDTO>
        {
            Context context;
            TrainingShareActivity parentActivity;

            public List<PersonDTO> Items { get; set; }

            public PersonListAdapter(Context context, List<PersonDTO> items, TrainingShareActivity parent)
                        : base(context, Resource.Layout.TrainingsShared_Row, items)
            {
                this.context = context;
                Items = new List<PersonDTO>();
                Items = items;
                this.parentActivity = parent;
            }

            /// <summary>
            /// Reuses convertView when given; the click handler is attached only when a row is
            /// inflated and reads Tag when clicked. Example: a row first shown at position 0 and
            /// reused at position 7 has Tag 7, so a click toggles Items[7].
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {

                View rowView = null;

                if (convertView == null)
                {
                    var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

                    rowView = inflater.Inflate(Resource.Layout.TrainingsShared_Row, parent, false);


                    rowView.Click += (sender, e) => HandleClick(rowView, (int)rowView.Tag);

                }
                else
                {
                    rowView = convertView;
                }

                rowView.Tag = position;

                rowView.FindViewById<TextView>(Resource.Id.name).Text = Items[position].FullName;
                // The row's add icon is hidden on every bind.
                rowView.FindViewById<ImageView>(Resource.Id.addicon).Gone();

                // The background is set on every bind from membership in persons, so a recycled
                // row never keeps the previous person's highlight.
                if (parentActivity.persons.Contains(Items[position]))
                    rowView.FindViewById<RelativeLayout>(Resource.Id.TranningListLayout).SetBackgroundColor(Android.Graphics.Color.LightBlue);
                else
                    rowView.FindViewById<RelativeLayout>(Resource.Id.TranningListLayout).SetBackgroundColor(Android.Graphics.Color.White);

                return rowView;
            }

            /// <summary>
            /// Toggles the person at pos in the shared list and repaints the clicked row: light
            /// blue when it is added, white when it is removed.
            /// </summary>
            public void HandleClick(View v, int pos)
            {
                if (parentActivity.persons.Contains(Items[pos]))
                {
                    parentActivity.persons.Remove(Items[pos]);
                    v.FindViewById<RelativeLayout>(Resource.Id.TranningListLayout).SetBackgroundColor(Android.Graphics.Color.White);
                }
                else
                {
                    parentActivity.persons.Add(Items[pos]);
                    v.FindViewById<RelativeLayout>(Resource.Id.TranningListLayout).SetBackgroundColor(Android.Graphics.Color.LightBlue);


                }
            }
        }
    }


}
