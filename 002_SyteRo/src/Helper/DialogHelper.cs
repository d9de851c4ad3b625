/*
 * Shows the app's modal UI: plain alert and confirmation dialogs built with AlertDialog.Builder, a
 * phone-number picker that dials the chosen number, login popups holding a MultiLoginView, and
 * AndHUD spinners and status messages through the nested Hud class. Every method builds and shows
 * its UI at once and returns the dialog or popup so the caller can dismiss it later. The
 * phone-number picker is the only part with shared state: ShowPhoneNumberSelectDialog stores the
 * dialog and its context in static fields, and the shared click handler reads them back, so the
 * handler works only after that method has run.
 */
using System;
using System.Collections.Generic;
using AndroidHUD;
using Android.App;
using Android.Content;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.UserAccount.Login;
using SyteRo.CustomUIControl;
using SyteRo.Classes;
using static SyteRo.Helper.UIHelper;
using TalreLio.Geometry;
using TalreLio.Localization;
using TalreLio;



namespace SyteRo.Helper
{
    public static class DialogHelper
    {
        /// <summary>
        /// Set by each ShowPhoneNumberSelectDialog call and read by
        /// HandlePhoneNumberSelectDialogClick. Opening a second picker overwrites both, so only the
        /// most recently opened picker is tracked.
        /// </summary>
        static Dialog phoneNumberSelectDialog;
        static Context phoneNumberSelectDialogContext;

        /// <summary>
        /// Shows a cancelable message with a single OK button. The button's handler is empty, so
        /// tapping it just closes the dialog through AlertDialog's default dismissal. The title is
        /// set only when it has visible characters, so the default empty title gives a dialog
        /// without a title.
        /// </summary>
        public static AlertDialog ShowAlertDialog(Context context, String message, String title = "")
        {
            AlertDialog alert;
            if (title.HasVisibleCharacters())
            {
                alert = new AlertDialog.Builder(context)
                                       .SetMessage(message) 
                                       .SetTitle(title)
                                       .SetCancelable(true)
                                       .SetNeutralButton(global::Android.Resource.String.Ok, (sender, args)=> { })
                                       .Show();
            }
            else
            {
                alert = new AlertDialog.Builder(context)
                                       .SetMessage(message)
                                       .SetCancelable(true)
                                       .SetNeutralButton(global::Android.Resource.String.Ok, (sender, args) => { })
                                       .Show();
            }

            return alert;
        }

        public static AlertDialog ShowNetworkErrorMessage(Context context)
        {
            // The text comes from TranslationManager and no title is passed, so this takes the
            // title-less branch of ShowAlertDialog.
            return ShowAlertDialog(context, TranslationManager.GetString("no_network_available"), "");
        }

        public static AlertDialog ShowDataLoadingErrorMessage(Context context)
        {
            return ShowAlertDialog(context, TranslationManager.GetString("data_unavailable"), "");
        }

