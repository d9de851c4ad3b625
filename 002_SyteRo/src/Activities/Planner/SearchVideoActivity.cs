/*
 * Activity where the user searches for training videos by name and category. OnCreate builds a
 * TrainingViewModel, subscribes to its IsBusy and VideoCategories values, shows a modal progress
 * dialog and runs GetVideoCategories. When a category list arrives, it is copied into categories
 * and Render builds a form with a name field, a category combo and a search button. The combo
 * opens a spinner that lists a placeholder followed by the categories, and the chosen entry is
 * stored in selectedCategory. The search button starts VideoSelectActivity and passes the category
 * id and the name as string extras.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using System.Threading;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using LayoutParams = Android.Views.ViewGroup.LayoutParams;

namespace SyteRo.Activities.Planner
{
    [Activity(Label = "SearchVideoActivity")]
    public class SearchVideoActivity : SyteRo.Activities.Base.BaseReactiveActivity, IViewFor<TrainingViewModel>
    {

        /// <summary>
        /// Created in Render. ShowSpinner's fallback spinner is added here, so that path needs
        /// Render to have run first.
        /// </summary>
        RelativeLayout scrollViewContent;

        EditText txtName;
        ComboButton categoryCombo;

        private ExtendedSpinner spinner;

        /// <summary>
        /// Null means no category is chosen. HandleOnSpinnerItemSelected sets it, and Search and
        /// ShowSpinner read it.
        /// </summary>
        VideoCategory selectedCategory;
        /// <summary>
        /// Spinner position p corresponds to categories[p - 1], because position 0 holds the
        /// placeholder entry.
        /// </summary>
        private System.Collections.Generic.List<VideoCategory> categories;

        private TrainingViewModel viewModel;
        public TrainingViewModel ViewModel
        {
            get { return viewModel; }
            // RaiseAndSetIfChanged stores the value and raises a change notification only when the
            // new value differs from the current one.
            set { this.RaiseAndSetIfChanged(ref viewModel, value); }
        }

        object IViewFor.ViewModel
        {
            get { return viewModel; }
            // The cast throws InvalidCastException if something other than a TrainingViewModel is
            // assigned through the non-generic interface.
            set { ViewModel = (TrainingViewModel)value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.default_bottombar_layout);
            tn = FindViewById<RelativeLayout>(Resource.Id.tn_bar);
            FindViewById<ImageView>(Resource.Id.tn_logo).LoadImageResource(this, Resource.Drawable.jallalix_logo);

            // This assigns the field directly, so no change notification is raised. It must come
            // before SetupRXValueObservables, which reads ViewModel.
            viewModel = new TrainingViewModel();

            SetupRXValueObservables();
            SetTitle("Søg videoer");
            HideBottomBar();
            SetupNavigationBar(true, false, false);

            // The modal dialog is shown first. When IsBusy later becomes true, ShowProgress(false)
            // returns early because this dialog is already showing, so it stays until IsBusy turns
            // false.
            ShowProgress(true);

            // Subscribe with no handlers is what starts the command; its results arrive through
            // the VideoCategories subscription.
            ViewModel.GetVideoCategories.Execute().Subscribe();
        }

        protected override void OnResume()
        {
            base.OnResume();
            GATrack();
        }

        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values, so HideProgress is not called until the
            // view model has reported busy at least once. After the first true, every change
            // passes through.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
                .SkipWhile(x => !x)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    if (x)
                    {
                        ShowProgress(false);
                    }
                    else
                    {
                        HideProgress();
                    }
                }
            ));
            // Waits for the first non-null category list. Each value after that replaces the
            // categories copy and calls Render.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.VideoCategories)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    categories = ViewModel.VideoCategories.ToList();
                    Render();
                }
            ));
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.Videos)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {

                }
            ));

        }

        /// <summary>
        /// Called from OnResume, so a page view is recorded every time the activity returns to the
        /// foreground.
        /// </summary>
        private static void GATrack()
        {
            AppAnalyticsTracker.TrackPageView("Video/VideoSearch");
        }

        /// <summary>
        /// Builds the search form inside a new ScrollView: a vertical LinearLayout with 25 dp side
        /// margins holding the name group, the category group and the search button.
        /// </summary>
        private void Render()
        {
            ScrollView scrollView = new ScrollView(this);
            scrollView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            scrollView.VerticalFadingEdgeEnabled = false;
            tn.AddView(scrollView);

            scrollViewContent = new RelativeLayout(this);
            scrollViewContent.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            scrollView.AddView(scrollViewContent);

            // Dip sizes are converted to pixels once and reused for every control below.
            int buttonHeight = DisplayHelper.GetPixelsFromDips(40);
            int layoutMargin = DisplayHelper.GetPixelsFromDips(25);
            int comboGroupTopMargin = DisplayHelper.GetPixelsFromDips(20);
            int comboLabelLeftMargin = DisplayHelper.GetPixelsFromDips(10);
            int comboLabelBottomMargin = DisplayHelper.GetPixelsFromDips(5);

            LinearLayout controlsRelativeLayout = new LinearLayout(this);
            controlsRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            (controlsRelativeLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(layoutMargin, 0, layoutMargin, 0);
            controlsRelativeLayout.Orientation = Orientation.Vertical;
            scrollViewContent.AddView(controlsRelativeLayout);

            // Each group is its own RelativeLayout, so the label and its field are siblings and a
            // Below rule can place the field under the label.
            RelativeLayout firstNameRelativeLayout = GetComboGroupLayout(comboGroupTopMargin);
            controlsRelativeLayout.AddView(firstNameRelativeLayout);

            TextView firstNameLabel = UIHelper.TextViewFactory.Create(this, "Navn", 0, 0, -1, Color.White, 12, false, GravityFlags.Left);
            // The id lets the Below rule on txtName refer to this label; without an id the rule
            // has nothing to point at.
            firstNameLabel.Id = 101;
            (firstNameLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = comboLabelLeftMargin;
            (firstNameLabel.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = comboLabelBottomMargin;
            firstNameRelativeLayout.AddView(firstNameLabel);

            txtName = new EditText(this);
            txtName.Hint = "Navn";
            txtName.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
            txtName.SetTextColor(Color.White);
            txtName.SetTextSize(ComplexUnitType.Sp, 16f);
            txtName.SetSingleLine(true);
            txtName.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, firstNameLabel.Id);
            firstNameRelativeLayout.AddView(txtName);


            RelativeLayout categoryRelativeLayout = GetComboGroupLayout(comboGroupTopMargin);

            
            controlsRelativeLayout.AddView(categoryRelativeLayout);

            TextView categoryLabel = UIHelper.TextViewFactory.Create(this, "Kategori", 0, 0, -1, Color.White, 12, false, GravityFlags.Left);
            // As with the name label, this id is what places categoryCombo below the label.
            categoryLabel.Id = 102;
            (categoryLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = comboLabelLeftMargin;
            (categoryLabel.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = comboLabelBottomMargin;
            categoryRelativeLayout.AddView(categoryLabel);

            categoryCombo = new ComboButton(this, "Ikke valgt");
            categoryCombo.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, buttonHeight);
            (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, categoryLabel.Id);
            categoryRelativeLayout.AddView(categoryCombo);

            // Each click rebuilds the spinner's items from the current categories and opens it
            // with tag 1.
            categoryCombo.Click += (sender, e) =>
            {
                ShowSpinner(1, "Vælg kategori", categoryCombo);
            };
            categoryCombo.SetText("Ikke valgt");

            ShinyButton searchButton = new ShinyButton(this, "Søg");
            // The button is 1.5 times buttonHeight. If buttonHeight is 80 pixels, the button is
            // 120 pixels tall and its top margin is round(20 dp in pixels × 1.4).
            searchButton.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, (int)Math.Round(Convert.ToDouble(buttonHeight) * 1.5));
            (searchButton.LayoutParameters as LinearLayout.LayoutParams).TopMargin = (int)Math.Round(Convert.ToDouble(comboGroupTopMargin * 1.4));
            controlsRelativeLayout.AddView(searchButton);

            searchButton.Click += (sender, e) =>
            {
                Search();
            };

        }

        private void Search()
        {
            // Missing values become fixed strings. With no category and the name "yoga", the
            // extras are Category "-1" and Name "yoga"; with an empty name, Name is "0".
            string catID = selectedCategory != null ? selectedCategory.ID : "-1";
            string name = "0";
            if (!string.IsNullOrEmpty(txtName.Text))
            {
                name = txtName.Text;
            }
            Intent intent = new Intent(this, typeof(VideoSelectActivity));
            intent.PutExtra("Category", catID);
            intent.PutExtra("Name", name);
            StartActivity(intent);
        }

        /// <summary>
        /// Returns a RelativeLayout sized for the vertical LinearLayout, with full width and the
        /// given top margin.
        /// </summary>
        private RelativeLayout GetComboGroupLayout(int topMargin)
        {
            var relativeLayout = new RelativeLayout(this);
            relativeLayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            (relativeLayout.LayoutParameters as LinearLayout.LayoutParams).TopMargin = topMargin;
            return relativeLayout;
        }

        /// <summary>
        /// Fills a spinner with the placeholder and the category names, preselects the current
        /// choice and opens it. The spinner field is shared with HandleOnSpinnerItemSelected.
        /// </summary>
        void ShowSpinner(int type, string title, ComboButton combo)
        {
            int selectedIndex = 0;

            // On OS major version 4 and above, the combo's own InnerSpinner is used and its
            // selection handler is reassigned on every call. Otherwise a single hidden spinner is
            // created once and reused.
            if (TalreLio.Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = index =>
                    {
                        HandleOnSpinnerItemSelected();
                    };
                }
            }
            else
            {
                if (spinner == null)
                {
                    spinner = new ExtendedSpinner(this);
                    spinner.Visibility = ViewStates.Invisible;
                    scrollViewContent.AddView(spinner);
                    spinner.ItemSelectedAction = index =>
                    {
                        HandleOnSpinnerItemSelected();
                    };
                }
            }


            // The adapter is rebuilt on every call, with the placeholder always at position 0.
            ArrayAdapter<UIHelper.ComboButtonFactory.SpinnerItemData> itemsAdapter = UIHelper.ComboButtonFactory.CreateAdapter(this);
            itemsAdapter.Add("Ikke valgt");
            if (categories != null)
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    VideoCategory exercise = categories[i];
                    itemsAdapter.Add(exercise.Name);

                    // The index is offset by one because of the placeholder. If the categories are
                    // A, B and C and B is selected (i = 1), selectedIndex is 2.
                    if (exercise == selectedCategory)
                    {
                        selectedIndex = i + 1;
                    }
                }
            }


            spinner.Prompt = title;
            spinner.Tag = type;
            spinner.Adapter = itemsAdapter;
            // The preselection is set before PerformClick opens the spinner, so it opens on the
            // current choice.
            spinner.SetSelection(selectedIndex);
            spinner.PerformClick();
        }

        private void HandleOnSpinnerItemSelected()
        {
            try
            {
                // Position 2 selects categories[1]. Position 0 is the placeholder, so the combo
                // text is reset and selectedCategory becomes null.
                if (spinner.SelectedItemPosition - 1 >= 0)
                {
                    selectedCategory = categories[spinner.SelectedItemPosition - 1];
                    categoryCombo.SetText(selectedCategory.Name);
                }
                else
                {
                    categoryCombo.SetText("Ikke valgt");
                    this.selectedCategory = null;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Hides the on-screen keyboard, but only when the name field has focus.
        /// </summary>
        void CloseInputs()
        {
            if (txtName.IsFocused)
            {
                UIHelper.OnScreenKeyboard.Hide(this, txtName);
            }
        }
    }
}
