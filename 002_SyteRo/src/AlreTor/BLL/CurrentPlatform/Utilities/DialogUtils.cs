/*
 * Shows the app's Android dialogs and short-lived feedback. It covers alert and confirmation
 * AlertDialogs, a text prompt built from an inflated layout, AndHUD spinner, error and success
 * overlays in Hud, and Material snackbars in Snackbar. Every dialog path passes the message
 * through AlertDialogContent, sets a title only when the caption passes HasVisibleCharacters, and
 * makes the dialog cancelable. Button callbacks receive the dialog through a local variable that
 * Show assigns. This works because a click can only arrive after Show has returned.
 */
using System;
using Android.Content;
using Android.Graphics;
using TalreLio;
using AlreTor.BLL.CurrentPlatform.Dialogs;

namespace AlreTor.BLL.CurrentPlatform.Utilities
{
    public static class DialogUtils
    {
        /// <summary>
        /// Holds the caption and the message. Each two-character backslash-n sequence in the
        /// message becomes Environment.NewLine, so texts kept as escaped strings can carry line
        /// breaks.
        /// </summary>
        private class AlertDialogContent
        {
            public string Caption { get; private set; }

            public string Message { get; private set; }

            public AlertDialogContent(string message)
            {
                Message = ParseMessage(message);
            }

            public AlertDialogContent(string caption, string message)
            {
                Message = ParseMessage(message);
                Caption = caption;
            }

            /// <summary>
            /// Calling Replace on a null message throws NullReferenceException, so every dialog
            /// method here needs a non-null message.
            /// </summary>
            private string ParseMessage(string message)
            {
                return message.Replace("\\n", Environment.NewLine);
            }
        }

        /// <summary>
        /// The OK handler is empty because AlertDialog closes itself after any button click. Being
        /// cancelable, the dialog also closes on the back key.
        /// </summary>
        public static Android.App.AlertDialog ShowAlert(Android.Content.Context context, string message, string caption = "")
        {
            var content = new AlertDialogContent(caption, message);

            if (content.Caption.HasVisibleCharacters())
            {
                var dialog = new Android.App.AlertDialog.Builder(context)
                    .SetMessage(content.Message)
                    .SetTitle(content.Caption)
                    .SetCancelable(true)
                    .SetNeutralButton(Android.Resource.String.Ok, (sender, args) => { })
                    .Show();
                return dialog;
            }
            else
            {
                var dialog = new Android.App.AlertDialog.Builder(context)
                    .SetMessage(message)
                    .SetCancelable(true)
                    .SetNeutralButton(Android.Resource.String.Ok, (sender, args) => { })
                    .Show();
                return dialog;
            }
        }

        /// <summary>
        /// The dismissed action runs on every dismissal: the button (cancelButtonTitle, or OK
        /// when none is given), the back key or a touch outside.
        /// </summary>
        public static Android.App.AlertDialog ShowAlert(Android.Content.Context context, string message, string caption, string cancelButtonTitle, string[] otherButtonTitles, Action dismissedAction)
        {
            var content = new AlertDialogContent(caption, message);
            if (content.Caption.HasVisibleCharacters())
            {
                // A null cancelButtonTitle falls back to the platform OK string, resolved through
                // the context.
                var dialog = new Android.App.AlertDialog.Builder(context)
                    .SetMessage(content.Message)
                    .SetTitle(content.Caption)
                    .SetCancelable(true)
                    .SetNeutralButton(cancelButtonTitle ?? context.GetString(Android.Resource.String.Ok), (sender, args) => { }).Show();

                // The handler is attached after Show. That is early enough because dismissal can
                // only happen later. With no action, no handler is added.
                if (dismissedAction != null)
                {
                    dialog.DismissEvent += (sender, e) =>
                    {
                        dismissedAction();
                    };
                }

                return dialog;
            }
            else
            {
                var dialog = new Android.App.AlertDialog.Builder(context)
                    .SetMessage(message)
                    .SetCancelable(true)
                    .SetNeutralButton(cancelButtonTitle ?? context.GetString(Android.Resource.String.Ok), (sender, args) => { }).Show();

                if (dismissedAction != null)
                {
                    dialog.DismissEvent += (sender, e) =>
                    {
                        dismissedAction();
                    };
                }

                return dialog;
            }
        }

