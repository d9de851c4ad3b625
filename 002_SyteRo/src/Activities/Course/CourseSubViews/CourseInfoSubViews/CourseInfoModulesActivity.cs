/*
 * Lists a course's modules and lets the user choose which ones to sign up for before going on to
 * choose a paying union. OnCreate reads the course from the "CourseItem" intent extra, Render
 * builds the list view and FillContent fills it through RowsListAdapter, appending a trailer row
 * when some module is open and not yet signed up. Ticking a module's checkbox toggles its id in
 * the adapter's activeModules; the trailer's "Videre" box calls RowClick, which sends a JSON copy
 * of the course with the chosen modules (or all real modules when SignUpAll is set) to
 * ChoosePayingUnionActivity. The view model's IsBusy drives the progress indicator, and a non-null
 * ModuleList triggers a refill.
 */
namespace SyteRo.Activities.Course.CourseSubViews.CourseInfoSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using AndroidX.Core.View;
    using SyteRo.Activities.Base;
    using SyteRo.Classes;
    using SyteRo.CustomUIControl;
    using SyteRo.Helper;
    using TalreLio;
    using TalreLio.DAL.SQLite.Entity;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.Utils;
    using TalreLio.ViewModel;
    using ReactiveUI;

    /// <summary>
    /// Locked to portrait; the activity is started with the course serialized as JSON in the
    /// "CourseItem" extra.
    /// </summary>
    [Activity(Label = "CourseInfoModules", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CourseInfoModulesActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        #region Instance variables

        /// <summary>
        /// Host for both the list built by Render and the no-data text added by RenderNoData.
        /// </summary>
        private RelativeLayout container;
        /// <summary>
        /// Assigned through the out parameter in Render, so it is null until Render has run;
        /// RowClick reads the adapter's selection from it.
        /// </summary>
        private ExtendedListView listView;
        private TextView noContent;

        /// <summary>
        /// Deserialized in OnCreate from the "CourseItem" extra; FillContent, the adapter and
        /// RowClick all read its Modules, HasSignUp and SignUpAll.
        /// </summary>
        private CourseDTO course;

        /// <summary>
        /// Set directly in OnCreate, which skips the change notification that the ViewModel setter
        /// raises.
        /// </summary>
        private CourseViewModel viewModel;

        #endregion //Instance variables

        /// <summary>
        /// Builds one row per module plus the optional trailer row, and tracks which modules the
        /// user has ticked in activeModules.
        /// </summary>
        public class RowsListAdapter : ArrayAdapter<ModuleDTO>
        {
            Context context;
            /// <summary>
            /// The owning activity, used for the course flags and to forward the trailer's click to
            /// RowClick.
            /// </summary>
            CourseInfoModulesActivity controller;

            public List<ModuleDTO> Items
            {
                get;
                set;
            }

            /// <summary>
            /// Records the last state passed to switchAll.
            /// </summary>
            private bool allSwitchOnSlashOff;
            /// <summary>
            /// Course-level flag: when set, open modules show "Obligatorisk" (mandatory) instead of
            /// a checkbox, since all of them are taken together.
            /// </summary>
            private bool signUpAll;
            /// <summary>
            /// One checkbox per module id, as created by the most recent GetView calls; switchAll
            /// walks this list.
            /// </summary>
            public List<CheckBox> switchList = new List<CheckBox>();
            /// <summary>
            /// Ids of the modules the user has ticked; switchCanged adds or removes an id on each
            /// toggle, so an id appears at most once.
            /// </summary>
            public List<int> activeModules = new List<int>();

            public RowsListAdapter(Context context, List<ModuleDTO> items, CourseInfoModulesActivity controller,bool signUpAll) : base(context, Resource.Layout.CourseInfoModulesRowViewLayout, items)
            {
                this.signUpAll = signUpAll;
                this.context = context;
                Items = items;
                this.controller = controller;
            }

            /// <summary>
            /// Inflates a new row on every call without reusing convertView, so each handler
            /// attached below belongs to a fresh view and handlers never stack up on one view.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;

                var item = Items[position];

                var layoutInflater =
                    (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                view = layoutInflater.Inflate(Resource.Layout.CourseInfoModulesRowViewLayout, parent, false);

                // The trailer row appended by FillContent: the module content is hidden and the
                // noData area holds either the continue box or the course's no-sign-up text.
                if (item.reloadItem)
                {
                    view.FindViewById<LinearLayout>(Resource.Id.content).Visibility = ViewStates.Gone;
                    view.FindViewById<RelativeLayout>(Resource.Id.noData).Visibility = ViewStates.Visible;

                    RelativeLayout noData = view.FindViewById<RelativeLayout>(Resource.Id.noData);

                    // With sign-up, a 160 by 32 box with a dark gray 2-wide stroke border and the
                    // centered text "Videre" is added to the noData area, and the whole area is
                    // clickable.
                    if (controller.course.HasSignUp)
                    {
                        RelativeLayout outer = new RelativeLayout(context);
                        outer.LayoutParameters = new RelativeLayout.LayoutParams(160.Pixels(), 32.Pixels());
                        (outer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);

                        noData.AddView(outer);

                        ShapeDrawable sd = new ShapeDrawable();
                        Paint draw = sd.Paint;
                        draw.Color = Color.DarkGray;
                        draw.SetStyle(Paint.Style.Stroke);
                        draw.StrokeWidth = 2.Pixels();

                        outer.SetBackgroundDrawable(sd);

                        TextView textView = new TextView(context);
                        textView.LayoutParameters = new ViewGroup.LayoutParams(LP.MatchParent, LP.MatchParent);
                        textView.Text = "Videre";
                        textView.TextAlignment = TextAlignment.Center;
                        textView.Gravity = GravityFlags.Center;
                        textView.SetTextColor(Color.Black);
                        textView.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                        textView.SetTypeface(null, TypefaceStyle.Normal);
                        textView.SetSingleLine(true);

                        // Add button to inner rel
                        outer.AddView(textView);

                        // The only path into RowClick; the item passed is the trailer itself, and
                        // RowClick works from the adapter's selection rather than from this item.
                        noData.Click += (object sender, EventArgs e) =>
                        {
                            controller.RowClick(item);
                        };

                        CheckBox checkBox = view.FindViewById<CheckBox>(Resource.Id.noDataCheckBox);

                        // Every branch here hides the trailer's checkbox, whatever the row count
                        // or sign-up mode.
                        if (Items.Count > 2)
                        {
                            if (!signUpAll)
                            {
                                checkBox.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                checkBox.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            checkBox.Visibility = ViewStates.Gone;
                        }


                        // Two-state tint: the disabled state (negated StateEnabled) is listed
                        // first and gets light gray, enabled gets gray. On OS major version 5 or
                        // later the button tint is set, otherwise the background tint through
                        // ViewCompat.
                        if (Global.Instance.OSVersion.Major >= 5)
                        {
                            checkBox.ButtonTintList = new ColorStateList(new int[][] { new int[] {
                                                -Android.Resource.Attribute.StateEnabled
                                            },
                                            new int[] {
                                                Android.Resource.Attribute.StateEnabled
                                            }
                                        },
                                        new int[] {
                                            Color.LightGray,
                                            Color.Gray
                                        });
                        }
                        else
                        {
                            ViewCompat.SetBackgroundTintList(checkBox, new ColorStateList(new int[][] {
                                        new int[] {
                                            -Android.Resource.Attribute.StateEnabled
                                        },
                                        new int[] {
                                            Android.Resource.Attribute.StateEnabled
                                        }
                                    },
                                    new int[] {
                                        Color.LightGray,
                                        Color.Gray
                                    }));
                        }
                    }
                    else
                    {
                        // Without sign-up the trailer shows the course's NoSignUpText as a single
                        // centered line instead of the continue box.
                        TextView t = new TextView(context);
                        t.LayoutParameters = new ViewGroup.LayoutParams(LP.MatchParent, LP.MatchParent);
                        t.Text = controller.course.NoSignUpText;
                        t.TextAlignment = TextAlignment.Center;
                        t.Gravity = GravityFlags.Center;
                        t.SetTextColor(Color.Black);
                        t.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                        t.SetTypeface(null, TypefaceStyle.Normal);
                        t.SetSingleLine(true);

                        noData.AddView(t);
                    }
                }
                else
                {
                    view.FindViewById<RelativeLayout>(Resource.Id.noData).Visibility = ViewStates.Gone;
                    view.FindViewById<LinearLayout>(Resource.Id.content).Visibility = ViewStates.Visible;

                    string date = (item.DateFrom.Value != item.DateTo.Value ? DateHelper.GetMatchProgramTableRowDateString(item.DateFrom.Value) + " - " + DateHelper.GetMatchProgramTableRowDateString(item.DateTo.Value) : DateHelper.GetMatchProgramTableRowDateString(item.DateTo.Value));

                    // The checkbox's view id is overwritten with the module id, so entries in
                    // switchList can be matched to modules by Id.
                    CheckBox cb = view.FindViewById<CheckBox>(Resource.Id.switchView1);
                    cb.Id = item.Id;

                    // A checkbox is added only when no tracked checkbox has this module id yet; a
                    // row rebuilt by scrolling then replaces the entry at its position, keeping
                    // switchList pointing at live views.
                    if (switchList.Any(x => x.Id == cb.Id) == false)
                    {
                        switchList.Add(cb);
                    }

                    if (switchList.Count > position)
                    {
                        if (switchList[position] != null)
                        {
                            switchList[position] = cb;
                        }
                    }

                    // Choose passive
                    if (item.IsUserSignedUp)
                    {
                        cb.Visibility = ViewStates.Gone;
                        view.FindViewById<TextView>(Resource.Id.signText).Visibility = ViewStates.Visible;

                        view.FindViewById<TextView>(Resource.Id.signText).Text = "Tilmeldt";
                        view.FindViewById<TextView>(Resource.Id.signText).TextAlignment = TextAlignment.Center;
                    }
                    else if (!item.IsSignedOpen)
                    {
                        cb.Visibility = ViewStates.Gone;
                        view.FindViewById<TextView>(Resource.Id.signText).Visibility = ViewStates.Visible;

                        view.FindViewById<TextView>(Resource.Id.signText).Text = "Lukket";
                        view.FindViewById<TextView>(Resource.Id.signText).TextAlignment = TextAlignment.Center;
                    }
                    else if (!signUpAll)
                    {
                        if (Items.Count == 2)
                        {
                            cb.Checked = true;
                        }

                        view.FindViewById<TextView>(Resource.Id.signText).Visibility = ViewStates.Gone;
                        cb.Visibility = ViewStates.Visible;

                        // Same two-state tint as the trailer's checkbox, so a disabled checkbox
                        // shows light gray.
                        if (Global.Instance.OSVersion.Major >= 5)
                        {
                            cb.ButtonTintList = new ColorStateList(new int[][] { new int[] {
                                        -Android.Resource.Attribute.StateEnabled
                                    },
                                    new int[] {
                                        Android.Resource.Attribute.StateEnabled
                                    }
                                },
                                new int[] {
                                    Color.LightGray,
                                    Color.Gray
                                });
                        }
                        else
                        {
                            ViewCompat.SetBackgroundTintList(cb, new ColorStateList(new int[][] {
                                        new int[] {
                                            -Android.Resource.Attribute.StateEnabled
                                        },
                                        new int[] {
                                            Android.Resource.Attribute.StateEnabled
                                        }
                                    },
                                    new int[] {
                                        Color.LightGray,
                                        Color.Gray
                                    }));
                        }

                        // Restores the tick from activeModules so a row rebuilt on scroll keeps
                        // its selection. It is set before the handler is attached, so this
                        // assignment does not toggle the module.
                        cb.Checked = activeModules.Contains(item.Id);

                        // Each user toggle flips the module's id in activeModules; e.g. ticking
                        // module 7 adds 7 and unticking it removes 7 again.
                        cb.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            switchCanged(item.Id);
                        };
                    }
                    else
                    {
                        cb.Visibility = ViewStates.Gone;
                        view.FindViewById<TextView>(Resource.Id.signText).Visibility = ViewStates.Visible;

                        view.FindViewById<TextView>(Resource.Id.signText).Text = "Obligatorisk";
                        view.FindViewById<TextView>(Resource.Id.signText).TextAlignment = TextAlignment.Center;
                    }

                    // Applies whatever the branch above chose, so rows of a course without sign-up
                    // get a disabled checkbox.
                    if (!controller.course.HasSignUp)
                    {
                        cb.Disable();
                    }

                    view.FindViewById<TextView>(Resource.Id.name).Text = item.Name;
                    view.FindViewById<TextView>(Resource.Id.time).Text = item.TimeFrom + " - " + item.TimeTo;
                    view.FindViewById<TextView>(Resource.Id.date).Text = item.GetDate();
                }

                return view;
            }

            /// <summary>
            /// Sets every tracked checkbox to the given state, assigning only where it differs, so
            /// CheckedChange fires, and switchCanged toggles the id, only for boxes that actually
            /// change.
            /// </summary>
            private void switchAll(bool OnSlashOff)
            {
                allSwitchOnSlashOff = OnSlashOff;

                switchList.ForEach((obj) =>
                {
                    if (OnSlashOff)
                    {
                        if (obj.Checked == false)
                        {
                            obj.Checked = true;
                        }
                    }
                    else
                    {
                        if (obj.Checked == true)
                        {
                            obj.Checked = false;
                        }
                    }
                });
            }

            /// <summary>
            /// Toggles the id: removes it if present, otherwise adds it. Calling it twice with the
            /// same id leaves activeModules as it was.
            /// </summary>
            private void switchCanged(int index)
            {
                if (activeModules.Contains(index))
                {

                    activeModules.Remove(index);
                }
                else
                {
                    activeModules.Add(index);
                }
            }
        }

        #region Properties
        public CourseViewModel ViewModel
        {
            get
            {
                return viewModel;
            }
            set
            {
                // Raises a property change only when the new instance differs from the current
                // one.
                this.RaiseAndSetIfChanged(ref viewModel, value);
            }
        }

        object IViewFor.ViewModel
        {
            get
            {
                return this.ViewModel;
            }
            set
            {
                // The untyped ReactiveUI view-model slot casts to CourseViewModel, so any other
                // type throws InvalidCastException.
                this.ViewModel = (CourseViewModel)value;
            }
        }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// Needs ViewModel set first. SynchronizationContext.Current is read here, inside OnCreate
        /// on the UI thread, so both callbacks that touch views run on that thread.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            // WhenAnyValue emits the current value at once; SkipWhile drops the leading false
            // values, so HideProgress is not called before the first ShowProgress.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy).SkipWhile(x => !x).
                ObserveOn(SynchronizationContext.Current).Subscribe(x =>
                {
                    if (x == true)
                    {
                        ShowProgress();
                    }
                    else
                    {
                        HideProgress();
                    }
                }));

            // Leading null lists are skipped; each later change rebuilds the adapter from
            // course.Modules via FillContent.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.ModuleList).SkipWhile(x => x == null).
                ObserveOn(SynchronizationContext.Current).Subscribe(x =>
                {
                    FillContent();
                }));
        }
        #endregion //Methods

        #region Android events

        /// <summary>
        /// The order matters: course and viewModel must exist before the subscriptions and Render,
        /// and Render creates listView before FillContent uses it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CourseInfoModulesActivity);

            FindViewById<ImageView>(Resource.Id.imageViewHeader).LoadImageResource(this, Resource.Drawable.haandboldheader);

            container = FindViewById<RelativeLayout>(Resource.Id.container);

            if (Intent.HasExtra("CourseItem"))
            {
                this.course = new CourseDTO().FromJson<CourseDTO>(Intent.GetStringExtra("CourseItem"));
            }

            this.viewModel = new CourseViewModel();


            SetupRXValueObservables();
            Render();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
        #endregion //Android events

        public void Render()
        {
            // The factory hands back the rounded wrapper layout and, through the out parameter,
            // the list view inside it.
            RelativeLayout l = UIHelper.ListViewFactory.CreateRoundedExtended(this, 10.Pixels(), null, null, null, null, 0, out listView);

            container.AddView(l);

            FillContent();
        }

        /// <summary>
        /// Builds a new adapter over a copy of course.Modules, so changes the adapter makes to its
        /// own list do not alter the course's list.
        /// </summary>
        private void FillContent()
        {
            if (noContent.IsNotNull())
            {
                noContent = null;
            }

            if (course.Modules.Count > 0)
            {
                // Despite the names, these test whether at least one module is open for sign-up
                // and at least one is not yet signed up; only when both hold is the trailer row
                // added.
                bool allSignedOpen = course.Modules.Exists(x => x.IsSignedOpen);
                bool allNotSigned = course.Modules.Exists(x => x.IsUserSignedUp == false);

                if (allSignedOpen)
                {
                    if (allNotSigned)
                    {
                        // The trailer is appended to course.Modules itself, which RowClick relies
                        // on when it drops the last entry in sign-up-all mode.
                        course.Modules.Add(new ModuleDTO() { reloadItem = true });
                    }
                }

                listView.Adapter = new RowsListAdapter(this, course.Modules.ToList(), this,course.SignUpAll);
            }
            else
            {
                RenderNoData();
            }
        }

        public void RenderNoData()
        {
            // Text reads "no modules were found", centered in the container.
            noContent = UIHelper.TextViewFactory.Create(this, "Der blev ikke fundet nogle moduler", 0, 14.Pixels(), LinearLayout.LayoutParams.WrapContent, Color.Black, 14, false);
            (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            container.AddView(noContent);
        }

        /// <summary>
        /// Requires a logged-in user. Otherwise it forwards either the ticked modules or all real
        /// modules to ChoosePayingUnionActivity, with NoHistory so that screen is not kept on the
        /// back stack once left.
        /// </summary>
        public void RowClick(ModuleDTO item)
        {
            if (!UserAccount.IsLoggedIn())
            {
                DialogHelper.ShowAlertDialog(this, "Du skal være logget ind", "");
            }
            else
            {
                if (!course.SignUpAll)
                {
                    // At least one ticked module is needed; otherwise a "choose at least 1 module"
                    // alert is shown.
                    if ((listView.Adapter as RowsListAdapter).activeModules.Count > 0)
                    {
                        List<ModuleDTO> modulesList = new List<ModuleDTO>();

                        List<int> intList = (listView.Adapter as RowsListAdapter).activeModules;

                        // Walks course.Modules in course order and keeps those whose id was
                        // ticked, skipping the trailer; e.g. modules 3, 5, 8 with ticks 8 and 3
                        // yield 3 then 8.
                        course.Modules.ForEach(x =>
                        {
                            intList.ForEach(y =>
                            {
                                if (x.Id == y && x.reloadItem == false)
                                {
                                    modulesList.Add(x);
                                }
                            });
                        });

                        // The reduced module list is assigned on the object returned by
                        // ShallowCopy, not on course, and that object is what gets serialized into
                        // the extra.
                        var x = course.ShallowCopy();

                        x.Modules = modulesList;

                        var intent = new Intent(this, typeof(ChoosePayingUnionActivity));

                        string json = x.ToJson();

                        intent.AddFlags(ActivityFlags.NoHistory);
                        intent.PutExtra("CourseItem", json);
                        StartActivity(intent);
                    }
                    else
                    {
                        DialogHelper.ShowAlertDialog(this, "Du skal vælge minium 1 modul", "");
                    }
                }
                else
                {
                    var x = course.ShallowCopy();

                    // All modules minus the last entry, which is the trailer FillContent appended;
                    // the trailer exists here because its click is the only way into RowClick.
                    x.Modules = course.Modules.ToList();
                    x.Modules.Remove(x.Modules.Last());

                    var intent = new Intent(this, typeof(ChoosePayingUnionActivity));

                    string json = x.ToJson();

                    intent.AddFlags(ActivityFlags.NoHistory);
                    intent.PutExtra("CourseItem", json);
                    StartActivity(intent);
                }
            }
        }
    }
}
