// Stands in for the Android API (Android.Webkit): the web view keeps the URL or HTML it is given and shows nothing.
using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace Android.Webkit
{
    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public abstract class WebSettings : Java.Lang.Object
    {
        internal PluginState Plugins;

        public virtual bool AllowFileAccess { get; set; } = true;
        public virtual string DefaultTextEncodingName { get; set; } = "UTF-8";
        public virtual bool JavaScriptEnabled { get; set; }
        public virtual void SetPluginState(PluginState state) { Plugins = state; }

        public sealed class PluginState : Java.Lang.Object
        {
            readonly string name;
            PluginState(string name) { this.name = name; }
            public static PluginState Off { get; } = new PluginState("OFF");
            public override string ToString() => name;
        }
    }

    internal sealed class WebViewSettings : WebSettings
    {
    }

    public class WebView : AbsoluteLayout
    {
        internal string LoadedUrl;
        internal string LoadedHtml;
        internal string BaseUrl;
        internal IDictionary<string, string> Headers;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebViewSettings();

        // Nothing is laid out, so the content is as tall as the view at scale 1.
        public int ContentHeight => Height;
        public float Scale => 1f;

        public void LoadUrl(string url) => LoadUrl(url, null);

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            LoadedUrl = url;
            LoadedHtml = null;
            Headers = additionalHttpHeaders;
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            BaseUrl = baseUrl;
            LoadedHtml = data;
            LoadedUrl = null;
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }
}
