/*
 * Shows a list of videos from a PlannerViewModel, filtered by the optional "Name" and "Category"
 * extras of the starting intent. OnCreate builds the view model and subscribes to its IsBusy,
 * Categories and Videos values. OnResume starts a load while Videos is still null. The Videos
 * subscription then either builds the list or shows a status text. Each row comes from the nested
 * adapter: it shows a spinner, loads the thumbnail after a short delay, and then adds a play
 * button that opens YoutubeViewActivity. Tapping a row stores the video in Global.Instance.Video
 * and opens VideoViewActivity.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using ReactiveUI;
using Square.Picasso;

namespace SyteRo.Activities.Planner
{
    [Activity(Label = "VideoSelectActivity")]
    public class VideoSelectActivity : BaseReactiveActivity, IViewFor<PlannerViewModel>
    {
        
        private ListView listView;
        private RelativeLayout listViewLayout;
        private RelativeLayout contentplaceholder_id;
        private string nameSearch;
        private string categorySearch;
        /// <summary>
        /// Set to true in OnResume and false in OnPause, so it is true only while the activity is
        /// in the foreground.
        /// </summary>
        private bool active;
        
        private PlannerViewModel viewModel;
        public PlannerViewModel ViewModel
        {
            get => viewModel;
            // RaiseAndSetIfChanged assigns the field and raises a change notification only when
            // the new value differs from the current one.
            set => this.RaiseAndSetIfChanged(ref viewModel, value);
        }

        /// <summary>
        /// Non-generic IViewFor access used by ReactiveUI; setting any object that is not a
        /// PlannerViewModel throws InvalidCastException at the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => viewModel;
            set => ViewModel = (PlannerViewModel)value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_video);
            FindViewById<ImageView>(Resource.Id.imageView_icon).LoadImageResource(this, Resource.Drawable.icon_videos_blue);
            contentplaceholder_id = FindViewById<RelativeLayout>(Resource.Id.contentplaceholder);
            SetTitle("Videoer");
            HideBottomBar();
            SetupNavigationBar(true, true, false);

            //Get parameters
            if (Intent.HasExtra("Category")) categorySearch = Intent.Extras.GetString("Category");
            if (Intent.HasExtra("Name")) nameSearch = Intent.Extras.GetString("Name");
            // Assigned to the field, not the property, so no change notification is raised.
            // SetupRXValueObservables must run after this line because it reads ViewModel.
            viewModel = new PlannerViewModel(nameSearch, categorySearch);
            SetupRXValueObservables();
        }

        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values, so the spinner is never hidden before a
            // load has begun. After the first true, every value toggles it.
            // SynchronizationContext.Current is captured here on the UI thread during OnCreate, so
            // each callback runs there.
            valueObservables.Add(
                    ViewModel.WhenAnyValue(vm => vm.IsBusy)
                    .SkipWhile(x => !x)
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(x =>
                    {
                        if (x)
                            ShowProgress();
                        else
                            HideProgress();
                    })
                    );
            // The first non-null Categories value, and every later one, hides the spinner.
            valueObservables.Add(
                    ViewModel.WhenAnyValue(vm => vm.Categories)
                    .SkipWhile(x => x == null)
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(x =>
                    {
                        HideProgress();
                    })
                    );
            // A null Videos value means nothing has loaded yet and is skipped. A list with items
            // builds the list view. An empty list goes to HandleOnFailure and shows the no-data
            // text.
            valueObservables.Add(
                    ViewModel.WhenAnyValue(vm => vm.Videos)
                    .SkipWhile(x => x == null)
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(x =>
                    {
                        if (viewModel.Videos.Count > 0)
                            HandleOnDataReady();
                        else
                            HandleOnFailure();
                    })
                    );
        }

        protected override void OnResume()
        {
            base.OnResume();
            active = true;

            //Is data not loaded, try again
            if (viewModel.Videos == null)
            {
                // Shown directly so the spinner appears even before the view model reports IsBusy
                // as true.
                ShowProgress();
                viewModel.LoadServiceData();
            }

            // Runs on every resume, so each return to this screen is tracked as a page view.
            GATrack();
        }

        protected override void OnPause()
        {
            base.OnPause();
            active = false;
        }

        private void HandleOnDataReady()
        {
            // Both render paths add a view to contentplaceholder, so they must run on the UI
            // thread.
            RunOnUiThread(() =>
            {
                HideProgress();

                //Got videos > no rows
                //Bind to listview
                if (viewModel.Videos.Count > 0)
                    Render();
                else
                    RenderNoRows();
            });
        }

        private void HandleOnFailure()
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                RenderNoData();
            });
        }

        private void Render()
        {
            //Create listview          
            GravityFlags firstColumnAlignemnt = GravityFlags.CenterVertical;
            int[] secondColumnWidthsInDip = { DisplayHelper.GetPixelsFromDips(15) };
            float[] columnWidthsInWeight = { 1.00f };

            // The list is built with one column headed "Video"; each array passed holds exactly
            // one entry for that column. CreateRounded also returns the inner ListView through
            // listView, which is used just below.
            listViewLayout = Helper.UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, new string[] { "Video" }, new GravityFlags[] { firstColumnAlignemnt }, secondColumnWidthsInDip, columnWidthsInWeight, 1f, out listView);
            contentplaceholder_id.AddView(listViewLayout);
            
            //Set listview items
            listView.Adapter = new VideoListAdapter(this, this, viewModel.Videos);

            //Bind listview onclick
            listView.ItemClick += (sender, e) =>
            {
                //Get listview row
                var list = (ListView)sender;
                // e.Position indexes the adapter's Items. The chosen video is handed to
                // VideoViewActivity only through this shared Global instance, because the intent
                // below carries no extras.
                Global.Instance.Video = (list.Adapter as VideoListAdapter).Items[e.Position];

                //Show detail page
                this.StartActivity(new Intent(this, typeof(VideoViewActivity)));
            };
        }

        private void RenderNoData()
        {
            contentplaceholder_id.AddView(Helper.UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, "Ingen videoer tilgængelige"));
        }

        private void RenderNoRows()
        {
            contentplaceholder_id.AddView(Helper.UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, "Søgningen gav intet resultat"));
        }

        private void GATrack()
        {
            try
            {
                // nameSearch and categorySearch are null when the intent lacked those extras. The
                // empty catch keeps any analytics exception from reaching OnResume.
                SyteRo.Classes.AppAnalyticsTracker.TrackPageView("Video/VideoList", new AlreTor.Analytics.Core.AnalyticsTrackingParameter("Name", nameSearch), new AlreTor.Analytics.Core.AnalyticsTrackingParameter("Category", categorySearch));
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Example: for a 200-character description and length 140, the result is the first 137
        /// characters plus "...", which is 140 characters in all. A text of exactly 140 characters
        /// is returned unchanged, and null becomes an empty string.
        /// </summary>
        static string GetTruncateText(string text, int length)
        {
            if (text != null && text.Length > length)
                return TextUtils.Substring(text, 0, (length - 3)) + "...";
            else
                return (text != null ? text : string.Empty);
        }

        /// <summary>
        /// Passes the video's Name, its LinkYoutube as "Url", and its Id as intent extras to
        /// YoutubeViewActivity.
        /// </summary>
        private void OpenYoutube(Video video) {
            var intent = new Intent(this, typeof(YoutubeViewActivity));
            intent.PutExtra("Name", video.Name);
            intent.PutExtra("Url", video.LinkYoutube);
            intent.PutExtra("Id", video.Id);
            StartActivity(intent);
        }

        public class VideoListAdapter : ArrayAdapter<Video>
        {
            Context context;
            /// <summary>
            /// Holds the same list reference that is passed to the base ArrayAdapter, so the click
            /// handler and GetView read the items the adapter shows.
            /// </summary>
            public List<Video> Items { get; set; }
            /// <summary>
            /// Used by the thumbnail and play-button click handlers to call the activity's
            /// OpenYoutube.
            /// </summary>
            private VideoSelectActivity ParentAcitivity { get; set; }

            public VideoListAdapter(Context context, VideoSelectActivity parentAcitivity, List<Video> items) : base(context, Resource.Layout.VideosListView, items)
            {
                this.ParentAcitivity = parentAcitivity;
                this.context = context;
                this.Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view;
                // Every row is inflated anew: LoadImageFromUrl adds a spinner, a play button and
                // click handlers to the row and loads its video's thumbnail into it later, which a
                // recycled row would keep for another video.
                LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                view = inflater.Inflate(Resource.Layout.VideosListViewItem, parent, false);

                //Get listview item
                var item = Items[position];

                //Image
                var videoPlaceholder = view.FindViewById<RelativeLayout>(Resource.Id.videoPlaceholder);
                var imageView = view.FindViewById<ImageView>(Resource.Id.ImageView01);
                // Fixes the thumbnail at 120 by 90, converted through ToPixels, with a black
                // background that shows until the image arrives.
                imageView.LayoutParameters = new RelativeLayout.LayoutParams(120.ToPixels(), 90.ToPixels());
                imageView.SetBackgroundColor(Color.Black);
                LoadImageFromUrl(item, imageView, videoPlaceholder);

                //Title
                var name = view.FindViewById<TextView>(Resource.Id.TextView01);
                name.Text = item.Name;

                //Categories
                var category = view.FindViewById<TextView>(Resource.Id.TextView03);

                category.Text = item.CategoriesList();

                var description = view.FindViewById<TextView>(Resource.Id.TextView02);
                // Descriptions are capped at 140 characters, ellipsis included.
                description.Text = GetTruncateText(item.Description, 140);

                return view;
            }


            private void LoadImageFromUrl(Video video, ImageView imageView, RelativeLayout videoPlaceholder)
            {
                // A white spinner, 25 dips square, is placed at offset 47, 32 (through ToPixels)
                // inside the thumbnail's placeholder. The thumbnail gets Fade(1f, .35f) while
                // loading, and each completion path reverses it with Fade(0.35f, 1f).
                var progress = new ProgressView(context, ProgressView.WheelColor.White);

                var progressParams = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
                int x = 47.ToPixels();
                int y = 32.ToPixels();
                progressParams.SetMargins(x, y, 0, 0);
                progress.LayoutParameters = progressParams;
                progress.IsInRelativeParent = true;
                progress.Visibility = ViewStates.Visible;
                progress.StartProgress();
                videoPlaceholder.AddView(progress);
                imageView.Fade(1f, .35f);

                // A Handler created without arguments binds to the current thread's looper, so the
                // delayed callback runs on the UI thread that called GetView, 500 ms later.
                Handler handler = new Handler();
                handler.PostDelayed(async () =>
                {
                    try
                    {
                        // UriKind.Absolute makes a relative or malformed ThumbnailUrlMedium throw,
                        // and a null one throws too. The catch below then shows the fallback image
                        // instead.
                        var thumbnailMedium = new System.Uri(video.ThumbnailUrlMedium, UriKind.Absolute);

                        imageView.LoadFromUrl(thumbnailMedium.AbsoluteUri);

                        // Success and failure both call HandleImageLoaded, so the spinner is
                        // removed and the play button added even when the download fails.
                        imageView.DownloadAsync(
                            thumbnailMedium.AbsoluteUri,
                            failureAction: () => HandleImageLoaded(imageView, progress, videoPlaceholder, video),
                            completeAction: () => HandleImageLoaded(imageView, progress, videoPlaceholder, video)
                        );
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.WriteLine("Exception in Load inage: {0}", ex.Message);
                        HandleImageLoadingFailed(imageView, progress);
                    }
                }, 500);
            }

            /// <summary>
            /// Stops and hides the spinner, restores the thumbnail, and centers a play button in
            /// the placeholder. Both the button and the thumbnail open YoutubeViewActivity for this
            /// row's video.
            /// </summary>
            private void HandleImageLoaded(ImageView imageView, ProgressView progress, RelativeLayout videoPlaceholder, Video video)
            {
                progress.StopProgress();
                progress.Visibility = ViewStates.Gone;
                imageView.Fade(0.35f, 1f);

                ImageView m_imgPlayButton = new ImageView(context);
                m_imgPlayButton.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                m_imgPlayButton.SetImageResource(global::SyteRo.Resource.Drawable.youtube);
                (m_imgPlayButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.CenterInParent));
                m_imgPlayButton.Click += (sender, e) =>
                {
                    ParentAcitivity.OpenYoutube(video);
                };

                imageView.Click += (sender, e) =>
                {
                    ParentAcitivity.OpenYoutube(video);
                };

                videoPlaceholder.AddView(m_imgPlayButton);

            }

            private void OpenYoutube(string url)
            {
                // Parses the string into an Android Uri and starts whatever activity handles
                // ACTION_VIEW for it, using the adapter's context.
                Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                this.context.StartActivity(new Intent(Intent.ActionView, uri));
            }

            /// <summary>
            /// Used only when building the URI throws. No play button or click handler is added on
            /// this path, so the row's thumbnail stays unclickable and shows the skiptoolLogo
            /// drawable.
            /// </summary>
            private static void HandleImageLoadingFailed(ImageView imageView, ProgressView progress)
            {
                progress.StopProgress();
                progress.Visibility = ViewStates.Gone;
                imageView.Fade(0.35f, 1f);
                imageView.SetImageResource(Resource.Drawable.skiptoolLogo);
            }

        }
    }
}