        /// <summary>
        /// Builds a dialog with one full-width, 50-dip-tall button per number, in list order,
        /// followed by a 15-dip spacer, a cancel button tagged "cancel" and another spacer. Each
        /// number button carries its number as the Tag, and every button shares one click handler
        /// that reads that Tag. An empty list gives a dialog holding only the cancel button.
        /// </summary>
        public static void ShowPhoneNumberSelectDialog(Context context, List<String> numbers)
        {
            // Stored first so the handler can still start the dialer with this context after the
            // dialog has been dismissed.
            phoneNumberSelectDialogContext = context;
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

            // Inflated with no parent; SetContentView on the Dialog below attaches it.
            View v = inflater.Inflate(Resource.Layout.PhoneNumberSelectDialog, null);

            LinearLayout contentContainer = v.FindViewById<LinearLayout>(Resource.Id.ContentContainer);
            GradientButton phoneNumberButton;
            foreach (string number in numbers)
            {
                phoneNumberButton = new GradientButton(context, ViewGroup.LayoutParams.MatchParent, (int)DisplayHelper.GetPixelsFromDips(50), number, GradientButton.ButtonType.Standard, GradientButton.ColorProfile.DarkGray, 16, 7, false, new[] { 5, 5, 5, 5 });
                // The Tag is the only link from a button back to its number; the handler dials
                // whatever string it holds.
                phoneNumberButton.Tag = number;
                phoneNumberButton.Click += HandlePhoneNumberSelectDialogClick;
                contentContainer.AddView(phoneNumberButton);
            }
            contentContainer.AddView(SpacerFactory.Create(phoneNumberSelectDialogContext, 1, (int)DisplayHelper.GetPixelsFromDips(15)));

            // The cancel button has a fixed label and the Red colour profile. Its "cancel" Tag is
            // what tells the handler not to dial.
            phoneNumberButton = new GradientButton(context, ViewGroup.LayoutParams.MatchParent, (int)DisplayHelper.GetPixelsFromDips(50), "Fortryd", GradientButton.ButtonType.Standard, GradientButton.ColorProfile.Red, 16, 7, false, new[] { 5, 5, 5, 5 });
            phoneNumberButton.Tag = "cancel";
            phoneNumberButton.Click += HandlePhoneNumberSelectDialogClick;
            contentContainer.AddView(phoneNumberButton);
            contentContainer.AddView(SpacerFactory.Create(phoneNumberSelectDialogContext, 1, (int)DisplayHelper.GetPixelsFromDips(15)));


            phoneNumberSelectDialog = new Dialog(context, Resource.Style.BlankDlgTheme);
            // NoTitle is requested before SetContentView because Android rejects window feature
            // requests once content has been set.
            phoneNumberSelectDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            phoneNumberSelectDialog.SetContentView(v);
            phoneNumberSelectDialog.Show();
        }

        /// <summary>
        /// Shared by every button in the picker. It always dismisses the stored dialog first. Then,
        /// unless the Tag is "cancel", it passes the tagged number to IntentHelper.StartPhoneDialer
        /// along with the stored context.
        /// </summary>
        static void HandlePhoneNumberSelectDialogClick(Object sender, EventArgs e)
        {
            GradientButton b = (GradientButton)sender;
            phoneNumberSelectDialog.Dismiss();

            if (b.Tag.ToString() != "cancel")
            {
                IntentHelper.StartPhoneDialer(phoneNumberSelectDialogContext, b.Tag.ToString());
            }
        }

        /// <summary>
        /// Shows a cancelable dialog with a positive button and, when button2Title has visible
        /// characters, a negative button; each action receives the returned AlertDialog. The
        /// lambdas capture the local dialog variable, which is still null when they are created. It
        /// is assigned by builder.Show() before any button can be tapped, so the actions see the
        /// shown dialog.
        /// </summary>
        public static AlertDialog ShowConfirmation(Context context, String title, String message, String button1Title, String button2Title, Action<AlertDialog> button1Action, Action<AlertDialog> button2Action)
        {
            AlertDialog dialog = null;

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(message);
            builder.SetCancelable(true);

            // Has title
            if (title.HasVisibleCharacters())
            {
                builder.SetTitle(title);
            }

            // Button 1
            builder.SetPositiveButton(button1Title,
                                     (sender, args) =>
                                     {
                                         button1Action(dialog);
                                     });


            // With a blank button2Title the dialog has only the positive button, and button2Action
            // is never called.
            if (button2Title.HasVisibleCharacters())
            {
                // Button 2
                builder.SetNegativeButton(button2Title,
                                     (sender, args) =>
                                     {
                                         button2Action(dialog);
                                     });
            }

            dialog = builder.Show();

            return dialog;

        }

        /// <summary>
        /// Single-button variant. It uses the same captured-dialog pattern, runs button1Action on
        /// the positive button and adds no second button.
        /// </summary>
        public static AlertDialog ShowConfirmation(Context context, String title, String message, String button1Title, Action<AlertDialog> button1Action)
        {
            AlertDialog dialog = null;

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(message);
            builder.SetCancelable(true);

            // Has title
            if (title.HasVisibleCharacters())
            {
                builder.SetTitle(title);
            }

            // Button 1
            builder.SetPositiveButton(button1Title,
                                     (sender, args) =>
                                     {
                                         button1Action(dialog);
                                     });

            dialog = builder.Show();

            return dialog;

        }

