/*
 * Shows the splash drawable full screen as overlay content. After
 * Global.Instance.SplashViewDurationAfterInactivationMS milliseconds, it raises TimedOut through
 * the base class so the host can react.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TalreLio;
using SyteRo.Classes;
using SyteRo.Views.FullScreenOverlay;
using System;

namespace SyteRo.Views.Splash
{
    public class SplashView : FullScreenOverlayBaseContentView
    {
        public SplashView(Context context) : base(context)
        {
            LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

            InitView();

            // The timeout is posted to the view's message queue, so TimedOut is raised on the UI
            // thread.
            PostDelayed(() => {
                RaiseTimedOut();
            }, Convert.ToInt64(Global.Instance.SplashViewDurationAfterInactivationMS));
        }

        private void InitView()
        {
            ImageView imageView = new ImageView(Context);
            imageView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

            // CenterCrop keeps the image's aspect ratio, fills the view and crops whatever
            // overflows.
            imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            imageView.SetImageResource(Resource.Drawable.splash);
            this.AddView(imageView);
        }
    }
}
