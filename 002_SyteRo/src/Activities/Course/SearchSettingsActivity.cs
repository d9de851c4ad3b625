/*
 * Shows a settings screen where the user ticks age groups, categories and unions, then saves those
 * choices to their course user setting. OnCreate creates the view model, subscribes to its
 * observables, prepares the division list and asks for the saved setting. The first non-null
 * setting triggers Render once. Render builds three collapsible sections of checkbox rows,
 * pre-ticked from that setting, and records each checkbox with its item id in one of three lists.
 * HandleExpand grows or shrinks a section when its header is tapped. UpdateSettings writes the
 * checkbox states back into the setting's lists and runs the save command, whose result is shown
 * in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime;
using System.Threading;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;
using static SyteRo.Helper.UIHelper.ComboButtonFactory;

namespace SyteRo.Activities.Course
{
    /// <summary>
    /// Locked to portrait, so Render measures the screen in one orientation only.
    /// </summary>
    [Activity(Label = "SearchSettingsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SearchSettingsActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        /// <summary>
        /// Each entry pairs a checkbox with its item id. ExpandableRow appends the entries and
        /// UpdateSettings reads them. Rendering a second time would append duplicates.
        /// </summary>
        List<DivisionSettings> DivisionSettingsList = new List<DivisionSettings>();
        /// <summary>
        /// Reuses the DivisionSettings type. Its divisionId field holds a category id here.
        /// </summary>
        List<DivisionSettings> CategorySettingsList = new List<DivisionSettings>();
        /// <summary>
        /// Reuses the DivisionSettings type. Its divisionId field holds a union id here.
        /// </summary>
        List<DivisionSettings> DistrictSettingsList = new List<DivisionSettings>();
        RelativeLayout container;
        CheckBox coachCb;
        CheckBox refCb;
        ScrollView scrollView;
        /// <summary>
        /// Holds the divisions that get checkboxes. It is filled in OnCreate, before the setting is
        /// requested, so it is ready whenever Render runs.
        /// </summary>
        List<SpinnerItemData> divisionList;
        /// <summary>
        /// Each section has its own expanded flag. The flags start false, so the first tap on a
        /// header expands its section.
        /// </summary>
        bool divisonsExpanded;
        bool categoryxpanded;
        bool districtExpanded;
        /// <summary>
        /// Kept as fields so HandleExpand can animate their heights after Render returns.
        /// </summary>
        RelativeLayout divisionRow;
        RelativeLayout categoryRow;
        RelativeLayout districtRow;

        CourseViewModel viewModel;
        /// <summary>
        /// The setter raises a property change, which the WhenAnyValue chains below rely on.
        /// OnCreate writes the backing field directly, before those chains subscribe, so they pick
        /// up the value when they first read it.
        /// </summary>
        public CourseViewModel ViewModel
        {
            get
            {
                return viewModel;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref viewModel, value);
            }
        }

        /// <summary>
        /// Non-generic ReactiveUI view binding. A value of any other type fails the cast with
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            {
                return viewModel;
            }
            set
            {
                ViewModel = (CourseViewModel)value;
            }
        }
        /// <summary>
        /// Every subscription goes into valueObservables, so the collection keeps all three
        /// together.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values, so HideProgress is not called before the
            // first busy period starts. ObserveOn captures the context current when this runs from
            // OnCreate, which keeps the progress calls on that context.
            valueObservables.Add(this.WhenAnyValue(vm => vm.ViewModel.IsBusy).SkipWhile(x => !x).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                if (x)
                    ShowProgress();
                else
                    HideProgress();
            }));
            // Reacts to the first non-null setting. The scrollView null check allows only one
            // Render: a later setting, for example after a save, does not rebuild the screen.
            valueObservables.Add(this.WhenAnyValue(vm => vm.ViewModel.UserSetting).SkipWhile(x => x == null).Subscribe(x =>
            {
                if (scrollView  == null)
                    Render();
            }));

            // Shows the Message of each non-null update result in an alert dialog with an empty
            // title.
            valueObservables.Add(this.WhenAnyValue(vm => vm.ViewModel.UserSettingsUpdated).SkipWhile(x => x == null).Subscribe(x =>
            {
                DialogHelper.ShowAlertDialog(this, x.Message, "");
            }));
        }

        
        /// <summary>
        /// Order matters here. The view model must exist before the observables subscribe to it,
        /// and the subscriptions must exist before GetCourseUserSetting runs, or the loaded setting
        /// would never trigger Render.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.empty_fragment_layout);
            FindViewById<ImageView>(Resource.Id.logoImage).LoadImageResource(this,Resource.Drawable.JALLALIX_Logo);
            // tn is the host layout. Render adds the scroll view to it.
            tn = FindViewById<RelativeLayout>(Resource.Id.fragmentLayout);
            viewModel = new CourseViewModel();

            SetupRXValueObservables();

            // Copies the global division list, dropping any entry whose DisplayText is exactly
            // "Ikke valgt", so that entry gets no checkbox or height slot.
            if (divisionList == null)
            {
                List<SpinnerItemData> temp = new List<SpinnerItemData>();
                GlobalUI.Instance.DivisionList.ForEach(obj =>
                {
                    if (obj.DisplayText != "Ikke valgt")
                    {
                        temp.Add(obj);
                    }
                });
                divisionList = temp;
            }

            // The user id is set before the command executes, so the fetch runs for this user.
            ViewModel.userId = TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId();
            ViewModel.GetCourseUserSetting.Execute().Subscribe();
        }

        /// <summary>
        /// Builds the scroll view, a white container, the three expandable sections stacked
        /// vertically, a separator and the update button. It reads ViewModel.UserSetting through
        /// ExpandableRow, so it must run only after that setting is non-null.
        /// </summary>
        public void Render()
        {
            // Converts the screen size in dips to pixels, then subtracts a small inset. The same
            // inset is applied to the width on the next line.
            int containerHeight = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - (10.Pixels());
            int containerWidth = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - (10.Pixels());

            // The button is 50 units narrower than the container, leaving a margin around it when
            // it is centred.
            int buttonWidth = containerWidth - 50.Pixels();
            int buttonMargin = 15.Pixels();
            int dipMargin = DisplayHelper.GetPixelsFromDips(10);

            int buttonHeight = DisplayHelper.GetPixelsFromDips(30);

            scrollView = new ScrollView(this);
            var scrollViewParams = new RelativeLayout.LayoutParams(containerWidth, containerHeight);
            scrollViewParams.LeftMargin = 10.Pixels();
            scrollViewParams.RightMargin = 10.Pixels();
            scrollViewParams.TopMargin = 10.Pixels();
            scrollViewParams.BottomMargin = 10.Pixels();
            scrollView.LayoutParameters = scrollViewParams;
            scrollView.SetMinimumHeight(containerHeight);
            scrollView.Background = (ContextCompat.GetDrawable(this, Resource.Drawable.jallalixDarkRoundedCorner));
            scrollView.VerticalFadingEdgeEnabled = false;
            // Once the scroll view is attached, scrollView is non-null, which stops later setting
            // changes from rendering again.
            tn.AddView(scrollView);

            container = new RelativeLayout(this);
            container.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            // The container's minimum is 100 units less than the scroll view's, so the white panel
            // sits inside the dark rounded background.
            container.SetMinimumHeight(containerHeight - 100.Pixels());
            container.SetBackgroundColor(Color.White);
            container.Id = NextControlId();
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.white_gradient_roundedcornerrect);
            scrollView.AddView(container);


            // Each section starts at header height only, and its checkbox rows are clipped until
            // HandleExpand grows it. The out parameter hands back the header so the click handler
            // can be attached to it.
            divisionRow = ExpandableRow("Aldersgruppe", (int)CourseType.Divisions, out var divisionHeaderView);
            container.AddView(divisionRow);
            divisionHeaderView.Click += delegate
            {
                HandleExpand((int)CourseType.Divisions);
            };


            categoryRow = ExpandableRow("Kategorier", (int)CourseType.Category, out var categoryHeader);
            (categoryRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, divisionRow.Id);
            container.AddView(categoryRow);
            categoryHeader.Click += delegate
            {
                HandleExpand((int)CourseType.Category);
            };

            districtRow = ExpandableRow("Forbund", (int)CourseType.District, out var districtHeader);
            (districtRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, categoryRow.Id);
            container.AddView(districtRow);
            districtHeader.Click += delegate
            {
                HandleExpand((int)CourseType.District);
            };

            // A one-unit black line under the last section closes off the list, since each header
            // only draws a line at its top.
            RelativeLayout lineView = new RelativeLayout(this);
            lineView.LayoutParameters = (new RelativeLayout.LayoutParams(LP.MatchParent, 1.Pixels()));
            (lineView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, districtRow.Id);
            lineView.SetBackgroundColor(Color.Black);
            container.AddView(lineView);

            // This row is anchored below districtRow, the same anchor as the separator line, so
            // the line overlaps its top edge.
            RelativeLayout buttonRow = new RelativeLayout(this);
            buttonRow.LayoutParameters = (new RelativeLayout.LayoutParams(LP.MatchParent, 70.Pixels()));
            (buttonRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, districtRow.Id);
            buttonRow.Id = NextControlId();
            container.AddView(buttonRow);

            // The button only reconciles the checkbox states and starts the save. Any feedback
            // arrives through the UserSettingsUpdated dialog.
            ComboButtonWhite buttonUpate = new ComboButtonWhite(this, "Opdater", GravityFlags.Center);
            buttonUpate.Id = NextControlId();
            buttonRow.AddView(buttonUpate);
            // The layout parameters are replaced after the button is added. The centring rule and
            // top margin go on this new params object.
            buttonUpate.LayoutParameters = (new RelativeLayout.LayoutParams(buttonWidth, buttonHeight));
            (buttonUpate.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            (buttonUpate.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            buttonUpate.Click += delegate
            {
                UpdateSettings();
            };
        }

        /// <summary>
        /// Expanded height is one 50-unit slot for the header plus one per item, matching Row's
        /// 50-unit rows. For example, 6 divisions give (6 + 1) * 50 = 350, and collapsing goes back
        /// to 50. The counts use the same lists ExpandableRow iterated. Any value other than the
        /// three section types does nothing.
        /// </summary>
        private void HandleExpand(int i)
        {
            switch (i)
            {
                case (int)CourseType.Divisions:
                    {
                        if (divisonsExpanded == false)
                            divisionRow.AnimateHeight((divisionList.Count() + 1) * 50.Pixels(), 300, () => { });
                        else
                            divisionRow.AnimateHeight(50.Pixels(), 300, () => { });

                        // The flag flips as soon as the animation starts, so a quick second tap
                        // animates back the other way.
                        divisonsExpanded = !divisonsExpanded;
                        break;
                    }
                case (int)CourseType.Category:
                    {
                        if (categoryxpanded == false)
                            categoryRow.AnimateHeight((ViewModel.CategoryList.Count() + 1) * 50.Pixels(), 300, () => { });
                        else
                            categoryRow.AnimateHeight(50.Pixels(), 300, () => { });

                        categoryxpanded = !categoryxpanded;
                        break;
                    }
                case (int)CourseType.District:
                    {
                        if (districtExpanded == false)
                            districtRow.AnimateHeight((GlobalUI.Instance.UnionList.Count() + 1) * 50.Pixels(), 300, () => { });
                        else
                            districtRow.AnimateHeight(50.Pixels(), 300, () => { });

                        districtExpanded = !districtExpanded;
                        break;
                    }
            }
        }




        /// <summary>
        /// Builds one section: a header with the title, a drop-down arrow and a top line, and below
        /// it a content view of checkbox rows. Each row is pre-ticked from the saved setting and
        /// recorded in the matching settings list.
        /// </summary>
        RelativeLayout ExpandableRow(string title,int courseType,out RelativeLayout headerView)
        {
            RelativeLayout expandableRow = new RelativeLayout(this);
            // The fixed 50-unit height matches the header and hides contentView until HandleExpand
            // enlarges the section.
            expandableRow.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 50.Pixels());
            expandableRow.Id = NextControlId();

            headerView = new RelativeLayout(this);
            headerView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 50.Pixels());
            headerView.Id = NextControlId();
            expandableRow.AddView(headerView);

            var txt = TextViewFactory.Create(this,title, 10.Pixels(), 0.Pixels(), LP.WrapContent, Color.Black, 14, true, GravityFlags.Left);
            (txt.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            txt.Id = NextControlId();
            headerView.AddView(txt);

            var image = new ImageView(this);
            image.LayoutParameters = new RelativeLayout.LayoutParams(20.Pixels(), 20.Pixels());
            (image.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (image.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (image.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 28.Pixels();
            image.SetImageResource(Resource.Drawable.DropDownArrow);
            headerView.AddView(image);

            RelativeLayout lineView = new RelativeLayout(this);
            lineView.LayoutParameters = (new RelativeLayout.LayoutParams(LP.MatchParent, 1.Pixels()));
            (lineView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentTop);
            lineView.SetBackgroundColor(Color.Black);
            headerView.AddView(lineView);


            RelativeLayout contentView = new RelativeLayout(this);
            contentView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            (contentView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, headerView.Id);
            
            expandableRow.AddView(contentView);

            // Tracks the previous row for stacking. The first row gets no Below rule, so it sits
            // at the top of contentView.
            RelativeLayout lastRow = null;

            switch (courseType)
            {
                case (int)CourseType.Divisions:
                    {
                        divisionList.ForEach(x =>
                        {
                            CheckBox checkbox;
                            var view = Row(x.DisplayText, out checkbox);

                            // Find matches on id alone, so a saved entry flagged IsDeleted also
                            // ticks the box. The raw item Id is stored in the settings list and
                            // converted with ToInt again in UpdateSettings.
                            var userDiv = ViewModel.UserSetting.CourseUserDivisions.Find(y => y.DivisionId == x.Id.ToInt());
                            if(userDiv != null)
                            {
                                checkbox.Checked = true;
                            }

                            DivisionSettingsList.Add(new DivisionSettings(checkbox, x.Id));

                            if (lastRow != null)
                                (view.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow.Id);

                            contentView.AddView(view);

                            lastRow = view;
                        });
                        break;
                    }
                case (int)CourseType.Category:
                    {
                        ViewModel.CategoryList.ForEach(x =>
                        {
                            CheckBox checkbox;

                            var view = Row(x.Name, out checkbox);

                            // Same pre-tick rule, matched on CategoryTypeId.
                            var userDiv = ViewModel.UserSetting.CourseUserCategoryTypes.Find(y => y.CategoryTypeId == x.Id.ToInt());
                            if (userDiv != null)
                            {
                                checkbox.Checked = true;
                            }

                            CategorySettingsList.Add(new DivisionSettings(checkbox, x.Id));

                            if (lastRow != null)
                                (view.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow.Id);

                            contentView.AddView(view);

                            lastRow = view;
                        });
                        break;
                    }
                case (int)CourseType.District:
                    {
                        GlobalUI.Instance.UnionList.ForEach(x =>
                        {
                            CheckBox checkbox;
                            var view = Row(x.DisplayText, out checkbox);

                            // Same pre-tick rule for unions, matched on DistrictId.
                            var userDiv = ViewModel.UserSetting.CourseUserDistricts.Find(y => y.DistrictId == x.Id.ToInt());
                            if (userDiv != null)
                            {
                                checkbox.Checked = true;
                            }

                            DistrictSettingsList.Add(new DivisionSettings(checkbox, x.Id));

                            if (lastRow != null)
                                (view.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow.Id);

                            contentView.AddView(view);

                            lastRow = view;
                        });
                        break;
                    }
            }

            return expandableRow;
        }

        /// <summary>
        /// Builds a 50-unit row with a label, a right-aligned checkbox and a bottom line. The
        /// checkbox comes back through the out parameter so the caller can record it and set its
        /// state.
        /// </summary>
        RelativeLayout Row(string name, out CheckBox c)
        {
            RelativeLayout row = new RelativeLayout(this);
            row.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 50.Pixels());
            row.Id = NextControlId();

            var txt = TextViewFactory.Create(this,name, 10.Pixels(), 0.Pixels(), LP.WrapContent, Color.Black, 12, false, GravityFlags.Left);
            (txt.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            txt.Id = NextControlId();
            row.AddView(txt);

            c = new CheckBox(this);
            c.LayoutParameters = new RelativeLayout.LayoutParams(35.Pixels(), 35.Pixels());
            (c.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (c.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (c.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 20.Pixels();
            c.Id = NextControlId();
            row.AddView(c);
            // On major version 5 and above the checkbox tint is set through ButtonTintList.
            // Otherwise it goes through ViewCompat's background tint. The first state list matches
            // when not enabled, giving light gray, and the second matches when enabled, giving
            // gray. Android uses the first state list that matches.
            if (global::TalreLio.Global.Instance.OSVersion.Major >= 5)
            {
                c.ButtonTintList = new ColorStateList(
                    new int[][]
                    {
                new int[] {-Android.Resource.Attribute.StateEnabled},
                new int[] {Android.Resource.Attribute.StateEnabled}
                    },
                    new int[]{
                                Android.Graphics.Color.LightGray, //disabled
                                Android.Graphics.Color.Gray, //enabled
                    }
                    );
            }
            else
            {
                ViewCompat.SetBackgroundTintList(c, new ColorStateList(
                    new int[][]
                    {
                new int[] {-Android.Resource.Attribute.StateEnabled},
                new int[] {Android.Resource.Attribute.StateEnabled}
                    },
                    new int[]{
                                Android.Graphics.Color.LightGray, //disabled
                                Android.Graphics.Color.Gray, //enabled
                    }
                    ));
            }

            RelativeLayout lineView = new RelativeLayout(this);
            lineView.LayoutParameters = (new RelativeLayout.LayoutParams(LP.MatchParent, 1.Pixels()));
            (lineView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            lineView.SetBackgroundColor(Color.Black);
            row.AddView(lineView);

            return row;
        }

        /// <summary>
        /// Merges each checkbox into the setting's lists, in three cases. A ticked box with no
        /// entry adds a new entry. An unticked box with an entry marks it IsDeleted. A ticked box
        /// with an entry clears IsDeleted. An unticked box with no entry changes nothing. For
        /// example, saved division 3 unticked and division 5 newly ticked leaves 3 flagged deleted
        /// and adds 5. Entries are flagged, never removed.
        /// </summary>
        void UpdateSettings()
        {
            // If no setting was loaded, an empty one is created so the merge below has something
            // to write into.
            if (ViewModel.userSetting == null)
                ViewModel.userSetting = new CourseUserSetting();

            // The user id is stamped on every save.
            ViewModel.userSetting.User = TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId();

            DivisionSettingsList.ForEach(x =>
            {
                // A checked box only adds a new entry when the saved setting has none for that id;
                // when an entry already exists, its IsDeleted flag is cleared below.
                if (x.checkBox.Checked == true && ViewModel.userSetting.CourseUserDivisions.Find(y => y.DivisionId == x.divisionId.ToInt()) == null)
                {
                    CourseUserDivisionDTO courseUserDivisionDTO = new CourseUserDivisionDTO { IsDeleted = false, DivisionId = x.divisionId.ToInt() };
                    ViewModel.userSetting.CourseUserDivisions.Add(courseUserDivisionDTO);
                }
                else if (x.checkBox.Checked == false && ViewModel.userSetting.CourseUserDivisions.Find(y => y.DivisionId == x.divisionId.ToInt()) != null)
                {
                    var divisionToDelete = ViewModel.userSetting.CourseUserDivisions.Find(y => y.DivisionId == x.divisionId.ToInt());
                    divisionToDelete.IsDeleted = true;
                }
                else if (x.checkBox.Checked == true)
                {
                    ViewModel.userSetting.CourseUserDivisions.Find(y => y.DivisionId == x.divisionId.ToInt()).IsDeleted = false;
                }
            });


            // Same three-way merge for categories, keyed by CategoryTypeId.
            CategorySettingsList.ForEach(x =>
            {
                if (x.checkBox.Checked == true && ViewModel.userSetting.CourseUserCategoryTypes.Find(y => y.CategoryTypeId == x.divisionId.ToInt()) == null)
                {
                    CourseUserCategoryTypeDTO courseUserDivisionDTO = new CourseUserCategoryTypeDTO { IsDeleted = false, CategoryTypeId = x.divisionId.ToInt() };
                    ViewModel.userSetting.CourseUserCategoryTypes.Add(courseUserDivisionDTO);
                }
                else if (x.checkBox.Checked == false && ViewModel.userSetting.CourseUserCategoryTypes.Find(y => y.CategoryTypeId == x.divisionId.ToInt()) != null)
                {
                    var divisionToDelete = ViewModel.userSetting.CourseUserCategoryTypes.Find(y => y.CategoryTypeId == x.divisionId.ToInt());
                    divisionToDelete.IsDeleted = true;
                }
                else if (x.checkBox.Checked == true)
                {
                    ViewModel.userSetting.CourseUserCategoryTypes.Find(y => y.CategoryTypeId == x.divisionId.ToInt()).IsDeleted = false;
                }
            });

            // Same three-way merge for unions, keyed by DistrictId.
            DistrictSettingsList.ForEach(x =>
            {
                if (x.checkBox.Checked == true && ViewModel.userSetting.CourseUserDistricts.Find(y => y.DistrictId == x.divisionId.ToInt()) == null)
                {
                    CourseUserDistrictsDTO courseUserDivisionDTO = new CourseUserDistrictsDTO { IsDeleted = false, DistrictId = x.divisionId.ToInt() };
                    ViewModel.userSetting.CourseUserDistricts.Add(courseUserDivisionDTO);
                }
                else if (x.checkBox.Checked == false && ViewModel.userSetting.CourseUserDistricts.Find(y => y.DistrictId == x.divisionId.ToInt()) != null)
                {
                    var divisionToDelete = ViewModel.userSetting.CourseUserDistricts.Find(y => y.DistrictId == x.divisionId.ToInt());
                    divisionToDelete.IsDeleted = true;
                }
                else if (x.checkBox.Checked == true)
                {
                    ViewModel.userSetting.CourseUserDistricts.Find(y => y.DistrictId == x.divisionId.ToInt()).IsDeleted = false;
                }
            });

            // Starts the save. Its outcome reaches the user through the UserSettingsUpdated
            // subscription, which shows the message.
            ViewModel.SaveCourseUserSetting.Execute().Subscribe();
        }
    }
}