        /// <summary>
        /// Two-button variant where only the first button has an action. The negative button is
        /// added only when button2Title has visible characters, and its empty handler just lets the
        /// dialog close by default.
        /// </summary>
        public static AlertDialog ShowConfirmation(Context context, String title, String message, String button1Title, String button2Title, Action<AlertDialog> button1Action)
        {
            AlertDialog dialog = null;

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(message);
            builder.SetCancelable(true);

            // Has title
            if (title.HasVisibleCharacters())
            {
                builder.SetTitle(title);
            }

            // Button 1
            builder.SetPositiveButton(button1Title,
                                     (sender, args) =>
                                     {
                                         button1Action(dialog);
                                     });


            if (button2Title.HasVisibleCharacters())
            {
                // Button 2
                builder.SetNegativeButton(button2Title,
                                     (sender, args) =>
                                     {
                                     });
            }

            dialog = builder.Show();

            return dialog;

        }

        /// <summary>
        /// Convenience overload that passes remembered as false.
        /// </summary>
        public static PopupWindow ShowLoginPopupWindow(Android.App.Activity context, View hostView, out BaseLoginView loginView)
        {
            return ShowLoginPopupWindow(context, hostView, false, out loginView);
        }

        /// <summary>
        /// Opens a focusable popup holding a new MultiLoginView, sized to the activity's
        /// ContentContainer and anchored on hostView. The login view is handed back through
        /// loginView so the caller can wire it up.
        /// </summary>
        public static PopupWindow ShowLoginPopupWindow(Android.App.Activity context, View hostView, bool remembered, out BaseLoginView loginView)
        {
            Size hostViewSize = new Size(0, 0);

            // Only the exact types RelativeLayout and LinearLayout match, because GetType is
            // compared directly and subclasses fail the test. The size is measured from the
            // activity's ContentContainer, not from hostView. Any other type, a missing container
            // or a thrown exception leaves the size at 0 by 0.
            try
            {
                if (hostView.GetType() == typeof(RelativeLayout))
                {
                    hostViewSize = context.FindViewById<RelativeLayout>(Resource.Id.ContentContainer).ActualSize();
                }
                else if (hostView.GetType() == typeof(LinearLayout))
                {
                    hostViewSize = context.FindViewById<LinearLayout>(Resource.Id.ContentContainer).ActualSize();
                }
            }
            catch (Exception)
            { }

            loginView = new MultiLoginView(context);

            int height = hostViewSize.Height;


            PopupWindow loginPopup = new PopupWindow(loginView, hostViewSize.Width, height);
            loginPopup.SetBackgroundDrawable(context.Resources.GetDrawable(Resource.Drawable.PopupWindowDrawable));
            // AdjustPan pans the window instead of resizing it when the soft keyboard opens.
            // Focusable lets the login view's fields take keyboard input.
            loginPopup.SoftInputMode = SoftInput.AdjustPan;
            loginPopup.AnimationStyle = Resource.Style.PopUpWindowAnimation;
            loginPopup.Focusable = true;
            loginPopup.OutsideTouchable = false;
            loginPopup.SetWindowLayoutMode(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Shown at the origin with Fill gravity. Update then applies the measured width and
            // height to the open popup.
            loginPopup.ShowAtLocation(hostView, GravityFlags.Fill, 0, 0);
            loginPopup.Update(0, 0, hostViewSize.Width, height);

            return loginPopup;
        }

        public static PopupWindow ShowLoginPopupWindowFromTabSubview(Android.App.Activity context, View hostView, out BaseLoginView loginView)
        {
            return ShowLoginPopupWindowFromTabSubview(context, hostView, false, out loginView);
        }

        /// <summary>
        /// Same flow as ShowLoginPopupWindow, except that the height is the full screen height
        /// minus the status bar and the popup is anchored with Bottom gravity.
        /// </summary>
        public static PopupWindow ShowLoginPopupWindowFromTabSubview(Android.App.Activity context, View hostView, bool remembered, out BaseLoginView loginView)
        {
            Size hostViewSize = new Size(0, 0);

            try
            {
                if (hostView.GetType() == typeof(RelativeLayout))
                {
                    hostViewSize = context.FindViewById<RelativeLayout>(Resource.Id.ContentContainer).ActualSize();
                }
                else if (hostView.GetType() == typeof(LinearLayout))
                {
                    hostViewSize = context.FindViewById<LinearLayout>(Resource.Id.ContentContainer).ActualSize();
                }
            }
            catch (Exception)
            { }

            loginView = new MultiLoginView(context);

            // The screen height in dips is converted to pixels and the status-bar height is
            // subtracted; for example, a 1280-pixel screen with a 50-pixel status bar gives 1230.
            // The width still comes from the measured container.
            int height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - DisplayHelper.StausBarHeightPixels();

            PopupWindow loginPopup = new PopupWindow(hostView, hostViewSize.Width, height);
            loginPopup.SetBackgroundDrawable(context.Resources.GetDrawable(Resource.Drawable.PopupWindowDrawable));
            loginPopup.SoftInputMode = SoftInput.AdjustPan;
            loginPopup.AnimationStyle = Resource.Style.PopUpWindowAnimation;
            loginPopup.Focusable = true;
            // ContentView is replaced with loginView before the popup is shown, so the login view,
            // not hostView, is what appears.
            loginPopup.ContentView = loginView;
            loginPopup.OutsideTouchable = false;
            loginPopup.SetWindowLayoutMode(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            loginPopup.ShowAtLocation(hostView, GravityFlags.Bottom, 0, 0);
            loginPopup.Update(0, 0, hostViewSize.Width, height);

            return loginPopup;
        }


        /// <summary>
        /// Wraps the shared AndHUD instance. Spinners stay up until Dismiss, while ShowError and
        /// ShowSuccess pass a timeout. The overloads taking a bool dim map true to MaskType.Black
        /// and false to MaskType.Clear.
        /// </summary>
        public static class Hud
        {
            static bool IsShowing;

            public static void Dismiss(Context context)
            {
                AndroidHUD.AndHUD.Shared.Dismiss(context);
            }

            /// <summary>
            /// Every ShowSpinner overload returns at once when AndHUD already has a current dialog,
            /// so repeated calls don't stack spinners, and a new spinner needs Dismiss first.
            /// </summary>
            public static void ShowSpinner(Context context)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                // Passing null with false resolves to the String, bool overload.
                ShowSpinner(context, null, false);
            }

            public static void ShowSpinner(Context context, bool dim)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                ShowSpinner(context, null, dim);
            }

            public static void ShowSpinner(Context context, String message)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                ShowSpinner(context, message, false);
            }

