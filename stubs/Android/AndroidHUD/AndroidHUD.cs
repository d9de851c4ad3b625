// Stands in for the AndroidHUD binding: the HUD is a dialog that shows its status text; nothing spins.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace AndroidHUD
{
    public enum MaskType
    {
        Clear = 2,
        Black = 3,
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public Dialog CurrentDialog { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
            => ShowStatus(context, status, timeout, clickCallback);

        public void ShowError(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null)
            => ShowStatus(context, status, timeout, clickCallback);

        public void ShowSuccess(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null)
            => ShowStatus(context, status, timeout, clickCallback);

        public void Dismiss(Context context = null)
        {
            CurrentDialog?.Dismiss();
            CurrentDialog = null;
        }

        void ShowStatus(Context context, string status, TimeSpan? timeout, Action clickCallback)
        {
            Dismiss(context);
            var text = new TextView(context) { Text = status ?? "" };
            if (clickCallback != null)
                text.Click += (s, e) => clickCallback();
            var dialog = new Dialog(context, 0);
            dialog.SetContentView(text);
            dialog.Show();
            CurrentDialog = dialog;
            if (timeout.HasValue && timeout.Value > TimeSpan.Zero)
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    if (CurrentDialog == dialog)
                        Dismiss(context);
                }, (long)timeout.Value.TotalMilliseconds);
        }
    }
}

namespace AndroidHUD.Views
{
    // Only named by a `using`; a namespace needs a type to be seen from another assembly.
    internal static class UsingOnly
    {
    }
}
