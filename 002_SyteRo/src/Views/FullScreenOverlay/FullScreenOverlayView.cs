/*
 * Shows content in a full-screen Android dialog: a remote image, an HTML string in a web view with
 * a button row, or an injected content view. Construction, whether direct or through the static
 * Create and Show helpers, only stores settings and applies window dimming and animation. The
 * visible layout is built the first time the dialog window gains focus, so every setter must be
 * called before that. Touches that no child view consumes, button presses and a content view's
 * timeout are reported through events. Close dismisses the dialog, raises the dismissal events and
 * clears the static IsShowing flag shared by all instances.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using TalreLio.Geometry;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using SyteRo.Classes;
using AlreTor.Analytics.Core;
using SyteRo.Utilities;
using Java.Lang;
using Android.OS;

namespace SyteRo.Views.FullScreenOverlay
{
	public class FullScreenOverlayView : Dialog
	{
/// <summary>
/// Set from the context in every constructor and cleared by CleanUp.
/// </summary>
private Android.App.Activity activity;
		/// <summary>
		/// Type of content that the view based
		/// DefaultDarkBackground will show
		/// </summary>
		public enum ContentType
		{
			ImageUrl,
			EmbeddedImage,
			Webpage,
			HelpContentHtml,
			HelpContentImage,
			HtmlText,
			View
		}

		public enum Layout
		{
			Default,
			AppUpdateNotification,
			Accept
		}

        /// <summary>
        /// Static, so one value is shared by all overlays: it is set true when InitView starts
        /// building, and set false when building fails or Close dismisses.
        /// </summary>
        public static bool IsShowing;
		private ContentType contentType;
		private string source;
		private string baseUrl;
		/// <summary>
		/// Used only for the View content type, where it is placed inside contentView and its
		/// TimedOut event closes the overlay.
		/// </summary>
		private FullScreenOverlayBaseContentView injectedView;
		private string loadingMessage;

		private ExtendedWebView webView;
		private ShinyButton positiveButton, negativeButton;

		/// <summary>
		/// Besides filling the content area, a white value makes ShowLoadingActivity pick the blue
		/// progress wheel.
		/// </summary>
		private Android.Graphics.Color contentBackgroundColor = Android.Graphics.Color.White;
		/// <summary>
		/// Also reused by CreateWebView as the web view's top margin when margins are set.
		/// </summary>
		private int contentBackgroundCornerRadius = AndroidViewExtensions.Pixels(7);
		private Margins margins = new Margins(0);

		private bool windowAnimations = true;

		private RelativeLayout mainView;
		private RelativeLayout contentView;
		private RelativeLayout buttonsContainer;

		/// <summary>
		/// Defines the layout
		/// </summary>
		private Layout layout = Layout.Default;

		/// <summary>
		/// Click, TouchDown and TouchUp are raised from OnTouchEvent; Click is also raised by the
		/// button that ShowContentMessage adds.
		/// </summary>
		public event EventHandler<EventArgs> Click;
		void RaiseClick() { if (Click != null) Click(this, EventArgs.Empty); }

		public event EventHandler<EventArgs> TouchDown;
		void RaiseTouchDown() { if (TouchDown != null) TouchDown(this, EventArgs.Empty); }

		public event EventHandler<EventArgs> TouchUp;
		void RaiseTouchUp() { if (TouchUp != null) TouchUp(this, EventArgs.Empty); }

		public event EventHandler<EventArgs> SourceError;
		void RaiseSourceError() { if (SourceError != null) SourceError(this, EventArgs.Empty); }

		public event EventHandler<EventArgs> PositiveButtonClick;
		public event EventHandler<EventArgs> NegativeButtonClick;
		public event EventHandler<EventArgs> BuildError;
		public event EventHandler<EventArgs> Dismissing;
		public event EventHandler<EventArgs> Dismissed;

		/// <summary>
		/// True only when all four margins are positive; for example Left 10, Top 10, Right 10,
		/// Bottom 0 gives false, and the content area then fills the window with a plain background
		/// instead of a centred rounded panel.
		/// </summary>
		public bool HasMargins { get { return margins != null && (margins.Left > 0 && margins.Top > 0 && margins.Right > 0 && margins.Bottom > 0); } }

		/// <summary>
		/// These setters only store values; they take effect only if called before InitView runs on
		/// first window focus.
		/// </summary>
		public void SetContentType(ContentType contentType)
		{
			this.contentType = contentType;
		}

		public void SetSource(string source)
		{
			this.source = source;
		}

		public void SetMargins(Margins margins)
		{
			this.margins = margins;
		}

		public void SetLayout(Layout l)
		{
			this.layout = l;
		}

		public void SetBaseUrl(string url)
		{
			this.baseUrl = url;
		}

		/// <summary>
		/// Each constructor casts the context to Activity, so passing any other kind of Context
		/// throws InvalidCastException; each one ends with ApplyWindowAttributes.
		/// </summary>
		public FullScreenOverlayView(Android.Content.Context context) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			this.contentType = contentType;
			this.source = source;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, string loadingMessage) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
			this.activity = (Android.App.Activity)context;
			this.contentType = contentType;
			this.source = source;
			this.loadingMessage = loadingMessage;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, Margins margins) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			this.contentType = contentType;
			this.source = source;
			this.margins = margins;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, string loadingMessage, Margins margins) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
			this.activity = (Android.App.Activity)context;
			this.contentType = contentType;
			this.source = source;
			this.loadingMessage = loadingMessage;
			this.margins = margins;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, FullScreenOverlayBaseContentView view) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			this.contentType = contentType;
			this.injectedView = view;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, bool windowAnimations) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			this.windowAnimations = windowAnimations;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, bool windowAnimations) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			this.windowAnimations = windowAnimations;
			this.contentType = contentType;
			this.source = source;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, string loadingMessage, bool windowAnimations) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
			this.activity = (Android.App.Activity)context;
			this.windowAnimations = windowAnimations;
			this.contentType = contentType;
			this.source = source;
			this.loadingMessage = loadingMessage;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, Margins margins, bool windowAnimations) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
this.activity = (Android.App.Activity)context;
			this.windowAnimations = windowAnimations;
			this.contentType = contentType;
			this.source = source;
			this.margins = margins;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, string source, string loadingMessage, Margins margins, bool windowAnimations) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
			this.activity = (Android.App.Activity)context;
			this.windowAnimations = windowAnimations;
			this.contentType = contentType;
			this.source = source;
			this.loadingMessage = loadingMessage;
			this.margins = margins;
			ApplyWindowAttributes();
		}

		public FullScreenOverlayView(Android.Content.Context context, ContentType contentType, FullScreenOverlayBaseContentView view, bool windowAnimations) : 
			base(context, Resource.Style.FullScreenOverlayViewTheme) 
		{
			this.activity = (Android.App.Activity)context;
			this.windowAnimations = windowAnimations;
			this.contentType = contentType;
			this.injectedView = view;
			ApplyWindowAttributes();
		}

		/// <summary>
		/// Called to clean up references made here
		/// </summary>
		/// <remarks>
		/// Call this method when the view isn't needed
		/// </remarks>
		public void CleanUp()
		{
			// Drops the stored Activity reference; the dialog itself is not dismissed here.
			activity = null;
		}
        
		/// <summary>
		/// Returns an instance that is not yet shown, so the caller can set content type, source
		/// and layout before calling Show.
		/// </summary>
		public static FullScreenOverlayView Create(Android.Content.Context context)
		{
			var view = new FullScreenOverlayView(context);
			return view;
		}

		/// <summary>
		/// Creates and shows a new instance
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="contentType">Type.</param>
		/// <param name="source">Source.</param>
		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, string source)
		{
			var view = new FullScreenOverlayView(context, contentType, source);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, string source, string loadingMessage)
		{
			var view = new FullScreenOverlayView(context, contentType, source, loadingMessage);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, string loadingMessage)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, loadingMessage);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, Margins margins)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, margins);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, string loadingMessage, Margins margins)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, loadingMessage, margins);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, FullScreenOverlayBaseContentView view)
		{
			var v = new FullScreenOverlayView(context, contentType, view);
			v.Show();
			return v;
		}

		public static FullScreenOverlayView Create(Android.Content.Context context, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, windowAnimations);
			return view;
		}

		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, string source, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, contentType, source, windowAnimations);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, string source, string loadingMessage, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, contentType, source, loadingMessage, windowAnimations);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, windowAnimations);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, string loadingMessage, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, loadingMessage, windowAnimations);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, Margins margins, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, margins, windowAnimations);
			view.Show();
			return view;
		}

		public static FullScreenOverlayView ShowHelpContentHtml(Android.Content.Context context, string pageId, string loadingMessage, Margins margins, bool windowAnimations)
		{
			var view = new FullScreenOverlayView(context, ContentType.HelpContentHtml, pageId, loadingMessage, margins, windowAnimations);
			view.Show();
			return view;
		}

		/// <summary>
		/// With delayed true, the instance is returned at once and Show runs 150 ms later on the
		/// main looper, so the caller receives an overlay that is not yet showing; with false, it
		/// is shown before returning.
		/// </summary>
		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, FullScreenOverlayBaseContentView view, bool windowAnimations, bool delayed)
		{
			FullScreenOverlayView v = null;

			if (delayed)
			{
				v = new FullScreenOverlayView(context, contentType, view, windowAnimations);
				new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() => {
					v.Show();
				}, 150);
			}
			else
			{
				v = new FullScreenOverlayView(context, contentType, view, windowAnimations);
				v.Show();
			}

			return v;
		}

		public static FullScreenOverlayView Show(Android.Content.Context context, ContentType contentType, FullScreenOverlayBaseContentView view, bool windowAnimations)
		{
			var v = new FullScreenOverlayView(context, contentType, view, windowAnimations);
			v.Show();
			return v;
		}

		#region CORE
		/// <summary>
		/// Colours the status bar and sets a 32-bit RGBA window format; any exception is logged and
		/// ignored so the dialog still opens.
		/// </summary>
		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			try
			{
				UIHelper.OSStatusBar.Colorize(Window, new Android.Graphics.Color(44, 44, 43));
				Window.SetFormat(Android.Graphics.Format.Rgba8888);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);

			// mainView stays null until InitView assigns it, so this check keeps later focus
			// changes from building the layout a second time.
			if (hasFocus && mainView == null)
			{
				// Runs the first time the window gains focus, not on later focus changes.
				InitView();
			}
		}

		/// <summary>
		/// Only touches that no child view consumes reach here. Down raises TouchDown; Up raises
		/// TouchUp and then Click. Both are reported as handled, while other actions such as Move
		/// go to the base Dialog.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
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
		/// Called from every constructor, where Window may not be ready yet; if it or its
		/// attributes are null, the method reschedules itself 100 ms later on a Handler for the
		/// current thread and returns.
		/// </summary>
		private void ApplyWindowAttributes()
		{
			var tryCounter = 0;
			try {
				tryCounter++;

				if (Window == null || Window.Attributes == null) {
					new Handler().PostDelayed(() => ApplyWindowAttributes(), 100);

					return;
				}

				WindowManagerLayoutParams lp = Window.Attributes;
				// Assigning rather than combining replaces any flags already set, leaving only
				// DimBehind.
				lp.Flags = WindowManagerFlags.DimBehind;

				// The dialog open and close animation is applied only when windowAnimations is
				// true, which is the default.
				if (windowAnimations) {
					lp.WindowAnimations = Android.Resource.Style.AnimationDialog;
				}
                
				// Dims whatever is behind the dialog to half strength.
				lp.DimAmount = 0.5F;
			} catch (System.Exception) {
				// After an exception, another attempt is scheduled 100 ms later.
				if (tryCounter < 3) {
					new Handler().PostDelayed(() => ApplyWindowAttributes(), 100);
				}
			}
		}
		#endregion

		#region VIEW
		/// <summary>
		/// Runs once from OnWindowFocusChanged. The full-window mainView is created and attached
		/// first, because CreateContentView adds contentView into it.
		/// </summary>
		private void InitView()
		{
			try
			{
                IsShowing = true;

				mainView = new RelativeLayout(Context);
				// An empty handler still makes the layout clickable, so it consumes touches that
				// land on it.
				mainView.Click += delegate
				{
				};
				AddContentView(mainView, new ViewGroup.LayoutParams(LP.MatchParent, LP.MatchParent));

				// Only ImageUrl, HtmlText and View build content here; any other type leaves
				// mainView empty.
				switch (contentType)
				{
				case ContentType.ImageUrl:
					var imageView = new ImageView(Context);
					imageView.SetScaleType(ImageView.ScaleType.FitXy);
					// The image is attached as a second full-window content view only once loading
					// succeeds; the failure callback is empty.
					imageView.LoadFromUrlAsync(source, () => AddContentView(imageView, new ViewGroup.LayoutParams(LP.MatchParent, LP.MatchParent)), () => { });

					// Tracks the page as FullScreenOverlay/ImageUrl/ followed by the image URL.
					GATrack(source);
					break;
				case ContentType.HtmlText:
					// The order matters: contentView must exist before buttons are added to it,
					// and CreateButtons must come before CreateWebView because the web view is
					// placed above buttonsContainer by its Id.
					CreateContentView();
					CreateButtons();
					CreateWebView(source, this.baseUrl, true);

					// The subname is the layout name, for example
					// FullScreenOverlay/HtmlText/Accept.
					GATrack(layout.ToString());
					break;
				case ContentType.View:
					CreateContentView();
					contentView.AddView(injectedView);

					// A timeout closes without fading, raising Dismissing and then Dismissed.
					injectedView.TimedOut += delegate
					{
						Close();
					};

					// Uses the runtime type name of the injected view, so each subclass gets its
					// own page name.
					GATrack(injectedView.GetType().Name);
					break;
				}
			}
			catch (IllegalStateException ex)
			{
                // Either failure is logged, the shared flag is reset, and the dialog is closed
                // through Close, which raises Dismissing and Dismissed.
                Console.WriteLine("FullScreenOverlayView Java.Lang.IllegalStateException -> " + ex.Message);
                IsShowing = false;
				Close();
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("FullScreenOverlayView Exception -> " + ex.Message);
                IsShowing = false;
				Close();
			}
		}

		/// <summary>
		/// Builds contentView inside mainView. With margins, it becomes a centred, inset panel
		/// backed by a rounded rectangle of contentBackgroundColor; without them, it fills the
		/// window with that colour.
		/// </summary>
		private void CreateContentView()
		{
			contentView = new RelativeLayout(Context);
			// Centre gravity is applied only when the OS major version reported by the global
			// instance is above 4.
			if (TalreLio.Global.Instance.OSVersion.Major > 4)
			{
				contentView.SetGravity(GravityFlags.Center);
			}
			contentView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

			if (HasMargins)
			{
				// The rounded rectangle is added as the first child, so views added later draw on
				// top of it.
				var rounded = UIHelper.Graphics.CreateRoundedRect(Context, LP.MatchParent, LP.MatchParent, contentBackgroundCornerRadius, contentBackgroundColor);
				(contentView.LayoutParameters as RelativeLayout.LayoutParams).With((lp) => {
					lp.SetMargins(margins.Left, margins.Top, margins.Right, margins.Bottom);
					lp.AddRule(LayoutRules.CenterInParent);
				});

				contentView.AddView(rounded);
			}
			else
			{
				contentView.SetBackgroundColor(contentBackgroundColor);
			}

			mainView.AddView(contentView);
		}

		/// <summary>
		/// Builds the bottom button row inside contentView for the current layout; the row starts
		/// fully transparent and fades in over 250 ms once it is added.
		/// </summary>
		private void CreateButtons()
		{
			var margin = AndroidViewExtensions.Pixels(15);

			buttonsContainer = new RelativeLayout(Context);
			buttonsContainer.SetGravity(GravityFlags.Center);
			// CreateWebView places the web view above this view through this Id, so it must be set
			// before that call and stay unique among contentView's children.
			buttonsContainer.Id = 1;
			buttonsContainer.SetAlpha(0.0f);
			buttonsContainer.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
			(buttonsContainer.LayoutParameters as RelativeLayout.LayoutParams).With((lp) => {
				lp.AddRule(LayoutRules.AlignParentBottom);
				lp.TopMargin = margin;
				lp.BottomMargin = margin;
			});

			var buttonWidth = AndroidViewExtensions.Pixels(150);
			var buttonHeight = AndroidViewExtensions.Pixels(40);

			// Layouts without a case here, such as AppUpdateNotification, leave the row empty.
			switch (layout) {
			case Layout.Default:
				// Default shows one centred "Luk" button that raises NegativeButtonClick; closing
				// the overlay is left to the subscriber.
				negativeButton = new ShinyButton(Context, "Luk", 17);
				buttonsContainer.AddView(negativeButton);
				(negativeButton.LayoutParameters as RelativeLayout.LayoutParams).With((lp) => {
					lp.AddRule(LayoutRules.CenterInParent);
				});
				negativeButton.Click += delegate { this.NegativeButtonClick.Raise(this); };

				if (TalreLio.Global.Instance.OSVersion.Major > 4)
				{
					negativeButton.SetGravity (GravityFlags.Center);
				}
				break;
			case Layout.Accept:
				// This is half the screen width less one and a half margins, rounded down; for
				// example, with a 1080 px display and a 45 px margin: 540 − floor(67.5) = 473.
				var eachWidth = GlobalUI.Instance.Display.Metrics.WidthPixels / 2 - System.Math.Floor(1.5 * margin).ToInt();

				positiveButton = new ShinyButton(Context, "Accepter", 17);
				// Gives the positive button its own Id within the row.
				positiveButton.Id = 2;
				buttonsContainer.AddView(positiveButton);
				(positiveButton.LayoutParameters as RelativeLayout.LayoutParams).With((lp) => {
					lp.LeftMargin = margin;
				});
				positiveButton.Click += delegate { this.PositiveButtonClick.Raise(this); };

				if (TalreLio.Global.Instance.OSVersion.Major > 4)
				{
					positiveButton.SetGravity(GravityFlags.Center);
				}

				// "Annuller" is pinned to the right edge while "Accepter" keeps the left margin,
				// so the two buttons sit at opposite ends of the row.
				negativeButton = new ShinyButton(Context, "Annuller", 17);
				buttonsContainer.AddView(negativeButton);
				(negativeButton.LayoutParameters as RelativeLayout.LayoutParams).With((lp) => {
					lp.AddRule(LayoutRules.AlignParentRight);
					lp.RightMargin = margin;
				});
				negativeButton.Click += delegate { this.NegativeButtonClick.Raise(this); };

				if (TalreLio.Global.Instance.OSVersion.Major > 4)
				{
					negativeButton.SetGravity(GravityFlags.Center);
				}
				break;
			};

			contentView.AddView(buttonsContainer);
			buttonsContainer.FadeInFull(250);
		}

		/// <summary>
		/// Adds a web view that fills contentView and loads the HTML string directly, using the
		/// given base URL so that relative links and resources resolve against it; the history URL
		/// is empty. Any exception is logged and reported through BuildError.
		/// </summary>
		private void CreateWebView(string html, string baseurl = "", bool alignAboveButtons = true)
		{
			try
			{
				webView = new ExtendedWebView(Context);
				webView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

				// Requires CreateButtons to have run, since buttonsContainer is read here.
				if (alignAboveButtons)
				{
					(webView.LayoutParameters as RelativeLayout.LayoutParams)
						.AddRule(LayoutRules.Above, buttonsContainer.Id);
				}

				contentView.AddView(webView);
				var webSettings = webView.Settings;
				webSettings.DefaultTextEncodingName = "utf-8";
				// JavaScript and file access are enabled and plugins are turned off for the loaded
				// page.
				webSettings.JavaScriptEnabled = true;
				webSettings.SetPluginState(WebSettings.PluginState.Off);
				webSettings.AllowFileAccess = true;
				webView.LoadDataWithBaseURL(baseurl, html, "text/html", "utf-8", "");

				// With margins, the web view is pushed down by the corner radius (7 dp by
				// default), so its top edge sits below the panel's rounded corners.
				if (HasMargins)
				{
					(webView.LayoutParameters as RelativeLayout.LayoutParams).With((lp) => {
						lp.TopMargin = (contentBackgroundCornerRadius);
					});
				}
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex.Message);
				this.BuildError.Raise(this);
			}
		}

		/// <summary>
		/// Enables the positive button only when the web view reports that it is scrolled to the
		/// end, and disables it otherwise. The Default layout has no positive button, so nothing
		/// changes there. webView must already be built.
		/// </summary>
		private void EvalButtonsEnabled()
		{
			if (webView.ScrolledToEnd)
			{
				if (positiveButton != null)
					positiveButton.Enable();
			}
			else
			{
				if (positiveButton != null)
					positiveButton.Disable();
			}
		}

        /// <summary>
        /// Raises Dismissing before dismissing without a fade; calling Close(bool) directly skips
        /// Dismissing.
        /// </summary>
        public void Close()
        {
			Dismissing.Raise(this);

			Close(false);
        }

		public void Close(bool fade)
		{
			// The fade needs contentView, so overlays without one, such as ImageUrl, dismiss at
			// once even when fade is true.
			if (fade && contentView != null)
			{
				contentView.FadeOutFull(250);
				// Dismisses 500 ms after the 250 ms fade starts, then raises Dismissed and clears
				// IsShowing.
				contentView.PostDelayed(() => 
				{
						Dismiss();
						Dismissed.Raise(this);

                        IsShowing = false;
				}, 500);
			}
			else
			{
				Dismiss();
				Dismissed.Raise(this);

				IsShowing = false;
			}
		}

		/// <summary>
		/// Adds a centred progress wheel to contentView: blue on a white background and orange
		/// otherwise. Nothing happens if contentView does not exist yet.
		/// </summary>
		private void ShowLoadingActivity()
		{
			if (contentView != null)
			{
				if (this.contentBackgroundColor == Color.White)
				{
					contentView.StartProgress(ProgressView.WheelColor.Blue).With(p => (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent));
				}
				else
				{
					contentView.StartProgress(ProgressView.WheelColor.Orange).With(p => (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent));
				}
			}
		}

        private void HideLoadingActivity()
		{
			if (contentView != null)
			{
				contentView.StopProgress();
			}
		}

		private void ShowContentUnavailabe()
		{
			ShowContentMessage("Indholdet er ikke tilgængeligt");
		}

		private void ShowContentLoadError()
		{
			ShowContentMessage("Indholdet kunne ikke hentes");
		}

		/// <summary>
		/// Replaces the progress wheel with a vertically centred message and a "Luk" button 110 dp
		/// below the container's top. The button raises Click rather than closing, so a Click
		/// subscriber must close the overlay. contentView must already exist.
		/// </summary>
		private void ShowContentMessage(string message)
		{
			HideLoadingActivity();

			var container = new RelativeLayout(Context);
			container.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
			(container.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.AddRule(LayoutRules.CenterVertical));
			contentView.AddView(container);
			
			var messageLabel = UIHelper.TextViewFactory.Create(Context, message, 0, 0, LP.MatchParent, Color.DarkGray, 16, true, GravityFlags.Center);
			(messageLabel.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
			messageLabel.Id = 50002;
			container.AddView(messageLabel);

			var btn = new ShinyButton(Context, "Luk", 17);
			(btn.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
				lp.AddRule(LayoutRules.CenterHorizontal);
				lp.TopMargin = AndroidViewExtensions.Pixels(110);
			});
			btn.Click += delegate
			{
				Click.Raise(this);
			};
			container.AddView(btn);
		}

		/// <summary>
		/// Sends a page view named FullScreenOverlay/{content type}/{subname}. A tracking exception
		/// is logged and ignored, so it never interrupts building the view.
		/// </summary>
		private void GATrack(string subname)
		{
			try {
				AppAnalyticsTracker.TrackPageView(string.Format("FullScreenOverlay/{0}/{1}", this.contentType, subname), null);
			} catch (System.Exception exc) {
				System.Console.WriteLine(exc.Message);
			}
		}
		#endregion
	}
}
