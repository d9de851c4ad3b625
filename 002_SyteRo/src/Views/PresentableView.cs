using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace SyteRo.Views
{
    /// <summary>
    /// A full-screen dialog whose content is built on its first window focus. After inflating the
    /// PresentableView layout, it calls InitView, which raises ViewLoaded. Subclasses override
    /// InitView to fill contentLayout. Touches are turned into TouchDown, TouchUp and Click events.
    /// Back and Close both dismiss the dialog and raise Dismissed.
    /// </summary>
    class PresentableView : Dialog
    {
        public View HostView {
            get;
            set;
        }

        public event EventHandler<EventArgs> Click;

        private void RaiseClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> TouchDown;

        private void RaiseTouchDown()
        {
            if (TouchDown != null)
                TouchDown(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> TouchUp;

        private void RaiseTouchUp()
        {
            if (TouchUp != null)
                TouchUp(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> Dismissed;

        public event EventHandler<EventArgs> ViewLoaded;

        protected RelativeLayout contentLayout;

        /// <summary>
        /// Routes the Back key through Close so that Dismissed is raised. Returning true consumes
        /// Back; other keys return false and get default handling.
        /// </summary>
        private class KeyListener : Object, IDialogInterfaceOnKeyListener
        {
            PresentableView dialog;

            public KeyListener(PresentableView dialog)
            {
                this.dialog = dialog;
            }

            public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
            {
                if (keyCode == Keycode.Back)
                {
                    this.dialog.Close();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// NextControlId increments before returning, so the first id it hands out is 201.
        /// </summary>
        protected int controlId = 200;
        /// <summary>
        /// Makes sure the layout is inflated only once, even though window focus can change many
        /// times.
        /// </summary>
        private bool viewInitialized;
        /// <summary>
        /// Stored for subclasses. The constructors without onCancel set it to null.
        /// </summary>
        protected Action onSubmit;
        protected Action onCancel;

        public PresentableView(Context context, Action onSubmit, Action onCancel) : base(context, Resource.Style.Theme_Dialog_Fullscreen)
        {
            this.onSubmit = onSubmit;
            this.onCancel = onCancel;
            ApplyWindowAttributes();
        }

        public PresentableView(Context context, string title, Action onSubmit, Action onCancel) : base(context, Resource.Style.Theme_Dialog_Fullscreen)
        {
            this.onSubmit = onSubmit;
            this.onCancel = onCancel;
            ApplyWindowAttributes();
        }

        public PresentableView(Context context, Action onSubmit) : base(context, Resource.Style.Theme_Dialog_Fullscreen)
        {
            this.onSubmit = onSubmit;
            onCancel = null;
            ApplyWindowAttributes();
        }

        public PresentableView(Context context, string title, Action onSubmit) : base(context, Resource.Style.Theme_Dialog_Fullscreen)
        {
            this.onSubmit = onSubmit;
            onCancel = null;
            ApplyWindowAttributes();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
			// Status bar coloring and pixel format are set inside a try, so a failure there is
			// only logged. The key listener below is still installed.
			try
			{
                SyteRo.Helper.UIHelper.OSStatusBar.Colorize(this.Window);

                Window.SetFormat(Android.Graphics.Format.Rgba8888);
			}
			catch (Exception ex)
			{
                System.Console.WriteLine(ex.Message);
			}

            SetOnKeyListener(new KeyListener(this));
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            // The content is built on the first focus, not in OnCreate. Until then, contentLayout
            // is null.
            if (hasFocus && !viewInitialized)
            {
                var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                var view = inflater.Inflate(Resource.Layout.PresentableView, null);
                contentLayout = view.FindViewById<RelativeLayout>(Resource.Id.ContentLayout);

                // The inflated view fills the whole dialog window.
                AddContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                InitView();

                viewInitialized = true;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Returning true on Down keeps the rest of the gesture coming to this dialog. On Up,
            // TouchUp fires and then Click, so every release counts as a click. Any other action
            // goes to the base handler.
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    RaiseTouchDown();
                    return true;
                case MotionEventActions.Up:
                    RaiseTouchUp();
                    RaiseClick();
                    return true;
                default:
                    return base.OnTouchEvent(e);
            }
        }

        /// <summary>
        /// Sets the dialog animation style on the window attributes while the dialog is being
        /// constructed.
        /// </summary>
        private void ApplyWindowAttributes()
        {
            var attributes = Window.Attributes;
            attributes.WindowAnimations = Android.Resource.Style.AnimationDialog;
        }

        protected int NextControlId()
        {
            controlId++;
            return controlId;
        }

        /// <summary>
        /// Dismisses first, then raises Dismissed, so handlers run after the dialog is closed.
        /// </summary>
        public virtual void Close()
        {
            Dismiss();

            if (Dismissed != null)
                Dismissed(this, EventArgs.Empty);
        }

        /// <summary>
        /// An override that does not call base will not raise ViewLoaded.
        /// </summary>
        protected virtual void InitView()
        {
            if (ViewLoaded != null)
                ViewLoaded(this, EventArgs.Empty);
        }
    }
}
