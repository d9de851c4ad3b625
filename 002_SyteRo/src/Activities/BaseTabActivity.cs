/*
 * Base Android tab activity that gives screens shared dialog handling, navigation-bar buttons,
 * progress display and lifecycle wiring. On resume it registers handlers for two ReactiveUI
 * interaction channels and marks the app active. On pause it removes those handlers, disposes the
 * HUD subscriptions collected in valueObservables and marks the app inactive, so dialogs are shown
 * only while the activity is in the foreground. Handlers for the command channel await the user's
 * choice before setting the interaction output; legacy messages get their output at once.
 * Subclasses extend it through the virtual restore, user-type and exception-handling hooks and
 * through the nav-bar helpers, which all share one right-aligned button container in the header
 * bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using ReactiveUI;

using TalreLio;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.Sys;

using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using SyteRo.Utilities;

using static AlreTor.BLL.RxUI.RxInteraction;
using AlreTor.BLL.CurrentPlatform.Utilities;
using AlreTor.BLL.CurrentPlatform.Helpers;

using Font = SyteRo.CustomUIControl.FlatButton.Icon;
using BH = SyteRo.CustomUIControl.GradientButton.Icon;
using ProgressDialog = SyteRo.CustomUIControl.ProgressDialog;
using Version = TalreLio.Sys.Version;

namespace SyteRo.Activities
{
    [Activity(Label = "BaseTabActivity")]
    public class BaseTabActivity : TabActivity
    {
        protected RelativeLayout contentLayout;
        protected ProgressDialog progressDialog;
        public GradientButton addBtn;

        /// <summary>
        /// Set by subclasses; this class only declares it.
        /// </summary>
        protected int userId;

        /// <summary>
        /// Defaults to false, so a subclass must set this before base.OnCreate runs for saved state
        /// to be restored there.
        /// </summary>
        protected bool recoverFromSavedInstanceState;
        protected bool fromSavedInstanceState;

        /// <summary>
        /// Non-null while the command handler is registered; the waiting loops in
        /// RegisterInteractions poll it to know they should stop.
        /// </summary>
        IDisposable interactionHandler;
        IDisposable legacyUserMessageHandler;
        /// <summary>
        /// Holds the HUD subscriptions made in HandleLegacyUserMessages until
        /// UnsubscribeValueObservables disposes them on pause.
        /// </summary>
        protected List<IDisposable> valueObservables = new List<IDisposable>();

        #region ========== INTERACTIONS ==========

        /// <summary>
        /// The null checks make repeated calls, such as one per OnResume, keep a single handler per
        /// channel.
        /// </summary>
        public void RegisterInteractions()
        {
            if (legacyUserMessageHandler == null)
                legacyUserMessageHandler = Interactions.LegacyUserMessages.RegisterHandler(interaction => HandleLegacyUserMessages(interaction));

            if (interactionHandler == null)
                interactionHandler = Interactions.Commands.RegisterHandler(
                    async interaction =>
                    {
                        var command = interaction.Input;
                        // Stays None unless a confirmation button sets it or the exception hook
                        // returns a value, so types with no case here also answer None.
                        var response = Command.RecoveryOption.None;

                        AlertDialog dlgConfirm = null;

                        switch (command.InteractionType)
                        {
                            case Command.InteractionTypes.AlertDialog:
                                // Written by the dismiss callback on the main thread and read by
                                // the polling loop on a pool thread.
                                var waiting = true;

                                await Task.Run(() =>
                                {
                                    // The dialog must be shown on the UI thread, so it is posted
                                    // to the main looper while this pool thread waits.
                                    new Handler(Looper.MainLooper).Post(() => { DialogUtils.ShowAlert(this, command.Message.EmptyIfNull(), command.Caption.EmptyIfNull(), command.AlertButtonTitle, null, () => { waiting = false; }); });

                                    // Busy-waits on a thread-pool thread until the alert's dismiss
                                    // callback, posted to the main looper, clears the flag, or
                                    // until UnregisterInteractions clears the handler.
                                    while (waiting)
                                    {
                                        if (interactionHandler == null)
                                        {
                                            response = Command.RecoveryOption.None;
                                            waiting = false;
                                        }
                                    }
                                });
                                break;
                            case Command.InteractionTypes.ConfirmationDialog:
                                // Reuses the flag declared in the alert case, since both cases
                                // share the switch scope.
                                waiting = true;

                                await Task.Run(() =>
                                {
                                    // Button one stores the first recovery option and button two
                                    // the second; the third callback only ends the wait, so
                                    // cancelling leaves the response as None.
                                    new Handler(Looper.MainLooper).Post(() => { dlgConfirm = DialogUtils.ShowConfirmation(this, command.Caption, command.Message
                                                                                                                           , command.RecoveryCommand1.CommandName
                                                                                                                           , command.RecoveryCommand2.CommandName
                                                                                                                           , dialog => { response = command.RecoveryCommand1.CommandRecoveryOption; waiting = false; }
                                                                                                                           , dialog => { response = command.RecoveryCommand2.CommandRecoveryOption; waiting = false; }
                                                                                                                           , dialog => { waiting = false; } );   });
                                    while (waiting)
                                    {
                                        // dlgConfirm is assigned on the main thread after the post
                                        // runs, so the loop dismisses the dialog only once it
                                        // exists.
                                        if (interactionHandler == null && dlgConfirm != null)
                                        {
                                            dlgConfirm.Dismiss();
                                            response = Command.RecoveryOption.None;
                                            waiting = false;
                                        }
                                    }
                                });
                                break;
                            case Command.InteractionTypes.ExceptionHandler:
                                // Delegates to the virtual hook; the default implementation
                                // returns None.
                                response = await HandleRxInteraction(interaction);
                                break;
                        }

                        // Runs only after the dialog wait has ended, so the caller of the
                        // interaction receives the user's choice.
                        interaction.SetOutput(response);
                    }
                );
        }

        /// <summary>
        /// Nulling interactionHandler is also the signal that ends any dialog wait still looping in
        /// RegisterInteractions.
        /// </summary>
        public void UnregisterInteractions()
        {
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
        /// Shows the message and sets the output to None at once without waiting; confirmation
        /// choices run the command's own actions rather than returning a recovery option.
        /// </summary>
        void HandleLegacyUserMessages(IInteractionContext<Command, Command.RecoveryOption> interaction)
        {
            var command = interaction.Input;

            switch (command.InteractionType)
            {
                case Command.InteractionTypes.AlertDialog:
                    new Handler(Looper.MainLooper).Post(() => { DialogUtils.ShowAlert(this, command.Message, command.Caption); });
                    break;
                case Command.InteractionTypes.ConfirmationDialog:
                    new Handler(Looper.MainLooper).Post(() => { DialogUtils.ShowConfirmation(this, command.Caption, command.Message, command.RecoveryCommand1.CommandName, command.RecoveryCommand2.CommandName
                                                                                             , dialog => { command.RecoveryCommand1.CommandAction?.Invoke(); }
                                                                                             , dialog => { command.RecoveryCommand2.CommandAction?.Invoke(); }); });
                    break;
                case Command.InteractionTypes.Toast:
                    // Durations above 2000 give a long toast: 2500 gives Long, while exactly 2000
                    // gives Short.
                    var interval = command.DisplayDuration > 2000 ? ToastLength.Long : ToastLength.Short;
                    new Handler(Looper.MainLooper).Post(() => { var toast = Toast.MakeText(this, command.Message, interval); toast.SetGravity(GravityFlags.Center, 0, 0); toast.Show(); });
                    break;

                case Command.InteractionTypes.Hud:
                    // SkipWhile drops the initial null message; each later message dismisses the
                    // current HUD and shows a new spinner with that text.
                    valueObservables.Add(command.HudMessageViewModel
                                                    .WhenAnyValue(vm => vm.Message)
                                                    .SkipWhile(x => x == null)
                                                    .Subscribe( x => { DialogUtils.Hud.Dismiss(this); DialogUtils.Hud.ShowSpinner(this, x); }));

                    // Only a true value dismisses the HUD; false emissions are ignored.
                    valueObservables.Add(command.HudMessageViewModel
                                                    .WhenAnyValue(vm => vm.RequestDismissal)
                                                    .Subscribe(x => { if (x) DialogUtils.Hud.Dismiss(this); }));
                    break;
            }

            interaction.SetOutput(Command.RecoveryOption.None);
        }
        
        /// <summary>
        /// Disposing ends the HUD subscriptions; Clear leaves the list empty so the next Hud
        /// command starts fresh.
        /// </summary>
        public void UnsubscribeValueObservables()
        {
            if (valueObservables != null)
            {
                valueObservables.ForEach(x => x.Dispose());
                valueObservables.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Called from OnCreate when restoring is enabled and again from OnRestoreInstanceState, so
        /// an override should tolerate running twice for the same bundle.
        /// </summary>
        protected virtual void RestoreSavedInstanceState(Bundle savedInstanceState) { }

        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // init if not
            if (recoverFromSavedInstanceState)
                GlobalUI.InitIfNeeded(this);
            
            // Restoration needs both the subclass opt-in and a bundle that the extension
            // recognises as saved state.
            fromSavedInstanceState = recoverFromSavedInstanceState && savedInstanceState.IsSavedInstanceState();
            if (fromSavedInstanceState)
                RestoreSavedInstanceState(savedInstanceState);

            // Window features must be requested before content is set, so subclasses must call
            // this base method before setting their layout.
            RequestWindowFeature(WindowFeatures.NoTitle);
            try
            {
                // Failures from colouring the status bar or setting the pixel format are ignored
                // so that activity creation continues.
                ColorizeStatusBar();
                Window.SetFormat(Format.Rgba8888);
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// OnSaveInstanceState
        /// </summary>
        /// <param name="outState"></param>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Common data is added to the bundle before the base class saves its own view state.
            BundleUtils.PutCommonSavedInstanceData(ref outState);
            base.OnSaveInstanceState(outState);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            
            RestoreSavedInstanceState(savedInstanceState);
        }

        /// <summary>
        /// OnResume 
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Paired with Deactivate in OnPause so the focus manager sees when this screen is in
            // the foreground.
            AppFocusManager.Instance.Activate();
            // Handlers exist only between resume and pause, so interactions raised while paused
            // are not shown by this activity.
            RegisterInteractions();
        }

        /// <summary>
        /// OnPause
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            AppFocusManager.Instance.Deactivate();
            UnregisterInteractions();
            UnsubscribeValueObservables();
        }

        #region PermissionRequestOverride
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // All permission results are forwarded to the shared helper together with this
            // activity.
            PermissionHelper.Instance.HandleOnRequestPermissionsResult(this, requestCode, permissions, grantResults);
        }
        #endregion

        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="title">Title.</param>
        protected void SetTitle(string title)
        {
            // Requires a layout containing the header bar title view; otherwise the lookup returns
            // null.
            var texTitle = FindViewById<TextView>(Resource.Id.headerBarTitle);
            texTitle.Text = title;
        }

        /// <summary>
        /// Show the progress dialog.
        /// </summary>
        /// <param name="modal">Modal.</param>
        protected void ShowProgress(bool modal = true)
        {
            // A dialog that is already showing is kept, so repeated calls do not stack dialogs.
            if (progressDialog != null && progressDialog.IsShowing)
                return;

            progressDialog = ProgressDialog.Show(this, modal);
        }

        /// <summary>
        /// Hide the progress dialog.
        /// </summary>
        protected void HideProgress()
        {
            if (progressDialog != null)
                progressDialog.Dismiss();

            // Cleared even when no dialog existed, so the next ShowProgress always creates a new
            // one.
            progressDialog = null;
        }
        
        /// <summary>
        /// Colorizes the status bar.
        /// </summary>
        protected void ColorizeStatusBar()
        {
            try
            {
                var statusBarColor = new Color(44, 44, 43);
                // Prefers the OS version held by Global; when Global is absent or has no version,
                // the major version is parsed from the build release string.
                if (Global.HasInstance && Global.Instance.OSVersion != null)
                {
                    // Status-bar colouring applies only when the major version is 5 or higher.
                    if (Global.Instance.OSVersion.Major >= 5)
                    {
                        Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                        Window.SetStatusBarColor(statusBarColor);
                    }
                }
                else if (new Version(Android.OS.Build.VERSION.Release, 0, "", false).Major >= 5)
                {
                    Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                    Window.SetStatusBarColor(statusBarColor);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        
        /// <summary>
        /// Sets up the navigation bar.
        /// </summary>
        protected void SetupNavigationBar(bool backButton = true, bool homeButton = true, bool addButton = false)
        {
            // Back and home buttons are added straight into the header bar, not into the
            // right-button container used by SetNavigationBarRightButtons.
            var globalUI = GlobalUI.Instance;

            if (backButton)
            {
                var backImage = new GradientButton(this, 55.Pixels(), 50.Pixels(), BH.BackArrow, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 4.Pixels(), 4.Pixels(), true, new int[] { 6.Pixels(), 10.Pixels(), 6.Pixels(), 10.Pixels() })
                {
                    // Gives the back button a fixed view id within the header bar.
                    Id = 101
                };
                (backImage.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                FindViewById<RelativeLayout>(Resource.Id.header_bar).AddView(backImage);
                
                backImage.Click += (s, e) =>
                {
                    // The back button simply finishes this activity.
                    Finish();
                };
            }

            if (homeButton)
            {
                // The home button is aligned to the right edge of the header bar.
                var homeButtonGroup = new GradientButton(this, 55.Pixels(), 50.Pixels(), BH.Home, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 4.Pixels(), 4.Pixels(), true, new int[] { 6.Pixels(), 10.Pixels(), 6.Pixels(), 10.Pixels() });
                (homeButtonGroup.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (homeButtonGroup.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                FindViewById<RelativeLayout>(Resource.Id.header_bar).AddView(homeButtonGroup);
                
                homeButtonGroup.Click += (s, e) =>
                {
                    IntentHelper.StartMainActivity(this, true, true);
                };
            }
            else if (addButton)
            {
                // No click handler is attached here; the public addBtn field lets subclasses
                // attach one.
                addBtn = new GradientButton(this, 55.Pixels(), 50.Pixels(), BH.Plus, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 4.Pixels(), 4.Pixels(), true, new int[] { 6.Pixels(), 10.Pixels(), 6.Pixels(), 10.Pixels() });
                (addBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (addBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                FindViewById<RelativeLayout>(Resource.Id.header_bar).AddView(addBtn);
            }
        }

        /// <summary>
        /// Clears the container first, so every call replaces all right buttons rather than adding
        /// to them.
        /// </summary>
        protected virtual FlatButton[] SetNavigationBarRightButtons(Global.NavBarButton[] buttons, params Action[] actions)
        {
            ClearNavBarRightButtons();

            var buttonList = new List<FlatButton>();
            var container = GetNavBarRightButtonsContainer();
            // The index advances for every entry, None included, so each button maps to the action
            // at the same position as its entry in the array.
            var index = 0;

            buttons.ForEach(x =>
            {
                if (x != Global.NavBarButton.None)
                {
                    var myButton = GetNavBarRightButton(x);
                    // Appends the position to the tag: with buttons [None, Close, Add], Close is
                    // tagged "Close_1" and Add is tagged "Add_2".
                    myButton.Tag = myButton.Tag?.ToString() + "_" + index;
                    myButton.Click += (sender, e) =>
                    {
                        try
                        {
                            // The click handler reads the position back from the last "_" segment
                            // of the tag, so "Add_2" runs actions[2]; an index outside the actions
                            // array throws, and the exception is caught and logged below.
                            actions[(sender as FlatButton).Tag.ToString().Split('_').Last().ToInt()].InvokeIfSet();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    };
                    container.AddView(myButton);
                    buttonList.Add(myButton);
                }
                index++;
            }
            );

            return buttonList.ToArray();
        }

        /// <summary>
        /// Replaces any existing right buttons with this single button.
        /// </summary>
        protected virtual FlatButton SetNavigationBarRightButton(Global.NavBarButton button, Action action)
        {
            ClearNavBarRightButtons();

            var myButton = GetNavBarRightButton(button);
            myButton.Click += (sender, e) => { action.InvokeIfSet(); };
            GetNavBarRightButtonsContainer().AddView(myButton);

            return myButton;
        }

        /// <summary>
        /// Starts from the shared GlobalUI sizes and changes only the padding and margin for
        /// particular button types.
        /// </summary>
        FlatButton GetNavBarRightButton(Global.NavBarButton button)
        {
            var globalUI = GlobalUI.Instance;
            Font icon;
            var btnSize = globalUI.NavigationBarButtonWidth;
            var btnHeight = globalUI.NavigationBarButtonHeight;
            var btnPaddingH = globalUI.NavigationBarButtonPaddingH;
            var btnPaddingV = globalUI.NavigationBarButtonPaddingV;
            var marginL = globalUI.BarButtonIconMargin;

            switch (button)
            {
                case Global.NavBarButton.Home:
                    icon = Font.HomeSquares;
                    break;
                case Global.NavBarButton.ContextMenu:
                    icon = Font.ContextMenu;
                    // The context-menu icon gets no padding and no icon margin.
                    btnPaddingH = btnPaddingV = marginL = 0;
                    break;
                case Global.NavBarButton.Close:
                    icon = Font.Close;
                    btnPaddingH = 5.Pixels();
                    btnPaddingV = 5.Pixels();
                    break;
                case Global.NavBarButton.Check:
                    icon = Font.CheckMark;
                    btnPaddingH = 5.Pixels();
                    btnPaddingV = 5.Pixels();
                    break;
                case Global.NavBarButton.Add:
                    icon = Font.Plus;
                    btnPaddingH = 5.Pixels();
                    btnPaddingV = 5.Pixels();
                    break;
                // Any other value falls back to the back-arrow icon.
                default:
                    icon = Font.BackArrow;
                    break;
            }

            // Padding is passed as horizontal, vertical, horizontal, vertical; the tag holds the
            // enum name, which SetNavigationBarRightButtons extends with a position suffix.
            return new FlatButton(this, btnSize, btnHeight, icon, marginL, new[] { btnPaddingH, btnPaddingV, btnPaddingH, btnPaddingV }) { Tag = button.ToString() };
        }

        protected virtual void ClearNavBarRightButtons()
        {
            var container = GetNavBarRightButtonsContainer();
            if (container != null)
                container.RemoveAllViews();
        }

        /// <summary>
        /// Found by tag, so the first call creates the container and later calls return the same
        /// one.
        /// </summary>
        LinearLayout GetNavBarRightButtonsContainer()
        {
            var barView = FindViewById<RelativeLayout>(Resource.Id.header_bar);

            var container = (LinearLayout)barView.FindViewWithTag("navBarRightButtons");
            if (container == null)
            {
                container = new LinearLayout(this)
                {
                    Tag = "navBarRightButtons",
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.MatchParent),
                    Orientation = Orientation.Horizontal
                };
                (container.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                barView.AddView(container);
            }

            return container;
        }
        
        protected void TrySetFromIntent(Intent intent, string name, ref string intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetString(name);
            }
            catch (Exception ex) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref int intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetInt(name);
            }
            catch (Exception ex) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref bool intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetBoolean(name);
            }
            catch (Exception ex) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref double intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetDouble(name);
            }
            catch (Exception ex) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref float intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetFloat(name);
            }
            catch (Exception ex) { }
        }
        
        /// <summary>
        /// Starts the main activity with a plain intent and leaves this activity on the back stack.
        /// </summary>
        public void SendUserToMain()
        {
            StartActivity(new Intent(this, typeof(Main.MainActivity)));
        }
        
        /// <summary>
        /// The DTO's callbacks may arrive off the UI thread, so both results are marshalled back
        /// with RunOnUiThread.
        /// </summary>
        protected void LoadUserTypes(int userId)
        {
            var ut = new UserTypeDTO();
            ut.OnComplete += (sender, e) =>
            {
                RunOnUiThread(() =>
                {
                    // The user types are saved before the hook is told about success, so an
                    // override can read them from storage.
                    UserType.Save(ut.ListOutput);
                    UserTypesLoaded(true);
                });
            };
            ut.OnFailure += (sender, e) => {
                // On failure nothing is saved and the hook receives false.
                RunOnUiThread(() => { UserTypesLoaded(false); }); 
            };
            ut.GetList(userId);
        }

        #region == Overridables ==

        /// <summary>
        /// Override point reporting whether LoadUserTypes succeeded; the default does nothing.
        /// </summary>
        protected virtual void UserTypesLoaded(bool success) { }
        #endregion

        /// <summary>
        /// Override to handle exception-type commands and return the chosen recovery option; the
        /// default returns None.
        /// </summary>
        protected virtual async Task<Command.RecoveryOption> HandleRxInteraction(IInteractionContext<Command, Command.RecoveryOption> interaction)
        {
            // A zero delay gives the async method an await while it still completes with None.
            await Task.Delay(0);
            return Command.RecoveryOption.None;
        }

    }
}
