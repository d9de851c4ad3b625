/*
 * Shows the login UI either as a LoginDialog or as a popup window created by DialogHelper, and
 * routes the dismiss action chosen in the login view to caller-supplied callbacks. When a
 * confirmationTask is given, Present first shows a Danish alert, and only its positive button
 * opens the dialog. The login view's Close event triggers a handler that runs the callback for
 * LoggedIn, CreateAccount or ForgotCredentials. The handler then schedules teardown 1500 ms later;
 * teardown unhooks Close, cleans up the view, and dismisses and disposes the window.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using SyteRo.Helper;
using TalreLio;
namespace SyteRo.Activities.UserAccount.Login
{
	public class LoginPresenter
	{
		/// <summary>
		/// Static and shared by every presenter, so opening a new dialog replaces the reference
		/// that FinalizeLoginDialog acts on.
		/// </summary>
		public static LoginDialog Dialog;

		private Activity context;

		private string confirmationTask;

		View hostView;
		BaseLoginView loginView;

		Action loggedInAction;

		Action createAccountAction;

		Action forgotCredentialsAction;

		Action incompleteUserAction;

		public LoginPresenter(Activity context, string confirmationTask, Action loggedInAction, Action createAccountAction, Action forgotCredentialsAction)
		{
			this.context = context;
			this.confirmationTask = confirmationTask;
			this.loggedInAction = loggedInAction;
			this.createAccountAction = createAccountAction;
			this.forgotCredentialsAction = forgotCredentialsAction;
		}

		public LoginPresenter(Activity context, string confirmationTask, Action loggedInAction)
		{
			this.context = context;
			this.confirmationTask = confirmationTask;
			this.loggedInAction = loggedInAction;
		}

		public LoginPresenter(Activity context, Action loggedInAction, Action createAccountAction, Action forgotCredentialsAction)
		{
			this.context = context;
			
			this.loggedInAction = loggedInAction;
			this.createAccountAction = createAccountAction;
			this.forgotCredentialsAction = forgotCredentialsAction;
		}

		public LoginPresenter(Activity context, Action loggedInAction)
		{
			this.context = context;
			this.loggedInAction = loggedInAction;
		}

		public static LoginPresenter Present(Activity context, string confirmationTask, Action loggedInAction)
		{
			var presenter = new LoginPresenter(context, confirmationTask, loggedInAction);
			presenter.Present();

			return presenter;
		}

		/// <summary>
		/// Skips the confirmation alert and opens the login dialog directly.
		/// </summary>
		public static LoginPresenter Present(Activity context, Action loggedInAction)
		{
			var presenter = new LoginPresenter(context, loggedInAction);
			presenter.PresentLoginDialog();

			return presenter;
		}

		public void Present()
		{
			PresentLoginConfirmationDialog();
		}

		/// <summary>
		/// Tears down at once and runs no callback.
		/// </summary>
		public void Dismiss()
		{
			FinalizeLoginDialog();
		}

		void PresentLoginConfirmationDialog()
		{
			var title = "Login";
			var body = $"Du skal være logget ind for at {confirmationTask}";
			var builder = new AlertDialog.Builder(context);

			// Choosing Annuller, or cancelling with back, only logs; no callback runs.
			builder.SetMessage(body)
				.SetTitle(title)
				.SetCancelable(true)
				.SetPositiveButton("Log ind", (oo, ee) => { PresentLoginDialog(); })
				.SetNegativeButton("Annuller", (oo, ee) => { Console.WriteLine("Login cancelled"); });

			var alertDialog = builder.Create();
			alertDialog.Show();
		}

		#region - Login - PopupWindow

		void PresentLoginView()
		{
			try {
				// DialogHelper fills loginView through the out parameter, so Close can be hooked
				// only after this call returns.
				GlobalUI.Instance.PopupWindow = DialogHelper.ShowLoginPopupWindow(context, hostView, out loginView);
				loginView.Close += Handle_LoginView_Close;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void Handle_LoginView_Close (object sender, EventArgs e)
		{
			LoginView_DismissEventsEvent(null, null);
		}

		void LoginView_DismissEventsEvent(object sender, EventArgs e)
		{
			// Any dismiss action other than LoggedIn, CreateAccount or ForgotCredentials runs no
			// callback, but cleanup is still scheduled.
			switch(loginView.ActionAfterDismiss) {
				case BaseLoginView.DismissAction.LoggedIn:
					if(loggedInAction != null)
						loggedInAction();
					break;
				// In the popup path, CreateAccount always opens CreateUserAccountActivity and
				// ignores createAccountAction.
				case BaseLoginView.DismissAction.CreateAccount:

					var intent = new Intent(context, typeof(CreateUserAccountActivity));
					intent.PutExtra("fromTab", 0);
					context.StartActivity(intent);
					break;
				case BaseLoginView.DismissAction.ForgotCredentials:
					if(forgotCredentialsAction != null)
						forgotCredentialsAction();
					break;
			}

			// The callback above has already run by now. Teardown is posted to this thread's
			// looper 1500 ms later.
			new Handler().PostDelayed(() => {
					FinalizeLoginView();
				},

				1500);
		}

		void FinalizeLoginView()
		{
			try {
				loginView.Close -= Handle_LoginView_Close;
				loginView.CleanUp();

				// Unhooks the dismiss handler before Dismiss so that it cannot run again, then
				// clears the shared popup.
				GlobalUI.Instance.With(gi => {
					gi.PopupWindow.DismissEvent -= LoginView_DismissEventsEvent;
					gi.PopupWindow.Dismiss();
					gi.PopupWindow.Dispose();
					gi.PopupWindow = null;
				});

			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}
		#endregion

		#region - Login - Dialog

		void PresentLoginDialog()
		{
			try {
				Dialog = new LoginDialog(context);
				// LoginView exists only after the dialog first gains focus, so Close is hooked
				// from ViewLoaded instead of here.
				Dialog.ViewLoaded += (a, b) => {
					Dialog.LoginView.Close += Handle_LoginDialog_Close;
				};

				Dialog.Show();
			} catch(Exception ex) {
				Console.WriteLine(ex.Message);
			}

		}

		void Handle_LoginDialog_Close (object sender, EventArgs e)
		{
			LoginDialog_DismissEventsEvent(null, null);
		}

		void LoginDialog_DismissEventsEvent(object sender, EventArgs e)
		{
			switch(Dialog.LoginView.ActionAfterDismiss) {
				case BaseLoginView.DismissAction.LoggedIn:
					if(loggedInAction != null)
						loggedInAction();
					break;

				// A supplied createAccountAction takes precedence. Otherwise
				// CreateUserAccountActivity is started with fromTab set to 0.
				case BaseLoginView.DismissAction.CreateAccount:
					if(createAccountAction != null) {
						createAccountAction();
					} else {
						var intent = new Intent(context, typeof(CreateUserAccountActivity));
						intent.PutExtra("fromTab", 0);
						context.StartActivity(intent);
					}
					break;

				case BaseLoginView.DismissAction.ForgotCredentials:
					if(forgotCredentialsAction != null)
						forgotCredentialsAction();
					break;
			}

			new Handler().PostDelayed(() => {
					FinalizeLoginDialog();
				},

				1500);
		}

		void FinalizeLoginDialog()
		{
			try {
				// Once Dialog is cleared, a second Dismiss or a second finalize does nothing.
				if(Dialog == null)
					return;
				Dialog.LoginView.Close -= Handle_LoginDialog_Close;
				Dialog.LoginView.CleanUp();
				Dialog.Dismiss();
				Dialog.Dispose();
				Dialog = null;

			} catch(Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}
		#endregion
	}
}
