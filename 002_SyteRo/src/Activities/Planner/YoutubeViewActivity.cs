/*
 * Shows the page at the "Url" extra in a full-size web view under the title from the "Name" extra,
 * and logs a page view on each resume.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;

using SyteRo.Activities.Base;
using SyteRo.Helper;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using Android.Webkit;
using Android.Content;


#pragma warning disable 618

namespace SyteRo.Activities.Planner
{

	[Activity(Label = "YoutubeVideoActivity")]     
    public class YoutubeViewActivity : BaseReactiveActivity
    {



		private string _name;
		private string _url;
		private string _id;



        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


			this.SetContentView(Resource.Layout.YoutubeVideoView);

			tn = this.FindViewById<RelativeLayout> (Resource.Id.main);

			this.FindViewById<ImageView> (Resource.Id.ivBackgroundImage).LoadImageResource (this, Resource.Drawable.topnav_bg);



			// The extras must be read before Render, which loads _url.
			_name = this.Intent.GetStringExtra("Name");
			_url = this.Intent.GetStringExtra("Url");
			_id = this.Intent.GetStringExtra("Id");


            SetTitle(_name);
            HideBottomBar();
            SetupNavigationBar(true, false, false);


			Render ();


		}

		protected override void OnResume()
		{


			base.OnResume();

			// Tracking runs in OnResume, so every return to this screen counts as a page view.
			GATrack();

		}

        private static void GATrack()
        {
            AppAnalyticsTracker.TrackPageView("Video/YoutubeVideo", null);
        }


		/// <summary>
		/// Hands each navigation request to an external view intent and returns true, so the web
		/// view itself loads nothing.
		/// </summary>
		private class WebViewClientWithoutLinks : WebViewClient
		{
			private readonly YoutubeViewActivity _fragment;

			public WebViewClientWithoutLinks(YoutubeViewActivity _fragment)
			{
				this._fragment = _fragment;
			}

			public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
			{
				var intent = new Intent(Intent.ActionView, request.Url);
				_fragment.StartActivity(intent);
				return true;
			}
		}

        private void Render()
        {

            // The web view is built in code and added to tn, filling it in both directions.
            _youtubeView = new ExtendedWebView(this);
            this._youtubeView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            tn.AddView(_youtubeView);

            WebSettings webSettings = _youtubeView.Settings;

            webSettings.DefaultTextEncodingName = "utf-8";
            // JavaScript is switched on here; embedded video pages generally need it to play.
            webSettings.JavaScriptEnabled = true;
            webSettings.SetPluginState(WebSettings.PluginState.Off);
            webSettings.AllowFileAccess = true;


            _youtubeView.LoadUrl(this._url);


        }

		private ExtendedWebView _youtubeView;


	}

}
