using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Graphics;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;

namespace SyteRo.Activities.About
{
    [Activity(Label = "Om Håndbold", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AboutActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.about);
            SetTitle("Om håndbold");
            this.SetupNavigationBar(true, true, false);
            Render();
        }

        protected override void OnResume()
        {
            base.OnResume();
            AppAnalyticsTracker.TrackPageView("About", null);
        }

        private void Render()
        {
            var informationRelativeLayout = FindViewById<RelativeLayout>(Resource.Id.information_container);

            // Sixteen dips converted to pixels, used as the margin on all four sides so the
            // backdrop sits inset from the container's edges.
            var dp = DisplayHelper.GetPixelsFromDips(16);
            // A width and height of -1 equal Android's match-parent value, so the rectangle
            // stretches to fill the container minus the margins set next.
            var transparentRelativeLayout = UIHelper.Graphics.CreateRoundedRect(context: this, width: -1, height: -1, radius: DisplayHelper.GetPixelsFromDips(7), color: Android.Graphics.Color.Black);
            (transparentRelativeLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(dp, dp, dp, dp);
            transparentRelativeLayout.SetAlpha(0.35f);
            // Inserting at index 0 draws the backdrop beneath the container's existing children;
            // the 0.35 alpha applies only to the backdrop, so the text above stays opaque.
            informationRelativeLayout.AddView(transparentRelativeLayout, 0);
            var policyTextView = FindViewById<TextView>(Resource.Id.policy_textview);
            policyTextView.Click += (sender, e) => PrivacyPolicy();
            policyTextView.TextFormatted = new AlreTor.BLL.CurrentPlatform.Text.SpannableTextBuilder().Append("Privatlivspolitik", new Android.Text.Style.UnderlineSpan()).Build();
            
            // Placeholder {1} is filled from the version object's string form and {2} from its
            // build number.
            var text_copyright = string.Format(
                "Copyright © {0}\n\nVersion {1} Build {2}\n\nUdviklet af BelriRio for\nNordvik Sportsforbund. \nAll rights reserved.\n\n", "2012", 
                Global.Instance.AppVersion, Global.Instance.AppVersion.BuildNumber);
            var copyright = FindViewById<TextView>(Resource.Id.copyright);
            copyright.Text = text_copyright;
        }

        public void PrivacyPolicy()
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("https://federation.example/footer/gdpr");
            // An implicit view intent, so the system chooses which installed app opens the page
            // rather than this activity showing it.
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }
    }
}