        /// <summary>
        /// Button titles are string resource ids. The negative button is added only for an id above
        /// zero, so passing 0 gives a one-button dialog.
        /// </summary>
        public static Android.App.AlertDialog ShowConfirmation(Android.Content.Context context, string title, string message, int button1TitleResource, int button2TitleResource,
            Action<Android.App.AlertDialog> button1Action, Action<Android.App.AlertDialog> button2Action)
        {
            var content = new AlertDialogContent(title, message);
            // Declared before the builder so the click lambdas can capture it. Show assigns it
            // before any click can arrive, so callbacks receive the shown dialog rather than null.
            Android.App.AlertDialog dialog = null;
            var dialogBuilder = new Android.App.AlertDialog.Builder(context);
            dialogBuilder.SetMessage(content.Message);
            dialogBuilder.SetCancelable(true);
            if (content.Caption.HasVisibleCharacters())
            {
                dialogBuilder.SetTitle(content.Caption);
            }

            // The dialog closes itself after the callback returns, so callbacks need not dismiss
            // it.
            dialogBuilder.SetPositiveButton(button1TitleResource, (sender, args) =>
            {
                button1Action?.Invoke(dialog);
            });

            if (button2TitleResource > 0)
            {
                dialogBuilder.SetNegativeButton(button2TitleResource, (sender, args) =>
                {
                    button2Action?.Invoke(dialog);
                });
            }

            dialog = dialogBuilder.Show();
            return dialog;
        }

        /// <summary>
        /// Same as the resource-id version, except the negative button appears only when
        /// HasVisibleCharacters returns true for button2Title.
        /// </summary>
        public static Android.App.AlertDialog ShowConfirmation(Android.Content.Context context, string title, string message, string button1Title, string button2Title,
            Action<Android.App.AlertDialog> button1Action, Action<Android.App.AlertDialog> button2Action)
        {
            var content = new AlertDialogContent(title, message);
            Android.App.AlertDialog dialog = null;
            var dialogBuilder = new Android.App.AlertDialog.Builder(context);
            dialogBuilder.SetMessage(content.Message);
            dialogBuilder.SetCancelable(true);
            if (content.Caption.HasVisibleCharacters())
            {
                dialogBuilder.SetTitle(content.Caption);
            }

            dialogBuilder.SetPositiveButton(button1Title, (sender, args) =>
            {
                button1Action?.Invoke(dialog);
            });

            if (button2Title.HasVisibleCharacters() == true)
            {
                dialogBuilder.SetNegativeButton(button2Title, (sender, args) =>
                {
                    button2Action?.Invoke(dialog);
                });
            }

            dialog = dialogBuilder.Show();
            return dialog;
        }

        public static Android.App.AlertDialog ShowConfirmation(Android.Content.Context context, string title, string message, string button1Title, string button2Title, Action<Android.App.AlertDialog> button1Action, Action<Android.App.AlertDialog> button2Action, Action<Android.App.AlertDialog> cancelledAction)
        {
            var content = new AlertDialogContent(title, message);
            Android.App.AlertDialog dialog = null;
            var dialogBuilder = new Android.App.AlertDialog.Builder(context);
            dialogBuilder.SetMessage(content.Message);
            dialogBuilder.SetCancelable(true);
            // Cancel fires when the dialog is cancelled, for example by the back key, not when a
            // button is clicked. The listener reads dialog only when it fires, after Show has
            // assigned it.
            dialogBuilder.SetOnCancelListener(new DialogCancelListener(() => { cancelledAction?.Invoke(dialog); }));
            if (content.Caption.HasVisibleCharacters())
            {
                dialogBuilder.SetTitle(content.Caption);
            }

            dialogBuilder.SetPositiveButton(button1Title, (sender, args) =>
            {
                button1Action?.Invoke(dialog);
            });

            if (button2Title.HasVisibleCharacters() == true)
            {
                dialogBuilder.SetNegativeButton(button2Title, (sender, args) =>
                {
                    button2Action?.Invoke(dialog);
                });
            }

            dialog = dialogBuilder.Show();
            return dialog;
        }

        /// <summary>
        /// One button: acceptAction on the button, cancelAction on the back key or a touch outside,
        /// dismissAction when the dialog goes away by neither.
        /// </summary>
        public static Android.App.AlertDialog ShowConfirmation(Android.Content.Context context, string title, string message, string buttonTitle,
            Action<Android.App.AlertDialog> acceptAction, Action<Android.App.AlertDialog> cancelAction, Action<Android.App.AlertDialog> dismissAction)
        {
            // Shared by the three callbacks. Accept and cancel set it before the dismiss handler,
            // which runs after them, so that handler skips dismissAction. Any other way of closing
            // the dialog, such as calling Dismiss in code, leaves it false and runs dismissAction.
            bool answered = false;
            Android.App.AlertDialog dialog = null;
            // Passing null as the second title leaves only the positive button. The wrappers set
            // the answered flag before running the caller's actions.
            dialog = ShowConfirmation(context, title, message, buttonTitle, null,
                (d) => { answered = true; acceptAction?.Invoke(d); }, null, (d) => { answered = true; cancelAction?.Invoke(d); });
            dialog.DismissEvent += (sender, args) => { if (!answered) dismissAction?.Invoke(dialog); };
            return dialog;
        }

