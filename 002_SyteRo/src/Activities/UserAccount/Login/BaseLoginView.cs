/*
 * Provides the shared base for login views, which are Android RelativeLayouts. Subclasses report
 * progress by calling the protected Raise methods, and each method fires its event only when a
 * handler is attached. Listeners can read ActionAfterDismiss to learn what should follow after the
 * view is dismissed.
 */
using System;

using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

using SyteRo.Helper;
using TalreLio.DAL.WebService.AppService;

namespace SyteRo.Activities.UserAccount.Login
{
    public class BaseLoginView : RelativeLayout
    {
        public event EventHandler<EventArgs> LoginStarted;
        protected void RaiseLoginStarted()
        {
            if (LoginStarted != null)
                LoginStarted.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler<EventArgs> LoginComplete;
        protected void RaiseLoginComplete()
        {
            if (LoginComplete != null)
                LoginComplete.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler<EventArgs> LoginFailed;
        protected void RaiseLoginFailed()
        {
            if (LoginFailed != null)
                LoginFailed.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler<EventArgs> Close;
        /// <summary>
        /// CleanUp runs before Close fires, so subclasses release their resources before listeners
        /// react. Both steps are skipped when no Close handler is attached.
        /// </summary>
        protected void RaiseClose()
        {
            if (Close != null)
            {
                CleanUp();
                Close.Invoke(this, EventArgs.Empty);
            }
        }
        public DismissAction ActionAfterDismiss = DismissAction.None;
        public enum DismissAction
        {
            None,
            LoggedIn,
            ForgotCredentials,
            ResetPassword,
            CreateAccount
        }
        public enum LoginType { Normal, ExistingRemembered, NewAccount }
        public enum ViewID { LoginTypeSelection, BasicLogin, SupplyCredentials }
        public BaseLoginView(Context context) : base(context) { }
        public virtual void CleanUp()
        {
        }
    }
}