            public static void ShowSpinner(Context context, String message, bool dim)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                AndHUD.Shared.Show(context, message, -1, dim ? MaskType.Black : MaskType.Clear, null, null, true, null);
            }

            /// <summary>
            /// A call with only a context resolves to the overload without optional parameters
            /// above, so this one runs only when a MaskType is passed.
            /// </summary>
            public static void ShowSpinner(Context context, MaskType mask = MaskType.Clear)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                ShowSpinner(context, null, mask);
            }

            public static void ShowSpinner(Context context, String message, MaskType mask = MaskType.Clear)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                AndHUD.Shared.Show(context, message, -1, mask, null, null, true, null);
            }

            public static void ShowError(Context context)
            {
                ShowError(context, null, false);
            }

            public static void ShowError(Context context, bool dim)
            {
                ShowError(context, null, dim);
            }

            public static void ShowError(Context context, String message)
            {
                ShowError(context, message, false);
            }

            public static void ShowError(Context context, String message, bool dim)
            {
                // new TimeSpan(0, 0, 0, 1, 500) is 0 days, 0 hours, 0 minutes, 1 second and 500
                // milliseconds, a 1.5-second timeout. Unlike the spinners, this does not check for
                // an existing HUD dialog.
                AndHUD.Shared.ShowError(context, message, dim ? MaskType.Black : MaskType.Clear, new TimeSpan(0, 0, 0, 1, 500), null, null);
            }

            public static void ShowSuccess(Context context)
            {
                ShowSuccess(context, null, false);
            }

            public static void ShowSuccess(Context context, bool dim)
            {
                ShowSuccess(context, null, dim);
            }

            public static void ShowSuccess(Context context, String message)
            {
                ShowSuccess(context, message, false);
            }

            public static void ShowSuccess(Context context, String message, bool dim)
            {
                // Same 1.5-second timeout and dim-to-mask mapping as ShowError.
                AndHUD.Shared.ShowSuccess(context, message, dim ? MaskType.Black : MaskType.Clear, new TimeSpan(0, 0, 0, 1, 500), null, null);

            }

        }












    }
}
