/*
 * Hosts a single WebView that shows either a URL or an HTML string supplied by a WebPageViewModel.
 * The view model is handed over through the static ViewModelParameter, which OnCreate takes,
 * disposes and clears. OnResume then builds the web view once, choosing the render path from
 * SourceType. Both render paths go through CreateWebView, which adds the view to the content
 * layout and sets up encoding, JavaScript, plugins and file access before anything is loaded.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using TalreLio;
using TalreLio.DAL;
using TalreLio.DAL.WebService;
using TalreLio.ViewModel;
using ReactiveUI;
using AlreTor.Analytics.Core;
using System.Collections.Generic;
using Android.Webkit;
using Android.Content;

namespace SyteRo.Activities.WebPage
{
    [Activity(Label = "WebPageActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WebPageActivity : BaseReactiveActivity, IViewFor<WebPageViewModel>
    {
        #region - Public -

        /// <summary>
        /// The caller sets this before starting the activity. It is consumed by one OnCreate, so
        /// each activity launch needs it set again.
        /// </summary>
        public static ObjectWrapper<WebPageViewModel> ViewModelParameter;
        public WebPageViewModel ViewModel { get; set; }
        object IViewFor.ViewModel
        {
            set { ViewModel = (WebPageViewModel)value; }
            get { return ViewModel; }
        }

        #endregion

        #region - Private -

        Android.Webkit.WebView webView;

        string gaTrackingName;
        AnalyticsTrackingParameter[] gaTrackingParams;

        #endregion

        #region - Activity Lifecycle -

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityWebPage);

            tn = FindViewById<RelativeLayout>(Resource.Id.content_layout);


            HideBottomBar();
            SetupNavigationBar(true, true);
            
            // If no view model was handed over, ViewModel stays null and no title is set.
            if (ViewModelParameter != null)
            {
                ViewModel = ViewModelParameter.Object;
                ViewModelParameter.Dispose();
                ViewModelParameter = null;
                SetTitle(ViewModel.ViewCaption);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The null check means the page is built on the first resume that reaches a render
            // path, and later resumes keep the loaded page. A SourceType that matches neither case
            // creates nothing, so the next resume tries again.
            if (webView == null)
            {
                try
                {
                    if (ViewModel.Subtitle.HasVisibleCharacters())
                    {
                        SetupSubHeader(ViewModel.Subtitle, GravityFlags.Center);
                    }

                    switch (ViewModel.SourceType)
                    {
                        case Global.WwwSourceType.Direct:
                            RenderFromDirectUrl();
                            break;
                        case Global.WwwSourceType.Html:
                            RenderFromHtml();
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception thrown while building or loading is printed, and the screen is
                    // left as it was.
                    System.Console.WriteLine(ex.Message);
                }
            }
        }
#endregion

        void RenderFromHtml()
        {
            if (CreateWebView())
            {
                // Passing BaseUrl lets relative links and resources inside Html resolve against
                // that address.
                webView.LoadDataWithBaseURL(ViewModel.BaseUrl, ViewModel.Html, "text/html", "utf-8", "");
            }
        }

        void RenderFromDirectUrl()
        {
            if (CreateWebView())
            {

                if (this.ViewModel.Source.IsPdfPath() || this.ViewModel.Source.IsExcelPath())
                {
                    // PDF and Excel sources are opened through a viewer address with Source
                    // appended as is, so any headers from the view model are not sent.
                    this.webView.LoadUrl("https://docs.google.com/viewer?url=" + this.ViewModel.Source);
                }

                // Check for request http headers
                else if (this.ViewModel.RequestHttpHeaders.NotNullAndAny())
                {
                    var headers = new Dictionary<string, string>();
                    // Dictionary.Add throws on a repeated header Name. That exception is caught by
                    // OnResume and the URL is not loaded.
                    this.ViewModel.RequestHttpHeaders.ForEach(x => { headers.Add(x.Name, x.Value); });
                    this.webView.LoadUrl(this.ViewModel.Source, headers);
                }
                else
                {
                    this.webView.LoadUrl(this.ViewModel.Source);
                }
            }
        }

        /// <summary>
        /// Returns false if building the view throws, and the caller then loads nothing. On success
        /// the view is already attached and ready for loading.
        /// </summary>
        bool CreateWebView()
        {
            try
            {
                webView = new Android.Webkit.WebView(this);
                webView.LayoutParameters = new RelativeLayout.LayoutParams(
                    RelativeLayout.LayoutParams.MatchParent, 
                    RelativeLayout.LayoutParams.MatchParent);
                this.tn.AddView(webView);

                WebSettings settings = webView.Settings;
                settings.DefaultTextEncodingName = "utf-8";
                settings.JavaScriptEnabled = true;
                settings.SetPluginState(Android.Webkit.WebSettings.PluginState.Off);
                settings.AllowFileAccess = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
    }
}
