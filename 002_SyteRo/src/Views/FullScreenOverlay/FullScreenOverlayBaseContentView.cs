/*
 * Base class for views shown inside a FullScreenOverlayView. Subclasses call RaiseTimedOut to fire
 * TimedOut. host stays null until SetHost is called.
 */
using Android.Content;
using Android.Widget;
using TalreLio;
using System;
using static Android.Widget.RelativeLayout;

namespace SyteRo.Views.FullScreenOverlay
{
    public class FullScreenOverlayBaseContentView : RelativeLayout
    {
        // Timed out event
        public event EventHandler<EventArgs> TimedOut;

        protected void RaiseTimedOut()
        {
            this.TimedOut.Raise(this);
        }

        protected FullScreenOverlayView host;

        public FullScreenOverlayBaseContentView(Context context) : base(context)
        {

        }

        public void SetHost(FullScreenOverlayView host) {
            this.host = host;
        }
    }
}
