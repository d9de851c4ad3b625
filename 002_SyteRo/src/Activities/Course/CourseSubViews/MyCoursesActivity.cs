/*
 * Shows the signed-in user's courses in a list and opens a course's details when a row is tapped.
 * OnCreate creates a CourseViewModel, subscribes to its IsBusy, CourseList and ModuleList changes,
 * starts loading the user's courses, and then builds an empty list. When CourseList arrives,
 * FillContent either fills the list or shows a centered message. Tapping a row stores that course
 * as selected and requests its modules. The ModuleList change then attaches the modules to the
 * selected course, serializes the course to JSON and starts CourseInfoTabActivity with it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidHUD;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Timers;
using Android.Content;
using System.Threading;
using Android.Widget;
using Android.Runtime;
using AndroidHUD.Views;

namespace SyteRo.Activities.Course.CourseSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "MyCourses", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyCoursesActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        private RelativeLayout container;
        private ExtendedListView listView;
        private TextView noContent;


        /// <summary>
        /// OnCreate assigns this backing field directly, so that assignment raises no change
        /// notification.
        /// </summary>
        CourseViewModel viewModel;
        public CourseViewModel ViewModel
        {
            get { return viewModel; }
            set { this.RaiseAndSetIfChanged(ref viewModel, value); }
        }
        /// <summary>
        /// The non-generic member casts to CourseViewModel, so assigning a value of any other type
        /// throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return viewModel; }
            set { ViewModel = (CourseViewModel)value; }
        }

        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values, so HideProgress is not called before the
            // first busy period. After the first true, every change toggles the progress display.
            // ObserveOn uses the context current at subscription time, which is OnCreate's thread
            // here.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
                   .SkipWhile(x => x == false)
                   .ObserveOn(SynchronizationContext.Current)
                   .Subscribe(x =>
                   {
                       if (x == true)
                           ShowProgress();
                       else
                           HideProgress();
                   }));

            // Null values are skipped until the first list arrives. Unlike the IsBusy subscription
            // there is no ObserveOn, so FillContent runs on whichever thread sets CourseList.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.CourseList)
                   .SkipWhile(x => x == null)
                   .Subscribe(x =>
                   {
                       FillContent();
                   }));

            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.ModuleList)
                .SkipWhile(x => x == null)
                .Subscribe(x =>
                {
                    // The row click handler sets selectedCourse before it runs GetModulesByCourse,
                    // so the modules attach to the course that was tapped.
                    ViewModel.selectedCourse.Modules = ViewModel.ModuleList.ToList();
                    Intent intent = new Intent(this, typeof(CourseInfoTabActivity));
                    String json = ViewModel.selectedCourse.ToJson();
                    intent.PutExtra("CourseItem", json);
                    StartActivity(intent);
                }));

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.MyCoursesLayout);
            FindViewById<ImageView>(Resource.Id.backgroundImage).LoadImageResource(this, Resource.Drawable.Background);
            container = FindViewById<RelativeLayout>(Resource.Id.container);

            // The view model must exist before SetupRXValueObservables, because every subscription
            // there dereferences ViewModel.
            viewModel = new CourseViewModel();
            SetupRXValueObservables();

            ViewModel.userId = UserAccount.GetUserId();
            // The empty Subscribe only triggers the command; its results reach the screen through
            // the CourseList subscription.
            ViewModel.GetMyCourses.Execute().Subscribe(x => { });

            Render();
        }

        public void Render()
        {
            GravityFlags listGravity = GravityFlags.CenterVertical | GravityFlags.Left;
            int listHeight = DisplayHelper.GetPixelsFromDips(15);

            // The factory returns the list view through the out argument into the listView field,
            // which FillContent and the click handler use later.
            container.AddView(ListViewFactory.CreateRoundedExtended(this, 10.Pixels(), null, null, null, null, 0f, out listView, labelTextSize: 11f));
            // The list starts empty; FillContent replaces the whole adapter once courses arrive.
            listView.Adapter = new RowsListAdapter(this, new List<CourseDTO>());
            listView.ItemClick += delegate (object sender, Android.Widget.AdapterView.ItemClickEventArgs e) {
                ListView lv = (ListView)sender;

                // e.Position indexes the same Items list the adapter draws its rows from.
                var item = ((RowsListAdapter)lv.Adapter).Items[e.Position];
                ViewModel.selectedCourse = item;
                ViewModel.GetModulesByCourse.Execute(item.CourseId).Subscribe(x => { });
            };
        }

        private void FillContent()
        {
            if (noContent.IsNotNull())
            {
                noContent = null;
            }
            // If there are, for example, three courses, a new adapter replaces the old one; with
            // zero courses, the no-data message is added instead.
            if (viewModel.CourseList.Count > 0)
            {
                listView.Adapter = new RowsListAdapter(this, viewModel.CourseList.ToList());
            }
            else
            {
                RenderNoData();
            }
        }

        public void RenderNoData()
        {
            GravityFlags textGravity = GravityFlags.CenterVertical | GravityFlags.Center;
            // The message is centered in the container through a CenterInParent rule, which relies
            // on the factory returning RelativeLayout parameters.
            noContent = TextViewFactory.Create(this, "Du har endnu ikke tilmeldt dig et kursus", 0, 14.Pixels(), LinearLayout.LayoutParams.WrapContent, Android.Graphics.Color.Black, 14, bold: false, textAlignment: textGravity);

            (noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            container.AddView(noContent);
        }

        #region SupportClass
        /// <summary>
        /// Binds CourseDTO items to rows inflated from the coursesRow layout. Items keeps the same
        /// list instance that is passed to the base adapter.
        /// </summary>
        public class RowsListAdapter : ArrayAdapter<CourseDTO>
        {
            Context context;
            public List<CourseDTO> Items { get; set; }

            public RowsListAdapter(Context context, List<CourseDTO> items)
                : base(context, 2131427393, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;
                CourseDTO item = Items[position];

                // A recycled row is reused when one is passed in; a new row is inflated only when
                // none is available.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.coursesRow, parent, false);
                }
                else
                {
                    view = convertView;
                }
                TextView cource, event1;
                cource = view.FindViewById<TextView>(Resource.Id.cource);
                event1 = view.FindViewById<TextView>(Resource.Id.eventDateTxt);
                // The location line is hidden only when both fields are blank. If only one is
                // blank, for example District "North" and Category "", it shows "North, ".
                if (item.District.IsNullEmptyOrWhiteSpace() && item.Category.IsNullEmptyOrWhiteSpace())
                {
                    cource.Gone();
                }
                else
                {
                    cource.Visible();
                    cource.Text = item.District + ", " + item.Category;
                }

                if (item.Stadium.IsNullEmptyOrWhiteSpace())
                {
                    event1.Gone();
                }
                else
                {
                    event1.Visible();
                    event1.Text = item.Stadium;
                }

                view.FindViewById<TextView>(Resource.Id.courceNameTxt).Text = item.CourseName;
                view.FindViewById<TextView>(Resource.Id.courceDateTxt).Text = item.GetDate();

                view.FindViewById<TextView>(Resource.Id.statusTxt).Text = item.SignupStatus;

                return view;
            }
        }
        #endregion
    }
}
