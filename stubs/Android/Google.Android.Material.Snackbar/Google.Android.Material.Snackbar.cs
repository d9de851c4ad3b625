// Stands in for the Material Snackbar binding: the bar is a text view (and action button) added to the top of the
// host view's tree while it shows.
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Snackbar
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;

        readonly global::Android.Views.View host;
        readonly LinearLayout layout;
        readonly int duration;

        Snackbar(global::Android.Views.View host, string text, int duration)
        {
            this.host = host;
            this.duration = duration;
            layout = new LinearLayout(host.Context);
            layout.AddView(new TextView(host.Context) { Text = text });
        }

        public global::Android.Views.View View => layout;

        public static Snackbar Make(global::Android.Views.View view, string text, int duration) => new Snackbar(view, text, duration);

        public Snackbar SetAction(string text, Action<global::Android.Views.View> listener)
        {
            var button = new Button(host.Context) { Text = text };
            button.Click += (s, e) =>
            {
                listener?.Invoke(button);
                Dismiss();
            };
            layout.AddView(button);
            return this;
        }

        public void Show()
        {
            var root = host as ViewGroup;
            for (var p = host.Parent; p is ViewGroup g; p = g.Parent)
                root = g;
            root?.AddView(layout);
            if (duration == LengthLong)
                new Handler(Looper.MainLooper).PostDelayed(Dismiss, 2750);
        }

        void Dismiss() => (layout.Parent as ViewGroup)?.RemoveView(layout);
    }
}
