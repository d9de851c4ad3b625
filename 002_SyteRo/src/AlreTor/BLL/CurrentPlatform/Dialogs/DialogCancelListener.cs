/*
 * Adapts a .NET Action to Android's dialog cancel listener, so a dialog given this listener runs
 * the action when it is cancelled; a null action does nothing.
 */
using System;
using Android.Content;

namespace AlreTor.BLL.CurrentPlatform.Dialogs
{
    public class DialogCancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
    {
        private Action cancelled;

        public DialogCancelListener(Action cancelled)
        {
            this.cancelled = cancelled;
        }
        public void OnCancel(IDialogInterface dialog)
        {
            cancelled?.Invoke();
        }
    }
}
