/*
 * Lets the user create a new training or edit an existing one, with a name, a description and an
 * ordered list of videos, using views built in code inside a scroll view. OnCreate decides the
 * mode: the "edit" intent extra pulls the selected training from the shared TrainingViewModel, and
 * its videos are copied into a snapshot. Render then builds the form, and inputData fills it from
 * that training. Each OnResume merges any videos left in the shared instance's SelectedVideos into
 * the list and clears them, and tapping a row removes that video. Saving goes through a fresh
 * MyTrainingViewModel and deleting through the page's own TrainingViewModel; each result shows a
 * dialog that closes the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views.InputMethods;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Factories;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using System;
using System.Collections.Generic;
using ReactiveUI;
using SyteRo.CustomUIControl;
using System.Threading;
using System.Reactive.Linq;
using System.Linq;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// AdjustResize shrinks the window while the soft keyboard is open, so the scroll view can
    /// still bring the lower fields and buttons into view.
    /// </summary>
    [Activity(Label = "AddVideoActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AddTrainingActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
    {
        private RelativeLayout container;
        private EditText txtName;
        private EditText txtDesc;
        private ComboButtonWhite btnSave;
        private ComboButtonWhite btnAddVideos;
        private ListView listView;
        /// <summary>
        /// Working list of videos shown in the list view and sent on save. In edit mode it is the
        /// same list object as training.Videos, so adding and removing here also changes the loaded
        /// training.
        /// </summary>
        private List<Video> videoList;
        private RelativeLayout listviewContainerLL;
        /// <summary>
        /// Null when creating a new training; set only when the activity was opened with "edit"
        /// true. Render, CreateTraining and OnCreate all choose their branch on whether it is null.
        /// </summary>
        private PlannerTraining training;

        /// <summary>
        /// Backing field for ViewModel; RaiseAndSetIfChanged notifies observers only when a
        /// different instance is assigned.
        /// </summary>
        TrainingViewModel viewModel;
        public TrainingViewModel ViewModel
        {
            get => viewModel;
            set => this.RaiseAndSetIfChanged(ref viewModel, value);
        }

        object IViewFor.ViewModel
        {
            get => viewModel;
            // The non-generic setter casts, so assigning any other type throws
            // InvalidCastException.
            set => ViewModel = (TrainingViewModel)value;
        }

        /// <summary>
        /// Element-by-element copy of the training's videos made before any edits. It is a separate
        /// list, so removals through videoList leave it unchanged and it still holds the original
        /// set when passed to the update command.
        /// </summary>
        List<Video> beforeUpdate;

        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values until the first true. After that every
            // value passes, so false, true, false gives nothing, then the progress view, then its
            // removal.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
                .SkipWhile(x => !x)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    if (x == true)
                        ShowProgress();
                    else
                        HideProgress();
                }));

            // Waits for the first non-null value. Each change after that rebuilds the form by
            // calling Render again, and it asks for the user's videos only when the stored person
            // id is positive.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.UpdatededCateAndTheme)
                .SkipWhile(x => !x.HasValue)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    Render();
                    if (UserAccount.GetPersonId() > 0)
                        this.ViewModel.GetMyVideos.Execute().Subscribe();
                }));

            // Ignores the null start value; the first delete response shows its message, and
            // pressing "ok" finishes the activity.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.DeletedTrainingResponse)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    this.RunOnUiThread(() =>
                    {
                        DialogHelper.ShowConfirmation(this, "Info", viewModel.DeletedTrainingResponse.Message, "ok", obj =>
                            {
                                Finish();
                            });
                    });

                }));
        }

        /// <summary>
        /// Created anew in CreateTraining on each save press and wired by setupRX before its
        /// commands run.
        /// </summary>
        MyTrainingViewModel mytrainingViewModel;

        /// <summary>
        /// Subscribes to a MyTrainingViewModel and must run before a command is executed so the
        /// busy state and result are not missed. Unlike the IsBusy subscription in
        /// SetupRXValueObservables, this one has no SkipWhile, so the initial false also calls
        /// Dismiss.
        /// </summary>
        public void setupRX()
        {
            mytrainingViewModel.WhenAnyValue(x => x.IsBusy)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe(busy =>
              {
                  if (busy)
                      DialogHelper.Hud.ShowSpinner(this);
                  else
                      DialogHelper.Hud.Dismiss(this);
              });

            // The first non-null sharing result shows its message; confirming it closes the
            // activity.
            mytrainingViewModel.WhenAnyValue(x => x.UpdateSharingResult)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    this.RunOnUiThread(() =>
                    {
                        DialogHelper.ShowConfirmation(this, "Info", x.Message, "ok", obj =>
                        {
                            Finish();
                        });
                    });

                });
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.GenericRelativeLayout);

            // Render adds its scroll view to tn, so this lookup must happen before Render runs.
            tn = FindViewById<RelativeLayout>(Resource.Id.tn);
            FindViewById<ImageView>(Resource.Id.planBackground).LoadImageResource(this, Resource.Drawable.straightlines);


            // Without the extra, training keeps its default null and the page works in create
            // mode. If the extra is true but no training is selected, it also falls back to create
            // mode.
            if (Intent.GetBooleanExtra("edit", false))
            {
                training = TrainingViewModel.GetInstance().SelectedTraining;
            }

            if (training.IsNotNull()) //So we know it is an update
            {
                // Snapshot taken before inputData aliases videoList to training.Videos, so it
                // records the videos as they were on entry.
                beforeUpdate = new List<Video>();
                foreach (Video v in training.Videos)
                {
                    beforeUpdate.Add(v);
                }
            }


            // A new view model instance is assigned before SetupRXValueObservables, because that
            // method subscribes to ViewModel and would read a null property otherwise.
            ViewModel = TrainingViewModel.GetNewInstance();
            SetupRXValueObservables();

            ViewModel.personId = UserAccount.GetPersonId();
            ViewModel.userId = UserAccount.GetUserId().ToString();
            SetupNavigationBar(true, false, false);
            HideBottomBar();
            // Render must run after training is resolved, since it picks the button set from it,
            // and before inputData, which writes into the text boxes Render creates.
            Render();

            if (!training.IsNull())
            {
                inputData();
            }


        }

        /// <summary>
        /// Also runs right after OnCreate on first start, and again when the video picker returns.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Videos waiting in the shared instance's SelectedVideos are merged into the working
            // list. Contains relies on Video's equality, so a video already present is not added
            // twice.
            if (TrainingViewModel.Instance.SelectedVideos.IsNotNull())
            {
                if (videoList.IsNotNull())
                {
                    foreach (Video v in TrainingViewModel.Instance.SelectedVideos)
                    {
                        if (!videoList.Contains(v))
                            videoList.Add(v);
                    }
                }
                else
                {
                    // With no list yet, the shared list object itself becomes the working list;
                    // nulling the property below does not affect it.
                    videoList = TrainingViewModel.Instance.SelectedVideos;
                }



                // Cleared so the same selection is not merged again on the next resume.
                TrainingViewModel.Instance.SelectedVideos = null;
                // The adapter and list height are refreshed only for a non-empty list; an empty
                // merge leaves the view as it was.
                if (videoList.Count > 0)
                {
                    listView.Adapter = new VideoListAdapter(this, videoList, this) { Items = videoList };
                    listView.Visibility = ViewStates.Visible;
                    Layout();


                }

            }

        }


        public void inputData()
        {
            txtName.Text = training.Name;
            txtDesc.Text = training.Description;

            // Aliases rather than copies the training's list, which is why beforeUpdate is built
            // separately in OnCreate.
            videoList = training.Videos;

            listView.Adapter = new VideoListAdapter(this, videoList, this) { Items = videoList };
            listView.Visibility = ViewStates.Visible;
            Layout();
        }


        /// <summary>
        /// Builds the whole form from scratch and appends it to tn. Each control gets an id from
        /// NextControlId before a later control's Below rule refers to it, which chains label, name
        /// box, label, description box, add-videos button, list, save buttons and spacer from top
        /// to bottom.
        /// </summary>
        public void Render()
        {
            // Screen size is converted from dips to pixels, less Pixels(10); the scroll view's
            // minimum height takes a further Pixels(10) off that.
            int height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - AndroidViewExtensions.Pixels(10);
            int width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - AndroidViewExtensions.Pixels(10);

            ScrollView scrollView = new ScrollView(this);

            scrollView.LayoutParameters =
                new RelativeLayout.LayoutParams(width, ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = AndroidViewExtensions.Pixels(10),
                    RightMargin = AndroidViewExtensions.Pixels(10),
                    TopMargin = AndroidViewExtensions.Pixels(10),
                    BottomMargin = AndroidViewExtensions.Pixels(10)
                };

            scrollView.SetMinimumHeight((height) - AndroidViewExtensions.Pixels(10));

            scrollView.Background = GetDrawable(Resource.Drawable.gradient_box);
            scrollView.VerticalFadingEdgeEnabled = false;

            tn.AddView(scrollView);

            container = new RelativeLayout(this);
            container.LayoutParameters =
                    new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                    {
                        LeftMargin = AndroidViewExtensions.Pixels(2),
                        RightMargin = AndroidViewExtensions.Pixels(2),
                        TopMargin = AndroidViewExtensions.Pixels(2),
                        BottomMargin = AndroidViewExtensions.Pixels(2)
                    };
            container.Background = GetDrawable(Resource.Drawable.black_rounded_border_left_right);
            container.Id = NextControlId();
            scrollView.AddView(container);

            TextView lblName = UIHelper.TextViewFactory.Create(this, "Navn *", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Center);
            lblName.Id = NextControlId();
            (lblName.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = AndroidViewExtensions.Pixels(10);
            (lblName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = AndroidViewExtensions.Pixels(10);
            container.AddView(lblName);

            txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtName.Id = NextControlId();
            txtName.SetTextColor(Color.Black);
            txtName.Gravity = GravityFlags.CenterVertical;
            txtName.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
            txtName.SetSingleLine(true);


            txtName.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(250), AndroidViewExtensions.Pixels(40));
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, lblName.Id);
                lp.AddRule(LayoutRules.CenterHorizontal);
            });
            container.AddView(txtName);

            TextView lblDesc = UIHelper.TextViewFactory.Create(this, "Beskrivelse *", 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 12, false, GravityFlags.Center);
            lblDesc.Id = NextControlId();
            (lblDesc.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = AndroidViewExtensions.Pixels(10);
            (lblDesc.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = AndroidViewExtensions.Pixels(10);
            (lblDesc.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtName.Id);
            container.AddView(lblDesc);

            txtDesc = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtDesc.Hint = "Beskrivelse";
            txtDesc.Id = NextControlId();
            txtDesc.Gravity = GravityFlags.Top;
            txtDesc.SetTextColor(Color.Black);
            txtDesc.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
            txtDesc.SetSingleLine(false);
            txtDesc.TextAlignment = TextAlignment.TextStart;
            txtDesc.SetHighlightColor(Color.Black);

            txtDesc.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(250), AndroidViewExtensions.Pixels(150));
            (txtDesc.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblDesc.Id);
            (txtDesc.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (txtDesc.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = AndroidViewExtensions.Pixels(10);
            container.AddView(txtDesc);

            btnAddVideos = new ComboButtonWhite(this, "Tilføj øvelser", GravityFlags.Center);
            btnAddVideos.Id = NextControlId();
            btnAddVideos.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(200), AndroidViewExtensions.Pixels(30));
            (btnAddVideos.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.CenterHorizontal);
                lp.AddRule(LayoutRules.Below, txtDesc.Id);
            });
            btnAddVideos.Click += (sender, e) => OpenAddVideos();
            container.AddView(btnAddVideos);

            listView = UIHelper.ListViewFactory.Create(this);
            listView.Id = NextControlId();
            listView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            (listView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.CenterHorizontal);
                lp.AddRule(LayoutRules.Below, btnAddVideos.Id);
                lp.TopMargin = AndroidViewExtensions.Pixels(10);
            });

            // An adapter is set only when videos already exist; with none the list stays empty
            // until OnResume or inputData attaches one.
            if (videoList.IsNotNull() && videoList.Count > 0)
                listView.Adapter = new VideoListAdapter(this, videoList, this) { Items = videoList };
            listView.Visibility = ViewStates.Visible;
            container.AddView(listView);
            // A tap anywhere on a row removes that video. Items is the same list object as
            // videoList, so the adapter is rebuilt from the shortened list, and Layout shrinks the
            // list height by one row.
            listView.ItemClick += (sender, e) =>
            {
                ListView l = (ListView)sender;
                videoList.Remove((l.Adapter as VideoListAdapter).Items[e.Position]);
                listView.Adapter = new VideoListAdapter(this, videoList, this) { Items = videoList };
                Layout();
            };
            // Edit mode shows "Opdater" on the left and "Slet" on the right; create mode shows one
            // centred "Gem". Both save buttons call CreateTraining, which itself decides between
            // create and update.
            if (training.IsNotNull())
            {
                btnSave = new ComboButtonWhite(this, "Opdater", GravityFlags.Center);
                btnSave.Id = NextControlId();
                btnSave.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(150), AndroidViewExtensions.Pixels(30));
                (btnSave.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.AlignParentLeft);
                    lp.LeftMargin = AndroidViewExtensions.Pixels(10);
                    lp.AddRule(LayoutRules.Below, listView.Id);
                    lp.TopMargin = AndroidViewExtensions.Pixels(10);
                });
                btnSave.Click += (sender, e) => CreateTraining();
                container.AddView(btnSave);

                ComboButtonWhite delete = new ComboButtonWhite(this, "Slet", GravityFlags.Center);
                delete.Id = NextControlId();
                delete.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(150), AndroidViewExtensions.Pixels(30));
                (delete.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.AlignParentRight);
                    lp.RightMargin = AndroidViewExtensions.Pixels(10);
                    lp.AddRule(LayoutRules.Below, listView.Id);
                    lp.TopMargin = AndroidViewExtensions.Pixels(10);
                });
                delete.Click += (sender, e) => DeleteTraining();
                container.AddView(delete);
            }
            else
            {
                btnSave = new ComboButtonWhite(this, "Gem", GravityFlags.Center);
                btnSave.Id = NextControlId();
                btnSave.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(200), AndroidViewExtensions.Pixels(30));
                (btnSave.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    lp.AddRule(LayoutRules.Below, listView.Id);
                    lp.TopMargin = AndroidViewExtensions.Pixels(10);
                });
                btnSave.Click += (sender, e) => CreateTraining();
                container.AddView(btnSave);
            }

            // Empty 20 by 20 view placed below the save button, leaving space beneath it at the
            // bottom of the scrollable content.
            RelativeLayout bottommargin = new RelativeLayout(this);
            bottommargin.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(20), AndroidViewExtensions.Pixels(20));
            (bottommargin.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, btnSave.Id);
            (bottommargin.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            container.AddView(bottommargin);
        }

        /// <summary>
        /// Replaces the list's layout parameters with a full-width height of one Pixels(35) per
        /// video, so 3 videos give 3 × Pixels(35). The new parameters drop the CenterHorizontal
        /// rule Render set. The save button is then re-anchored below the list. It reads
        /// videoList.Count, so videoList must not be null when called.
        /// </summary>
        public void Layout()
        {
            listView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (videoList.Count * AndroidViewExtensions.Pixels(35)));
            (listView.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = AndroidViewExtensions.Pixels(10);
            (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, btnAddVideos.Id);

            (btnSave.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, listView.Id);
            (btnSave.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = AndroidViewExtensions.Pixels(10);
        }

        /// <summary>
        /// Only opens the picker. Selected videos come back through
        /// TrainingViewModel.Instance.SelectedVideos, which OnResume reads.
        /// </summary>
        public void OpenAddVideos()
        {
            Intent intent = new Intent(this, typeof(AddVideosActivity));
            StartActivity(intent);
        }

        public void DeleteTraining()
        {
            // Only reachable in edit mode, so training is non-null here. The outcome arrives
            // through the DeletedTrainingResponse subscription.
            ViewModel.DeleteTrainingPerson.Execute(training).Subscribe();
        }

        /// <summary>
        /// The name is checked first, then the description; whitespace-only text counts as empty,
        /// and the first failure shows an alert and stops.
        /// </summary>
        public void CreateTraining()
        {
            if (txtName.Text.IsNullEmptyOrWhiteSpace())
            {
                DialogHelper.ShowAlertDialog(this, "Træningen skal have et navn", "");
                return;
            }
            if (txtDesc.Text.IsNullEmptyOrWhiteSpace())
            {
                DialogHelper.ShowAlertDialog(this, "Træningen skal have en beskrivelse", "");
                return;
            }
            PlannerTraining plannerTraining = new PlannerTraining();
            plannerTraining.Name = txtName.Text;
            plannerTraining.Description = txtDesc.Text;
            // The id is carried over only in edit mode; a new training leaves it at its default.
            if (training.IsNotNull())
                plannerTraining.Id = training.Id;
            // An empty or null working list is sent as a new empty list, so the commands never
            // receive null for the videos.
            if (videoList.IsNotNull() && videoList.Count > 0)
            {
                plannerTraining.Videos = videoList;
            }
            else
                plannerTraining.Videos = new List<Video>();

            mytrainingViewModel = new MyTrainingViewModel();
            setupRX();

            mytrainingViewModel.UserId = UserAccount.GetUserId().ToString();
            // Create passes name, description and videos. Update passes the same plus the id and
            // the beforeUpdate snapshot, so the command receives both the edited list and the list
            // as it was when the page opened.
            if (training.IsNull())
            {
                mytrainingViewModel.CreateTrainingByUserId.Execute(Tuple.Create(plannerTraining.Name, plannerTraining.Description, plannerTraining.Videos)).Subscribe();
            }
            else
            {
                mytrainingViewModel.UpdateTrainingByUserId.Execute(Tuple.Create(plannerTraining.Name, plannerTraining.Description, plannerTraining.Id, plannerTraining.Videos, beforeUpdate)).Subscribe();
            }
        }



        #region Adapters
        /// <summary>
        /// Shows each video's name with a remove icon on the right. Rows are only drawn here; the
        /// removal happens in the ItemClick handler set in Render.
        /// </summary>
        public class VideoListAdapter : ArrayAdapter<Video>
        {
            private Context context;
            AddTrainingActivity parent;

            public List<Video> Items { get; set; }
            /// <summary>
            /// The same list goes to the ArrayAdapter base, which supplies the row count, and to
            /// Items, which GetView indexes, so both stay in step as videos are removed.
            /// </summary>
            public VideoListAdapter(Context context, List<Video> items, AddTrainingActivity parent) : base(context, Resource.Layout.QuestionnaireItem, items)
            {
                this.context = context;
                Items = new List<Video>();
                Items = items;
                this.parent = parent;
            }

            /// <summary>
            /// Inflates a fresh row on every call, ignoring convertView, so the icon added below is
            /// never stacked twice on a reused row.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row;
                Video q = Items[position];

                LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                row = vi.Inflate(Resource.Layout.QuestionnaireItem, parent, false);
                row.FindViewById<TextView>(Resource.Id.text1).Text = q.Name;

                ImageView check = new ImageView(context);
                check.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(15), AndroidViewExtensions.Pixels(15));
                PlatformExtensions.LoadPicassoFromResToImageView(check, context, Resource.Drawable.redremove);
                (check.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.AlignParentRight);
                    lp.AddRule(LayoutRules.CenterVertical);
                    lp.RightMargin = AndroidViewExtensions.Pixels(10);
                });

                // The icon's RelativeLayout rules take effect only because the inflated layout's
                // "container" view is a RelativeLayout.
                row.FindViewById<RelativeLayout>(Resource.Id.container).AddView(check);

                return row;
            }
        }
        #endregion
    }
}
