/*
 * Provides a shared base for the app's screens: it builds the action-bar layout, adds navigation
 * buttons, manages progress, sub-header and no-result views, and answers ReactiveUI interactions
 * with dialogs, toasts and a spinner. OnCreate must run first, because it sets the ActionBarHeader
 * layout and captures ContentLayout, which the sub-header and message helpers add views into.
 * Interaction handlers are registered in OnResume and disposed in OnPause, so only a screen in the
 * foreground answers commands. Spinner subscriptions pile up in valueObservables until OnDestroy
 * disposes them. Subclasses customise behaviour through the virtual hooks for restoring state,
 * loaded user types, ReactiveUI setup and error interactions.
 */
namespace SyteRo.Activities.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;

    using AndroidX.AppCompat.App;

    using SyteRo.CustomUIControl;
    using SyteRo.Helper;
    using SyteRo.Utilities;

    using TalreLio;
    using TalreLio.DAL.SQLite.Entity;
    using TalreLio.DAL.WebService.AppService.DTO;

    using ReactiveUI;

    using AlreTor.BLL.CurrentPlatform.Helpers;
    using AlreTor.BLL.CurrentPlatform.Utilities;
    using static AlreTor.BLL.RxUI.RxInteraction;
    using AlreTor.BLL.ViewModels;

    using AlertDialog = Android.App.AlertDialog;
    using ProgressDialog = SyteRo.CustomUIControl.ProgressDialog;

    /// <summary>
    /// Subclasses inherit the action-bar layout and the interaction handling, and override the
    /// virtual hooks they need.
    /// </summary>
    [Activity(Label = "BaseAppCompatActivity")]
    public class BaseAppCompatActivity : AppCompatActivity
    {
        /// <summary>
        /// Holds the spinner subscriptions made for Hud commands; UnsubscribeValueObservables
        /// disposes and clears them in OnDestroy.
        /// </summary>
        protected List<IDisposable> valueObservables = new List<IDisposable>();

        // Declare view objects
        protected ViewGroup rootLayout;
        /// <summary>
        /// Stays null while no sub-header is shown; DestroySubHeader relies on that to return
        /// early.
        /// </summary>
        protected RelativeLayout SubHeaderBar;
        protected RelativeLayout ContentLayout;
        protected RelativeLayout BottomBarLayout;
        /// <summary>
        /// Null means no message is on screen; ShowNoResultMessage creates the view only while it
        /// is null.
        /// </summary>
        protected TextView NoResultMessageText;
        /// <summary>
        /// Null or a dismissed dialog means no progress is showing; HideProgress always sets it
        /// back to null.
        /// </summary>
        protected ProgressDialog progressDialog;

        // TopBar Buttons
        public GradientButton addBtn;

        /// <summary>
        /// Counter for view ids made in code, starting at 200; NextControlId raises it before
        /// returning it.
        /// </summary>
        protected int ControlId = 200;

        /// <summary>
        /// Registration token for the command handler. Null means not registered, and the dialog
        /// waiting loops read a null here as the signal to stop waiting.
        /// </summary>
        private IDisposable interactionHandler;
        /// <summary>
        /// Registration token for the legacy message handler; null means not registered.
        /// </summary>
        private IDisposable legacyUserMessageHandler;

        /// <summary>
        /// Must already be true when OnCreate runs for the globals to be re-initialised and for
        /// saved state to be restored.
        /// </summary>
        protected bool recoverFromSavedInstanceState;
        /// <summary>
        /// True only when recovery is enabled and OnCreate received a bundle that passes
        /// IsSavedInstanceState.
        /// </summary>
        protected bool fromSavedInstanceState;

        /// <summary>
        /// Hook for subclasses. It is called from OnCreate when fromSavedInstanceState is true and
        /// again from OnRestoreInstanceState, so an override can see the same bundle twice.
        /// </summary>
        protected virtual void RestoreSavedInstanceState(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Default page name: the class name with a trailing "Activity" removed, compared without
        /// regard to case.
        /// </summary>
        public virtual string AnalyticsPageName
        {
            get
            {
                var activityClassName = GetType().Name;
                var defaultPageName = activityClassName;
                var legacySuffix = "Activity";

                // For example, "ProfileActivity" becomes "Profile" and "Mainactivity" becomes
                // "Main". A class named just "Activity" keeps its name, because the length check
                // stops an empty result.
                if (activityClassName.EndsWith(legacySuffix, StringComparison.OrdinalIgnoreCase)
                    && activityClassName.Length > legacySuffix.Length)
                {
                    defaultPageName = activityClassName.Substring(0, activityClassName.Length - legacySuffix.Length);
                }

                return defaultPageName;
            }
        }

        /// <summary>
        /// Does nothing while a dialog is already showing, so nested calls do not stack dialogs;
        /// modal is passed on to the custom ProgressDialog.
        /// </summary>
        protected void ShowProgress(bool modal = true)
        {
            if (progressDialog != null && progressDialog.IsShowing)
            {
                return;
            }

            this.progressDialog = ProgressDialog.Show(this, modal);
        }

        /// <summary>
        /// Safe to call when nothing is showing; the null check skips Dismiss.
        /// </summary>
        protected void HideProgress()
        {
            if (progressDialog != null)
            {
                progressDialog.Dismiss();
            }

            this.progressDialog = null;
        }

        /// <summary>
        ///     Sets title of the top bar
        /// </summary>
        protected void SetTitle(string title)
        {
            // Needs the titleTxt view from the ActionBarHeader layout set in OnCreate.
            // FindViewById returns null if the view is missing, and the assignment would then
            // throw.
            TextView titleTxt = FindViewById<TextView>(Resource.Id.titleTxt);
            titleTxt.Text = title;
        }

        /// <summary>
        /// Looks the bar up again instead of using BottomBarLayout, and hides it only when the
        /// layout contains it.
        /// </summary>
        protected void HideBottomBar()
        {
            RelativeLayout bottomBarLayout = FindViewById<RelativeLayout>(Resource.Id.bottomBarLayout);
            if (Extensions.IsNotNull(bottomBarLayout))
            {
                bottomBarLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Adds the buttons to the actionBar view of the ActionBarHeader layout. The back button
        /// sits on the left, and home or add on the right. The add button is created only when
        /// homeButton is false, so the default arguments never produce it.
        /// </summary>
        protected void SetupNavigationBar(bool backButton = true, bool homeButton = true, bool addButton = false)
        {
            GlobalUI globalUI = GlobalUI.Instance;

            if (backButton)
            {
                GradientButton btnBack = new GradientButton(
            this,
            globalUI.NavigationBarButtonWidth,
            globalUI.NavigationBarButtonHeight,
            GradientButton.Icon.BackArrow,
            GradientButton.ButtonType.BarButton,
            GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
            globalUI.BarButtonIconMargin,
            globalUI.BarButtonCornerRadius,
            true,
            new int[] { globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV, globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV });
                (btnBack.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                // A RelativeLayout child with no horizontal rule sits at the left edge, which is
                // where the back button lands.
                RelativeLayout actionBar = FindViewById<RelativeLayout>(Resource.Id.actionBar);
                actionBar.AddView(btnBack);

                /// Click events
                btnBack.Click += (s, e) =>
                {
                    // Closes the soft keyboard before leaving. CurrentFocus can be null when
                    // nothing has focus; the empty catch absorbs that failure so Finish still
                    // runs.
                    try
                    {
                        InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                        inputMethodManager.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, HideSoftInputFlags.None);
                    }
                    catch (Exception)
                    {
                    }

                    Finish();
                };
            }

            if (homeButton)
            {
                GradientButton btnHome = new GradientButton(
            this,
            globalUI.NavigationBarButtonWidth,
            globalUI.NavigationBarButtonHeight,
            GradientButton.Icon.Home,
            GradientButton.ButtonType.BarButton,
            GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
            DisplayHelper.GetPixelsFromDips(5),
            globalUI.BarButtonCornerRadius,
            true,
            new int[] { globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV, globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV });
                (btnHome.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (btnHome.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                RelativeLayout actionBar = FindViewById<RelativeLayout>(Resource.Id.actionBar);
                actionBar.AddView(btnHome);

                /// Click events
                btnHome.Click += (s, e) =>
                {
                    // Returns to the main screen through IntentHelper, which receives two true
                    // flags.
                    IntentHelper.StartMainActivity(this, true, true);
                };
            }
            else if (addButton)
            {
                // The button is kept in the public addBtn field so subclasses can attach their own
                // Click handler, since none is set here.
                this.addBtn = new GradientButton(
                    this,
                    globalUI.NavigationBarButtonWidth,
                    globalUI.NavigationBarButtonHeight,
                    GradientButton.Icon.Plus,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    globalUI.BarButtonIconMargin,
                    globalUI.BarButtonCornerRadius,
                    true,
                    new int[] { globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV, globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV });
                (addBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (addBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                RelativeLayout actionBar = FindViewById<RelativeLayout>(Resource.Id.actionBar);
                actionBar.AddView(this.addBtn);
            }
        }

        /// <summary>
        /// Fetches user types for userId through the DTO's event-based request. Both outcomes are
        /// marshalled onto the UI thread before UserTypesLoaded runs, so overrides can touch views.
        /// </summary>
        protected void LoadUserTypes(int userId)
        {
            UserTypeDTO userTypeDTO = new UserTypeDTO();
            userTypeDTO.OnComplete += (sender, e) =>
            {
                this.RunOnUiThread(() => {
                    // The list is saved locally before the hook is told of success, so an override
                    // can read the stored types at once.
                    UserType.Save(userTypeDTO.ListOutput);
                    this.UserTypesLoaded(true);
                });
            };

            userTypeDTO.OnFailure += (sender, e) =>
            {
                this.RunOnUiThread(() => {
                    this.UserTypesLoaded(false);
                });
            };

            // Both handlers are attached before the request starts, so a fast completion is not
            // missed.
            userTypeDTO.GetList(userId);
        }

        protected virtual void UserTypesLoaded(bool success)
        {
        }

        /// <summary>
        /// Order matters here: globals are initialised, saved state is restored, the window feature
        /// is requested, and then the content view is set.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // After process recreation the global singletons may be empty, so screens that opt in
            // rebuild them before anything reads them.
            if (this.recoverFromSavedInstanceState)
            {
                Global.Init(this);
                GlobalUI.InitIfNeeded(this);
            }

            this.fromSavedInstanceState = recoverFromSavedInstanceState && savedInstanceState.IsSavedInstanceState();
            if (this.fromSavedInstanceState)
            {
                RestoreSavedInstanceState(savedInstanceState);
            }

            // Android accepts RequestWindowFeature only before content is added, which is why it
            // precedes SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);

            //// PixelFormat.Translucent enable makeBlurBackground to Popup
            try
            {
                // Any failure in this block is swallowed. ContentLayout and BottomBarLayout then
                // stay null, and the later helpers that use them fail inside their own catch
                // blocks.
                ColorizeStatusBar();

                Window.SetFormat(Format.Translucent);
                // ActionBarHeader is the shared frame, holding actionBar, titleTxt, contentLayout
                // and bottomBarLayout, that the subclasses fill.
                SetContentView(Resource.Layout.ActionBarHeader);

                ContentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);
                BottomBarLayout = FindViewById<RelativeLayout>(Resource.Id.bottomBarLayout);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The common data is written into outState before the base call, so it is part of the
        /// saved bundle.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            BundleUtils.PutCommonSavedInstanceData(ref outState);
            base.OnSaveInstanceState(outState);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            // Android calls this after OnStart, only when a saved bundle exists; the hook runs
            // here on every such restore, whatever recoverFromSavedInstanceState says.
            base.OnRestoreInstanceState(savedInstanceState);

            RestoreSavedInstanceState(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Activate here and Deactivate in OnPause keep the app-focus state in step with the
            // foreground screen.
            AppFocusManager.Instance.Activate();
            // Registering on resume and disposing on pause makes the visible screen the one that
            // answers interactions. ReactiveUI tries the most recently registered handler first.
            RegisterInteractions();
        }
        
        protected override void OnPause()
        {
            base.OnPause();
            AppFocusManager.Instance.Deactivate();
            // Disposing the handler also sets interactionHandler to null, which releases any
            // dialog waiting loop still running.
            UnregisterInteractions();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the Hud subscriptions in valueObservables are released here; interaction
            // handlers are already gone after OnPause.
            UnsubscribeValueObservables();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            // Every permission result is handed to the shared PermissionHelper together with this
            // activity.
            PermissionHelper.Instance.HandleOnRequestPermissionsResult(this, requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Adds a full-width (-1), 38 dp tall sub-header to ContentLayout with a single title line.
        /// Errors, such as a null ContentLayout, are only logged.
        /// </summary>
        protected void SetupSubHeader(string title = "", GravityFlags textAlignment = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical)
        {
            try
            {
                var height = DisplayHelper.GetPixelsFromDips(38);

                //SubHeaderBar
                SubHeaderBar = UIHelper.SubHeaderBar.Create(this, -1, height, title, textAlignment);
                // The fixed id 50000 lets subclasses place other views relative to the sub-header.
                SubHeaderBar.Id = 50000;
                ContentLayout.AddView(SubHeaderBar);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception in JALLALIXApp.Droid.Activities.BaseActivity.SetupSubHeader: {0}", e.Message);
            }
        }

        /// <summary>
        /// Two-line variant; it differs from the single-line version only in the factory overload
        /// it calls.
        /// </summary>
        protected void SetupSubHeader(string titleLine1, string titleLine2, GravityFlags textAlignment = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical)
        {
            try
            {
                var height = DisplayHelper.GetPixelsFromDips(38);

                //SubHeaderBar
                SubHeaderBar = UIHelper.SubHeaderBar.Create(this, -1, height, titleLine1, titleLine2, textAlignment);
                SubHeaderBar.Id = 50000;
                ContentLayout.AddView(SubHeaderBar);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception in JALLALIXApp.Droid.Activities.BaseActivity.SetupSubHeader: {0}", e.Message);
            }
        }

        /// <summary>
        /// Tears down a sub-header made by SetupSubHeader. Because the field is cleared, a later
        /// SetupSubHeader can add a fresh one.
        /// </summary>
        protected void DestroySubHeader()
        {
            if (SubHeaderBar == null)
            {
                return;
            }

            try
            {
                // Child views are removed before the bar leaves ContentLayout. If removal throws,
                // SubHeaderBar is not reset.
                SubHeaderBar.RemoveAllViews();
                ContentLayout.RemoveView(SubHeaderBar);
                SubHeaderBar = null;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception in JALLALIXApp.Droid.Activities.BaseActivity.DestroySubHeader: {0}", e.Message);
            }
        }

        /// <summary>
        /// Shows the text in black; see the Color overload.
        /// </summary>
        protected void ShowNoResultMessage(string text = "Data kunne ikke vises")
        {
            ShowNoResultMessage(Color.Black, text);
        }

        protected void ShowNoResultMessage(Color textColor, string text = "Data kunne ikke vises")
        {
            // Only the first call creates the view. A later call with other text or colour changes
            // nothing until RemoveNoResultMessage has run.
            if (NoResultMessageText == null)
            {
                NoResultMessageText = UIHelper.TextViewFactory.Create(this, text, 0, 0, -1, textColor, 16, true, GravityFlags.Center, true);
                (NoResultMessageText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                // The fixed id 50002 identifies the message view among the children of
                // ContentLayout.
                NoResultMessageText.Id = 50002;
                ContentLayout.AddView(NoResultMessageText);
            }
        }

        protected void RemoveNoResultMessage()
        {
            if (NoResultMessageText != null)
            {
                // The view leaves the layout before its native peer is disposed, and the field is
                // then cleared so the message can be shown again.
                ContentLayout.RemoveView(NoResultMessageText);
                NoResultMessageText.Dispose();
                NoResultMessageText = null;
            }
        }

        /// <summary>
        /// Pre-increment: the first call returns 201, the next 202.
        /// </summary>
        protected int NextControlId()
        {
            this.ControlId++;
            return this.ControlId;
        }

        /// <summary>
        /// Returns the counter minus one without changing it; after one NextControlId call (counter
        /// 201) it returns 200.
        /// </summary>
        protected int PreviousControlId()
        {
            return this.ControlId - 1;
        }

        /// <summary>
        /// Paints the status bar dark grey (RGB 44, 44, 43) on Android 5 and later. Errors are
        /// written to the console.
        /// </summary>
        protected void ColorizeStatusBar()
        {
            try
            { 
                Color statusBarColor = new Color(44, 44, 43);
                int? majorVersion;

                // The cached global OS version is used when it exists; otherwise the version is
                // built from Build.VERSION.Release, because this can run before Global is
                // initialised.
                if (Global.HasInstance && Global.Instance.OSVersion != null)
                {
                    majorVersion = Global.Instance.OSVersion.Major;
                }
                else
                {
                    TalreLio.Sys.Version osVersion = new TalreLio.Sys.Version(Build.VERSION.Release, 0, "", false);
                    majorVersion = osVersion.Major;
                }

                // The status-bar colour API exists from Android 5. A null majorVersion makes this
                // lifted comparison false, so nothing changes.
                if (majorVersion >= 5)
                {
                    // The window must draw the system-bar backgrounds itself for SetStatusBarColor
                    // to take effect.
                    this.Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                    this.Window.SetStatusBarColor(statusBarColor);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        public void RegisterInteractions()
        {
            // The null checks make repeated calls harmless; each handler is registered at most
            // once until UnregisterInteractions clears it.
            if (legacyUserMessageHandler == null)
            {
                legacyUserMessageHandler = Interactions.LegacyUserMessages.RegisterHandler(
                    interaction => HandleLegacyUserMessages(interaction));
            }

            if (interactionHandler == null)
            {
                // Async handler: the interaction stays unanswered until SetOutput runs, so the
                // view model awaiting the command waits for the user's choice.
                interactionHandler = Interactions.Commands.RegisterHandler(
                    async interaction =>
                    {
                        bool waiting;
                        Command command = interaction.Input;
                        // Cancel is the answer unless a dialog button sets another option; the
                        // Login and ViewModelAction cases keep it.
                        Command.RecoveryOption recoveryOption = Command.RecoveryOption.Cancel;
                        AlertDialog alertDialog = null;
                        Task alertTask;

                        switch (command.InteractionType)
                        {
                            case Command.InteractionTypes.AlertDialog:
                                waiting = true;
                                // The wait runs on a pool thread while the dialog is posted to the
                                // main looper, so the UI thread stays free to show the dialog and
                                // run its dismiss callback.
                                alertTask = Task.Run(
                                    () =>
                                    {
                                        new Handler(Looper.MainLooper).Post(
                                            () => DialogUtils.ShowAlert(
                                                this,
                                                command.Message.EmptyIfNull(),
                                                command.Caption.EmptyIfNull(),
                                                command.AlertButtonTitle,
                                                null,
                                                () =>
                                                {
                                                    waiting = false;
                                                }));

                                        // The loop ends when the dismiss callback clears waiting.
                                        // It also ends when the handler has been unregistered;
                                        // recoveryOption is then Cancel.
                                        while (waiting == true)
                                        {
                                            if (interactionHandler == null)
                                            {
                                                recoveryOption = Command.RecoveryOption.Cancel;
                                                waiting = false;
                                            }
                                        }
                                    });
                                // Awaiting the task holds the interaction open until the dialog
                                // closes or the handler is unregistered.
                                await alertTask;
                                break;
                            case Command.InteractionTypes.ConfirmationDialog:
                                waiting = true;
                                // This has the same shape as the AlertDialog case. The dialog is
                                // stored in alertDialog so the waiting loop can close it if the
                                // screen unregisters while the question is still open.
                                alertTask = Task.Run(
                                    () =>
                                    {
                                        // The dialog is assigned inside the posted action, so
                                        // alertDialog stays null until the main thread has shown
                                        // it.
                                        new Handler(Looper.MainLooper).Post(
                                            () => alertDialog = DialogUtils.ShowConfirmation(
                                                this,
                                                command.Caption,
                                                command.Message,
                                                command.RecoveryCommand1.CommandName,
                                                command.RecoveryCommand2.CommandName,
                                                (dialog) =>
                                                {
                                                    // The first and second buttons map to the recovery
                                                    // options of RecoveryCommand1 and RecoveryCommand2.
                                                    recoveryOption = command.RecoveryCommand1.CommandRecoveryOption;
                                                    waiting = false;
                                                },
                                                (dialog) =>
                                                {
                                                    recoveryOption = command.RecoveryCommand2.CommandRecoveryOption;
                                                    waiting = false;
                                                },
                                                (dialog) =>
                                                {
                                                    // Dismissing without pressing either button leaves
                                                    // recoveryOption at Cancel.
                                                    waiting = false;
                                                }));

                                        while (waiting == true)
                                        {
                                            // The loop can close the dialog only once it exists.
                                            // If the handler goes away before the posted action
                                            // runs, waiting continues until a button or dismiss
                                            // callback fires.
                                            if (interactionHandler == null && alertDialog != null)
                                            {
                                                alertDialog.Dismiss();
                                                recoveryOption = Command.RecoveryOption.Cancel;
                                                waiting = false;
                                            }
                                        }
                                    });
                                await alertTask;
                                break;
                            // Login and ViewModelAction get no UI here and fall through to answer
                            // Cancel.
                            case Command.InteractionTypes.Login:
                                break;
                            case Command.InteractionTypes.ErrorOccurred:
                                // Error handling is left to the virtual HandleRxInteraction. The
                                // early return stops SetOutput from running again below, since
                                // ReactiveUI accepts only one output per interaction.
                                recoveryOption = await HandleRxInteraction(interaction);
                                interaction.SetOutput(recoveryOption);
                                return;
                            case Command.InteractionTypes.ViewModelAction:
                                break;
                        }

                        // Every other case ends here, answering with the option chosen above.
                        interaction.SetOutput(recoveryOption);
                    });
            }
        }

        public void UnregisterInteractions()
        {
            // Disposing the token removes the handler from its interaction; the field is set to
            // null afterwards so RegisterInteractions can register again and the waiting loops see
            // the change.
            if (interactionHandler != null)
            {
                interactionHandler.Dispose();
                interactionHandler = null;
            }

            if (legacyUserMessageHandler != null)
            {
                legacyUserMessageHandler.Dispose();
                legacyUserMessageHandler = null;
            }
        }

        /// <summary>
        /// Shows the message without waiting for the user and answers Cancel at once. Button
        /// actions run later through the commands' own callbacks.
        /// </summary>
        private void HandleLegacyUserMessages(
            ReactiveUI.IInteractionContext<Command, Command.RecoveryOption> interaction)
        {
            var command = interaction.Input;

            switch (command.InteractionType)
            {
                case Command.InteractionTypes.AlertDialog:
                    new Handler(Looper.MainLooper).Post(
                        () => DialogUtils.ShowAlert(
                            this,
                            command.Message,
                            command.Caption));
                    break;
                case Command.InteractionTypes.ConfirmationDialog:
                    new Handler(Looper.MainLooper).Post(
                        () => DialogUtils.ShowConfirmation(
                            this,
                            command.Caption,
                            command.Message,
                            command.RecoveryCommand1.CommandName,
                            command.RecoveryCommand2.CommandName,
                            (dialog) =>
                            {
                                command.RecoveryCommand1.CommandAction?.Invoke();
                            },
                            (dialog) =>
                            {
                                command.RecoveryCommand2.CommandAction?.Invoke();
                            }));
                    break;
                case Command.InteractionTypes.Toast:
                    // DisplayDuration is compared in milliseconds: 3000 gives a long toast, while
                    // 2000 or less gives a short one.
                    Android.Widget.ToastLength l = command.DisplayDuration > 2000 ? ToastLength.Long : ToastLength.Short;
                    new Handler(Looper.MainLooper).Post(
                        () => {
                            var toast = Toast.MakeText(this, command.Message, l);
                            toast.SetGravity(GravityFlags.Center, 0, 0);
                            toast.Show();
                        });
                    break;
                case Command.InteractionTypes.Hud:
                    // Each message after the initial nulls replaces the spinner with a new one
                    // showing that text. The subscription lives until OnDestroy.
                    this.valueObservables.Add(
                        command.HudMessageViewModel.WhenAnyValue(vm => vm.Message)
                            .SkipWhile(x => x == null)
                            .Subscribe(
                                x =>
                                {
                                    DialogUtils.Hud.Dismiss(this);
                                    DialogUtils.Hud.ShowSpinner(this, x);
                                }));

                    // The spinner is closed when the view model sets RequestDismissal to true; a
                    // false value does nothing.
                    this.valueObservables.Add(
                        command.HudMessageViewModel.WhenAnyValue(vm => vm.RequestDismissal)
                            .Subscribe(
                                x =>
                                {
                                    if (x == true)
                                    {
                                        DialogUtils.Hud.Dismiss(this);
                                    }
                                }));
                    break;
            }

            // The legacy path always answers Cancel, whatever the user later chooses.
            interaction.SetOutput(Command.RecoveryOption.Cancel);
        }

        /// <summary>
        /// Clearing after disposal keeps a second call from disposing the same subscriptions again.
        /// </summary>
        public void UnsubscribeValueObservables()
        {
            if (this.valueObservables != null)
            {
                this.valueObservables.ForEach(x => x.Dispose());
                this.valueObservables.Clear();
            }
        }

        /// <summary>
        /// Sets up ReactiveUI bindings, if any.
        /// </summary>
        protected virtual void SetupRXBindings()
        {
            // To be implemented by views based on ReactiveUI control.
        }

        /// <summary>
        /// Sets up ReactiveUI value observables, if any.
        /// </summary>
        protected virtual void SetupRXValueObservables()
        {
            // To be implemented by views based on ReactiveUI control.
        }

        /// <summary>
        /// Sets up ReactiveUI bindings and value observables, if any.
        /// </summary>
        protected virtual void SetupRX()
        {
            // Bindings are set up before value observables. Nothing in this class calls SetupRX,
            // so a subclass must call it itself.
            this.SetupRXBindings();
            this.SetupRXValueObservables();
        }

        /// <summary>
        /// Default answer for ErrorOccurred commands: it completes at once with Cancel, and
        /// subclasses override it to offer real recovery.
        /// </summary>
        protected virtual async Task<Command.RecoveryOption> HandleRxInteraction(
            ReactiveUI.IInteractionContext<Command, Command.RecoveryOption> interaction)
        {
            // Awaiting a completed delay keeps the method async without doing any work.
            await Task.Delay(0);
            return Command.RecoveryOption.Cancel;
        }

        /// <summary>
        /// Copies the string extra from the activity's own Intent when it exists. Otherwise, or on
        /// any exception, intoField keeps its value, so it can be given a default first.
        /// </summary>
        protected void TrySetFromIntent(Intent intent, string name, ref string intoField)
        {
            try
            {
                if (this.Intent.HasExtra(name))
                {
                    intoField = this.Intent.Extras.GetString(name);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Integer version of the same pattern: a missing extra or any exception leaves intoField
        /// unchanged.
        /// </summary>
        protected void TrySetFromIntent(Intent intent, string name, ref int intoField)
        {
            try
            {
                if (this.Intent.HasExtra(name))
                {
                    intoField = this.Intent.Extras.GetInt(name);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Boolean version of the same pattern: a missing extra or any exception leaves intoField
        /// unchanged.
        /// </summary>
        protected void TrySetFromIntent(Intent intent, string name, ref bool intoField)
        {
            try
            {
                if (this.Intent.HasExtra(name))
                {
                    intoField = this.Intent.Extras.GetBoolean(name);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Double version of the same pattern: a missing extra or any exception leaves intoField
        /// unchanged.
        /// </summary>
        protected void TrySetFromIntent(Intent intent, string name, ref double intoField)
        {
            try
            {
                if (this.Intent.HasExtra(name))
                {
                    intoField = this.Intent.Extras.GetDouble(name);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Float version of the same pattern: a missing extra or any exception leaves intoField
        /// unchanged.
        /// </summary>
        protected void TrySetFromIntent(Intent intent, string name, ref float intoField)
        {
            try
            {
                if (this.Intent.HasExtra(name))
                {
                    intoField = this.Intent.Extras.GetFloat(name);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SendUserToMain()
        {
            // Opens MainActivity with a plain intent and no extra flags, and leaves this activity
            // running.
            var goMainActivityIntent = new Intent(this, typeof(Activities.Main.MainActivity));
            this.StartActivity(goMainActivityIntent);
        }
    }
}
