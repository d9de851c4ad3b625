/*
 * Lists courses passed in as JSON under "CourseList" and opens a chosen course's detail screen.
 * OnCreate builds the view model, subscribes to its properties and renders the list view, then
 * assigns CourseList, which the subscription turns into a FillContent call: an adapter for a
 * non-empty list or a no-data message for an empty one. Tapping a row stores the course and user
 * id on the view model and runs GetModulesByCourse. When ModuleList arrives, the modules are
 * copied onto the selected course and CourseInfoTabActivity is started with it, while IsBusy
 * drives the progress overlay.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using System.Reactive.Linq;
using TalreLio.ViewModel;
using ReactiveUI;
using SyteRo.Activities.Base;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using System.Collections.Generic;
using static TalreLio.Extensions;
using SyteRo.CustomUIControl;
using Android.Runtime;
using TalreLio.ViewModel.Base;
using System.Threading;
using Android.Net;
using Android.Graphics;

namespace SyteRo.Activities.Course.CourseSubViews
{
	using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
	[Activity(Label = "MyCourses", ScreenOrientation = ScreenOrientation.Portrait)]

	public class CourseSearchResultActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
	{
		RelativeLayout container;
		ExtendedListView listView;
		TextView noContent;

		public CourseViewModel ViewModel
		{
			get => viewModel;
			set => this.RaiseAndSetIfChanged(ref viewModel, value);
		}

		object IViewFor.ViewModel
		{
			get => viewModel;
			set => ViewModel = (CourseViewModel)value;
		}
		CourseViewModel viewModel;

#nullable enable
		protected override void SetupRXValueObservables()
		{
			// SkipWhile drops the initial false values so HideProgress is not called before any
			// load has started; after the first true, every value passes. ObserveOn uses the
			// context captured here during OnCreate, so the progress calls run on the UI thread.
			valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
				.SkipWhile(x => x == false)
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(x =>
				{
					if (x)
						ShowProgress(false);
					else
						HideProgress();
				}));

			valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.CourseList)
				.SkipWhile(x => x == null)
				.Subscribe(x => FillContent())
			);
			// Each new non-null ModuleList starts one CourseInfoTabActivity for whichever course
			// was tapped last.
			valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.ModuleList)
				.SkipWhile(x => x == null)
				.Subscribe(x =>
				{
					ViewModel.selectedCourse.Modules = ViewModel.ModuleList.ToList();
					Intent intent = new Intent(this, typeof(CourseInfoTabActivity));
					var item = ViewModel.selectedCourse.ToJson();
					intent.PutExtra("CourseItem", item);
					StartActivity(intent);
				})
			);
		}
#nullable disable


		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Navigation2Layout);
			FindViewById<ImageView>(Resource.Id.backgroundImage).LoadImageResource(this, Resource.Drawable.haandbold_bg);
			tn = FindViewById<RelativeLayout>(Resource.Id.navigationLayout);
			// Created before SetupRXValueObservables, which reads ViewModel when it subscribes.
			viewModel = new CourseViewModel();

			SetTitle("Søg");
			HideBottomBar();
			SetupNavigationBar(true, true);
			SetupRXValueObservables();
			Render();
			// Assigned last so the CourseList subscription and listView already exist when
			// FillContent runs.
			if (Intent.HasExtra("CourseList"))
				viewModel.CourseList = new List<CourseDTO>().FromJson<List<CourseDTO>>(Intent.GetStringExtra("CourseList"));
		}

		public void Render()
		{
			container = ListViewFactory.CreateRoundedExtended(this, 10.Pixels(), null, null, null, null, 0f, out listView);
			tn.AddView(container);

			listView.ItemClick += (sender, e) =>
			{
				var parent = (ListView)sender;
				// Position indexes the adapter's Items, the same list the tapped row was built
				// from.
				var item = ((RowsListAdapter)parent.Adapter).Items[e.Position];
				ViewModel.userId = UserAccount.GetUserId();
				ViewModel.selectedCourse = item;
				// ReactiveCommand.Execute does nothing until subscribed, hence the empty
				// Subscribe; the ModuleList subscription then opens the course.
				ViewModel.GetModulesByCourse.Execute(item.CourseId).Subscribe();
			};
		}
		void FillContent()
		{
			if (noContent.IsNotNull())
				noContent = null;

			// An empty list, for example a "CourseList" extra of "[]", shows the message instead
			// of an adapter.
			if (viewModel.CourseList.Count > 0)
			{
				// Each CourseList change replaces the previous adapter with a new one.
				listView.Adapter = new RowsListAdapter(this, viewModel.CourseList.ToList());
			}
			else
				RenderNoData();
		}

		public class RowsListAdapter : ArrayAdapter<CourseDTO>
		{
			readonly Context context;

			public List<CourseDTO> Items { get; set; }
			public RowsListAdapter(Context context, List<CourseDTO> items) : base(context, Resource.Layout.MyCourseListItem, items)
			{
				this.context = context;
				Items = items;
			}
			
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				View view = null;
				var item = Items[position];
				// Recycled rows are reused as they are; all four text fields are overwritten
				// below, so no values from an earlier course remain.
				if (convertView == null)
				{
					var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
					view = inflater.Inflate(Resource.Layout.MyCourseListItem, parent, false);
				}
				else
					view = convertView;

				view.FindViewById<TextView>(Resource.Id.address).Text = item.Stadium;
				view.FindViewById<TextView>(Resource.Id.courseName).Text = item.CourseName;
				view.FindViewById<TextView>(Resource.Id.coursedate).Text = item.GetDate();
				view.FindViewById<TextView>(Resource.Id.district).Text = item.District;
				return view;
			}
		}

		public void RenderNoData()
		{
			noContent = TextViewFactory.Create(this, "Du har ikke nogen kurser", 0, 14.Pixels(), LinearLayout.LayoutParams.WrapContent, Android.Graphics.Color.Black, 14);

			(noContent.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
			tn.AddView(noContent);
		}
	}
}
