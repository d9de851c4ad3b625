/*
 * Adapts a .NET Action to Android's dialog dismiss listener, running it on every dismissal of the
 * dialog; a null action does nothing.
 */
using System;
using Android.Content;

namespace AlreTor.BLL.CurrentPlatform.Dialogs
{
    public class DialogDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
    {
        private Action dismissed;

        public DialogDismissListener(Action dismissed)
        {
            this.dismissed = dismissed;
        }
        public void OnDismiss(IDialogInterface dialog)
        {
            dismissed?.Invoke();
        }
    }
}
