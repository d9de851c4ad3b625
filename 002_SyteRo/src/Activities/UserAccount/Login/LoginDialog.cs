/*
 * Hosts a MultiLoginView in a themed Android dialog and turns touches on the dialog into events.
 * The view is built the first time the window gains focus, and ViewLoaded is raised then. Until
 * that happens, LoginView is null, so callers should wait for ViewLoaded before using it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
namespace SyteRo.Activities.UserAccount.Login
{
	public class LoginDialog : Dialog
	{
		public MultiLoginView LoginView;
		Activity activity;
		/// <summary>
		/// Set only after InitView succeeds, so a failed build is retried on the next focus gain.
		/// </summary>
		bool didInit;

		#region Events

		public event EventHandler<EventArgs> Click;

		void RaiseClick()
		{
			if(Click != null)
				Click(this, EventArgs.Empty);
		}

		public event EventHandler<EventArgs> TouchDown;

		void RaiseTouchDown()
		{
			if(TouchDown != null)
				TouchDown(this, EventArgs.Empty);
		}

		public event EventHandler<EventArgs> TouchUp;

		void RaiseTouchUp()
		{
			if(TouchUp != null)
				TouchUp(this, EventArgs.Empty);
		}

		public event EventHandler<EventArgs> Dismissing;
		public event EventHandler<EventArgs> Dismissed;
		public event EventHandler<EventArgs> ViewLoaded;

		#endregion

		public LoginDialog(Activity activity)
			: base(activity, Resource.Style.SSDialog)
		{
			this.activity = activity;

			ApplyWindowAttributes();
		}

		/// <summary>
		/// Colours the status bar and switches the window to 32-bit RGBA. Any exception is logged
		/// and not rethrown.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			try {
				SyteRo.Helper.UIHelper.OSStatusBar.Colorize(Window);
				Window.SetFormat(Format.Rgba8888);
			} catch(Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);



			// Builds the view lazily at first focus rather than in OnCreate, and does so only
			// once.
			if(hasFocus && !didInit)
				InitView();
		}

		/// <summary>
		/// Consumes Down and Up so that the base class sees only other actions.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			switch(e.Action) {
				case MotionEventActions.Down:
					RaiseTouchDown();
					return true;

				// TouchUp is raised before Click, so TouchUp handlers always run first.
				case MotionEventActions.Up:
					RaiseTouchUp();
					RaiseClick();
					return true;
			}

			return base.OnTouchEvent(e);
		}

		void ApplyWindowAttributes()
		{
			var attribs = this.Window.Attributes;

			attribs.WindowAnimations = Android.Resource.Style.AnimationDialog;
		}

		void InitView()
		{
			try {
				LoginView = new MultiLoginView(activity);
				AddContentView(LoginView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
				// Raised before didInit is set. Subscribers can already use LoginView here.
				if(ViewLoaded != null)
					ViewLoaded(this, EventArgs.Empty);

				didInit = true;
			} catch(Exception ex) {
				Console.WriteLine("Excption in LoginDialog.InitView -> " + ex.Message);
			}

		}
	}
}
