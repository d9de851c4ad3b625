/*
 * Shows a searchable list of videos in a portrait Android activity bound to a TrainingViewModel.
 * On resume the activity asks the view model for video categories and themes if it lacks them.
 * When the view model reports them, the screen is built once and an empty search runs. Each search
 * copies the name text, the chosen category and theme and the two checkbox flags into the view
 * model and executes its VideoSearch command. Each new Videos value either builds the list or
 * refills it, with a no-result label when empty, while a collapsible search panel opens and closes
 * with a height animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Factories;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;
using Square.Picasso;
using static Android.Graphics.Color;
using static Android.Resource;
using static Android.Util.ComplexUnitType;
using static Android.Views.GravityFlags;
using static Android.Views.ViewGroup.LayoutParams;
using static Android.Widget.ImageView.ScaleType;
using static Android.Widget.LayoutRules;
using static Android.Widget.RelativeLayout;
using static Android.Widget.RelativeLayout.LayoutParams;
using static Android.Widget.TextView;
using static SyteRo.Helper.DisplayHelper;
using static SyteRo.Helper.UIHelper;
using static SyteRo.Helper.UIHelper.ComboButtonFactory;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// AdjustResize makes the window shrink when the on-screen keyboard opens for the name field,
    /// and the screen is locked to portrait, so the pixel sizes computed in Render are not
    /// recomputed for landscape.
    /// </summary>
    [Activity(Label = "VideoActivity", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class VideoActivity : BaseReactiveActivity, ReactiveUI.IViewFor<TrainingViewModel>
    {
        // Reactive property, when changed it will automatically update UI
        private TrainingViewModel viewModel;
        /// <summary>
        /// Typed view model for ReactiveUI; the setter raises a change notification only when the
        /// new instance differs from the stored one.
        /// </summary>
        public TrainingViewModel ViewModel
        {
            get => viewModel;
            // OnCreate writes the backing field directly, so creating the view model there raises
            // no notification; the subscriptions made afterwards read the instance through this
            // getter.
            set => this.RaiseAndSetIfChanged(ref viewModel, value);
        }

        /// <summary>
        /// Untyped ReactiveUI.IViewFor access; the cast in the setter throws InvalidCastException
        /// for any object that is not a TrainingViewModel.
        /// </summary>
        object ReactiveUI.IViewFor.ViewModel
        {
            get => viewModel;
            // Routes through the typed setter so the same change notification fires.
            set => ViewModel = (TrainingViewModel)value;
        }

        /// <summary>
        /// One spinner reference shared by the category and theme pickers; it holds whichever
        /// spinner was opened last, and the selection callbacks capture it.
        /// </summary>
        private ExtendedSpinner spinner;

        // Screen controls
        private RelativeLayout topInfoBox;
        /// <summary>
        /// Outer bordered box built by Render; it stays null until the first categories-and-themes
        /// update, which is how that update knows to render only once.
        /// </summary>
        private RelativeLayout container;
        /// <summary>
        /// Expanded search panel; its visibility decides which header the no-result label is
        /// anchored under.
        /// </summary>
        private RelativeLayout searchView;
        private EditText txtName;
        /// <summary>
        /// Area that hosts the video list; fillTable shows it when there are videos and hides it
        /// when there are none.
        /// </summary>
        public RelativeLayout videoViewRela;
        public RelativeLayout contentHolder;

        private ListView listView;
        private RelativeLayout listViewLayout;

        /// <summary>
        /// Category chosen in the picker; null until the user picks one, and a placeholder with ID
        /// "0" after the user picks the not-selected entry.
        /// </summary>
        private VideoCategory selectedCategory;
        private ComboButtonWhite categoryCombo;
        /// <summary>
        /// Theme chosen in the picker; null until the user picks one, and a placeholder with Id 0
        /// after the user picks the not-selected entry.
        /// </summary>
        private Theme selectedTheme;
        private ComboButtonWhite themeCombo;

        private TextView noContent;
        /// <summary>
        /// Created only for users with a positive person id, so this and privateOnly stay null
        /// otherwise and every reader checks for that.
        /// </summary>
        private CheckBox favoriteOnly;
        private CheckBox privateOnly;

        /// <summary>
        /// True while the search panel is shown; it is flipped only in the animation completion
        /// callbacks, so it describes the finished state rather than the one being animated to.
        /// </summary>
        private bool expanded;
        /// <summary>
        /// One-shot flag: when set, the next HandleDropDownAnimations call does nothing except
        /// clear it, so an automatic search leaves the panel as it is.
        /// </summary>
        private bool dontExpanded;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            // Set our view from the base layout resource
            SetContentView(Resource.Layout.BaseLayout);

            // tn is the base-class root view; Render and the older spinner path add their views to
            // it.
            tn = FindViewById<RelativeLayout>(Resource.Id.TouchableMainView);
            contentHolder = FindViewById<RelativeLayout>(Resource.Id.content_view);

            viewModel = new TrainingViewModel();
            // The person id is placed on the view model before any of its commands can run.
            ViewModel.personId = UserAccount.GetPersonId();

            // Must run after the view model exists, because every subscription reads ViewModel.
            SetupRXValueObservables();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Loads categories and themes only when either list is missing or empty, so coming
            // back from VideoViewActivity with both lists filled does not reload them or rebuild
            // the search.
            if (viewModel.VideoCategories == null || viewModel.VideoCategories.Count < 1 || viewModel.VideoThemes == null ||
                viewModel.VideoThemes.Count < 1)
                viewModel.GetCategoriesAndThemes.Execute().Subscribe();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void SetupRXValueObservables()
        {
            // Progress subscription. SkipWhile drops the leading false values, so HideProgress is
            // not called before the first busy period; after that every change shows or hides the
            // progress view.
            valueObservables.Add(ViewModel

                .WhenAnyValue(vm => vm.IsBusy)
                .SkipWhile(x => x == false)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    if (x)
                        ShowProgress(false);
                    else
                        HideProgress();
                }));

            // Fires on each non-null UpdatededCateAndTheme value; the leading null values are
            // skipped.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.UpdatededCateAndTheme)
                .SkipWhile(x => !x.HasValue)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    // Builds the layout only the first time; Render assigns container, so later
                    // updates skip this.
                    if (container.IsNull())
                        Render();

                    // Setting the flag before HandleSearch makes its HandleDropDownAnimations call
                    // a no-op, so this automatic empty search keeps the search panel in whatever
                    // state it is in.
                    dontExpanded = true;
                    HandleSearch("");
                }));

            // The first non-null Videos value creates the ListView through RenderTable; each later
            // value refills it through fillTable.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.Videos)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {

                    if (listView.IsNull())
                        RenderTable();
                    else
                        fillTable();

                }));
        }

        /// <summary>
        /// Called for every Videos value after the first. It hides the current no-result label,
        /// then either shows the list with a fresh adapter over a copy of the videos or hides the
        /// list and adds a no-result label.
        /// </summary>
        public void fillTable()
        {
            if (noContent.IsNotNull())
            {
                noContent.Visibility = ViewStates.Gone;
            }


            if (viewModel.Videos.Count > 0)
            {
                videoViewRela.Visibility = ViewStates.Visible;

                // A new adapter is created on every refill; ToList gives the adapter its own list,
                // so later changes to the view model collection do not alter the rows it shows.
                listView.Adapter = new VideoListAdapter(this, viewModel.Videos.ToList());
            }
            else
            {
                videoViewRela.Visibility = ViewStates.Gone;
                RenderNoData();
            }
        }

        /// <summary>
        /// Builds a new "no result" label and adds it to container. Each call creates another
        /// TextView, and the noContent field then refers to the newest one, which is the one
        /// fillTable hides next time.
        /// </summary>
        public void RenderNoData()
        {
            if (noContent.IsNotNull())
            {
                noContent = TextViewFactory.Create(this, "Søgning gav intet resultat", 0, 14.Pixels(), WrapContent, Black,
                    14);

                // Anchors the label under the top info box when the search panel is collapsed
                // (Gone) and under the search panel when it is shown, so the label sits just below
                // whichever header is visible.
                if (searchView.Visibility == ViewStates.Gone)
                    noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, topInfoBox.Id);
                else
                    noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, searchView.Id);

                noContent.Visibility = ViewStates.Visible;
                container.AddView(noContent);
            }
            else
            {
                noContent = TextViewFactory.Create(this, "Søgning gav intet resultat", 0, 14.Pixels(), WrapContent, Black,
                    14);

                if (searchView.Visibility == ViewStates.Gone)
                    noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, topInfoBox.Id);
                else
                    noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, searchView.Id);

                noContent.Visibility = ViewStates.Visible;
                container.AddView(noContent);
            }
        }

        /// <summary>
        /// Builds the whole screen once: the bordered container, the collapsed header (topInfoBox),
        /// the expanded search panel filled by GetSearchView, and the area that will hold the list.
        /// It leaves the screen in the expanded state.
        /// </summary>
        public void Render()
        {
            // Screen size in dips converted back to pixels, minus 10 px; the same 10 px value is
            // used for each margin.
            var height = GetPixelsFromDips((int)ScreenSizeDips().Height) - 10.Pixels();
            var width = GetPixelsFromDips((int)ScreenSizeDips().Width) - 10.Pixels();
            container = new RelativeLayout(this);
            var containerLayout = new LayoutParams(width, height);
            containerLayout.LeftMargin = 10.Pixels();
            containerLayout.RightMargin = 10.Pixels();
            containerLayout.TopMargin = 10.Pixels();
            containerLayout.BottomMargin = 10.Pixels();
            container.LayoutParameters = containerLayout;
            // The minimum height keeps the bordered box tall even when the list is short or empty;
            // videoViewRela uses the same minimum.
            container.SetMinimumHeight(height - 150.Pixels());
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.login_border_bg);
            container.SetPadding(5.Pixels(), 5.Pixels(), 5.Pixels(), 5.Pixels());
            // Every view used as an anchor in a Below or RightOf rule needs an Id, which is why
            // each such view gets one from NextControlId before the rules that refer to it are
            // added.
            container.Id = NextControlId();
            tn.AddView(container);

            // Top Info box -> Slider top view
            topInfoBox = new RelativeLayout(this);
            // -1 is MatchParent. The 50 px height is the same height the search panel shrinks to
            // when it collapses.
            topInfoBox.LayoutParameters = new LayoutParams(-1, 50.Pixels());
            topInfoBox.LayoutParameters.As<LayoutParams>().AddRule(AlignParentTop);
            topInfoBox.Id = NextControlId();

            // Tapping the collapsed header runs the toggle, which opens the search panel.
            topInfoBox.Click += (sender, e) => HandleDropDownAnimations();

            container.AddView(topInfoBox);

            var arrowImageView = new ImageView(this);
            arrowImageView.SetImageResource(Resource.Drawable.DownArrow);
            arrowImageView.SetAdjustViewBounds(true);
            arrowImageView.SetScaleType(CenterInside);
            arrowImageView.LayoutParameters = new LayoutParams(18.ToPixels(), 18.ToPixels());
            arrowImageView.LayoutParameters.As<LayoutParams>().AddRule(LayoutRules.CenterVertical);
            arrowImageView.LayoutParameters.As<LayoutParams>().AddRule(AlignParentRight);
            arrowImageView.LayoutParameters.As<LayoutParams>().RightMargin = 25.Pixels();
            topInfoBox.AddView(arrowImageView);

            var searchMainText = TextViewFactory.Create(this, "Find andre videoer", 0, 5.Pixels(), WrapContent,
                Black);
            searchMainText.Id = NextControlId();
            topInfoBox.AddView(searchMainText);

            var searchSubText = TextViewFactory.Create(this, "Tryk her for at søge", 0, 2.Pixels(), WrapContent, Black);
            searchSubText.LayoutParameters.As<LayoutParams>().AddRule(Below, searchMainText.Id);
            topInfoBox.AddView(searchSubText);

            // Search View
            searchView = new RelativeLayout(this);
            // 230 px is the expanded height; HandleDropDownAnimations animates back to this value
            // when it reopens the panel.
            searchView.LayoutParameters = new LayoutParams(-1, 230.Pixels());
            searchView.Id = NextControlId();

            // Taps on the panel background also toggle, so tapping outside the inputs collapses
            // the panel.
            searchView.Click += (sender, e) => HandleDropDownAnimations();

            var lineTop = new RelativeLayout(this);
            // A 1 px black divider pinned to the bottom of the collapsed header.
            lineTop.LayoutParameters = new LayoutParams(-1, 1.Pixels());
            lineTop.LayoutParameters.As<LayoutParams>().AddRule(AlignParentBottom);
            lineTop.LayoutParameters.As<LayoutParams>().SetMargins(0.Pixels(), 10.Pixels(), 0.Pixels(), 0);
            lineTop.Id = NextControlId();
            lineTop.SetBackgroundColor(Black);
            topInfoBox.AddView(lineTop);

            container.AddView(searchView);
            // Must run after searchView is created and added, because GetSearchView adds its
            // controls to it.
            GetSearchView();

            videoViewRela = new RelativeLayout(this);
            var vrl = new LayoutParams(-1, -1);
            videoViewRela.LayoutParameters = vrl;
            videoViewRela.SetMinimumHeight(height - 150.Pixels());
            // Initial anchor; the rule added a few lines below replaces it, because AddRule with
            // the same verb overwrites the earlier anchor.
            videoViewRela.LayoutParameters.As<LayoutParams>().AddRule(Below, topInfoBox.Id);
            videoViewRela.Id = NextControlId();
            container.AddView(videoViewRela);

            // The screen starts expanded: header hidden, search panel shown, and expanded set to
            // match.
            topInfoBox.Visibility = ViewStates.Gone;
            searchView.Visibility = ViewStates.Visible;

            
            // Puts the video area below the search panel to match the expanded start state.
            videoViewRela.LayoutParameters.As<LayoutParams>().AddRule(Below, searchView.Id);
            if (noContent.IsNotNull())
                noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, searchView.Id);
            expanded = true;
        }

        /// <summary>
        /// Fills searchView with the name field, the category and theme pickers and the search
        /// button. For users with a positive person id it also adds the two filter checkboxes.
        /// Every control is positioned with RelativeLayout rules, so each anchor needs its Id set
        /// before a rule refers to it.
        /// </summary>
        public void GetSearchView()
        {
            int textFieldHeight = GetPixelsFromDips(100);
            int comboHeight = GetPixelsFromDips(30);


            var lH = GetPixelsFromDips(25);
            var wH = GetPixelsFromDips(20);
            var headerMargin = GetPixelsFromDips(10);
            var margin = GetPixelsFromDips(5);

            var headerNameTop = TextViewFactory.Create(this, "Navn", 0, 0, MatchParent, Black, 12, false,
                GravityFlags.Left);
            headerNameTop.Id = NextControlId();
            headerNameTop.LayoutParameters.As<LayoutParams>().TopMargin = 10.Pixels();
            headerNameTop.LayoutParameters.As<LayoutParams>().LeftMargin = 10.Pixels();
            searchView.AddView(headerNameTop);

            // Single-line name box; its text becomes the search term when the search button is
            // tapped.
            txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtName.Hint = "Navn";
            txtName.Gravity = GravityFlags.Left;
            txtName.SetTextColor(Black);
            txtName.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
            txtName.SetSingleLine(true);
            txtName.SetHighlightColor(Black);

            // -2 is WrapContent, so the box is 150 px wide and as tall as its text, with
            // SetMinHeight keeping it at least 30 px.
            txtName.LayoutParameters = new LayoutParams(150.Pixels(), -2);
            txtName.LayoutParameters.As<LayoutParams>().AddRule(Below, headerNameTop.Id);
            txtName.LayoutParameters.As<LayoutParams>().LeftMargin = headerMargin;
            txtName.Id = NextControlId();

            txtName.SetMinHeight(30.Pixels());
            searchView.AddView(txtName);

            //Kateogori
            var headerCity = TextViewFactory.Create(this, "Kategori", 0, 7.Pixels(), MatchParent, Black, 12, false,
                GravityFlags.Left);
            headerCity.Id = NextControlId();
            headerCity.LayoutParameters.As<LayoutParams>().AddRule(Below, txtName.Id);
            headerCity.LayoutParameters.As<LayoutParams>().LeftMargin = headerMargin;
            headerCity.LayoutParameters.As<LayoutParams>().TopMargin = 5.Pixels();
            searchView.AddView(headerCity);

            // Shows "Ikke valgt" until a category is picked; tapping it opens the category spinner
            // with its current choice preselected.
            categoryCombo = new ComboButtonWhite(this, "Ikke valgt");
            categoryCombo.Id = NextControlId();
            searchView.AddView(categoryCombo);
            categoryCombo.LayoutParameters = new LayoutParams(150.Pixels(), comboHeight);
            categoryCombo.LayoutParameters.As<LayoutParams>().AddRule(Below, headerCity.Id);
            categoryCombo.LayoutParameters.As<LayoutParams>().AddRule(AlignParentLeft);
            categoryCombo.LayoutParameters.As<LayoutParams>().LeftMargin = headerMargin;
            categoryCombo.LayoutParameters.As<LayoutParams>().TopMargin = 2.Pixels();
            // The type argument 1 only ends up in the spinner's Tag.
            categoryCombo.Click += (sender, e) => { ShowSpinner(1, "Vælg kategori", categoryCombo); };
            categoryCombo.SetText("Ikke valgt");



            //Theme
            var headerTheme = TextViewFactory.Create(this, "Tema", 170.Pixels(), 7.Pixels(), 100.Pixels(), Black, 12,
                false, GravityFlags.NoGravity);
            headerTheme.Id = NextControlId();
            headerTheme.LayoutParameters.As<LayoutParams>().AddRule(Below, categoryCombo.Id);
            headerTheme.LayoutParameters.As<LayoutParams>().LeftMargin = 10.Pixels();
            headerTheme.LayoutParameters.As<LayoutParams>().TopMargin = 5.Pixels();
            searchView.AddView(headerTheme);

            // Same pattern as the category picker, but it opens the theme list and writes
            // selectedTheme.
            themeCombo = new ComboButtonWhite(this, "Ikke valgt");
            themeCombo.Id = NextControlId();
            searchView.AddView(themeCombo);
            themeCombo.LayoutParameters = new LayoutParams(150.Pixels(), comboHeight);
            themeCombo.LayoutParameters.As<LayoutParams>().AddRule(Below, headerTheme.Id);
            themeCombo.LayoutParameters.As<LayoutParams>().AddRule(AlignParentLeft);
            themeCombo.LayoutParameters.As<LayoutParams>().LeftMargin = 10.Pixels();
            themeCombo.LayoutParameters.As<LayoutParams>().TopMargin = 2.Pixels();
            themeCombo.Click += (sender, e) => { ShowSpinnerTema(1, "Vælg Tema", themeCombo); };
            themeCombo.SetText("Ikke valgt");

            // Filter checkboxes appear only for users with a positive person id; otherwise
            // favoriteOnly and privateOnly stay null and HandleSearch sends false for both.
            if (UserAccount.GetPersonId() > 0)
            {
                var favoriteWraper = new RelativeLayout(this);
                favoriteWraper.Id = NextControlId();
                favoriteWraper.LayoutParameters = new LayoutParams(100.Pixels(), 30.Pixels());
                // Placed to the right of the name box, on the same row.
                favoriteWraper.LayoutParameters.As<LayoutParams>().AddRule(RightOf, txtName.Id);
                favoriteWraper.LayoutParameters.As<LayoutParams>().AddRule(Below, headerNameTop.Id);
                favoriteWraper.LayoutParameters.As<LayoutParams>().LeftMargin = 40.Pixels();
                searchView.AddView(favoriteWraper);

                // The whole 100 x 30 px wrapper toggles the box, so tapping the label also changes
                // it.
                favoriteWraper.Click += (sender, e) => { favoriteOnly.Checked = !favoriteOnly.Checked; };

                favoriteOnly = new CheckBox(this);
                favoriteOnly.Id = NextControlId();
                favoriteWraper.AddView(favoriteOnly);

                // Major 5 and above use the checkbox's own ButtonTintList; older versions fall
                // back to the ViewCompat background tint. Both use light gray when disabled and
                // gray when enabled.
                if (Global.Instance.OSVersion.Major >= 5)
                {
                    favoriteOnly.ButtonTintList = new Android.Content.Res.ColorStateList(
                        new[]
                        {
                            new[] { -Android.Resource.Attribute.StateEnabled }, new[] { Android.Resource.Attribute.StateEnabled },
                        },
                        new[] { (int)LightGray, (int)Gray });
                }
                else
                {
                    ViewCompat.SetBackgroundTintList(favoriteOnly, new Android.Content.Res.ColorStateList(
                        new[]
                        {
                            new[] { -Android.Resource.Attribute.StateEnabled }, new[] { Android.Resource.Attribute.StateEnabled },
                        },
                        new[] { (int)LightGray, (int)Gray }));
                }

                favoriteOnly.SetTextColor(Black);
                favoriteOnly.SetTextSize(Android.Util.ComplexUnitType.Sp, 14f);
                favoriteOnly.Checked = false;
                favoriteOnly.LayoutParameters.As<LayoutParams>().AddRule(AlignParentLeft);
                favoriteOnly.LayoutParameters.As<LayoutParams>().AddRule(LayoutRules.CenterHorizontal);
                // Pushes the flag to the view model as soon as it changes; HandleSearch copies the
                // same value again before searching.
                favoriteOnly.CheckedChange += (sender, e) => { viewModel.ShowFavorite = favoriteOnly.Checked; };

                var favoriteText = TextViewFactory.Create(this, "Kun favoriter", 0, 0.Pixels(), MatchParent, Black,
                    12, false, GravityFlags.Left);
                favoriteText.Id = NextControlId();
                favoriteText.LayoutParameters.As<LayoutParams>().AddRule(RightOf, favoriteOnly.Id);
                favoriteWraper.AddView(favoriteText);

                var privateWraper = new RelativeLayout(this);
                privateWraper.LayoutParameters = new LayoutParams(100.Pixels(), 30.Pixels());
                // Sits on the category row, to the right of the category picker.
                privateWraper.LayoutParameters.As<LayoutParams>().AddRule(Below, headerCity.Id);
                privateWraper.LayoutParameters.As<LayoutParams>().AddRule(RightOf, categoryCombo.Id);
                privateWraper.LayoutParameters.As<LayoutParams>().LeftMargin = 40.Pixels();
                searchView.AddView(privateWraper);

                privateWraper.Click += (sender, e) => { privateOnly.Checked = !privateOnly.Checked; };

                privateOnly = new CheckBox(this);
                privateOnly.Id = NextControlId();
                privateWraper.AddView(privateOnly);

                if (Global.Instance.OSVersion.Major >= 5)
                {
                    privateOnly.ButtonTintList = new Android.Content.Res.ColorStateList(
                        new[]
                        {
                            new[] { -Android.Resource.Attribute.StateEnabled }, new[] { Android.Resource.Attribute.StateEnabled },
                        },
                        new[] { (int)LightGray, (int)Gray });
                }
                else
                {
                    ViewCompat.SetBackgroundTintList(privateOnly, new Android.Content.Res.ColorStateList(
                        new[]
                        {
                            new[] { -Android.Resource.Attribute.StateEnabled }, new[] { Android.Resource.Attribute.StateEnabled },
                        },
                        new[] { (int)LightGray, (int)Gray }));
                }

                privateOnly.SetTextColor(Black);
                privateOnly.SetTextSize(Android.Util.ComplexUnitType.Sp, 14f);
                privateOnly.Checked = false;
                privateOnly.LayoutParameters.As<LayoutParams>().AddRule(AlignParentLeft);
                privateOnly.LayoutParameters.As<LayoutParams>().AddRule(LayoutRules.CenterHorizontal);
                privateOnly.CheckedChange += (sender, e) => { viewModel.ShowPrivate = privateOnly.Checked; };

                // The line break and SetLines(2) keep the label on two lines inside the 30 px
                // wrapper.
                var privateText = TextViewFactory.Create(this, "Mine \nøvelser", 0, 0.Pixels(), MatchParent, Black, 12,
                    false, GravityFlags.Left);
                privateText.Id = NextControlId();
                privateText.SetLines(2);
                privateText.LayoutParameters.As<LayoutParams>().AddRule(RightOf, privateOnly.Id);
                privateWraper.AddView(privateText);
            }

            // Centred horizontally under the theme picker.
            var searchButton = new ComboButtonWhite(this, "Søg", GravityFlags.Center);
            searchButton.LayoutParameters = new LayoutParams(150.Pixels(), comboHeight);
            searchButton.LayoutParameters.As<LayoutParams>().AddRule(LayoutRules.CenterHorizontal);
            searchButton.LayoutParameters.As<LayoutParams>().AddRule(Below, themeCombo.Id);
            searchButton.LayoutParameters.As<LayoutParams>().LeftMargin = 20.Pixels();
            searchButton.LayoutParameters.As<LayoutParams>().TopMargin = 15.Pixels();
            searchView.AddView(searchButton);

            // Searches with the current name text plus the picker and checkbox state that
            // HandleSearch collects.
            searchButton.Click += (sender, e) => { HandleSearch(txtName.Text); };

            // A 1 px black divider along the bottom of the search panel.
            var line = new RelativeLayout(this);
            line.LayoutParameters = new LayoutParams(-1, 1.Pixels());
            line.LayoutParameters.As<LayoutParams>().AddRule(AlignParentBottom);
            line.LayoutParameters.As<LayoutParams>().SetMargins(0.Pixels(), 10.Pixels(), 0.Pixels(), 0);
            line.Id = NextControlId();
            line.SetBackgroundColor(Black);
            searchView.AddView(line);
        }

        /// <summary>
        /// Runs once, for the first non-null Videos value. It creates the ListView, gives it an
        /// adapter only when there are videos, and wires row taps to open the video screen.
        /// </summary>
        private void RenderTable()
        {
            var buttongravityFlag = GravityFlags.CenterVertical | GravityFlags.Left;

            var buttonHeight = DisplayHelper.GetPixelsFromDips(15);

            listView = ListViewFactory.Create(this);


            // With an empty first result the list gets no adapter here; the next Videos value goes
            // through fillTable, which sets one.
            if (viewModel.Videos.IsNotNull() && viewModel.Videos.Count > 0)
                listView.Adapter = new VideoListAdapter(this, viewModel.Videos.ToList()) { Items = viewModel.Videos.ToList() };

            videoViewRela.AddView (listView);
            // Row taps read the video from the current adapter's Items, so they follow whatever
            // adapter fillTable set most recently.
            listView.ItemClick += (sender, e) =>
            {
                var listView1 = (ListView)sender;
                // The tapped video is passed to the next screen through the shared
                // Global.Instance.Video rather than through intent extras.
                Global.Instance.Video = ((VideoListAdapter)listView1.Adapter).Items[e.Position];
                StartActivity(new Intent(this, typeof(VideoViewActivity)));
            };
        }

        /// <summary>
        /// Runs a search. It first collapses the panel (or consumes the dontExpanded flag), then
        /// copies the checkbox flags, defaulting to false when the boxes were never created, and
        /// the picked category and theme into the view model, and executes VideoSearch with the
        /// given name text.
        /// </summary>
        private void HandleSearch(string s)
        {
            HandleDropDownAnimations();

            if (favoriteOnly.IsNotNull())
                viewModel.ShowFavorite = favoriteOnly.Checked;
            else
                viewModel.ShowFavorite = false;

            if (privateOnly.IsNotNull())
                viewModel.ShowPrivate = privateOnly.Checked;
            else
                viewModel.ShowPrivate = false;

            // Either value may still be null if the user never opened that picker.
            viewModel.SelectedCategory = selectedCategory;
            viewModel.SelectedTheme = selectedTheme;
            viewModel.VideoSearch.Execute(s).Subscribe();
        }

        /// <summary>
        /// Toggles the search panel. Both views are disabled while the animation runs, and the
        /// state in expanded is flipped only when the animation finishes. When dontExpanded is set
        /// the call only clears the flag.
        /// </summary>
        private void HandleDropDownAnimations()
        {
            if (!dontExpanded)
            {
                if (expanded)
                {
                    searchView.Enabled = false;
                    topInfoBox.Enabled = false;

                    // Closes the keyboard opened for the name box before the panel shrinks away.
                    UIHelper.OnScreenKeyboard.Hide(this, txtName);

                    topInfoBox.FadeAlphaTo(100, 500);
                    searchView.FadeAlphaTo(0, 500);

                    // Shrinks the panel to 50 px over 400 ms; the completion callback then swaps
                    // the panel for the header and re-anchors the content.
                    searchView.AnimateHeight(50.Pixels(), 400, new Action(() =>
                    {
                        var videoParamsHeight = (((RelativeLayout.LayoutParams)videoViewRela.LayoutParameters));
                        // The list and any no-result label are moved under the header only after
                        // the animation, so they do not jump while the panel is still shrinking.
                        videoParamsHeight.AddRule(LayoutRules.Below, topInfoBox.Id);

                        if (noContent.IsNotNull())
                            noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, topInfoBox.Id);


                        searchView.Visibility = ViewStates.Gone;
                        topInfoBox.Visibility = ViewStates.Visible;
                        searchView.Enabled = true;
                        topInfoBox.Enabled = true;
                        topInfoBox.FadeAlphaTo(100, 500);

                        expanded = !expanded;
                    }));
                }
                else
                {
                    searchView.Enabled = false;
                    topInfoBox.Enabled = false;

                    // When opening, the content is re-anchored under the search panel before the
                    // animation, so it slides down as the panel grows.
                    var videoParamsHeight = (((RelativeLayout.LayoutParams)videoViewRela.LayoutParameters));
                    videoParamsHeight.AddRule(LayoutRules.Below, searchView.Id);

                    if (noContent.IsNotNull())
                        noContent.LayoutParameters.As<LayoutParams>().AddRule(Below, searchView.Id);

                    
                    // Hides the header almost at once (duration 1) while the panel fades in and
                    // grows back to its 230 px height over 300 ms.
                    topInfoBox.FadeAlphaTo(0, 1);
                    searchView.Visibility = ViewStates.Visible;
                    searchView.FadeAlphaTo(100, 500);
                    searchView.AnimateHeight(230.Pixels(), 300, new Action(() =>
                    {
                        topInfoBox.Visibility = ViewStates.Gone;
                        searchView.Visibility = ViewStates.Visible;
                        searchView.Enabled = true;
                        topInfoBox.Enabled = true;
                        expanded = !expanded;
                    }));
                }
            }
            else
                dontExpanded = false;
        }

        /// <summary>
        /// Caps text at length characters. A 200-character description with length 140 becomes its
        /// first 137 characters plus "...", 140 in all. Null becomes an empty string, and text of
        /// at most length characters is returned unchanged. Callers must pass at least 3.
        /// </summary>
        private static string GetTruncateText(string text, int length)
        {
            return (text ?? string.Empty).Length > length
                ? Android.Text.TextUtils.Substring(text, 0, length - 3) + "..."
                : (text ?? string.Empty);
        }

        /// <summary>
        /// Opens the category picker. On OS Major 4 and up it uses the combo's built-in spinner;
        /// below that it creates one spinner on first use and adds it to tn. It then fills an
        /// adapter with "Ikke valgt" followed by the category names, preselects the current choice
        /// and opens the dropdown.
        /// </summary>
        private void ShowSpinner(int type, string title, ComboButtonWhite combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                //Use the newer Spinner
                spinner = combo.InnerSpinner;
                if (spinner.IsNotNull())
                {
                    spinner.Visible();
                    // The callback receives the adapter index, which is the category index plus 1
                    // because of the leading "Ikke valgt" entry.
                    spinner.ItemSelectedAction = (selectedIndex) => HandleOnSpinnerItemSelected(spinner, selectedIndex);
                }
            }
            else
            {
                if (spinner == null)
                {
                    spinner = new ExtendedSpinner(this);
                    spinner.Visibility = ViewStates.Invisible;
                    tn.AddView(spinner);
                    spinner.Visible();
                    spinner.ItemSelectedAction = (selectedIndex) => HandleOnSpinnerItemSelected(spinner, selectedIndex);
                }
            }
           
            // Index 0 is the "Ikke valgt" entry. For example, if selectedCategory is
            // VideoCategories[2], the loop sets selected to 3.
            int selected = 0; //Default should be named Not selected
            ArrayAdapter<SpinnerItemData> adapter = CreateAdapter(this);
            adapter.Add("Ikke valgt");
            if (viewModel.VideoCategories != null)
            {
                for (int i = 0; i < viewModel.VideoCategories.Count; i++)
                {
                    var item = viewModel.VideoCategories[i];
                    adapter.Add(item.Name);
                    // Matches by reference, so the placeholder created for "Ikke valgt" never
                    // matches and leaves the selection at 0.
                    if (item == selectedCategory)
                        selected = i + 1;
                }
            }

            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = adapter;
            spinner.SetSelection(selected);
            
            // Opens the dropdown right away, so one tap on the combo shows the choices.
            spinner.PerformClick();
            
        }

        int selectedThemeIndex = -1;
        /// <summary>
        /// The theme picker follows the same steps as ShowSpinner but lists VideoThemes, matches
        /// against selectedTheme and reports back through HandleOnSpinnerTemaSelected.
        /// </summary>
        private void ShowSpinnerTema(int type, string title, ComboButtonWhite combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                //Use the newer Spinner
                spinner = combo.InnerSpinner;

                if (spinner.IsNotNull())
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = (selectedIndex) => HandleOnSpinnerTemaSelected(spinner, selectedIndex);
                }
            }
            else
            {
                if (spinner == null)
                {
                    spinner = new ExtendedSpinner(this);
                    tn.AddView(spinner);
                    spinner.ItemSelectedAction = (selectedIndex) => HandleOnSpinnerTemaSelected(spinner, selectedIndex);
                }
            }

            int selected = 0; //Default should be named Not selected
            var adapter = CreateAdapter(this);
            adapter.Add("Ikke valgt");
            if (viewModel.VideoThemes != null)
            {
                for (int i = 0; i < viewModel.VideoThemes.Count; i++)
                {
                    var item = viewModel.VideoThemes[i];
                    adapter.Add(item.Name);
                    if (item == selectedTheme)
                        selected = i + 1;
                }
            }

            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = adapter;
            spinner.SetSelection(selected);

            spinner.PerformClick();

        }
        /// <summary>
        /// Maps the adapter index back to a theme. Index 0 stores a placeholder Theme with Id 0
        /// instead of null. Index n stores VideoThemes[n - 1]; for example, index 3 is
        /// VideoThemes[2]. Either way the combo text is updated to match.
        /// </summary>
        private void HandleOnSpinnerTemaSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                themeCombo.SetText("Ikke valgt");
                selectedTheme = new Theme();
                selectedTheme.Name = "Ikke valgt";
                selectedTheme.Id = 0;
            }
            else
            {
                selectedTheme = viewModel.VideoThemes[selectedIndex - 1];

                themeCombo.SetText(selectedTheme.Name);
            }
        }
        
        int selectedCatIndex = -1;
        /// <summary>
        /// Maps the adapter index back to a category in the same way as the theme handler. Index 0
        /// stores a placeholder VideoCategory whose ID is the string "0"; index n stores
        /// VideoCategories[n - 1].
        /// </summary>
        private void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                categoryCombo.SetText("Ikke valgt");
                selectedCategory = new VideoCategory();
                selectedCategory.Name = "Ikke valgt";
                selectedCategory.ID = "0";
            }
            else
            {
                selectedCategory = viewModel.VideoCategories[selectedIndex - 1];

                categoryCombo.SetText(selectedCategory.Name);
            }
        }

        /// <summary>
        /// Adapter for the video rows, built on the videoListItem layout. GetView reads rows from
        /// Items rather than from the base ArrayAdapter storage, so Items must hold the same videos
        /// in the same order that the ListView positions refer to.
        /// </summary>
        public class VideoListAdapter : ArrayAdapter<Video>
        {
            private readonly Context context;

            public VideoListAdapter(Context context, List<Video> items) : base(context,
                Resource.Layout.videoListItem, items)
            {
                this.context = context;
                Items = new List<Video>();
                Items = items;
            }

            public List<Video> Items { get; set; }

            /// <summary>
            /// Inflates a row or reuses convertView, makes sure the row has its thumbnail
            /// ImageView, then fills in the thumbnail, name, categories and a description shortened
            /// to 140 characters.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view;
                ImageView imageView = null;
                var item = Items[position];

                if (convertView == null)
                {
                    // The row is inflated with attachToRoot false because the ListView attaches
                    // the returned view itself.
                    var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = layoutInflater.Inflate(Resource.Layout.videoListItem, parent, false);

                    imageView = new ImageView(context);
                    imageView.LayoutParameters =
                        new LayoutParams(120.ToPixels(), 90.ToPixels());
                    imageView.SetBackgroundColor(Black);
                    // The fixed id 500011 lets a recycled row find the thumbnail view it added
                    // when it was first inflated; both branches depend on the same value.
                    imageView.Id = 500011;
                    view.FindViewById<RelativeLayout>(Resource.Id.listThumbNailPlaceholder).AddView(imageView);
                }
                else
                {
                    view = convertView;
                    imageView = view.FindViewById<RelativeLayout>(Resource.Id.listThumbNailPlaceholder)
                        .FindViewById<ImageView>(500011);
                }

                // Content

                if (!item.ThumbnailUrl.IsNullEmptyOrWhiteSpace())
                {
                    // Rows with a thumbnail URL load it through Picasso; blank, whitespace or null
                    // URLs get the local video placeholder drawable.
                    imageView.LoadPicassoFromUrlToImageView(parent.Context, item.ThumbnailUrl);
                }
                else
                    imageView.LoadPicassoFromResToImageView(parent.Context, Resource.Drawable.video_placeholder);

                view.FindViewById<TextView>(Resource.Id.listNameText).Text = item.Name;
                view.FindViewById<TextView>(Resource.Id.listThemeText).Text =
                    item.CategoriesList();
                view.FindViewById<TextView>(Resource.Id.listDescriptionText).Text =
                    VideoActivity.GetTruncateText(item.Description, 140);

                return view;
            }

            /// <summary>
            /// Shows a 25 dp progress wheel over the placeholder and dims the image with Fade(1,
            /// 0.35f), then after a 500 ms delay starts an asynchronous download. Success and
            /// failure both pass through handlers that stop the wheel and fade the image back.
            /// </summary>
            private void LoadImageFromUrl(Video video, ImageView imageView, RelativeLayout videoPlaceholder)
            {
                var progress = new ProgressView(context, ProgressView.WheelColor.White);
                var lp = new LayoutParams(
                    DisplayHelper.GetPixelsFromDips(25),
                    DisplayHelper.GetPixelsFromDips(25));
                var l = 47.ToPixels();
                var t = 32.ToPixels();
                lp.SetMargins(l, t, 0, 0);
                progress.LayoutParameters = lp;
                progress.IsInRelativeParent = true;
                progress.Visibility = ViewStates.Visible;

                progress.StartProgress();

                videoPlaceholder.AddView(progress);
                imageView.Fade(1, 0.35f);

                new Handler().PostDelayed(() =>
                {
                    try
                    {
                        // UriKind.Absolute rejects relative or malformed URLs with an exception,
                        // which the catch below turns into the failure path.
                        var uri = new Uri(video.ThumbnailUrl, UriKind.Absolute);

                        imageView.DownloadAsync(uri.AbsoluteUri, () =>
                        {
                            HandleImageLoaded(imageView, progress, videoPlaceholder, video);
                        }, () => HandleImageLoadingFailed(imageView, progress), video.Name);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Exception in Load inage: {0}", e.Message);
                        HandleImageLoadingFailed(imageView, progress);
                    }
                }, 500);
            }

            /// <summary>
            /// On success the wheel is hidden, the image is faded back with Fade(0.35f, 1), and a
            /// play button is centred on the placeholder. The button and the thumbnail both open
            /// the video's YouTube link.
            /// </summary>
            private void HandleImageLoaded(ImageView imageView, ProgressView progress, RelativeLayout videoPlaceholder, Video video)
            {
                progress.StopProgress();
                progress.Visibility = ViewStates.Gone;
                imageView.Fade(0.35f, 1);

                var button = new ImageView(context);
                button.LayoutParameters = new LayoutParams(WrapContent, WrapContent);
               
                button.SetImageResource(Resource.Drawable.play_btn);

                button.LayoutParameters.As<LayoutParams>().With(lp => lp.AddRule(LayoutRules.CenterInParent));
                imageView.Click += (sender, e) => OpenYoutube(video.LinkYoutube);
                button.Click += (sender, e) => OpenYoutube(video.LinkYoutube);
                videoPlaceholder.AddView(button);
            }

            /// <summary>
            /// An ACTION_VIEW intent lets the system choose which app opens the link.
            /// </summary>
            private void OpenYoutube(string url)
            {
                var uri = Android.Net.Uri.Parse(url);
                context.StartActivity(new Intent(Intent.ActionView, uri));
            }

            /// <summary>
            /// On failure the wheel is hidden, the image is faded back, and a local placeholder
            /// image replaces the thumbnail.
            /// </summary>
            private static void HandleImageLoadingFailed(ImageView imageView, ProgressView progress)
            {
                progress.StopProgress();
                progress.Visibility = ViewStates.Gone;
                imageView.Fade(0.35f, 1);
                imageView.SetImageResource(Resource.Drawable.PlaceholderXamForms_L);
            }
        }
    }
}
