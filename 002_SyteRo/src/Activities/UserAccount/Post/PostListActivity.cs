using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.ViewModel;

namespace SyteRo.Activities.UserAccount.Post
{
    /// <summary>
    /// The user's messages (PostViewModel); a tap puts the message in Global.Instance.Post and opens
    /// PostActivity.
    /// </summary>
    [Activity(Label = "PostListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PostListActivity : BaseActivity
    {
        private PostViewModel postModel;
        private ListView postsListView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PostLayout);

            FindViewById<ImageView>(Resource.Id.logoImageView).LoadImageResource(this, Resource.Drawable.appIcon);
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.fullContentLayout);

            SetTitle("Beskeder");
            SetupNavigationBar(true, true, false);
            HideBottomBar();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Reloaded on every resume, so a message read in PostActivity no longer shows as unread.
            if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
                LoadPosts();
            else
                SendUserToMain();

            AppAnalyticsTracker.TrackPageView("UserAccount/PostList", null);
        }

        private void LoadPosts()
        {
            ShowProgress();
            postModel = new PostViewModel(TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString());
            postModel.OnDataReady += HandlePostsModelOnDataReady;
            postModel.OnFailure += HandlePostsModelOnFailure;
            postModel.LoadServiceData();
        }

        private void HandlePostsModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }

        private void HandlePostsModelOnFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Beskederne kunne ikke hentes");
            });
        }

        private void Render()
        {
            if (postModel.Posts == null || !postModel.Posts.Any())
            {
                postsListView?.Gone();
                ShowNoResultMessage(Color.DarkGray, "Du har ingen beskeder");
                return;
            }

            RemoveNoResultMessage();

            if (postsListView == null)
            {
                var dataList = UIHelper.ListViewFactory.CreateRounded(
                    this,
                    GlobalUI.Instance.BaseSideMargin,
                    new string[] { "Besked", "Dato" },
                    new[] { GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Left | GravityFlags.CenterVertical },
                    new int[] { DisplayHelper.GetPixelsFromDips(10), DisplayHelper.GetPixelsFromDips(10) },
                    new float[] { 2, 1 },
                    3,
                    out postsListView,
                    11);
                contentLayout.AddView(dataList);

                postsListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    var adapter = postsListView.Adapter as PostListAdapter;
                    Global.Instance.Post = adapter.Items[e.Position];
                    StartActivity(new Intent(this, typeof(PostActivity)));
                };
            }

            postsListView.Visible();
            postsListView.Adapter = new PostListAdapter(this, postModel.Posts);
        }

        public class PostListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.Post>
        {
            private readonly Context context;

            public List<TalreLio.DAL.WebService.AppService.DTO.Post> Items { get; set; }

            public PostListAdapter(Context context, List<TalreLio.DAL.WebService.AppService.DTO.Post> items) : base(context, Resource.Layout.PostListItem, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = convertView;

                if (view == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.PostListItem, parent, false);
                }

                var post = Items[position];

                var subject = view.FindViewById<TextView>(Resource.Id.post_subject);
                subject.Text = post.Subject.HasVisibleCharacters() ? post.Subject : TXT.Get("no_message_subject");
                // PostStatusId "1" is an unread message, as in MainActivity's badge count.
                subject.SetTypeface(Typeface.Default, post.PostStatusId == "1" ? TypefaceStyle.Bold : TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.post_from).Text = post.From;
                view.FindViewById<TextView>(Resource.Id.post_date).Text = DateTime.TryParse(post.CreationDate, out DateTime date) ? date.ToShortDateString() : string.Empty;

                return view;
            }
        }
    }
}
