/*
 * Describes what a web view should show: either HTML text or a URL, with a base URL, captions and
 * optional request headers. The static factories build it and set SourceType to HtmlText or
 * DirectUrl to say whether Html or Source is the one in use. Assigning Html rewrites the markup so
 * it always carries a viewport meta tag.
 */
using System;

using TalreLio.DAL.WebService;
using TalreLio.ViewModel.Base;
using ReactiveUI;

namespace TalreLio.ViewModel
{
    public class WebPageViewModel : BaseReactiveViewModel
    {
        private string title;

        private string subtitle;
        public string Subtitle { get { return subtitle; } set { this.RaiseAndSetIfChanged(ref subtitle, value); } }

        private string source;
        public string Source
        {
            get { return source; }
            set { this.RaiseAndSetIfChanged(ref source, value); }
        }

        private string baseUrl;
        public string BaseUrl { get { return baseUrl; } set { this.RaiseAndSetIfChanged(ref baseUrl, value); } }

        private string html;
        public string Html
        {
            get { return html; }
            // Before storing, a viewport meta tag is inserted right after an existing head tag. If
            // there is no head, a new head is created after the html tag; if there is neither, the
            // whole text is wrapped in html, head and body. A null value throws at IndexOf.
            set
            {
                var html = value;
                // Only the exact lowercase tags match, so text that begins with <html lang='en'>
                // or <HTML> is treated as having no html tag and is wrapped again.
                var indexOfHtml = html.IndexOf("<html>");
                var hasHtml = indexOfHtml > -1;
                var indexOfHead = html.IndexOf("<head>");
                var hashHead = indexOfHead > -1;
                var indexOfBody = html.IndexOf("<body>");
                var hasBody = indexOfBody > -1;

                var viewPort = "<meta name='viewport' content='initial-scale=1.0,maximum-scale=10.0'/>";

                if (hasHtml && hashHead)
                {
                    // The Contains check stops a second assignment of already processed markup
                    // from inserting the tag twice.
                    if (!html.Contains(viewPort))
                    {
                        // The offset 6 is the length of <head>. For
                        // '<html><head><title>t</title>', indexOfHead is 6, so the first 12
                        // characters '<html><head>' are kept, the viewport follows, then
                        // '<title>t</title>'.
                        html = $"{html.Substring(0, indexOfHead + 6)}{viewPort}{html.Substring(indexOfHead + 6)}";
                    }
                }
                else if (hasHtml)
                {
                    // Same split after <html>, which is also 6 characters long, with a new head
                    // that holds the viewport.
                    html = $"{html.Substring(0, indexOfHtml + 6)}{$"<head>{viewPort}</head>"}{html.Substring(indexOfHtml + 6)}";
                }
                else
                {
                    html = $"<html><head>{viewPort}</head><body>{html}</body></html>";
                }

                // The rewritten text is stored, not the original value, and a notification is
                // raised only when it differs from the current one.
                this.RaiseAndSetIfChanged(ref this.html, html);
            }
        }

        private Global.WwwSourceType sourceType;
        public Global.WwwSourceType SourceType { get { return sourceType; } set { this.RaiseAndSetIfChanged(ref sourceType, value); } }
        /// <summary>
        /// Null unless a factory that takes an authorization header has filled it with that single
        /// header.
        /// </summary>
        public RequestHttpHeader[] RequestHttpHeaders { get; private set; }

        public WebPageViewModel()
        {
            // BaseUrl starts as an empty string rather than null.
            BaseUrl = "";
        }

        /// <summary>
        /// The shorter overloads forward to the four-argument one, passing null for the missing
        /// captions.
        /// </summary>
        public static WebPageViewModel CreateWithHtmlText(string htmlText, string baseUrl)
        {
            return CreateWithHtmlText(htmlText, baseUrl, null, null);
        }

        public static WebPageViewModel CreateWithHtmlText(string htmlText, string baseUrl, string viewCaption)
        {
            return CreateWithHtmlText(htmlText, baseUrl, viewCaption, null);
        }

        /// <summary>
        /// Html is assigned first so the viewport normalization runs on the given text. ViewCaption
        /// comes from the base class.
        /// </summary>
        public static WebPageViewModel CreateWithHtmlText(string htmlText,
                                                            string baseUrl,
                                                            string viewTitle,
                                                            string subtitle)
        {
            var viewModel = new WebPageViewModel();

            viewModel.Html = htmlText;
            viewModel.BaseUrl = baseUrl;
            viewModel.SourceType = Global.WwwSourceType.HtmlText;
            viewModel.ViewCaption = viewTitle;
            viewModel.Subtitle = subtitle;

            return viewModel;
        }

        /// <summary>
        /// The URL factories set Source instead of Html, so Html stays null.
        /// </summary>
        public static WebPageViewModel CreateWithUrl(string url, string baseUrl)
        {
            var viewModel = new WebPageViewModel();

            viewModel.Source = url;
            viewModel.BaseUrl = baseUrl;
            viewModel.SourceType = Global.WwwSourceType.DirectUrl;

            return viewModel;
        }

        public static WebPageViewModel CreateWithUrl(string url, string baseUrl, string viewTitle, string subtitle)
        {
            var viewModel = new WebPageViewModel();

            viewModel.Source = url;
            viewModel.BaseUrl = baseUrl;
            viewModel.SourceType = Global.WwwSourceType.DirectUrl;
            viewModel.ViewCaption = viewTitle;
            viewModel.Subtitle = subtitle;

            return viewModel;
        }
        public static WebPageViewModel CreateWithUrl(string url, string baseUrl, RequestHttpHeader authorizationHeader)
        {
            var viewModel = new WebPageViewModel();
            viewModel.Source = url;
            viewModel.BaseUrl = baseUrl;
            viewModel.SourceType = Global.WwwSourceType.DirectUrl;
            viewModel.RequestHttpHeaders = new RequestHttpHeader[] { authorizationHeader };
            return viewModel;
        }

        public static WebPageViewModel CreateWithUrl(string url, string baseUrl, string viewTitle, string subtitle, RequestHttpHeader authorizationHeader)
        {
            var viewModel = new WebPageViewModel();
            viewModel.Source = url;
            viewModel.BaseUrl = baseUrl;
            viewModel.SourceType = Global.WwwSourceType.DirectUrl;
            viewModel.ViewCaption = viewTitle;
            viewModel.Subtitle = subtitle;
            viewModel.RequestHttpHeaders = new RequestHttpHeader[] { authorizationHeader };
            return viewModel;
        }
    }
}
