/*
 * Lets the user pick which of their clubs should receive a course request, lists the course's
 * modules, and sends the request. OnCreate parses the course from the "CourseItem" intent extra,
 * creates the CourseViewModel, subscribes to it and runs GetClubsByUser; the screen content is
 * only built once ClubList turns non-null. The club combo opens a spinner whose entry 0 is "Ikke
 * valgt" and whose later entries map to ClubList[index - 1], and the chosen spinner index is kept
 * both here and in the view model's SelectedPayerUnion. The send button runs
 * SaveUserCoursePaymentRequest with the course's modules, and a successful PaymentRequestReturn
 * shows a dialog that then opens CourseOrderReceiptAcivity.
 */
using System;
using System.Reactive.Linq;
using Android.App;
using SyteRo.Activities.Base;
using TalreLio.ViewModel;
using ReactiveUI;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ActivityAlias = Android.App.Activity;
using App = Android.App.Application;
using Color = Android.Graphics.Color;
using Android.Text;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Helper;
using TalreLio.Utils;
using static SyteRo.Helper.UIHelper;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using TalreLio;
using Newtonsoft.Json;

namespace SyteRo.Activities.Course
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// Portrait-only activity; all dynamic views are built in code by Render and Row rather than
    /// taken from the layout resource.
    /// </summary>
    [Activity(Label = "ChoosePayingUnionActivity",ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChoosePayingUnionActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        RelativeLayout container;
        ComboButtonWhite unionCombo, orderCombo;
        /// <summary>
        /// Parsed from the intent in OnCreate; Render and the send button both read its Modules, so
        /// they depend on that extra having been present.
        /// </summary>
        CourseDTO course;
        ScrollView scrollView;
        /// <summary>
        /// Either the combo's inner spinner or one created on demand in ShowSpinner; reused across
        /// later openings.
        /// </summary>
        ExtendedSpinner spinner;
        /// <summary>
        /// Spinner index of the chosen club, where 0 means none and n refers to ClubList[n - 1].
        /// </summary>
        int selectedClubIndex;

        CourseViewModel viewModel;
        public CourseViewModel ViewModel
        {
            get => viewModel;
            // Raises a property change only when the new value differs from the current one.
            set => this.RaiseAndSetIfChanged(ref viewModel, value);
        }

        object IViewFor.ViewModel
        {
            get => viewModel;
            // A non-null value that is not a CourseViewModel throws InvalidCastException here.
            set => ViewModel = (CourseViewModel)value;
        }

        protected override void SetupRXValueObservables()
        {
            // Leading false values are skipped, so HideProgress is not called before the view
            // model has been busy once; after the first true every value passes. ObserveOn uses
            // the synchronization context current when this method runs, which is the one OnCreate
            // runs on.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
                .SkipWhile(x=>!x)
                .ObserveOn(System.Threading.SynchronizationContext.Current)
                .Subscribe(x => { 
                    if(x)
                        ShowProgress();
                    else
                        HideProgress();
                }));

            // Only leading nulls are skipped; every later emission calls Render, and each call
            // builds and adds a fresh scroll view.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.ClubList)
                .SkipWhile(x => x == null)
                .Subscribe(x => {
                   Render();
            }));

            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.PaymentRequestReturn)
               .SkipWhile(x => x == null)
               .Subscribe(x => {
                    if (x.IsSuccess)
                    {
                        // On success the receipt screen only opens after the user presses "Ok" in
                        // the dialog.
                        DialogHelper.ShowConfirmation(this, "Info", x.Message, "Ok",
                                                       (obj) =>
                                                       {
                                                           var intent = new Android.Content.Intent(this, typeof(CourseOrderReceiptAcivity));
                                                           var itemString = course.ToJson();
                                                           // selectedClubIndex is at least 1 here, because the
                                                           // request is only sent when SelectedPayerUnion > 0
                                                           // and both values are set together in
                                                           // HandleOnSpinnerItemSelected; the -1 undoes the
                                                           // spinner's placeholder offset.
                                                           intent.PutExtra("UnionName", viewModel.ClubList[selectedClubIndex -1].Name);
                                                           intent.PutExtra("CourseItem", itemString);
                                                           // NewTask starts the receipt activity in a new task.
                                                           intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                                                           StartActivity(intent);                                                     

                                                       });
                    }
                    else
                    {
                        // On failure the server message is shown and the user stays on this
                        // screen.
                        DialogHelper.ShowConfirmation(this, "Info", x.Message, "Ok", (obj) => { });

                    }
                }));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ChoosePayingUnionLayout);
            var info = FindViewById<ImageView>(Resource.Id.informationButton);
            info.LoadImageResource(this, Resource.Drawable.Information_i);

            tn = FindViewById<RelativeLayout>(Resource.Id.choosePaingUnion_mainRelativeLayout);
            HideBottomBar();
            SetTitle("Vælg forening");
            SetupNavigationBar(backButton: true);

            // Without this extra course stays null, and Render would then fail on course.Modules.
            if (Intent.HasExtra("CourseItem")) {
                course = new CourseDTO().FromJson<CourseDTO>(Intent.GetStringExtra("CourseItem"));
            }

            // The view model must exist before SetupRXValueObservables, which subscribes to its
            // properties, and the subscriptions must be in place before GetClubsByUser runs so the
            // ClubList change reaches Render.
            viewModel = new CourseViewModel();
            SetupRXValueObservables();
            
            // The user id is assigned before the club command is executed.
            this.ViewModel.userId = UserAccount.GetUserId();
            this.ViewModel.GetClubsByUser.Execute().Subscribe();
        }

        public void Render() {
           
            // Full screen height and width in pixels, each reduced by 10.Pixels() so the scroll
            // view fits inside its 10.Pixels() margins.
            int scrollViewMinHeightPixel = DisplayHelper.GetPixelsFromDips((int)(DisplayHelper.ScreenSizeDips().Height)) - 10.Pixels();
            int parentWidthPixels = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();
            // Combos are 50.Pixels() narrower than the scroll view, leaving room for their 20-dip
            // left margin.
            var comboWidth = parentWidthPixels - 50.Pixels();
            var rowPadding = 15.Pixels();
            var overLableMarginLeft = DisplayHelper.GetPixelsFromDips(20);
            var userNameTxtHeight = DisplayHelper.GetPixelsFromDips(30);

            scrollView = new ScrollView(this);
            RelativeLayout.LayoutParams parms1 = new RelativeLayout.LayoutParams(parentWidthPixels, scrollViewMinHeightPixel);
            parms1.LeftMargin = 10.Pixels();
            parms1.RightMargin = 10.Pixels();
            parms1.TopMargin = 10.Pixels();
            parms1.BottomMargin = 10.Pixels();
            scrollView.LayoutParameters = parms1;
            scrollView.SetMinimumHeight(scrollViewMinHeightPixel);
            scrollView.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(this, Resource.Drawable.LightGreyBorder);
            scrollView.VerticalFadingEdgeEnabled = false;
            // The scroll view goes into the RelativeLayout looked up in OnCreate.
            tn.AddView(scrollView);

            container = new RelativeLayout(this);
            container.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            container.SetMinimumHeight(scrollViewMinHeightPixel - 100.Pixels());
            container.SetBackgroundColor(Color.White);
            // Every view gets a new id because the following rows are placed with
            // LayoutRules.Below against these ids.
            container.Id = NextControlId();
            container.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(this, Resource.Drawable.MainBackground_CirkelOnly);
            scrollView.AddView(container);

            // row 1
            TextView mainLabel = UIHelper.TextViewFactory.Create(this,"Vælg betalende forening", 0, 20.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black,16,true, GravityFlags.Center);
            (mainLabel.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            mainLabel.Id = NextControlId();
            container.AddView(mainLabel);

            // row 2
            TextView reciver = UIHelper.TextViewFactory.Create(this, "", 0, 10.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
            reciver.Text = "Vælg den forening du gerne vil have sendt din kursus forespørgsel til. Du vil modtage svar fra den valgte forening på e-mail.";
            (reciver.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, mainLabel.Id);
            (reciver.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 20.Pixels();
            (reciver.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 20.Pixels();
            reciver.Id = NextControlId();
            container.AddView(reciver);

            // row 3
            unionCombo = new ComboButtonWhite(this, "Ikke valgt");
            unionCombo.Id = NextControlId();
            container.AddView(unionCombo);
            unionCombo.LayoutParameters = new RelativeLayout.LayoutParams(comboWidth, userNameTxtHeight);
            (unionCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, reciver.Id);
            (unionCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (unionCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = overLableMarginLeft;
            (unionCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();
            // Opening the spinner is deferred to the click so the adapter is filled from the
            // current ClubList.
            unionCombo.Click += delegate
            {
                ShowSpinner("Vælg forening", unionCombo);
            };
            unionCombo.SetText("Vælg forening");

            // row 4
            orderCombo = new ComboButtonWhite(this, "Send anmodning", GravityFlags.Center);
            orderCombo.Id = NextControlId();
            container.AddView(orderCombo);
            orderCombo.LayoutParameters = new RelativeLayout.LayoutParams(comboWidth, userNameTxtHeight);
            (orderCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, unionCombo.Id);
            (orderCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (orderCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = overLableMarginLeft;
            (orderCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            orderCombo.Click += delegate
            {
                // A value above 0 means a real club was picked; 0 is the "Ikke valgt" placeholder.
                if (viewModel.SelectedPayerUnion > 0)
                {
                    // The request carries all of the course's modules.
                    this.ViewModel.SaveUserCoursePaymentRequest.Execute(this.course.Modules).Subscribe();
                }
                else {
                    DialogHelper.ShowAlertDialog(this,"Du skal vælge en forening","");
                }
            };

            // row 5
            TextView instructorHeaderLbl = UIHelper.TextViewFactory.Create(this, "Moduler", overLableMarginLeft, 14.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, true, GravityFlags.Left);
            (instructorHeaderLbl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, orderCombo.Id);
            (instructorHeaderLbl.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();
            instructorHeaderLbl.Id = NextControlId();
            container.AddView(instructorHeaderLbl);

            // Tracks the previous row so each module row can be placed below it, forming a
            // vertical chain.
            RelativeLayout lastRow = null;
            course.Modules.ForEach(x =>
            {              
                // isFirst is true only for the first module, so only that row gets the extra top
                // divider.
                var item = Row(x , lastRow == null);
                if (lastRow == null)
                {
                    (item.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, instructorHeaderLbl.Id);
                    (item.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
                }
                else
                {
                    (item.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow.Id);
                }
                container.AddView(item);
                lastRow = item;
            });

            RelativeLayout rowBottom = new RelativeLayout(this);
            // A 10-pixel spacer under the last module row; lastRow is null when Modules is empty,
            // so the spacer then goes under the "Moduler" header.
            rowBottom.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, 10.Pixels());
            (rowBottom.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow != null ? lastRow.Id : instructorHeaderLbl.Id);
            (rowBottom.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();
            container.AddView(rowBottom);

        }

        /// <summary>
        /// Builds one module row: a 67-unit holder with an optional 1-unit grey divider on top
        /// (first row only), a 65-unit content row, and a 1-unit grey divider aligned to the
        /// bottom, so 1 + 65 + 1 = 67.
        /// </summary>
        private RelativeLayout Row(ModuleDTO item,bool isFirst) {
            RelativeLayout rowHolder = new RelativeLayout(this);
            rowHolder.Id = NextControlId();
            rowHolder.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 67.Pixels());

            RelativeLayout holder = null;
            if (isFirst)
            {
                holder = new RelativeLayout(this);
                holder.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, 1.Pixels());
                (holder.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentTop);
                holder.SetBackgroundColor(Color.LightGray);
                holder.Id = NextControlId();
                rowHolder.AddView(holder);
            }

            RelativeLayout row = new RelativeLayout(this);
            row.Id = NextControlId();
            row.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 65.Pixels());
            if (isFirst)
            {
                (row.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 1.Pixels();
            }
            
            rowHolder.AddView(row);

            LayoutInflater vi = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
            // Inflating with attachToRoot true returns the root, so v is the row itself; the
            // colour and the new id below are applied to row, and the FindViewById calls search
            // the inflated children.
            View v = (View)vi.Inflate(Resource.Layout.ModuleListItemLayout, row, true);
            v.SetBackgroundColor(Color.Blue);
            v.Id = NextControlId();

            
            // With equal dates a single date is shown, otherwise "from - to". Both DateFrom and
            // DateTo must have values, since .Value on an empty nullable throws
            // InvalidOperationException.
            string dateString = item.DateFrom.Value != item.DateTo.Value ? TalreLio.Utils.DateHelper.GetMatchProgramTableRowDateString(item.DateFrom.Value) + " - " + TalreLio.Utils.DateHelper.GetMatchProgramTableRowDateString(item.DateTo.Value) : TalreLio.Utils.DateHelper.GetMatchProgramTableRowDateString(item.DateTo.Value);


            var countNameLbl = v.FindViewById<LinearLayout>(Resource.Id.countNamelbl);
            // The count/name column is hidden and the right container gets a weight of 100 so it
            // takes over the freed width.
            countNameLbl.Visibility = ViewStates.Gone;
            var rightContainer = v.FindViewById<LinearLayout>(Resource.Id.rightContainer);
            (rightContainer.LayoutParameters as LinearLayout.LayoutParams).Weight = 100;
            var nameLbl = v.FindViewById<TextView>(Resource.Id.nameLbl);
            nameLbl.Text = item.Name;
            var timeLbl = v.FindViewById<TextView>(Resource.Id.timeLbl);

            // Times are joined as "TimeFrom - TimeTo" without formatting.
            timeLbl.Text = item.TimeFrom + " - " + item.TimeTo;
            var dateLbl = v.FindViewById<TextView>(Resource.Id.dateLbl);
            dateLbl.Text = dateString;

            RelativeLayout rowBottom = new RelativeLayout(this);
            rowBottom.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, 1.Pixels());
            (rowBottom.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            rowBottom.SetBackgroundColor(Color.LightGray);
            rowHolder.AddView(rowBottom);
            return rowHolder;
        }

        private void ShowSpinner(string title, ComboButtonWhite combo)
        {

            // On OS major version 4 or higher the combo's own spinner is used and its selection
            // handler is replaced on every opening; otherwise a single ExtendedSpinner is created
            // once, added to the main layout, and reused.
            if (Global.Instance.OSVersion.Major >= 4)
            {
                this.spinner = combo.InnerSpinner;
                if (this.spinner != null)
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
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
                    spinner.ItemSelectedAction = (selectedIndex) =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
                }
            }

            // Always 0, so the spinner opens on "Ikke valgt" whatever was chosen before.
            var selectedIndex = 0;
            var adapter = UIHelper.ComboButtonFactory.CreateAdapter(this);

            // The placeholder at index 0 shifts every club by one: club ClubList[i] sits at
            // spinner index i + 1.
            adapter.Add("Ikke valgt");
            viewModel.ClubList.ForEach(x =>
            {
                adapter.Add(x.Name);
            });

            spinner.Prompt = title;
            spinner.Adapter = adapter;
            spinner.SetSelection(selectedIndex);
            // PerformClick opens the spinner's selection list straight away.
            spinner.PerformClick();
        }

        private void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            // Choosing the placeholder clears both the local index and SelectedPayerUnion and
            // resets the combo text.
            if (selectedIndex == 0)
            {
                selectedClubIndex = 0;
                this.viewModel.SelectedPayerUnion = 0;
                unionCombo.SetText("Ikke valgt");
                return;
            }
            this.selectedClubIndex = selectedIndex;
            this.viewModel.SelectedPayerUnion = selectedIndex;
            // For example, selecting spinner index 2 stores 2 in both fields and shows the name of
            // ClubList[1].
            this.unionCombo.SetText(viewModel.ClubList[selectedIndex - 1].Name);
        }
    }
}