        /// <summary>
        /// Buttons map to positive, neutral and negative in that order. The neutral and negative
        /// ones are left out when their titles fail HasVisibleCharacters.
        /// </summary>
        public static Android.App.AlertDialog ShowConfirmation(Android.Content.Context context, string title, string message, string button1Title, string button2Title, string button3Title,
            Action<Android.App.AlertDialog> button1Action, Action<Android.App.AlertDialog> button2Action, Action<Android.App.AlertDialog> button3Action)
        {
            var content = new AlertDialogContent(title, message);
            Android.App.AlertDialog dialog = null;
            var dialogBuilder = new Android.App.AlertDialog.Builder(context);
            dialogBuilder.SetMessage(content.Message);
            dialogBuilder.SetCancelable(true);
            if (content.Caption.HasVisibleCharacters())
            {
                dialogBuilder.SetTitle(content.Caption);
            }

            dialogBuilder.SetPositiveButton(button1Title, (sender, args) =>
            {
                button1Action?.Invoke(dialog);
            });

            if (button2Title.HasVisibleCharacters() == true)
            {
                dialogBuilder.SetNeutralButton(button2Title, (sender, args) =>
                {
                    button2Action?.Invoke(dialog);
                });
            }

            if (button3Title.HasVisibleCharacters() == true)
            {
                dialogBuilder.SetNegativeButton(button3Title, (sender, args) =>
                {
                    button3Action?.Invoke(dialog);
                });
            }

            dialog = dialogBuilder.Show();
            return dialog;
        }

        /// <summary>
        /// The layout must contain an AutoCompleteTextView with id inputTextViewResId. Its text is
        /// read when the first button is clicked, so the callback gets what the user typed. The
        /// second button is a neutral one and receives no text.
        /// </summary>
        public static Android.App.AlertDialog ShowPrompt(Android.Content.Context context, int layoutResId, int inputTextViewResId, string title, string message, string button1Title, string button2Title, Action<Android.App.AlertDialog, string> button1Action, Action<Android.App.AlertDialog> button2Action)
        {
            var content = new AlertDialogContent(title, message);
            Android.App.AlertDialog dialog = null;
            var dialogBuilder = new Android.App.AlertDialog.Builder(context);

            // Inflated without a parent because the dialog supplies the container through SetView.
            var inflater = (Android.Views.LayoutInflater)context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            var dialogView = inflater.Inflate(layoutResId, null);

            dialogBuilder.SetView(dialogView);
            dialogBuilder.SetMessage(content.Message);
            dialogBuilder.SetCancelable(true);

            if (content.Caption.HasVisibleCharacters())
            {
                dialogBuilder.SetTitle(content.Caption);
            }

            dialogBuilder.SetPositiveButton(button1Title, (sender, args) =>
            {
                button1Action?.Invoke(dialog, dialogView.FindViewById<Android.Widget.AutoCompleteTextView>(inputTextViewResId).Text);
            });

            if (button2Title.HasVisibleCharacters() == true)
            {
                dialogBuilder.SetNeutralButton(button2Title, (sender, args) =>
                {
                    button2Action?.Invoke(dialog);
                });
            }

            dialog = dialogBuilder.Show();
            return dialog;
        }

        #region Hud

        /// <summary>
        /// Wraps the shared AndHUD instance. The ShowSpinner overloads do nothing while AndHUD
        /// still has a current dialog, so no spinner is stacked over another HUD dialog.
        /// </summary>
        public static class Hud
        {
            private static bool IsShowing;

            /// <summary>
            /// Closes whatever AndHUD is currently showing, whether a spinner or an error or
            /// success overlay.
            /// </summary>
            public static void Dismiss(Context context)
            {
                AndroidHUD.AndHUD.Shared.Dismiss(context);
            }

            public static void ShowSpinner(Context context)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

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

            public static void ShowSpinner(Context context, string message)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                ShowSpinner(context, message, false);
            }

            /// <summary>
            /// dim picks a black mask, otherwise a clear one. Exceptions from AndHUD are swallowed
            /// here, so a failed show leaves no spinner and raises nothing.
            /// </summary>
            public static void ShowSpinner(Context context, string message, bool dim)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                try
                {
                    AndroidHUD.AndHUD.Shared.Show(context, message, -1, dim ? AndroidHUD.MaskType.Black : AndroidHUD.MaskType.Clear);
                }
                catch (Exception)
                {
                }
            }

