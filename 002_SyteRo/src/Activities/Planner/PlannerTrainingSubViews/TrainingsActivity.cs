/*
 * Shows a searchable list of planner trainings. The whole screen is built in code once the view
 * model delivers video categories. A collapsible search panel (name, category, and for logged-in
 * users favourite and own-training filters) feeds the view model's TrainingSearch command, and its
 * TrainingList result fills a ListView. OnCreate creates the view model and wires three reactive
 * subscriptions, and OnResume requests categories when none are loaded. The categories
 * subscription calls Render (which uses GetSearchView) and then runs a first search; each training
 * list goes through CreateTable once and then fillTable, which binds a TrainingListAdapter or
 * calls RenderNoData. The fields expanded and dontExpand are shared between HandleSearch and
 * HandleDropDownAnimations, which swaps the compact top bar and the search panel with animated
 * height changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using static SyteRo.Activities.BaseActivity;
using ReactiveUI;
using SyteRo.CustomUIControl;
using System.Reactive.Linq;

using TalreLio.ViewModel;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio;

using static SyteRo.Helper.UIHelper;
using SyteRo.Activities.Base;
using Android.Views;
using Android.Content;
using SyteRo.Helper;
using SyteRo.Factories;
using TalreLio.DAL.SQLite.Entity;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// Fixed to portrait; AdjustPan makes the window pan instead of resizing, so the focused name
    /// field stays visible above the soft keyboard.
    /// </summary>
    [Android.App.Activity(Label = "TrainingsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class TrainingsActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
    {
        /// <summary>
        /// Holds the list view and is hidden when a search returns nothing. It is created in
        /// Render, and CreateTable adds the list view to it, so Render must run before a training
        /// list is processed.
        /// </summary>
        public RelativeLayout trainingTableContainer;
        /// <summary>
        /// Category picked in the spinner. It is null until the user picks one, so the first search
        /// sends a null SelectedCategory; choosing row 0 stores a placeholder with ID "0" rather
        /// than null.
        /// </summary>
        private VideoCategory selectedCategory;
        private ComboButtonWhite categoryCombo;
        private RelativeLayout container;
        private List<string> trainingList;
        /// <summary>
        /// Read from the "age" intent extra in OnCreate; 0 when the extra is absent.
        /// </summary>
        private int ageGrp;
        private ListView listView;
        /// <summary>
        /// Either the combo's own inner spinner (OS major version 4 and up) or one created once and
        /// then reused on older versions; see ShowSpinner.
        /// </summary>
        private ExtendedSpinner spinner;
        private RelativeLayout topInfoBox;
        private RelativeLayout searchView;
        /// <summary>
        /// Source of the name filter; empty or whitespace-only text is sent to the search as "".
        /// </summary>
        private EditText txtName;
        private RelativeLayout viewRl;
        /// <summary>
        /// No-results label. It is null until the first empty result, and RenderNoData assigns a
        /// newly created label each time it runs.
        /// </summary>
        private TextView noContent;
        /// <summary>
        /// Created only for logged-in users in GetSearchView and otherwise left null, which is why
        /// HandleSearch checks both checkboxes before reading them.
        /// </summary>
        private CheckBox favoriteOnly;
        private CheckBox privateOnly;
        /// <summary>
        /// True while the search panel is the shown view. GetSearchView sets it, and each toggle
        /// animation flips it only in its completion callback.
        /// </summary>
        private bool expanded;
        /// <summary>
        /// One-shot flag. When true, the next HandleDropDownAnimations call only clears it and runs
        /// no animation.
        /// </summary>
        private bool dontExpand;
        /// <summary>
        /// Backing field for ViewModel. OnCreate assigns it directly, so no property-changed
        /// notification is raised for the first instance.
        /// </summary>
        private TrainingViewModel viewModel;

        /// <summary>
        /// The subscriptions attach to the view model instance present when this runs, so OnCreate
        /// must create it first; assigning ViewModel later does not move them. ObserveOn with
        /// SynchronizationContext.Current, captured here during OnCreate, sends every callback back
        /// to that context, since each one touches views.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            // SkipWhile(!x) drops the leading false values, so HideProgress is not called before
            // any work has started; after the first true, every change passes through.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy).SkipWhile(x => !x).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                if (x)
                {
                    ShowProgress(false);
                }
                else
                {
                    HideProgress();
                }
            }));

            // SkipWhile ignores the leading null values. Each non-null category list then builds
            // the layout and runs a search with the filters' starting values.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.VideoCategories).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                Render();
                // Set before HandleSearch so that its call to HandleDropDownAnimations only resets
                // the flag, instead of collapsing the panel Render has just left expanded.
                dontExpand = true;
                HandleSearch();
            }));

            // The first non-null list creates the ListView; every list, empty ones included, then
            // goes through fillTable.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.TrainingList).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                // A null listView means CreateTable has not run yet, so the list view is added to
                // the table container only once.
                if (listView.IsNull())
                {
                    CreateTable();
                }
                fillTable();
            }));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.TrainingsLayout_v2);
            tn = FindViewById<RelativeLayout>(Resource.Id.topNavigator);

            // Must come before SetupRXValueObservables, which dereferences ViewModel when
            // subscribing.
            viewModel = TrainingViewModel.GetNewInstance();

            SetupRXValueObservables();

            ageGrp = Intent.GetIntExtra("age", 0);

            // Set after the subscriptions. The search UI only exists after categories arrive, and
            // OnResume requests them after this.
            ViewModel.personId = UserAccount.GetPersonId();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Categories are fetched only when none are loaded. The command result is not used
            // here; it reaches the screen through the VideoCategories subscription.
            if (ViewModel.VideoCategories == null || ViewModel.VideoCategories.Count < 1)
            {
                ViewModel.GetTrainingVideoCategories.Execute().Subscribe();
            }
        }

        /// <summary>
        /// Runs for every training list. It first hides any existing no-results label. A non-empty
        /// list gets a newly created adapter on every call, while an empty list hides the table
        /// container and hands over to RenderNoData.
        /// </summary>
        public void fillTable()
        {
            if (noContent.IsNotNull())
            {
                noContent.Visibility = ViewStates.Gone;
            }
            if (ViewModel.TrainingList.Count > 0)
            {
                trainingTableContainer.Visibility = ViewStates.Visible;
                // A new adapter replaces the previous one, so the list view and the item-click
                // handler read this list from now on.
                listView.Adapter = new TrainingListAdapter(this, ViewModel.TrainingList.ToList());
            }
            else
            {
                trainingTableContainer.Visibility = ViewStates.Gone;
                RenderNoData();
            }
        }

        /// <summary>
        /// Builds the screen inside a bordered container. A tappable compact bar (topInfoBox) and
        /// the search panel share the same top slot, and only one is visible at a time. The table
        /// container sits under whichever one is shown. The method ends in the expanded state, with
        /// the search panel visible, which matches the expanded = true that GetSearchView sets.
        /// </summary>
        public void Render()
        {
            // Screen size in dips, converted to pixels, less 10.Pixels(); the container then also
            // gets 10.Pixels() margins on every side.
            var height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            var width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            container = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(width, height)
                {
                    LeftMargin = 10.Pixels(),
                    RightMargin = 10.Pixels(),
                    TopMargin = 10.Pixels(),
                    BottomMargin = 10.Pixels()
                },
                Background = AndroidX.Core.Content.ContextCompat.GetDrawable(this, Resource.Drawable.border2),
                Id = NextControlId()
            };

            container.SetPadding(5.Pixels(), 5.Pixels(), 5.Pixels(), 5.Pixels());
            // Keeps the container at least 150.Pixels() shorter than its full height, even when
            // the list is short.
            container.SetMinimumHeight(height - 150.Pixels());

            tn.AddView(container);

            //Top info boxen. Som klare meldinger til brugeren...
            topInfoBox = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LinearLayout.LayoutParams.FillParent, 50.Pixels()),
                Id = NextControlId()
            };

            (topInfoBox.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentTop);

            // Tapping the compact bar runs the same toggle as the search panel, which from the
            // collapsed state expands it.
            topInfoBox.Click += (object sender, EventArgs e) =>
            {
                HandleDropDownAnimations();
            };

            container.AddView(topInfoBox);

            //Arrow
            ImageView arrow = new ImageView(this);
            arrow.SetImageResource(Resource.Drawable.downarrow);
            arrow.SetAdjustViewBounds(true);
            arrow.SetScaleType(ImageView.ScaleType.CenterInside);

            arrow.LayoutParameters = new RelativeLayout.LayoutParams(18.ToPixels(), 18.ToPixels());
            (arrow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (arrow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (arrow.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 25.Pixels();

            topInfoBox.AddView(arrow);

            //Tekst
            TextView findAndreText = UIHelper.TextViewFactory.Create(this, "Find andre træninger", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 12, false, GravityFlags.Center);
            findAndreText.Id = NextControlId();
            topInfoBox.AddView(findAndreText);

            //Tekst
            TextView trykHerText = UIHelper.TextViewFactory.Create(this, "Tryk her for at søge", 0, 2.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 12, false, GravityFlags.Center);
            (trykHerText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, findAndreText.Id);
            topInfoBox.AddView(trykHerText);

            //Search view
            searchView = new RelativeLayout(this);
            // The panel starts 190.Pixels() tall, the height HandleDropDownAnimations restores
            // when expanding; collapsing shrinks it to 50.Pixels(), the compact bar's height.
            searchView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, 190.Pixels());
            searchView.Id = NextControlId();
            searchView.Visibility = ViewStates.Gone;

            searchView.Click += (object sender, EventArgs e) =>
            {
                HandleDropDownAnimations();
            };

            //Top Linien
            RelativeLayout orangeline = new RelativeLayout(this);
            orangeline.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, 1.Pixels());
            (orangeline.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            (orangeline.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0.Pixels(), 10.Pixels(), 0.Pixels(), 0);
            orangeline.Id = NextControlId();
            orangeline.SetBackgroundColor(Color.Black);
            topInfoBox.AddView(orangeline);

            // searchView gets no position rule, so it sits at the top of the container in the same
            // place as topInfoBox.
            container.AddView(searchView);

            //2
            GetSearchView();

            //4
            trainingTableContainer = new RelativeLayout(this);
            // The table's Below rule set next is overridden further down: RelativeLayout keeps one
            // anchor per rule verb, so a later AddRule(Below, ...) replaces the earlier one.
            trainingTableContainer.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            trainingTableContainer.SetMinimumHeight(height - 150.Pixels());
            (trainingTableContainer.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(1.Pixels(), 5.Pixels(), 2.Pixels(), 5.Pixels());
            (trainingTableContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
            trainingTableContainer.Id = NextControlId();
            container.AddView(trainingTableContainer);

            // Final state: search panel shown, compact bar hidden, and the table anchored under
            // the panel.
            topInfoBox.Visibility = ViewStates.Gone;
            searchView.Visibility = ViewStates.Visible;
            (trainingTableContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);

            // noContent only exists here when Render runs again after an empty result, and it is
            // moved under the panel too.
            if (noContent.IsNotNull())
            {
                (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
            }
        }

        /// <summary>
        /// Creates the ListView the first time a training list arrives and adds it to
        /// trainingTableContainer. Any adapter set here is replaced by fillTable, which the
        /// subscription calls straight afterwards.
        /// </summary>
        public void CreateTable()
        {
            listView = ListViewFactory.Create(this);
            (listView.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(5.Pixels(), 5.Pixels(), 5.Pixels(), 5.Pixels());

            // Binds an early adapter only when Videos holds items; otherwise the first adapter
            // comes from fillTable.
            if (ViewModel.Videos.IsNotNull() && ViewModel.Videos.Count > 0)
            {
                listView.Adapter = new TrainingListAdapter(this, ViewModel.TrainingList.ToList()) { Items = ViewModel.TrainingList.ToList() };
            }

            trainingTableContainer.AddView(listView);

            // Reads the tapped item from the adapter currently bound, so it follows whichever list
            // fillTable set last. It opens TrainingActivity, passing the training's Id converted
            // by ToInt as the "Id" extra.
            listView.ItemClick += (object sender, Android.Widget.AdapterView.ItemClickEventArgs e) =>
            {
                var lv = (ListView)sender;
                var item = ((TrainingListAdapter)lv.Adapter).Items[e.Position];
                var intent = new Intent(this, typeof(TrainingActivity));
                intent.PutExtra("Id", item.Id.ToInt());
                StartActivity(intent);
            };
        }

        /// <summary>
        /// Adds the search panel's controls to searchView. Each control is positioned relative to
        /// the one above it by id, which is why every control gets NextControlId before another
        /// control refers to it. The order is: name label and box, category label and combo, then
        /// (for logged-in users) two checkbox rows to the right of the name box and the combo, and
        /// finally a centred search button and a bottom line.
        /// </summary>
        public void GetSearchView()
        {
            // 30 dips in pixels, used as the height of the category combo and the search button;
            // marginLeft is 10 dips in pixels.
            int sub_width = DisplayHelper.GetPixelsFromDips(30);
            int marginLeft = DisplayHelper.GetPixelsFromDips(10);

            TextView nameLabel = UIHelper.TextViewFactory.Create(this, "Navn", 0, 0, 170.Pixels(), Color.Black, 12, false, GravityFlags.Left);
            nameLabel.Id = NextControlId();
            (nameLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            (nameLabel.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            searchView.AddView(nameLabel);

            txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtName.Hint = "Navn";
            txtName.Gravity = GravityFlags.CenterVertical;
            txtName.SetTextColor(Color.Black);
            txtName.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
            txtName.SetSingleLine(true);
            txtName.SetHighlightColor(Color.Black);
            txtName.LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), ViewGroup.LayoutParams.WrapContent);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, nameLabel.Id);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = marginLeft;
            txtName.Id = NextControlId();
            txtName.SetMinHeight(30.Pixels());
            searchView.AddView(txtName);

            TextView catLabel = UIHelper.TextViewFactory.Create(this, "Kategori", 0, 3.Pixels(), ViewGroup.LayoutParams.FillParent, Color.Black, 12, false, GravityFlags.Left);
            catLabel.Id = NextControlId();
            (catLabel.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtName.Id);
            (catLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = marginLeft;
            (catLabel.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();
            searchView.AddView(catLabel);

            categoryCombo = new ComboButtonWhite(this, "Ikke valgt");
            categoryCombo.Id = NextControlId();
            searchView.AddView(categoryCombo);
            categoryCombo.LayoutParameters = new RelativeLayout.LayoutParams(150.Pixels(), sub_width);
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, catLabel.Id);
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = marginLeft;
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
            // The type value 1 ends up in the spinner's Tag, set by ShowSpinner.
            categoryCombo.Click += (sender, e) =>
            {
                ShowSpinner(1, "Vælg kategori", categoryCombo);
            };
            categoryCombo.SetText("Ikke valgt");

            // The favourite and own-training filters exist only for logged-in users; when logged
            // out, favoriteOnly and privateOnly stay null.
            if (UserAccount.IsLoggedIn())
            {
                RelativeLayout favoritOld = new RelativeLayout(this);
                favoritOld.Id = NextControlId();
                favoritOld.LayoutParameters = new RelativeLayout.LayoutParams(
                    100.Pixels(), 30.Pixels());
                (favoritOld.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, txtName.Id);
                (favoritOld.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, nameLabel.Id);
                (favoritOld.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 40.Pixels();
                // The whole row is tappable. Toggling Checked also raises CheckedChange, which
                // pushes the value to the view model.
                favoritOld.Click += (sender, e) =>
                {
                    favoriteOnly.Checked = !favoriteOnly.Checked;
                };
                searchView.AddView(favoritOld);

                favoriteOnly = new CheckBox(this);
                favoriteOnly.Id = NextControlId();
                favoritOld.AddView(favoriteOnly);

                // States are matched in order and the first match wins: not enabled (the negated
                // attribute) is light gray, enabled is gray. Version 5 and up tint the check mark
                // through ButtonTintList; older versions tint the background through ViewCompat
                // instead.
                if (Global.Instance.OSVersion.Major >= 5)
                    favoriteOnly.ButtonTintList = new Android.Content.Res.ColorStateList
                    (
                        new[]
                        {
                            new int[] { -Android.Resource.Attribute.StateEnabled },
                            new int[] { Android.Resource.Attribute.StateEnabled },
                        },
                        new[]
                        {
                            Color.LightGray.ToArgb(),
                            Color.Gray.ToArgb(),
                        }
                    );
                else
                    AndroidX.Core.View.ViewCompat.SetBackgroundTintList(favoriteOnly,
                        new Android.Content.Res.ColorStateList
                        (
                            new[]
                            {
                                new int[] { -Android.Resource.Attribute.StateEnabled },
                                new int[] { Android.Resource.Attribute.StateEnabled },
                            },
                            new[]
                            {
                                Color.LightGray.ToArgb(),
                                Color.Gray.ToArgb(),
                            }
                        ));

                favoriteOnly.SetTextColor(Color.Black);
                favoriteOnly.Checked = false;
                favoriteOnly.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
                (favoriteOnly.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
                // Updates ShowFavorite at once but starts no search. The list only changes when
                // HandleSearch runs, and it copies the value again.
                favoriteOnly.CheckedChange += (sender, e) =>
                {
                    ViewModel.ShowFavorite = favoriteOnly.Checked;
                };

                var textFavo = UIHelper.TextViewFactory.Create(this, "Kun favoritter", 0, 0.Pixels(), ViewGroup.LayoutParams.FillParent, Color.Black, 10, false, GravityFlags.Left);
                textFavo.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
                textFavo.Id = NextControlId();
                (textFavo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, favoriteOnly.Id);
                favoritOld.AddView(textFavo);

                // Second filter row, placed right of the category combo; it is built the same way
                // as the favourites row.
                RelativeLayout private_only = new RelativeLayout(this);
                private_only.LayoutParameters = new RelativeLayout.LayoutParams(100.Pixels(), 30.Pixels());
                (private_only.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, categoryCombo.Id);
                (private_only.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, catLabel.Id);
                (private_only.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 40.Pixels();
                private_only.Click += (object sender, EventArgs e) =>
                {
                    privateOnly.Checked = !privateOnly.Checked;
                };
                searchView.AddView(private_only);

                privateOnly = new CheckBox(this);
                privateOnly.Id = NextControlId();
                private_only.AddView(privateOnly);

                if (Global.Instance.OSVersion.Major >= 5)
                    privateOnly.ButtonTintList = new Android.Content.Res.ColorStateList
                    (
                        new[]
                        {
                            new int[] { -Android.Resource.Attribute.StateEnabled },
                            new int[] { Android.Resource.Attribute.StateEnabled },
                        },
                        new[]
                        {
                            Color.LightGray.ToArgb(),
                            Color.Gray.ToArgb(),
                        }
                    );
                else
                    AndroidX.Core.View.ViewCompat.SetBackgroundTintList(privateOnly,
                        new Android.Content.Res.ColorStateList
                        (
                            new[]
                            {
                                new int[] { -Android.Resource.Attribute.StateEnabled },
                                new int[] { Android.Resource.Attribute.StateEnabled },
                            },
                            new[]
                            {
                                Color.LightGray.ToArgb(),
                                Color.Gray.ToArgb(),
                            }
                        ));

                privateOnly.SetTextColor(Color.Black);
                privateOnly.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
                privateOnly.Checked = false;
                (privateOnly.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
                // Like the favourites box, this sets ShowPrivate without searching.
                privateOnly.CheckedChange += (sender, e) =>
                {
                    ViewModel.ShowPrivate = privateOnly.Checked;
                };

                var private_text = UIHelper.TextViewFactory.Create(this, "Mine træninger", 0, 0.Pixels(), ViewGroup.LayoutParams.FillParent, Color.Black, 10, false, GravityFlags.Left);
                private_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
                private_text.Id = NextControlId();
                (private_text.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, privateOnly.Id);
                private_only.AddView(private_text);
            }

            ComboButtonWhite search = new ComboButtonWhite(this, "Søg", GravityFlags.Center);
            search.Id = NextControlId();
            search.LayoutParameters = new RelativeLayout.LayoutParams(170.Pixels(), sub_width);
            (search.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, categoryCombo.Id);
            (search.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (search.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();
            searchView.AddView(search);

            // HandleSearch first collapses the panel, then runs the search.
            search.Click += (object sender, EventArgs e) =>
            {
                HandleSearch();
            };

            RelativeLayout orangeline = new RelativeLayout(this);
            orangeline.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, 1.Pixels());
            (orangeline.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            (orangeline.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0.Pixels(), 10.Pixels(), 0.Pixels(), 0);
            orangeline.Id = NextControlId();
            orangeline.SetBackgroundColor(Color.Black);
            searchView.AddView(orangeline);

            // The panel is built visible, so the toggle state starts as expanded.
            expanded = true;
        }

        /// <summary>
        /// On OS major version 4 and up, the combo's inner spinner is used and its selection
        /// callback is rebound on every call. On older versions an ExtendedSpinner is created on
        /// the first call only, added with tn.AddView, and reused. The adapter is then rebuilt from
        /// the current categories, the current choice is preselected, and PerformClick opens the
        /// spinner.
        /// </summary>
        private void ShowSpinner(int type, string title, ComboButtonWhite combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
                }
            }
            else
            if (spinner == null)

            {
                spinner = new ExtendedSpinner(this);
                spinner.Visibility = ViewStates.Invisible;
                tn.AddView(spinner);
                spinner.Visible();

                spinner.ItemSelectedAction = (selectedIndex) =>
                {
                    HandleOnSpinnerItemSelected(spinner, selectedIndex);
                };
            }

            // Row 0 of the adapter is the "Ikke valgt" placeholder, so category i appears at row i
            // + 1. Example: if selectedCategory is VideoCategories[2], position becomes 3; if no
            // entry matches, position stays 0.
            int position = 0;
            var dataAdapter = ComboButtonFactory.CreateAdapter(this);
            dataAdapter.Add("Ikke valgt");
            if (ViewModel.VideoCategories != null)
            {
                for (int index = 0; index < ViewModel.VideoCategories.Count; index++)
                {
                    var item = ViewModel.VideoCategories[index];
                    dataAdapter.Add(item.Name);

                    if (item == this.selectedCategory)
                        position = index + 1;
                }
            }

            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = dataAdapter;
            spinner.SetSelection(position);

            spinner.PerformClick();
        }

        /// <summary>
        /// Copies the filter state into the view model and executes TrainingSearch. Results arrive
        /// later through the TrainingList subscription, not from this call. It runs from the search
        /// button and after each category load.
        /// </summary>
        public void HandleSearch()
        {
            // With dontExpand set, this only clears the flag; otherwise it toggles the panel,
            // which from the search button means collapsing it.
            HandleDropDownAnimations();

            // Logged-out users have no checkboxes, so both filters are forced to false.
            if (favoriteOnly.IsNotNull())
            {
                ViewModel.ShowFavorite = favoriteOnly.Checked;
            }
            else
            {
                ViewModel.ShowFavorite = false;
            }

            if (privateOnly.IsNotNull())
            {
                ViewModel.ShowPrivate = privateOnly.Checked;
            }
            else
            {
                ViewModel.ShowPrivate = false;
            }

            // Null when no category has been picked yet, or the ID "0" placeholder after "Ikke
            // valgt" was chosen.
            ViewModel.SelectedCategory = selectedCategory;


            // Null, empty or whitespace-only text is sent as "". Subscribe without a handler
            // starts the command and ignores its result here.
            ViewModel.TrainingSearch.Execute((txtName.Text.IsNullEmptyOrWhiteSpace()) ? "" : txtName.Text).Subscribe();
        }

        /// <summary>
        /// Toggles between the expanded search panel and the compact bar. Both views are disabled
        /// while the animation runs, so a tap during it does not start a second toggle. The flag
        /// expanded is flipped only in the completion callback, so it describes the finished state.
        /// </summary>
        private void HandleDropDownAnimations()
        {
            if (dontExpand == false)
            {
                if (expanded)
                {

                    searchView.Enabled = false;
                    topInfoBox.Enabled = false;

                    // Collapsing hides the keyboard opened for the name field.
                    Helper.UIHelper.OnScreenKeyboard.Hide(this, txtName);
                    topInfoBox.FadeAlphaTo(100f, 500);
                    searchView.FadeAlphaTo(0f, 500);


                    // Then slide up the searchView to 50 pixels.
                    searchView.AnimateHeight(50.Pixels(), 400, new Action(() =>
                    {
                        // Then change back the location
                        (trainingTableContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);

                        // The table and the no-results label are re-anchored only after the panel
                        // has shrunk to 50.Pixels(), so they stay under the panel while it
                        // animates.
                        if (noContent.IsNotNull())
                        {
                            (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topInfoBox.Id);
                        }

                        // Make the searchView GONE
                        searchView.Visibility = ViewStates.Gone;
                        // And the topInfobox visible.
                        topInfoBox.Visibility = ViewStates.Visible;
                        searchView.Enabled = true;
                        topInfoBox.Enabled = true;

                        topInfoBox.FadeAlphaTo(100f, 200);

                        expanded = !expanded;
                    }));
                }
                else
                {

                    // Expanding re-anchors the table and the label under the panel first, so they
                    // are pushed down as it grows from 50 to 190.Pixels().
                    searchView.Enabled = false;
                    topInfoBox.Enabled = false;

                    (trainingTableContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);


                    if (noContent.IsNotNull())
                    {
                        (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, searchView.Id);
                    }

                    // The compact bar turns transparent almost at once but stays in the layout
                    // until the callback sets it to Gone.
                    topInfoBox.FadeAlphaTo(0, 1);
                    searchView.Visibility = ViewStates.Visible;
                    searchView.FadeAlphaTo(100f, 500);

                    searchView.AnimateHeight(190.Pixels(), 300, new Action(() =>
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
            {
                dontExpand = false;
            }

        }

        /// <summary>
        /// Maps a spinner row back to a category, undoing the +1 offset from ShowSpinner. Example:
        /// row 3 selects VideoCategories[2]. Row 0 stores a placeholder named "Ikke valgt" with ID
        /// "0" instead of null. The choice is only stored; the search runs when HandleSearch is
        /// called.
        /// </summary>
        private void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                categoryCombo.SetText("Ikke valgt");
                selectedCategory = new VideoCategory();
                selectedCategory.Name = "Ikke valgt";
                selectedCategory.ID = "0";
                return;
            }

            selectedCategory = ViewModel.VideoCategories[selectedIndex - 1];
            this.categoryCombo.SetText(selectedCategory.Name);
        }
        /// <summary>
        /// In either branch a new "Søgning gav intet resultat" label is created, stored in
        /// noContent and added to the container. It is anchored under whichever top view is shown:
        /// a searchView set to Gone means the panel is collapsed, so the label goes under
        /// topInfoBox.
        /// </summary>
        public void RenderNoData()
        {
            if (!noContent.IsNull())

            {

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
                container.AddView(noContent);
            }
            else
            {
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
                container.AddView(noContent);
            }
        }

        /// <summary>
        /// ArrayAdapter over PlannerTraining rows using the TrainingRow_v2 layout. Items holds the
        /// list passed to the base adapter, and both GetView and the item-click handler index into
        /// it.
        /// </summary>
        public class TrainingListAdapter : ArrayAdapter<PlannerTraining>
        {
            Context context;
            public List<PlannerTraining> Items { get; set; }

            public TrainingListAdapter(Context context, List<PlannerTraining> items) :
                 base(context, Resource.Layout.TrainingRow_v2, items)
            {
                this.context = context;
                Items = new List<PlannerTraining>();
                // Items ends up referring to the caller's list itself, so the click handler and
                // GetView read that same list.
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view;
                PlannerTraining item = Items[position];

                // Android passes a recycled row when one is available, so a row is inflated only
                // when none is. Only the TrainingName text is set; any other state in a recycled
                // row is kept.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)
                        context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.TrainingRow_v2, parent, false);
                }
                else
                {
                    view = convertView;
                }

                var textLabel = view.FindViewById<TextView>(Resource.Id.TrainingName);
                textLabel.Text = item.Name;

                return view;
            }
        }

        /// <summary>
        /// RaiseAndSetIfChanged raises a change notification only when the value differs. The
        /// reactive subscriptions stay on the instance that was present when
        /// SetupRXValueObservables ran.
        /// </summary>
        public TrainingViewModel ViewModel
        {
            get { return viewModel; }
            set { this.RaiseAndSetIfChanged(ref viewModel, value); }
        }

        /// <summary>
        /// The setter casts, so a value of another type throws InvalidCastException, while null
        /// passes through to the typed property.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return viewModel; }
            set { ViewModel = (TrainingViewModel)value; }
        }
    }

}
