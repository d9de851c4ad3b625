/*
 * Shows a searchable list of videos and lets the user pick several of them, which are then handed
 * to the static TrainingViewModel.Instance when the bar button is tapped. OnCreate builds the bar
 * button, creates a new view model and subscribes to it. OnResume asks for categories and themes.
 * When those arrive, Render builds the collapsible search panel and, for a logged-in person,
 * requests their videos. Each new Videos value creates the ListView once and refills it through
 * VideoListAdapter. Row taps add or remove videos in the shared videoList, so RenderTable must
 * create that list before any row is shown.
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
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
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
using Java.Lang;
using ReactiveUI;
using Square.Picasso;
using SyteRo.Activities;
using System.Runtime.CompilerServices;
using SyteRo.Activities.UserAccount.Login;
using TalreLio.ViewModel.Base;


namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// Portrait only. AdjustPan keeps the window size when the keyboard opens and pans the focused
    /// name field into view instead of resizing the layout.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, Label = "AddVideosActivity")]
    public class AddVideosActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
    {
        #region Viewmodel
        /// <summary>
        /// Backing field for ViewModel. OnCreate assigns it directly, which bypasses the change
        /// notification; the observables are subscribed afterwards, so they still bind to that
        /// instance.
        /// </summary>
        private TrainingViewModel viewModel;

        /// <summary>
        /// The setter raises property-changed through ReactiveUI, so WhenAnyValue on this activity
        /// sees a replaced view model.
        /// </summary>
        public TrainingViewModel ViewModel
        {
            get { return viewModel; }
            set { this.RaiseAndSetIfChanged(ref this.viewModel, value); }
        }

        /// <summary>
        /// Non-generic IViewFor access used by ReactiveUI. The setter casts, so a value that is not
        /// a TrainingViewModel throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return viewModel; }
            set { ViewModel = (TrainingViewModel)value; }
        }
        #endregion

        /// <summary>
        /// One spinner is shared by the category and theme pickers. Its ItemSelectedAction is
        /// rebound each time a picker opens, so a selection goes to whichever picker opened it
        /// last.
        /// </summary>
        private ExtendedSpinner spinner;
        private RelativeLayout topInfoBox;
        private RelativeLayout container;
        private RelativeLayout searchView;
        private EditText txtName;
        public RelativeLayout videoViewRela;
        public RelativeLayout contentHolder;
        private ListView listView;

        private RelativeLayout listViewLayout;
        /// <summary>
        /// Null until the user picks in the category spinner. Picking the first entry stores a
        /// placeholder category whose ID is "0" rather than null.
        /// </summary>
        private VideoCategory selectedCategory;
        private ComboButtonWhite categoryCombo;
        /// <summary>
        /// Null until the user picks in the theme spinner. Picking the first entry stores a
        /// placeholder theme whose Id is 0.
        /// </summary>
        private Theme selectedTheme;
        private ComboButtonWhite themeCombo;
        /// <summary>
        /// Label for an empty result. It stays null until RenderNoData first runs, which is why
        /// every use is null-checked.
        /// </summary>
        private TextView noContent;
        /// <summary>
        /// Created only for a logged-in person in GetSearchView. Otherwise it stays null, and
        /// HandleSearch falls back to false.
        /// </summary>
        private CheckBox favoriteOnly;
        private CheckBox privateOnly;
        /// <summary>
        /// True while the search panel is open and the header is hidden. Render sets it, and each
        /// animation callback in HandleDropDownAnimations flips it.
        /// </summary>
        private bool expanded;
        /// <summary>
        /// The videos the user has tapped. RenderTable creates it, the adapter reads and changes
        /// it, and handleaddclick hands it off and replaces it.
        /// </summary>
        public List<Video> videoList;
        public GradientButton navigationHomeBtn;
        private int selectedThemeIndex = -1;
        private int selectedCatIndex = -1;

        /// <summary>
        /// The order matters: the view model must exist before SetupRXValueObservables subscribes
        /// to it. The search UI is not built here; it waits for categories and themes to load.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.addvideos);
            tn = FindViewById<RelativeLayout>(Resource.Id.threeContainerLayout);
            contentHolder = FindViewById<RelativeLayout>(Resource.Id.contentHolder);
            var shadow = FindViewById<ImageView>(Resource.Id.img_header);
            shadow.LoadImageResource(this, Resource.Mipmap.dropShadow);

            // A new view model per activity, tagged with the current person id. The search
            // commands use this instance, not TrainingViewModel.Instance.
            viewModel = TrainingViewModel.GetNewInstance();
            ViewModel.personId = UserAccount.GetPersonId();

            SetupRXValueObservables();

            SetupNavigationBar(true, true, false);

            HideBottomBar();


            var global = GlobalUI.Instance;
            // Bar button on the right of the top bar, vertically centred. Tapping it commits the
            // current selection through handleaddclick.
            navigationHomeBtn = new GradientButton(this,
                global.NavigationBarButtonWidth,
                global.NavigationBarButtonHeight,
                "Tilføj",
                GradientButton.ButtonType.BarButton,
                GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                global.BarButtonIconMargin,
                global.BarButtonCornerRadius,
                true,
                new[] { global.NavigationBarButtonPaddingH, global.NavigationBarButtonPaddingV, global.NavigationBarButtonPaddingH, global.NavigationBarButtonPaddingV });

            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);

            navigationHomeBtn.Click += (sender, e) =>
                                       {
                                           handleaddclick();
                                           return;
                                       };

            var topbar = FindViewById<RelativeLayout>(Resource.Id.topbar);
            topbar.AddView(navigationHomeBtn);

        }

        /// <summary>
        /// Stores the current list reference as SelectedVideos, then gives the activity a new empty
        /// list so later row taps cannot change what was handed over. If RenderTable never ran,
        /// videoList is still null and null is what gets handed over.
        /// </summary>
        public void handleaddclick()
        {
            TrainingViewModel.Instance.SelectedVideos = videoList;

            videoList = new List<Video>();

            Finish();
        }

        /// <summary>
        /// Categories and themes are requested only while Videos is still null. Returning from the
        /// video player after results exist therefore does not rebuild the search panel.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();


            if (viewModel.Videos == null)
            {
                viewModel.GetCategoriesAndThemes.Execute().Subscribe();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void SetupRXValueObservables()
        {
            #region Setup all rx value changed observables

            // SkipWhile drops the initial false values until the first true, so the progress
            // indicator is not hidden before anything has started. After that, every change shows
            // or hides it. ObserveOn uses the context captured in OnCreate, which keeps the view
            // calls on the UI thread.
            valueObservables.Add(ViewModel
                .WhenAnyValue(vm => vm.IsBusy)
                .SkipWhile(x => x == false)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                           {
                               if(x == true)
                               {
                                   ShowProgress(false);
                               }
                               else
                               {
                                   HideProgress();
                               }

                           }));

            // Null values are skipped until categories and themes arrive. Each later value calls
            // Render, which adds a new container each time. Only a person id above zero triggers
            // loading that person's own videos.
            valueObservables.Add(ViewModel
                                 .WhenAnyValue(vm => vm.UpdatededCateAndTheme)
                                 .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                           {
                               Render();
                               if (UserAccount.GetPersonId() > 0)
                               {
                                   ViewModel.GetMyVideos.Execute().Subscribe();
                               }
                           }));
        // listView is null only before the first result, so RenderTable runs once and creates
        // videoList. Every value after that, including the first, goes through fillTable, which
        // replaces the adapter.
        valueObservables.Add(ViewModel
                             .WhenAnyValue(vm => vm.Videos)
                             .SkipWhile(x => x == null)
            .ObserveOn(SynchronizationContext.Current)
            .Subscribe(x =>
                       { 
                           if(listView.IsNull()) RenderTable();
                           fillTable();
                       }));

            #endregion
        }

        /// <summary>
        /// Runs when the search button is tapped. The checkboxes exist only for a logged-in person,
        /// so missing ones count as unchecked. The chosen category and theme, which may still be
        /// null, are copied to the view model before VideoSearch runs with the typed name. Results
        /// come back through the Videos observable.
        /// </summary>
        private void HandleSearch(string s)
        {
            if (favoriteOnly.IsNotNull())
            {
                viewModel.ShowFavorite = favoriteOnly.Checked;
            }
            else
            {
                viewModel.ShowFavorite = false;
            }
            if (privateOnly.IsNotNull())
            {
                viewModel.ShowPrivate = privateOnly.Checked;
            }
            else
            {
                viewModel.ShowPrivate = false;
            }

            viewModel.SelectedCategory = selectedCategory;
            viewModel.SelectedTheme = selectedTheme;
            viewModel.VideoSearch.Execute(s).Subscribe();
        }

        /// <summary>
        /// Hides any earlier empty-result label first. A non-empty result shows the list area with
        /// an adapter over a ToList copy of Videos. A null or empty result hides the list area and
        /// adds a new label.
        /// </summary>
        public void fillTable()
        {
            if (noContent.IsNotNull())
            {
                noContent.Visibility = ViewStates.Gone;
            }
            if (viewModel.Videos.IsNotNull() && viewModel.Videos.Count > 0)
            {
                videoViewRela.Visibility = ViewStates.Visible;
                listView.Adapter = new VideoListAdapter(this, viewModel.Videos.ToList(), this);
            }
            else
            {
                videoViewRela.Visibility = ViewStates.Gone;
                RenderNoData();
            }
        }

        /// <summary>
        /// Both paths create a new label and add it to container. It is anchored below topInfoBox
        /// when the search panel is collapsed (Gone), otherwise below searchView. An earlier label
        /// is only hidden by fillTable, so it stays in container.
        /// </summary>
        public void RenderNoData()
        {
            if (noContent.IsNotNull())
            {
                noContent = UIHelper.TextViewFactory.Create(this, "Søgning gav intet resultat", 0, 14.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Center);

                if (searchView.Visibility == ViewStates.Gone)
                {
                    (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
                }
                else
                {
                    (noContent.LayoutParameters as RelativeLayout.LayoutParams)
                        .AddRule(LayoutRules.Below, searchView.Id);
                }
                noContent.Visibility = ViewStates.Visible;
                ((ViewGroup)container).AddView(noContent);

                return;
            }
            noContent = UIHelper.TextViewFactory.Create(this, "Søgning gav intet resultat", 0, 14.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Center);
            if (searchView.Visibility == ViewStates.Gone)
            {
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
            }
            else
            {
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
            }
            noContent.Visibility = ViewStates.Visible;
            ((ViewGroup)container).AddView(noContent);
        }

        /// <summary>
        /// Builds the framed container, the collapsed header, the search panel and the results
        /// area. It needs categories and themes loaded, because GetSearchView's pickers read them.
        /// </summary>
        public void Render()
        {
            // Screen size is converted to pixels and reduced by 20, which matches the 10 margin on
            // each side of the container.
            var screenHeight = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 20.Pixels();
            var screenWidth = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 20.Pixels();

            container = new RelativeLayout(this);
            var containerLayoutParams = new RelativeLayout.LayoutParams(screenWidth, screenHeight) { LeftMargin = 10.Pixels(), RightMargin = 10.Pixels(), TopMargin = 10.Pixels(), BottomMargin = 10.Pixels() };
            container.LayoutParameters = containerLayoutParams;
            container.SetMinimumHeight(screenHeight - 150.Pixels());
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.formsinnerborder);
            container.SetPadding(5.Pixels(), 5.Pixels(), 5.Pixels(), 5.Pixels());
            // NextControlId gives each view an id so later RelativeLayout rules (Below, RightOf)
            // can point at it.
            container.Id = NextControlId();
            tn.AddView(container);

            topInfoBox = new RelativeLayout(this);
            // Collapsed header, 50 tall, aligned to the top. Tapping it opens the search panel
            // again. Its height matches the height the panel shrinks to in
            // HandleDropDownAnimations.
            topInfoBox.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 50.Pixels()).With(x => x.AddRule(LayoutRules.AlignParentTop));
            topInfoBox.Id = NextControlId();
            topInfoBox.Click += (sender, e) => HandleDropDownAnimations();

            container.AddView(topInfoBox);
            var findAndreOvelser = UIHelper.TextViewFactory.Create(this, "Find andre øvelser", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 12, false, GravityFlags.Center);
            findAndreOvelser.Id = NextControlId();
            topInfoBox.AddView(findAndreOvelser);

            var containerTxt = UIHelper.TextViewFactory.Create(this, "Tryk her for at søge", 0, 2.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 12, false, GravityFlags.Center);
            (containerTxt.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, findAndreOvelser.Id);
            topInfoBox.AddView(containerTxt);

            // Search panel, 230 tall, which is the height HandleDropDownAnimations animates it
            // back to when it reopens.
            searchView = new RelativeLayout(this);
            searchView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 230.Pixels());
            searchView.SetMinimumHeight(screenHeight - 150.Pixels());
            searchView.Id = NextControlId();
            searchView.Click += (sender, e) => HandleDropDownAnimations();

            var lineUnderTopBox = new RelativeLayout(this);
            lineUnderTopBox.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels()).With(x => x.AddRule(LayoutRules.AlignParentBottom));
            (lineUnderTopBox.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 10.Pixels(), 10.Pixels(), 0);
            lineUnderTopBox.Id = NextControlId();
            lineUnderTopBox.SetBackgroundColor(Color.Black);
            topInfoBox.AddView(lineUnderTopBox);

            container.AddView(searchView);
            // Must run after searchView exists, because it fills that view. It also sets txtName
            // and themeCombo, which later code reads.
            GetSearchView();

            // Area that will hold the ListView or stay hidden when a search finds nothing.
            videoViewRela = new RelativeLayout(this);
            videoViewRela.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            videoViewRela.SetMinimumHeight(screenHeight - 150.Pixels());
            (videoViewRela.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
            videoViewRela.Id = NextControlId();

            container.AddView(videoViewRela);

            // The screen starts expanded: header gone, panel shown. AddRule replaces an existing
            // Below rule, so the anchor set just above on topInfoBox is switched to searchView.
            topInfoBox.Visibility = ViewStates.Gone;
            searchView.Visibility = ViewStates.Visible;
            (videoViewRela.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
            if (noContent.IsNotNull())
            {
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
            }
            // Keeps the flag consistent with the expanded layout set just above, so the first tap
            // collapses the panel.
            expanded = true;
        }

        /// <summary>
        /// Fills searchView with a name field, category and theme pickers, the two filter
        /// checkboxes for a logged-in person, a search button and a divider. Positions come from
        /// RelativeLayout rules tied to the ids set here.
        /// </summary>
        public void GetSearchView()
        {
            var titleWidth = DisplayHelper.GetPixelsFromDips(100);
            var btnHeight = DisplayHelper.GetPixelsFromDips(30);
            var verticalTopOffset = DisplayHelper.GetPixelsFromDips(25);
            var width = DisplayHelper.GetPixelsFromDips(20);
            var startMargin = DisplayHelper.GetPixelsFromDips(10);
            var verticalSpacing = DisplayHelper.GetPixelsFromDips(5);

            var txtNavn = UIHelper.TextViewFactory.Create(this, "Navn", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
            txtNavn.Id = NextControlId();
            (txtNavn.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            (txtNavn.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            searchView.AddView(txtNavn);

            // Free-text name filter. Its text is read only when the search button is tapped, not
            // while typing.
            txtName = (new EditTextFactory<RelativeLayout>()).SimpleEditTextBox(this);
            txtName.Hint = "Navn";
            txtName.Gravity = GravityFlags.Left;
            txtName.SetTextColor(Color.Black);
            txtName.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
            txtName.SetSingleLine(true);
            txtName.SetHighlightColor(Color.Black);
            txtName.LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), ViewGroup.LayoutParams.WrapContent);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtNavn.Id);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = startMargin;
            txtName.Id = NextControlId();
            searchView.AddView(txtName);

            var txtKategori = UIHelper.TextViewFactory.Create(this, "Kategori", 0, 7.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
            txtKategori.Id = NextControlId();
            (txtKategori.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtName.Id);
            (txtKategori.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = startMargin;
            (txtKategori.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();
            searchView.AddView(txtKategori);

             // Category picker. It starts on the "not selected" text, and a tap opens the shared
             // spinner filled with categories.
             categoryCombo = new ComboButtonWhite(this, "Ikke valgt");
            categoryCombo.Id = NextControlId();
            searchView.AddView(categoryCombo);
            categoryCombo.LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), btnHeight);
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtKategori.Id);
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);

            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = startMargin;
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();

            categoryCombo.Click += (sender, e) => ShowSpinner(1, "Vælg kategori", categoryCombo);

            categoryCombo.SetText("Ikke valgt");

            var temaTxt = UIHelper.TextViewFactory.Create(this, "Tema", 170.Pixels(), 7.Pixels(), 100.Pixels(), Color.Black, 12, false,
                GravityFlags.NoGravity);
            temaTxt.Id = NextControlId();
            (temaTxt.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, categoryCombo.Id);
            (temaTxt.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            (temaTxt.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();
            searchView.AddView(temaTxt);
             themeCombo = new ComboButtonWhite(this, "Ikke valgt");
            
            themeCombo.Id = NextControlId();
            searchView.AddView(themeCombo);
            themeCombo.LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), btnHeight);
            (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, temaTxt.Id);
            (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);

            (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();

            // Opens the same shared spinner, this time bound to the theme list and
            // HandleOnSpinnerTemaSelected.
            themeCombo.Click += (sender, e) => ShowSpinnerTema(1, "Vælg Tema", themeCombo);

            themeCombo.SetText("Ikke valgt");
            // The favourites and own-exercises filters appear only when a person id above zero
            // exists. Otherwise favoriteOnly and privateOnly stay null.
            if (UserAccount.GetPersonId() > 0)
            {
                // Tappable area to the right of the name field. A tap anywhere in it toggles the
                // checkbox, which raises CheckedChange in turn.
                var rela = new RelativeLayout(this);
                rela.Id = NextControlId();
                rela.LayoutParameters = new RelativeLayout.LayoutParams(100.Pixels(), 30.Pixels())
                .With(x => x.AddRule(LayoutRules.RightOf, txtName.Id))
                .With(x => x.AddRule(LayoutRules.Below, txtNavn.Id));

                (rela.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 20.Pixels();

                searchView.AddView(rela);

                rela.Click += (sender, e) =>
                              {
                                  favoriteOnly.Checked = !favoriteOnly.Checked;
                              };

                favoriteOnly = new CheckBox(this);
                favoriteOnly.Id = NextControlId();
                rela.AddView(favoriteOnly);

                // ButtonTintList is used from major version 5 onwards, otherwise ViewCompat sets a
                // background tint. In the ColorStateList the first matching state wins: disabled
                // boxes get light gray and enabled boxes get gray.
                if (Global.Instance.OSVersion.Major >= 5)
                {
                    favoriteOnly.ButtonTintList = new Android.Content.Res.ColorStateList(new[]
                                                                                        {
                                                                                            new[]
                                                                                            {
                                                                                                -Android.Resource.Attribute.StateEnabled
                                                                                            },
                                                                                            new[]
                                                                                            {
                                                                                                Android.Resource.Attribute.StateEnabled
                                                                                            }
                                                                                        },
                    new[]
                                                                                        {
                                                                                            Color.LightGray.ToArgb(),
                                                                                            Color.Gray.ToArgb(),

                                                                                        });
                }
                else
                {
                    ViewCompat.SetBackgroundTintList(favoriteOnly, new Android.Content.Res.ColorStateList(new[]
                                                                                        {
                                                                                            new[]
                                                                                            {
                                                                                                -Android.Resource.Attribute.StateEnabled
                                                                                            },
                                                                                            new[]
                                                                                            {
                                                                                                Android.Resource.Attribute.StateEnabled
                                                                                            }
                                                                                        },
                    new[]
                                                                                        {
                                                                                            Color.LightGray.ToArgb(),
                                                                                            Color.Gray.ToArgb(),

                                                                                        }));
                }
                favoriteOnly.SetTextColor(Color.Black);
                favoriteOnly.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
                favoriteOnly.Checked = false;

                (favoriteOnly.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
                (favoriteOnly.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);

                // Writes the flag to the view model at once. HandleSearch writes it again from
                // Checked before each search.
                favoriteOnly.CheckedChange += (sender, e) =>
                                              {
                                                  viewModel.ShowFavorite = favoriteOnly.Checked;
                                              };

                var txtFavoriter = UIHelper.TextViewFactory.Create(this, "Vis kun favoritter", 0, 0.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);

                txtFavoriter.Id = NextControlId();

                (txtFavoriter.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, favoriteOnly.Id);

                rela.AddView(txtFavoriter);


                // Second tappable area, right of the category picker, holding the own-exercises
                // checkbox. It behaves like rela.
                var rela2 = new RelativeLayout(this);
                rela2.LayoutParameters = new RelativeLayout.LayoutParams(100.Pixels(), 30.Pixels())
                .With(x => x.AddRule(LayoutRules.Below, txtKategori.Id))
                .With(x => x.AddRule(LayoutRules.RightOf, categoryCombo.Id));

                (rela2.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 20.Pixels();

                searchView.AddView(rela2);

                rela2.Click += (sender, e) =>
                               {
                                   privateOnly.Checked = !privateOnly.Checked;
                               };

                privateOnly = new CheckBox(this);
                privateOnly.Id = NextControlId();
                rela2.AddView(privateOnly);

                if (Global.Instance.OSVersion.Major >= 5)
                {
                    privateOnly.ButtonTintList = new Android.Content.Res.ColorStateList(new[]
                                                                                        {
                                                                                            new[]
                                                                                            {
                                                                                                -Android.Resource.Attribute.StateEnabled
                                                                                            },
                                                                                            new[]
                                                                                            {
                                                                                                Android.Resource.Attribute.StateEnabled
                                                                                            }
                                                                                        },
                    new[]
                                                                                        {
                                                                                            Color.LightGray.ToArgb(),
                                                                                            Color.Gray.ToArgb(),

                                                                                        });
                }
                else
                {
                    ViewCompat.SetBackgroundTintList(privateOnly, new Android.Content.Res.ColorStateList(new[]
                                                                                        {
                                                                                            new[]
                                                                                            {
                                                                                                -Android.Resource.Attribute.StateEnabled
                                                                                            },
                                                                                            new[]
                                                                                            {
                                                                                                Android.Resource.Attribute.StateEnabled
                                                                                            }
                                                                                        },
                    new[]
                                                                                        {
                                                                                            Color.LightGray.ToArgb(),
                                                                                            Color.Gray.ToArgb(),

                                                                                        }));
                }
                privateOnly.SetTextColor(Color.Black);
                privateOnly.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
                privateOnly.Checked = false;

                (privateOnly.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
                (privateOnly.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);

                

                // Same immediate sync as for favourites, for the own-exercises flag.
                privateOnly.CheckedChange += (sender, e) =>
                {
                    viewModel.ShowPrivate = privateOnly.Checked;
                };

                var txtPrivate = UIHelper.TextViewFactory.Create(this, "Mine \nøvelser", 0, 0.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);

                txtPrivate.Id = NextControlId();
                // The label text holds a line break, so two lines are reserved to show it whole.
                txtPrivate.SetLines(2);
                (txtPrivate.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, privateOnly.Id);

                rela2.AddView(txtPrivate);
            }

            // Centred below the theme picker. Tapping it starts HandleSearch with whatever is in
            // the name field at that moment.
            var searchBtn = new ComboButtonWhite(this, "Søg", GravityFlags.Center);
            searchBtn.LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), btnHeight);
            (searchBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (searchBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, themeCombo.Id);
            (searchBtn.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 20.Pixels();
            (searchBtn.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();


            searchView.AddView(searchBtn);
            searchBtn.Click += (sender, e) =>
                               {
                                   HandleSearch(txtName.Text);
                               };




            // Thin divider at the bottom of the search panel, inset by 10 on both sides.
            var lineUnder = new RelativeLayout(this);
            lineUnder.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1.Pixels()).With(x => x.AddRule(LayoutRules.AlignParentBottom));
            (lineUnder.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 10.Pixels(), 10.Pixels(), 0);
            lineUnder.Id = NextControlId();
            lineUnder.SetBackgroundColor(Color.Black);
            searchView.AddView(lineUnder);
        }

        /// <summary>
        /// Runs once, from the first Videos value. It creates the ListView, puts it into
        /// videoViewRela and starts an empty selection list. fillTable runs right after and
        /// replaces any adapter set here.
        /// </summary>
        private void RenderTable()
        {

            var lp = GravityFlags.Left | GravityFlags.Center;
            var height = DisplayHelper.GetPixelsFromDips(15);
            listView = UIHelper.ListViewFactory.Create(this);

          // Multiple choice mode. The highlight of selected rows, though, comes from videoList in
          // the adapter, not from the ListView's checked state.
          listView.ChoiceMode = ChoiceMode.Multiple;

            if (viewModel.Videos.IsNotNull() && viewModel.Videos.Count > 0)
            {
                // The Items initializer replaces the list given to the constructor with another
                // copy of the same videos in the same order, so positions still match.
                listView.Adapter = new VideoListAdapter(this, viewModel.Videos.ToList(), this)
                                              {
                                                  Items = viewModel.Videos.ToList()
                                              };
            }
            
            videoViewRela.AddView(listView);
            // Must exist before any row is drawn, because GetView and HandleClick both read
            // videoList.
            videoList = new List<Video>();
        }

        /// <summary>
        /// Toggles between the open search panel and the collapsed header. Both views are disabled
        /// while the animation runs, so a second tap cannot start another toggle. expanded is
        /// flipped only in the completion callbacks.
        /// </summary>
        private void HandleDropDownAnimations()
        {
            if (expanded)
            {
                searchView.Enabled = false;
                topInfoBox.Enabled = false;


                // Hides the keyboard before the name field disappears.
                UIHelper.OnScreenKeyboard.Hide(this, txtName);
                topInfoBox.FadeAlphaTo(100, 500);
                searchView.FadeAlphaTo(0, 500);

                // Shrinks the panel to 50 over 300 ms. After that, the results move under the
                // header and the views swap visibility.
                searchView.AnimateHeight(50.Pixels(), 300, () =>
                                                    {
                                                        (videoViewRela.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id); 
                                                        if (noContent.IsNotNull())
                                                        {
                                                            (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
                                                        }
                                                        searchView.Visibility = ViewStates.Gone;
                                                        topInfoBox.Visibility = ViewStates.Visible;
                                                        searchView.Enabled = true;
                                                        topInfoBox.Enabled = true;

                                                        topInfoBox.FadeAlphaTo(100, 210);
                                                        expanded = !expanded;
                                                    });
            }
            else
            {
                // When opening, the results are re-anchored under the panel before it grows, and
                // the header is faded out almost at once.
                searchView.Enabled = false;
                topInfoBox.Enabled = false;
                (videoViewRela.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
                if (noContent.IsNotNull())
                {
                    (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
                }
                topInfoBox.FadeAlphaTo(0, 1);
                searchView.Visibility = ViewStates.Visible;

                searchView.FadeAlphaTo(100, 500);
                // Grows the panel back to 230, its height from Render, then hides the header and
                // re-enables both views.
                searchView.AnimateHeight(230.Pixels(), 300, () =>
                                                            {
                                                                topInfoBox.Visibility = ViewStates.Gone;
                                                                searchView.Visibility = ViewStates.Visible;

                                                                searchView.Enabled = true;
                                                                topInfoBox.Enabled = true;

                                                                expanded = !expanded;

                                                            });
            }
        }

        /// <summary>
        /// Row adapter for the video list. The row count comes from the list passed to the base
        /// class, while GetView indexes Items by position. The two must stay the same length and
        /// order.
        /// </summary>
        public class VideoListAdapter : ArrayAdapter<Video>
        {
            private readonly Context context;
            private AddVideosActivity parentActivity;

            /// <summary>
            /// The layout given to the base class is not used for rows; GetView inflates its own
            /// layout.
            /// </summary>
            public VideoListAdapter(Context context, List<Video> items, AddVideosActivity parent)
                : base(context, Resource.Layout.TwoRowsTwoIconsLayout, items)
            {
                this.context = context;

                Items = new List<Video>();
                Items = items;
                this.parentActivity = parent;
            }

            public List<Video> Items { get; set; }

            /// <summary>
            /// Inflates a new row on every call and ignores convertView, so a row never carries
            /// click handlers or images over from a recycled view. Each row gets a 120 by 90 black
            /// thumbnail view, a highlight if its video is already selected, and three text lines.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ImageView myImage = null;

                var video = Items[position];

                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

                var videoView = inflater.Inflate(Resource.Layout.video_list_item, parent, false);

                myImage = new ImageView(context);
                myImage.LayoutParameters = new RelativeLayout.LayoutParams(120.ToPixels(), 90.ToPixels());

                myImage.SetBackgroundColor(Color.Black);

                myImage.Id = 500011;

                videoView.FindViewById<RelativeLayout>(Resource.Id.videoLayout).AddView(myImage);

                // Selected rows are redrawn light blue, so the highlight survives scrolling. The
                // check uses the List's Contains on the shared videoList.
                if (parentActivity.videoList.Contains(Items[position]))
                {
                    videoView.FindViewById<RelativeLayout>(Resource.Id.rela).SetBackgroundColor(Color.LightBlue);
                }

                // Row taps go through HandleClick with the position this row was built for.
                videoView.Click += (sender, e) =>
                                   {
                                       HandleClick(videoView, position);
                                   };


                // A non-blank thumbnail URL is loaded asynchronously. Otherwise Picasso shows the
                // bundled video drawable.
                if (!video.ThumbnailUrl.IsNullEmptyOrWhiteSpace())
                {
                    LoadImageFromUrl(video, myImage, new RelativeLayout(Context));
                }
                else
                {
                    myImage.LoadPicassoFromResToImageView(parent.Context, Resource.Drawable.video);
                }
           
                videoView.FindViewById<TextView>(Resource.Id.txt1).Text = video.Name;
                videoView.FindViewById<TextView>(Resource.Id.txt2).Text = video.CategoriesList();
                // The description is cut to at most 140 characters, ending in an ellipsis when
                // cut.
                videoView.FindViewById<TextView>(Resource.Id.txt3).Text = GetTruncateText(video.Description, 140);

                return videoView;
            }

            /// <summary>
            /// Toggles the video at this position in the activity's selection list and recolours
            /// the row: light blue when added, white when removed.
            /// </summary>
            public void HandleClick(View v, int pos)
            {
                if(parentActivity.videoList.Contains(Items[pos]))
                {
                    parentActivity.videoList.Remove(Items[pos]);
                    v.FindViewById<RelativeLayout>(Resource.Id.rela).SetBackgroundColor(Color.White);
                }
                else
                {
                    parentActivity.videoList.Add(Items[pos]);
                    v.FindViewById<RelativeLayout>(Resource.Id.rela).SetBackgroundColor(Color.LightBlue);
                }
            }

            /// <summary>
            /// Shows a 25 by 25 progress wheel and dims the thumbnail to 0.35 alpha. After 500 ms,
            /// posted on the current thread's looper, it downloads the image with success and
            /// failure callbacks.
            /// </summary>
            private void LoadImageFromUrl(Video video, ImageView imageView, RelativeLayout videoPlaceholder)
            {
                var progress = new ProgressView(context, ProgressView.WheelColor.White);

                var layoutParams = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
                layoutParams.SetMargins(47.ToPixels(), 32.ToPixels(), 0, 0);

                progress.LayoutParameters = layoutParams;
                progress.IsInRelativeParent = true;
                progress.Visibility = ViewStates.Visible;
                progress.StartProgress();
                videoPlaceholder.AddView(progress);

                imageView.Fade(1f, .35f, 500);


                new Handler().PostDelayed(() =>
                                          {
                                              try
                                              {
                                                  // The URL must be absolute. A relative or malformed
                                                  // one throws UriFormatException, which lands in the
                                                  // catch and shows the placeholder.
                                                  var thumbnailUri = new System.Uri(video.ThumbnailUrl, System.UriKind.Absolute);
                                                  imageView.DownloadAsync(thumbnailUri.AbsoluteUri,
                                                      () => HandleImageLoaded(imageView, progress, videoPlaceholder, video),
                                                      () => HandleImageLoadingFailed(imageView, progress),
                                                      video.Name);
                                              }
                                              catch (System.Exception ex)
                                              {
                                                  System.Console.WriteLine("Exception in Load inage: {0}", ex.Message);
                                                  HandleImageLoadingFailed(imageView, progress);
                                              }
                                          }, 500);
            }

            /// <summary>
            /// Stops and hides the wheel, fades the thumbnail back to full alpha and adds a centred
            /// play icon. Tapping the thumbnail or the icon opens the video through the activity.
            /// </summary>
            private void HandleImageLoaded(ImageView imageView, ProgressView progress, RelativeLayout videoPlaceholder, Video video)
            {
                progress.StopProgress();
                progress.Visibility = ViewStates.Gone;
                imageView.Fade(.35f, 1f, 500);

                var imgButton = new ImageView(context);
                imgButton.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent).With(lp => lp.AddRule(LayoutRules.CenterInParent));
                imgButton.SetImageResource(Resource.Drawable.video);

                imageView.Click += (sender, e) => parentActivity.OpenYoutube(video);

                imgButton.Click += (sender, e) => parentActivity.OpenYoutube(video);

                videoPlaceholder.AddView(imgButton);
            }

            /// <summary>
            /// Same teardown as a successful load, but the thumbnail is replaced with the stock
            /// placeholder image.
            /// </summary>
            private static void HandleImageLoadingFailed(ImageView imageView, ProgressView progress)
            {
                progress.StopProgress();
                progress.Visibility = ViewStates.Gone;
                imageView.Fade(.35f, 1f, 500);
                imageView.SetImageResource(Resource.Drawable.stockvideoplaceholder);
            }
        }

        /// <summary>
        /// Returns empty for null. Longer text keeps length − 3 characters plus "...", so the total
        /// is exactly length: 200 characters with length 140 give 137 + "..." = 140. Text of
        /// exactly 140 comes back unchanged.
        /// </summary>
        private static string GetTruncateText(string text, int length)
        {
            if (text == null) return string.Empty;

            if (text.Length > length)
            {
                return Android.Text.TextUtils.Substring(text, 0, length - 3) + "...";
            }

            return text;
        }

        /// <summary>
        /// Starts YoutubeViewActivity with the video's name, YouTube link and id as extras. The
        /// nested adapter can call it although it is private, because nested classes can reach
        /// private members.
        /// </summary>
        private void OpenYoutube(Video video)
        {
            var intent = new Intent(this, typeof(YoutubeViewActivity));
            intent.PutExtra("Name", video.Name);
            intent.PutExtra("Url", video.LinkYoutube);
            intent.PutExtra("Id", video.Id);

            StartActivity(intent);

        }

        /// <summary>
        /// Fills the shared spinner with a "not selected" entry at index 0 followed by the
        /// categories, preselects the current category and opens the dialog with PerformClick. From
        /// major version 4 it uses the combo's own inner spinner and rebinds its handler on every
        /// open. Below that, a spinner is created once and added to tn.
        /// </summary>
        private void ShowSpinner(int type, string title, ComboButtonWhite combo)
        {

            if (Global.Instance.OSVersion.Major >= 4)

            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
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

            // idx tracks the adapter position of the current category, offset by one for the
            // leading entry. With categories [A, B, C] and B selected (i = 1), idx is 2, which is
            // B in the adapter. The placeholder category is not in the list, so it stays at 0.
            int idx = 0;
            var adapter = UIHelper.ComboButtonFactory.CreateAdapter(this);
            adapter.Add("Ikke valgt");
            if (viewModel.VideoCategories != null)
            {
                for (var i = 0; i < viewModel.VideoCategories.Count; i++)
                {
                    var cat = viewModel.VideoCategories[i];

                    adapter.Add(cat.Name);

                    if (cat == selectedCategory)
                    {
                        idx = i + 1;
                    }

                }
            }

            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = adapter;
            spinner.SetSelection(idx);
            spinner.PerformClick();

        }

        /// <summary>
        /// Theme version of ShowSpinner. It lists "not selected" followed by VideoThemes, routes
        /// the selection to HandleOnSpinnerTemaSelected and opens the dialog.
        /// </summary>
        private void ShowSpinnerTema(int type, string title, ComboButtonWhite combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)

            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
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

            int idx = 0;
            var adapter = UIHelper.ComboButtonFactory.CreateAdapter(this);

            adapter.Add("Ikke valgt");
            if (viewModel.VideoThemes != null)
            {
                for (var i = 0; i < viewModel.VideoThemes.Count; i++)
                {
                    var cat = viewModel.VideoThemes[i];

                    adapter.Add(cat.Name);

                    if (cat == selectedTheme)
                    {
                        idx = i;
                    }


                }
            }

            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = adapter;
            spinner.SetSelection(idx);
            spinner.PerformClick();
        }

        /// <summary>
        /// Index 0 is the leading entry and stores a placeholder theme with Id 0. Any other index
        /// is shifted down by one into VideoThemes, so index 3 picks VideoThemes[2].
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

        /// <summary>
        /// Index 0 stores a placeholder category with ID "0" and resets the combo text. Any other
        /// index maps to VideoCategories[selectedIndex − 1], so index 1 picks the first category.
        /// The choice reaches the view model only in HandleSearch.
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
    }
}