            public static void ShowSpinner(Context context, AndroidHUD.MaskType mask)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                ShowSpinner(context, null, mask);
            }

            /// <summary>
            /// Unlike the bool overload, this one lets exceptions from AndHUD reach the caller.
            /// </summary>
            public static void ShowSpinner(Context context, string message, AndroidHUD.MaskType mask)
            {
                if (AndroidHUD.AndHUD.Shared.CurrentDialog != null)
                {
                    return;
                }

                AndroidHUD.AndHUD.Shared.Show(context, message, -1, mask);
            }

            public static void ShowError(Context context)
            {
                ShowError(context, null, false);
            }

            public static void ShowError(Context context, bool dim)
            {
                ShowError(context, null, dim);
            }

            public static void ShowError(Context context, string message)
            {
                ShowError(context, message, false);
            }

            /// <summary>
            /// Shown without checking for a current HUD dialog, and closed by AndHUD after 1.5
            /// seconds. dim picks a black mask, otherwise a clear one.
            /// </summary>
            public static void ShowError(Context context, string message, bool dim)
            {
                AndroidHUD.AndHUD.Shared.ShowError(context, message, maskType: dim ? AndroidHUD.MaskType.Black : AndroidHUD.MaskType.Clear, timeout: TimeSpan.FromSeconds(1.5));
            }

            public static void ShowSuccess(Context context)
            {
                ShowSuccess(context, null, false);
            }

            public static void ShowSuccess(Context context, bool dim)
            {
                ShowSuccess(context, null, dim);
            }

            public static void ShowSuccess(Context context, string message)
            {
                ShowSuccess(context, message, false);
            }

            /// <summary>
            /// Uses the same 1.5-second timeout and mask rule as ShowError.
            /// </summary>
            public static void ShowSuccess(Context context, string message, bool dim)
            {
                AndroidHUD.AndHUD.Shared.ShowSuccess(context, message, maskType: dim ? AndroidHUD.MaskType.Black : AndroidHUD.MaskType.Clear, timeout: TimeSpan.FromSeconds(1.5));
            }
        }
        #endregion

        /// <summary>
        /// Long-duration Material snackbars attached to hostView, which Snackbar.Make uses to find
        /// a parent layout. The Red variants paint the snackbar's own view background.
        /// </summary>
        public static class Snackbar
        {
            public static void Show(Android.Views.View hostView, string message)
            {
                var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(hostView, message, Google.Android.Material.Snackbar.Snackbar.LengthLong);
                snackbar.Show();
            }

            public static void Show(Android.Views.View hostView, string message, string actionText, Action action)
            {
                var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(hostView, message, Google.Android.Material.Snackbar.Snackbar.LengthLong)
                    .SetAction(actionText, view =>
                    {
                        action?.Invoke();
                    });
                snackbar.Show();
            }

            /// <summary>
            /// A delay of 0 shows the snackbar at once on the calling thread. Any other value posts
            /// it to the main looper, so it appears on the UI thread about delayMS milliseconds
            /// later.
            /// </summary>
            public static void Show(Android.Views.View hostView, string message, int delayMS)
            {
                if (delayMS == 0)
                {
                    Show(hostView, message);
                    return;
                }

                new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
                {
                    var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(hostView, message, Google.Android.Material.Snackbar.Snackbar.LengthLong);
                    snackbar.Show();
                }, delayMS);
            }
            public static void ShowRed(Android.Views.View hostView, string message)
            {
                var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(hostView, message, Google.Android.Material.Snackbar.Snackbar.LengthLong);
                // Getting the snackbar.View from the Snackbar object
                var view = snackbar.View;
                // Setting the background color using Color class
                view.SetBackgroundColor(new Color(203, 27, 31)); // red background
                snackbar.Show();
            }

            public static void ShowRed(Android.Views.View hostView, string message, string actionText, Action action)
            {
                var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(hostView, message, Google.Android.Material.Snackbar.Snackbar.LengthLong);
                // The action runs when the user taps the action text. A null action only closes
                // the snackbar.
                snackbar.SetAction(actionText, view =>
                {
                    action?.Invoke();
                })
                ;
                var view = snackbar.View;
                view.SetBackgroundColor(new Color(203, 27, 31));
                snackbar.Show();
            }

            /// <summary>
            /// Same delay rule as Show: 0 calls ShowRed directly, and any other value posts the red
            /// snackbar to the main looper.
            /// </summary>
            public static void ShowRed(Android.Views.View hostView, string message, int delayMS)
            {
                if (delayMS == 0)
                {
                    ShowRed(hostView, message);
                    return;
                }

                new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
                {
                    var snackbar = Google.Android.Material.Snackbar.Snackbar.Make(hostView, message, Google.Android.Material.Snackbar.Snackbar.LengthLong);
                    var view = snackbar.View;
                    view.SetBackgroundColor(new Color(203, 27, 31));
                    snackbar.Show();
                }, delayMS);
            }
        }
    }
}
