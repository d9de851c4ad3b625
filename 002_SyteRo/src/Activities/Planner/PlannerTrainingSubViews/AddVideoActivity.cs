/*
 * Builds a form for creating a video exercise: name, YouTube link and description boxes, two
 * drop-down pickers that stack chosen themes and categories as removable rows, and a submit
 * button. OnCreate creates a fresh TrainingViewModel, sets the current person and user ids on it,
 * wires reactive subscriptions, starts loading categories and themes, and then builds every view
 * in code. The pickers read the view model's lists each time they open, so whatever has loaded by
 * then is offered. Chosen items live in two pairs of parallel lists, one of data and one of row
 * views. HandleSubmit puts them into a new Video for the CreateVideo command, and the result the
 * view model publishes is shown in a dialog whose Ok closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Factories;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using TalreLio.ViewModel.Base;
using ReactiveUI;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    /// <summary>
    /// Portrait only; AdjustResize shrinks the window when the keyboard opens, so the scrolling
    /// form can still be reached above it.
    /// </summary>
    [Activity(Label = "AddVideoActivity",
        WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddVideoActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
    {
        private EditText txtYoutube;
        private EditText txtDesc;
        private PopupWindow popWin;
        private Action submitAction;
        private Action cancelAction;
        private bool openingSpinnerCate;
        private bool openingSpinnerTheme;
        private int controlId;
        private RelativeLayout ContentLayout;
        /// <summary>
        /// Shared by both pickers: each Show method points it at the tapped combo's inner spinner,
        /// or at one created once on older systems, so it refers to whichever picker was opened
        /// last.
        /// </summary>
        ExtendedSpinner spinner;
        private RelativeLayout topInfoBox;
        private RelativeLayout container;
        private RelativeLayout searchView;
        private EditText txtName;
        private RelativeLayout videoViewRela;
        private ListView listView;
        private VideoCategory selectedCategory;
        private Theme selectedTheme;
        private RelativeLayout listViewLayout;
        /// <summary>
        /// Right-hand combo, 170px from the left; its click opens the category list, and the first
        /// theme row is anchored below it while sitting 10px in, under the left column.
        /// </summary>
        private ComboButtonWhite themeCombo;
        /// <summary>
        /// Left-hand combo; its click opens the theme list, and the first category row is anchored
        /// below it while sitting 170px in, under the right column.
        /// </summary>
        private ComboButtonWhite categoryCombo;



        /// <summary>
        /// The view model must exist before SetUpRX, which subscribes to its properties. The
        /// subscriptions are set before the load command runs so that its busy state is caught.
        /// Render comes last; the combos it creates read the view model's lists only when tapped.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AddVideoActivityLayout);
            
            // Root layout from the XML; the scroll view built by Render and, on older systems, the
            // fallback spinner are added to it.
            ContentLayout = FindViewById<RelativeLayout>(Resource.Id.AddVideoActivityLayoutId);

            var img = FindViewById<ImageView>(Resource.Id.ImageBackground);
            img.LoadImageResource(this, Resource.Drawable.MundbindhjemmeBaggrund4);
            
            ViewModel = TalreLio.ViewModel.TrainingViewModel.GetNewInstance();
            // The local account's person id and user id, the latter as text, are set on the view
            // model before any command runs.
            ViewModel.personId = TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId();
            ViewModel.userId = TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString();


            SetUpRX();

            SetupNavigationBar(true, false, false);
            HideBottomBar();
            SetTitle("Opret øvelse");
            // Execute returns an observable that does nothing until subscribed, so the empty
            // Subscribe is what starts the load; nothing here waits for it to finish.
            ViewModel.GetCategoriesAndThemes.Execute().Subscribe();
            Render();


        }

        protected override void OnStop()
        {
            base.OnStop();
            // Hides the keyboard when the screen stops. Nothing is done when no view holds focus
            // at that point.
            InputMethodManager imm = (InputMethodManager) GetSystemService(InputMethodService);
            if (CurrentFocus != null)
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
        }


        /// <summary>
        /// Both subscriptions go into the base activity's valueObservables. ObserveOn moves them
        /// onto the SynchronizationContext that is current at call time, which is the UI thread
        /// because OnCreate calls this.
        /// </summary>
        protected void SetUpRX()
        {
            // SkipWhile drops the leading false values, so HideProgress is never called before a
            // first ShowProgress; after the first true, each change toggles the progress display.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy).SkipWhile(x => !x)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    if (x)
                        ShowProgress(false);
                    else
                        HideProgress();
                }));

            // Ignores the initial null. Once CreateVideo leaves a result, the dialog shows its
            // Message and tapping Ok closes the activity with Finish, without checking what the
            // result says.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.UpdateSharingResult).SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(busy =>
                {
                    DialogHelper.ShowConfirmation(this, "Info", ViewModel.UpdateSharingResult.Message, "Ok",
                        (obj) => { Finish(); });
                }));
        }
        public View HostView { get; set; }
        public TrainingViewModel ViewModel { get; set; }



        /// <summary>
        /// Explicit IViewFor member for ReactiveUI's untyped access; the cast throws
        /// InvalidCastException for any other type, while null passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TrainingViewModel) value;
        }

        /// <summary>
        /// Builds the whole form in code inside a scroll view. Each label and box is placed with a
        /// Below rule that names the view above it, which is why every view gets an id from
        /// NextControlId before another view refers to it.
        /// </summary>
        public void Render()
        {
            var inputWidth = DisplayHelper.GetPixelsFromDips(100);
            var defaultHeight = DisplayHelper.GetPixelsFromDips(30);
            var defaultNegativeMargin = DisplayHelper.GetPixelsFromDips(25);
            var mediumMargin = DisplayHelper.GetPixelsFromDips(20);
            var smallMargin = DisplayHelper.GetPixelsFromDips(10);
            var verySmallMargin = DisplayHelper.GetPixelsFromDips(5);

            int height = DisplayHelper.GetPixelsFromDips((int) DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            int width = DisplayHelper.GetPixelsFromDips((int) DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            var scrollView = new ScrollView(this);
                var listLayout = new RelativeLayout.LayoutParams(width, ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = 10.Pixels(),
                    RightMargin = 10.Pixels(),
                    TopMargin = 10.Pixels(),
                    BottomMargin = 10.Pixels()
                };
                scrollView.LayoutParameters = listLayout;
                scrollView.Background = GetDrawable(Resource.Drawable.boxBg_WithBorder);
                scrollView.VerticalFadingEdgeEnabled = false;
                ContentLayout.AddView(scrollView);

                // Parent of every form view and of every chosen row. All RelativeLayout rules
                // below are resolved against it, and the Choose and Delete methods later add and
                // remove rows in it.
                container = new RelativeLayout(this)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                    
                    {
                        LeftMargin = 2.Pixels(),
                        RightMargin = 2.Pixels(),
                        TopMargin = 2.Pixels(),
                        BottomMargin = 2.Pixels()
                    },
                    Background = GetDrawable(Resource.Drawable.BGallround),
                    Id = NextControlId()
                };
                scrollView.AddView(container);


               
                // The trailing asterisk marks the three fields that HandleSubmit requires.
                var txtNameLabel = UIHelper.TextViewFactory.Create(this, "Navn *", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
                txtNameLabel.Id = NextControlId();
                (txtNameLabel.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();
                (txtNameLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
                container.AddView(txtNameLabel);
                
            
                txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
                txtName.Id = NextControlId();
                txtName.Hint = "Navn";
                txtName.Gravity = GravityFlags.Left;
                txtName.SetTextColor(Color.Black);
                txtName.SetTextSize(ComplexUnitType.Sp, 12);
                txtName.SetSingleLine(true);
                txtName.SetHighlightColor(Color.Black);
                txtName.LayoutParameters = new RelativeLayout.LayoutParams(200.Pixels(), ViewGroup.LayoutParams.WrapContent);
                (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtNameLabel.Id);
                (txtName.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
                (txtName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
                container.AddView(txtName);

                var txtYoutubeLabel = UIHelper.TextViewFactory.Create(this, "YouTube link *", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
                txtYoutubeLabel.Id = NextControlId();
                (txtYoutubeLabel.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
                (txtYoutubeLabel.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtName.Id);
                (txtYoutubeLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
                container.AddView(txtYoutubeLabel);
                
                txtYoutube = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
                txtYoutube.Id = NextControlId();
                txtYoutube.Hint = "Navn";
                txtYoutube.Gravity = GravityFlags.Left;
                txtYoutube.SetTextColor(Color.Black);
                txtYoutube.SetTextSize(ComplexUnitType.Sp, 12);
                txtYoutube.SetSingleLine(true);
                txtYoutube.SetHighlightColor(Color.Black);
                txtYoutube.LayoutParameters = new RelativeLayout.LayoutParams(200.Pixels(), ViewGroup.LayoutParams.WrapContent);
                (txtYoutube.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtYoutubeLabel.Id);
                (txtYoutube.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
                (txtYoutube.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
                container.AddView(txtYoutube);


                var DescLabel = UIHelper.TextViewFactory.Create(this, "Beskrivelse *", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
                DescLabel.Id = NextControlId();
                (DescLabel.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
                (DescLabel.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtYoutube.Id);
                (DescLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
                container.AddView(DescLabel);
                
            
                // Multi-line box: single-line mode is off, and it is three to four lines tall.
                txtDesc = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
                txtDesc.Hint = "Beskrivelse";
                txtDesc.Id = NextControlId();
                txtDesc.Gravity = GravityFlags.Left;
                txtDesc.SetTextColor(Color.Black);
                txtDesc.SetTextSize(ComplexUnitType.Dip, 12);
                
                txtDesc.SetSingleLine(false);
                txtDesc.SetMinLines(3);
                txtDesc.SetMaxLines(4);
                txtDesc.SetHighlightColor(Color.Black);
                txtDesc.LayoutParameters = new RelativeLayout.LayoutParams(200.Pixels(), ViewGroup.LayoutParams.WrapContent);
                (txtDesc.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, DescLabel.Id);
                (txtDesc.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
                (txtDesc.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
                container.AddView(txtDesc);

            
                // The Tema label and the left combo below it, and the Kategori label and the right
                // combo below it, all sit below txtDesc; margins of 10px and 170px split them into
                // two columns.
                var ThemeLabel = UIHelper.TextViewFactory.Create(this, "Tema", 0, 7.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Left);
                ThemeLabel.Id = NextControlId();
                (ThemeLabel.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtDesc.Id);
                (ThemeLabel.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = smallMargin;
                container.AddView(ThemeLabel);

                categoryCombo = new ComboButtonWhite(this, "Ikke valgt");
                categoryCombo.Id = NextControlId();
                container.AddView(categoryCombo);
                categoryCombo.LayoutParameters = new RelativeLayout.LayoutParams(140.Pixels(), defaultHeight);
                (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, ThemeLabel.Id);
                (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
                (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = smallMargin;
                (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = smallMargin;
                (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = verySmallMargin;
                (categoryCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();

                // Tapping this left combo opens the theme list, matching the Tema label above it.
                categoryCombo.Click += (sender, e) => { ShowSpinnerTema(categoryCombo); };
                categoryCombo.SetText("Tilføj tema");

                var ThemeLabel2 = UIHelper.TextViewFactory.Create(this, "Kategori", 200.Pixels(), 7.Pixels(), 100.Pixels(), Color.Black, 12, false, GravityFlags.NoGravity);
                ThemeLabel2.Id = NextControlId();
                (ThemeLabel2.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtDesc.Id);
                (ThemeLabel2.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 170.Pixels();
            container.AddView(ThemeLabel2);

                themeCombo = new ComboButtonWhite(this, "Ikke valgt");
                themeCombo.Id = NextControlId();
                container.AddView(themeCombo);
                themeCombo.LayoutParameters = new RelativeLayout.LayoutParams(140.Pixels(), defaultHeight);
                (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, ThemeLabel2.Id);
                (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 170.Pixels();
            (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = smallMargin;
                (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = verySmallMargin;
                (themeCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
                // Tapping the right combo opens the category list, matching the Kategori label
                // above it.
                themeCombo.Click += (sender, e) => { ShowSpinnerCat(themeCombo); };
                themeCombo.SetText("Tilføj kategori");


                ComboButtonWhite submitButton = new ComboButtonWhite(this, "Opret video", GravityFlags.Center);
            submitButton.Id = NextControlId();
                // The 150px top margin leaves the gap where chosen rows stack below the combos;
                // rows are 30px tall, so four of them take 120px and stay above the button.
                submitButton.LayoutParameters = new RelativeLayout.LayoutParams(240.Pixels(), defaultHeight);
                (submitButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, themeCombo.Id);
                (submitButton.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 150.Pixels();
                (submitButton.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = 10.Pixels();
                (submitButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
                submitButton.Click += (sender, e) => { HandleSubmit(); };
                container.AddView(submitButton);


                // An empty 20px square under the button, giving the scrolling content some space
                // after the last control.
                var contentWrapper = new RelativeLayout(this);
                contentWrapper.LayoutParameters = new RelativeLayout.LayoutParams(20.Pixels(), 20.Pixels());
                (contentWrapper.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, submitButton.Id);
                (contentWrapper.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
                container.AddView(contentWrapper);
    }


        /// <summary>
        /// Checks the three required boxes. If any is blank, the alert lists one message per blank
        /// field; otherwise a Video is built and handed to CreateVideo, whose result arrives
        /// through the UpdateSharingResult subscription.
        /// </summary>
        public void HandleSubmit()
        {
            // Each blank field adds its own text. For example, a filled link with an empty name
            // and description gives a blank slot followed by the name and description messages,
            // separated by spaces.
            if (txtYoutube.Text.IsNullEmptyOrWhiteSpace() || txtName.Text.IsNullEmptyOrWhiteSpace() || txtDesc.Text.IsNullEmptyOrWhiteSpace())
                DialogHelper.ShowAlertDialog(this, $"{(txtYoutube.Text.IsNullEmptyOrWhiteSpace()? "Videoen skal have et youtube link" : " ")} {(txtName.Text.IsNullEmptyOrWhiteSpace()? "Videoen skal have et navn" : "")} {(txtDesc.Text.IsNullEmptyOrWhiteSpace() ? "Videoen skal have en beskrivelse" : "")}", "");
            else
            {
                var Add = new Video();
                Add.Id = 0.ToString();
                Add.LinkYoutube = txtYoutube.Text;
                Add.Name = txtName.Text;
                Add.Description = txtDesc.Text;
                // Themes and categories come from the chosen-row lists, so only items still shown
                // as rows are sent; either list may be empty.
                Add.Themes = ThemeList;
                Add.Categories = CateList;
                // As in OnCreate, subscribing is what runs the command.
                ViewModel.CreateVideo.Execute(Add).Subscribe();
            }
                
        }
        /// <summary>
        /// Parallel lists: index i in a view list is the row shown for item i in the matching data
        /// list. The Delete methods replace all four list objects with new ones.
        /// </summary>
        private List<RelativeLayout> CateViewList = new List<RelativeLayout>();
        private List<RelativeLayout> ThemeViewList = new List<RelativeLayout>();
        private List<VideoCategory> CateList = new List<VideoCategory>();
        private List<Theme> ThemeList = new List<Theme>();
        /// <summary>
        /// Adds a theme row only while fewer than four exist: with four rows the Count &gt; 3 check
        /// returns, so a fifth choice is ignored. Each new row is anchored below the previous one,
        /// or below themeCombo for the first, forming a column 10px in. The row's click removes
        /// this theme through DeleteTheme. Choosing the same theme twice adds a second row.
        /// </summary>
        public void ChooseTheme(Theme s)
        { 
            if(ThemeViewList.Count > 3) return;
            var temp = AddRow(s.Name);
            (temp.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            temp.Click+= (sender, e) =>
            {
                DeleteTheme(temp,s);
            };
            container.AddView(temp);
            // The Below rule is added after AddView; RelativeLayout reads its rules at layout
            // time, so the later rule still applies.
            if(ThemeViewList.Count>0)((temp.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below,ThemeViewList[ThemeViewList.Count-1].Id);
            else ((temp.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below,themeCombo.Id);
            ThemeList.Add(s);
            ThemeViewList.Add(temp);
        }
        /// <summary>
        /// Same as ChooseTheme but for categories, with rows 170px in under the right column and
        /// the first one anchored below categoryCombo.
        /// </summary>
        public void ChooseCat(VideoCategory s)
        {
            if (CateViewList.Count > 3) return;
            var temp = AddRow(s.Name);
            (temp.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 170.Pixels();
            temp.Click+= (sender, e) =>
            {
                DeleteCat(temp,s);
            };
            container.AddView(temp);
            if(CateViewList.Count>0)((temp.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below,CateViewList[CateViewList.Count-1].Id);
            else ((temp.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below,categoryCombo.Id);
            CateList.Add(s);
            CateViewList.Add(temp);
        }
        /// <summary>
        /// Builds a 140x30px row with the name at the left, 10px in, and a 10px close icon at the
        /// right. The icon has no handler, and an ImageView is not clickable by default, so a tap
        /// on it falls through to the row's click set by ChooseTheme or ChooseCat. The row is not
        /// added to any parent here.
        /// </summary>
        public RelativeLayout AddRow(string s)
        {
            RelativeLayout TemCat = new RelativeLayout(this);
            TemCat.Id = NextControlId();
            TemCat.LayoutParameters = new RelativeLayout.LayoutParams(140.Pixels(), 30.Pixels());
            // This local shadows the txtName field; the name box itself is untouched.
            var txtName = UIHelper.TextViewFactory.Create(this, s, 200.Pixels(), 7.Pixels(), 100.Pixels(), Color.Black, 12, false, GravityFlags.NoGravity);
            txtName.Id = NextControlId();
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            TemCat.AddView(txtName);
            var del = new ImageView(this);
            del.Id = NextControlId();
            del.LayoutParameters = new RelativeLayout.LayoutParams(10.Pixels(), 10.Pixels());
            (del.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (del.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (del.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 5.Pixels();
            del.SetImageResource(Resource.Drawable.close);
            del.SetScaleType(ImageView.ScaleType.CenterInside);
            TemCat.AddView(del);
            return TemCat;
        }

        /// <summary>
        /// Removes a category by rebuilding: every row is detached from container and disposed,
        /// both lists are emptied, and each remaining category is chosen again in order. This
        /// recreates rows, ids and Below chains, so no gap is left. Example: with A, B and C
        /// chosen, deleting B disposes three rows, and ChooseCat rebuilds A under the combo and C
        /// under A.
        /// </summary>
        public void DeleteCat(RelativeLayout view, VideoCategory v)
        {
            List<RelativeLayout> TemViews = new List<RelativeLayout>();
            List<VideoCategory> TemL = new List<VideoCategory>();
            foreach (var i in CateViewList)
            {
                if(i!=view)TemViews.Add(i);
                container.RemoveView(i);
                i.Dispose();
            }
            CateViewList = new List<RelativeLayout>();
            foreach (var i in CateList)
            {
                // Every entry for which != v is false is dropped, so if the same object was chosen
                // twice, both of its rows go at once.
                if(i!=v)TemL.Add(i);
            }
            // The list must be empty before the loop, because ChooseCat appends to it and checks
            // the already emptied CateViewList against its cap of four.
            CateList = new List<VideoCategory>();
            foreach (var i in TemL)
            {
                ChooseCat(i);
            }
        }
        /// <summary>
        /// Same rebuild as DeleteCat, applied to the theme rows in the left column.
        /// </summary>
        public void DeleteTheme(RelativeLayout view,Theme v)
        {
            List<RelativeLayout> TemViews = new List<RelativeLayout>();
            List<Theme> TemL = new List<Theme>();
            foreach (var i in ThemeViewList)
            {
                if(i!=view)TemViews.Add(i);
                container.RemoveView(i);
                i.Dispose();
            }
            ThemeViewList = new List<RelativeLayout>();
            foreach (var i in ThemeList)
            {
                if(i!=v)TemL.Add(i);
            }
            ThemeList = new List<Theme>();
            foreach (var i in TemL)
            {
                ChooseTheme(i);
            }
        }
        /// <summary>
        /// Fills the shared spinner with an "Ikke valgt" placeholder followed by the names in
        /// ViewModel.VideoCategories, opens it with PerformClick, and routes a pick through
        /// HandleOnSpinnerItemSelectedCate. On major version 4 and above, the tapped combo's own
        /// inner spinner is used; below that, one ExtendedSpinner is created once and added to
        /// ContentLayout.
        /// </summary>
        private void ShowSpinnerCat(ComboButtonWhite combo)
        {
            openingSpinnerCate = true;
            ArrayAdapter<ComboButtonFactory.SpinnerItemData> adapter;

            if (Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = (int selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelectedCate(spinner, selectedIndex);
                    };

                }
            }
            else
            {
                if (this.spinner == null)
                {
                    this.spinner = new ExtendedSpinner(this);
                    spinner.Visibility = ViewStates.Invisible;
                    ContentLayout.AddView(spinner);
                    spinner.Visible();
                    spinner.ItemSelectedAction = (int selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelectedCate(spinner, selectedIndex);
                    };

                }
            }
            // A new adapter is made on each open, so categories loaded since the last open appear;
            // if none have loaded, only the placeholder is offered.
            adapter = ComboButtonFactory.CreateAdapter(this);

            adapter.Add("Ikke valgt");

            if (ViewModel.VideoCategories != null)
            {
                for (int i = 0; i < ViewModel.VideoCategories.Count; i++)
                {
                    var role = ViewModel.VideoCategories[i];
                    adapter.Add(role.Name);
                }

            }

            // prevent OmitItemSelected from being called right after we set up the spinner
            spinner.OmitItemSelected = true;
            spinner.Adapter = adapter;

            spinner.PerformClick();

        }

        /// <summary>
        /// Adapter position 0 is the placeholder and is ignored; position n maps to
        /// VideoCategories[n-1], so the third entry (index 2) picks VideoCategories[1]. The list is
        /// read at selection time, so it must still match what the adapter showed.
        /// </summary>
        private void HandleOnSpinnerItemSelectedCate(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                return;
            }
            ChooseCat(ViewModel.VideoCategories[selectedIndex-1]);
        }
        /// <summary>
        /// Same mapping for themes: index n picks VideoThemes[n-1], and the placeholder at 0 is
        /// ignored.
        /// </summary>
        private void HandleOnSpinnerItemSelectedTheme(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                return;
            }
            ChooseTheme(ViewModel.VideoThemes[selectedIndex-1]);
        }
        /// <summary>
        /// Theme counterpart of ShowSpinnerCat: it lists ViewModel.VideoThemes after the same
        /// placeholder and routes a pick through HandleOnSpinnerItemSelectedTheme.
        /// </summary>
        private void ShowSpinnerTema(ComboButtonWhite combo)
        {
            openingSpinnerTheme = false;
            int current = 0;
            ArrayAdapter<ComboButtonFactory.SpinnerItemData> adapter;

            if (Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = (int selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelectedTheme(spinner, selectedIndex);
                    };

                }
            }
            else
            {
                if (this.spinner == null)
                {
                    this.spinner = new ExtendedSpinner(this);
                    ContentLayout.AddView(spinner);

                    spinner.ItemSelectedAction = (int selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelectedTheme(spinner, selectedIndex);
                    };

                }
            }


            // Rebuilt on each open, as in ShowSpinnerCat, so themes loaded since the last open are
            // offered.
            adapter = ComboButtonFactory.CreateAdapter(this);





            adapter.Add("Ikke valgt");

            if (ViewModel.VideoThemes != null)
            {
                for (int i = 0; i < ViewModel.VideoThemes.Count; i++)
                {
                    var role = ViewModel.VideoThemes[i];
                    adapter.Add(role.Name);
                }
            }


            // prevent OmitItemSelected from being called right after we set up the spinner
            spinner.OmitItemSelected = true;
            spinner.Adapter = adapter;

            spinner.PerformClick();



        }
    }
}
