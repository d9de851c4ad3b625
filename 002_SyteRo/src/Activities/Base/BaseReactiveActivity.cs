/*
 * Base Android activity that subclasses build on for a shared master layout, top navigation
 * buttons, an optional sub-header, a no-result message and a progress dialog. OnCreate may
 * re-create global singletons when the activity is rebuilt from a saved bundle. It then sets the
 * MasterActivity layout and caches MainView and BottomBarLayout, so helpers that add views to
 * MainView only work after base.OnCreate has run. OnResume registers handlers on the RxInteraction
 * command channels and OnPause disposes them, so those handlers live only while the activity is
 * resumed. Subscriptions collected in valueObservables are disposed in OnDestroy. Subclasses hook
 * in through virtual methods for state restore, user-type loading, Rx setup and custom
 * interactions.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService;
using SyteRo.Activities.Main;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using SyteRo.Utilities;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using AlreTor.BLL;
using AlreTor.BLL.CurrentPlatform.Utilities;
using AlreTor.BLL.CurrentPlatform.Helpers;
using AlreTor.BLL.RxUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using static Android.Views.View;
using static SyteRo.Helper.UIHelper;
using ReactiveUI;
using Android.Graphics;
using AlreTor.BLL.ViewModels;
using TalreLio.Sys;

namespace SyteRo.Activities.Base
{
    /// <summary>
    /// Activity base class that subclasses extend; it supplies layout plumbing, lifecycle wiring
    /// and interaction handling, and holds no page content of its own.
    /// </summary>
    [Activity(Label = "BaseReactiveActivity")]
    public class BaseReactiveActivity : ReactiveActivity
    {
        protected ViewGroup RootView;
        /// <summary>
        /// Set by SetupSubHeader and reset to null by DestroySubHeader; null means no sub-header is
        /// currently attached to MainView.
        /// </summary>
        protected RelativeLayout SubHeaderBar;
        /// <summary>
        /// Cached in OnCreate from the MasterActivity layout; the sub-header and the no-result text
        /// are added to it, so it must be set before those helpers run.
        /// </summary>
        protected RelativeLayout MainView;
        // The page content container that subclasses look up in their layout and fill.
        protected RelativeLayout tn;
        /// <summary>
        /// Cached in OnCreate from the MainToolBarHolder view of the master layout.
        /// </summary>
        protected RelativeLayout BottomBarLayout;
        /// <summary>
        /// Non-null only while the no-result text is attached to MainView; ShowNoResultMessage
        /// checks it so the text is never added twice.
        /// </summary>
        protected TextView NoResultMessageText;
        /// <summary>
        /// The dialog currently shown, or null; ShowProgress reuses it while it is still showing.
        /// </summary>
        protected CustomUIControl.ProgressDialog progressDialog;
        public GradientButton addBtn;
        //Til at gengive tidligere aktiveret form.
        protected bool recoverFromSavedInstanceState;
        /// <summary>
        /// True only when a subclass set recoverFromSavedInstanceState before base.OnCreate and the
        /// bundle passed to OnCreate passes IsSavedInstanceState; computed once in OnCreate.
        /// </summary>
        protected bool fromSavedInstanceState;

        /// <summary>
        /// Assigned only when SetupNavigationBar runs with backButton true; otherwise it stays
        /// null.
        /// </summary>
        protected GradientButton backBtn;

        /// <summary>
        /// Registration handle for the command handler; null means not registered. The dialog wait
        /// loops below also read it and stop waiting once it becomes null.
        /// </summary>
        private IDisposable? interactionHandler;
        /// <summary>
        /// Registration handle for the legacy message handler; null means not registered, which
        /// lets RegisterInteractions skip a second registration.
        /// </summary>
        private IDisposable? legacyUserMessageHandler;

        /// <summary>
        /// Called from OnCreate when fromSavedInstanceState is true and from
        /// OnRestoreInstanceState; overrides should call base so the common bundle data is still
        /// restored.
        /// </summary>
        protected virtual void RestoreSavedInstanceState(Bundle savedInstanceState)
        {
            BundleUtils.RestoreCommonSavedInstanceData(savedInstanceState);
        }
        /// <summary>
        /// Runtime type name with a trailing "Activity" removed, e.g. "SettingsActivity" gives
        /// "Settings". A type named "Foo" stays "Foo", and a type named exactly "Activity" keeps
        /// its name.
        /// </summary>
        public virtual string? AnalyticsPageName
        {
            get
            {
                string name = GetType().Name;

                string ending = "Activity";

                string result = name;

                // The length test keeps the result non-empty: a name equal to the suffix would
                // otherwise shrink to an empty string.
                if (name.EndsWith(ending, StringComparison.Ordinal) && name.Length > ending.Length)
                {
                    result = name.Substring(0, name.Length - ending.Length);
                }

                return result;
            }
        }

        /// <summary>
        /// Does nothing while a dialog is already showing, so repeated calls never stack dialogs; a
        /// dialog that was closed some other way is replaced by a new one.
        /// </summary>
        protected void ShowProgress(bool modal = true)
        {
            if (progressDialog != null && progressDialog.IsShowing)
                return;
            else
                progressDialog = CustomUIControl.ProgressDialog.Show(this, modal);
        }

        /// <summary>
        /// Same rule as ShowProgress, but passes a horizontal offset on to the dialog.
        /// </summary>
        protected void ShowProgressWithOffSet(int Xoffset, bool modal = true)
        {
            if (progressDialog != null && progressDialog.IsShowing)
                return;
            else
                progressDialog = CustomUIControl.ProgressDialog.ShowWithOffSet(this, modal, Xoffset);
        }

        /// <summary>
        /// Can be called when no dialog exists; clearing the field makes the next ShowProgress
        /// create a new dialog.
        /// </summary>
        protected void HideProgress()
        {
            if (progressDialog != null)
                progressDialog.Dismiss();

            progressDialog = null;
        }

        

        /// <summary>
        /// Looks up lblTitle in the current content view, so it must run after SetContentView has
        /// inflated a layout that contains that view.
        /// </summary>
        protected void SetTitle(string title)
        {
            TextView lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            lblTitle.Text = title;
        }

        /// <summary>
        /// No-op when the current layout has no MainToolBarHolder view.
        /// </summary>
        protected void HideBottomBar()
        {
            if (FindViewById<RelativeLayout>(Resource.Id.MainToolBarHolder).IsNotNull())
                FindViewById<RelativeLayout>(Resource.Id.MainToolBarHolder).Visibility = ViewStates.Gone;
        }

        
        /// <summary>
        /// Adds bar buttons to ExtraTopBarLayout. Back is only centred vertically, while home and
        /// add are aligned right. The add button is created only when homeButton is false, so at
        /// most one button takes the right slot, and no click handler is attached to it here.
        /// </summary>
        protected void SetupNavigationBar(bool backButton = true, bool homeButton = true, bool addButton = false)
        {
            var global = GlobalUI.Instance;

            if (backButton)
            {
                // The button is 55 by 50 pixel units with corner and padding values also converted
                // through Pixels, so it keeps its size across screen densities.
                backBtn = new GradientButton(this, AndroidViewExtensions.Pixels(55), AndroidViewExtensions.Pixels(50), GradientButton.Icon.BackArrow, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, AndroidViewExtensions.Pixels(4), AndroidViewExtensions.Pixels(4), true, new int[] { AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10) });

                backBtn.Id = 101;
                (backBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(Android.Widget.LayoutRules.CenterVertical); 

                FindViewById<RelativeLayout>(Resource.Id.ExtraTopBarLayout).AddView(backBtn);

                // The catch lets Finish still run when there is no focused view, because reading
                // WindowToken from a null CurrentFocus throws.
                backBtn.Click += (s, e) => {
                    try
                    {
                        // Tvunget nedlukning af evt. visnings keyboard, da dette forårsagede memory leaks. .
                        InputMethodManager imm2 = (InputMethodManager)GetSystemService(Context.InputMethodService);
                        imm2.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                    }
                    catch(Exception) {  }
                 
                    Finish();
                };
            }

            if (homeButton)
            {
                var homeBtn = new GradientButton(this, AndroidViewExtensions.Pixels(55), AndroidViewExtensions.Pixels(50), GradientButton.Icon.Home, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, AndroidViewExtensions.Pixels(4), AndroidViewExtensions.Pixels(4), true, new int[] { AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10) });
                (homeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(Android.Widget.LayoutRules.CenterVertical);
                (homeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(Android.Widget.LayoutRules.AlignParentRight);

                FindViewById<RelativeLayout>(Resource.Id.ExtraTopBarLayout).AddView(homeBtn);
                
                // Unlike the back button, this handler does not call Finish; what happens to this
                // activity depends on IntentHelper.StartMainActivity and the two flags passed to
                // it.
                homeBtn.Click += (s, e) => {
                   
                    IntentHelper.StartMainActivity(this, true, true);
                };
               
            }
            else if (addButton)
            {
                var addBtn = new GradientButton(this, AndroidViewExtensions.Pixels(55), AndroidViewExtensions.Pixels(50), GradientButton.Icon.Plus, GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, AndroidViewExtensions.Pixels(4), AndroidViewExtensions.Pixels(4), true, new int[] { AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(6), AndroidViewExtensions.Pixels(10) });
                (addBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(Android.Widget.LayoutRules.CenterVertical);
                (addBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(Android.Widget.LayoutRules.AlignParentRight);

                FindViewById<RelativeLayout>(Resource.Id.ExtraTopBarLayout).AddView(addBtn);
            }
        }

        /// <summary>
        /// Fetches user types for userId through the DTO. Both outcomes are moved onto the UI
        /// thread. On success the returned list is saved through UserType.Save before
        /// UserTypesLoaded(true), so the hook can already read the stored types.
        /// </summary>
        protected void LoadUserTypes(int userId)
        {
            UserTypeDTO dto = new UserTypeDTO();

            dto.OnComplete += (object sender, DtoEventArgs e) =>
            {
                RunOnUiThread(() =>
                {
                    UserType.Save(dto.ListOutput);


                    UserTypesLoaded(success: true);
                });
            };

            dto.OnFailure += (object sender, DtoEventArgs e) =>
            {
                RunOnUiThread(() =>
                {
                    UserTypesLoaded(success: false);
                });
            };


            // The handlers are attached before this call, so a completion that fires during or
            // right after the request still reaches them.
            dto.GetList(userId);
        }

        /// <summary>
        /// Hook for subclasses; always invoked on the UI thread with the outcome of LoadUserTypes.
        /// </summary>
        protected virtual void UserTypesLoaded(bool success)
        {
        }


        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The && short-circuits, so IsSavedInstanceState is only called when the subclass
            // opted in to recovery.
            fromSavedInstanceState = recoverFromSavedInstanceState && savedInstanceState.IsSavedInstanceState();
            if (fromSavedInstanceState)
            {
                // Initialises Global, its OS version, TXT and GlobalUI before
                // RestoreSavedInstanceState runs below. ColorizeStatusBar then finds Global and
                // OSVersion set and takes the first branch.
                Global.Init(this);

                Global global = Global.Instance;
                // ColorizeStatusBar later reads Major from this version to decide whether the
                // status bar can be coloured.
                global.OSVersion = new TalreLio.Sys.Version(Build.VERSION.Release, 0, String.Empty, false);



                TXT.Init();

                GlobalUI.InitIfNeeded(this);
            }

            if (fromSavedInstanceState)
            {
                RestoreSavedInstanceState(savedInstanceState);
            }
            
            // Android requires window features to be requested before any content is set, so this
            // has to come before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);

            // Failures in the status bar or pixel format setup are swallowed, so the layout below
            // is still inflated.
            try
            {
                //Gør status bar svart
                ColorizeStatusBar();
                Window.SetFormat(Format.Rgba8888);
            }
            catch (Exception )
            {
               
            }

            // Must come before the FindViewById calls below, which read views from this master
            // layout.
            SetContentView(Resource.Layout.MasterActivity);
            

            MainView = FindViewById<RelativeLayout>(Resource.Id.MainView);
            BottomBarLayout = FindViewById<RelativeLayout>(Resource.Id.MainToolBarHolder);
            
        }

        /// <summary>
        /// Registering here, with unregistering in OnPause, keeps the interaction handlers tied to
        /// the period when the activity is in front.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Set as current analytics screen ( will report to analytics )
            AppFocusManager.Instance.Activate();

            RegisterInteractions();
        }

        /// <summary>
        /// Unregistering clears interactionHandler, which also ends any dialog wait loop that is
        /// still running for this activity.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            // Clear current analytics screen ( will report to analytics )
            AppFocusManager.Instance.Deactivate();

            UnregisterInteractions();
        }


        /// <summary>
        /// The common data is written into the bundle before base saves, so both end up in the same
        /// saved state.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            BundleUtils.PutCommonSavedInstanceData(ref outState);
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// When recovery is enabled, RestoreSavedInstanceState runs once in OnCreate and again
        /// here, so overrides must tolerate being called twice.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            RestoreSavedInstanceState(savedInstanceState);
        }

        /// <summary>
        /// Releases the Hud subscriptions that HandleLegacyUserMessages collected during the
        /// activity's life.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            UnsubscribeValueObservables();
        }

        /// <summary>
        /// Permission results go only to PermissionHelper; base is not called.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            PermissionHelper.Instance.HandleOnRequestPermissionsResult(this, requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Builds a full-width bar 38 dp high with id 50000 and adds it to MainView. Calling it
        /// again adds another bar, and the field then points to the newest one. Exceptions, such as
        /// MainView still being null, are only logged.
        /// </summary>
        protected void SetupSubHeader(string title = "", GravityFlags textAlignment = GravityFlags.Center)
        {
            try
            {
                int height = DisplayHelper.GetPixelsFromDips(38);
                SubHeaderBar = UIHelper.SubHeaderBar.Create(this, Android.Views.ViewGroup.LayoutParams.MatchParent, height, title, textAlignment: textAlignment);
                SubHeaderBar.Id = 50000;
                MainView.AddView(SubHeaderBar);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception in JALLALIXApp.Droid.Activities.BaseActivity.SetupSubHeader: {0}", ex.Message);
            }
        }
        /// <summary>
        /// Two-line variant of SetupSubHeader with the same size, id and error handling.
        /// </summary>
        protected void SetupSubHeader(string titleLine1, string titleLine2, GravityFlags textAlignment = GravityFlags.Center)
        {
            try
            {
                int height = DisplayHelper.GetPixelsFromDips(38);
                SubHeaderBar = UIHelper.SubHeaderBar.Create(this, Android.Views.ViewGroup.LayoutParams.MatchParent, height, titleLine1, titleLine2, textAlignment: textAlignment);
                SubHeaderBar.Id = 50000;
                MainView.AddView(SubHeaderBar);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception in JALLALIXApp.Droid.Activities.BaseActivity.SetupSubHeader: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Returns early when no sub-header exists. Otherwise it empties the bar, detaches it from
        /// MainView and clears the field so SetupSubHeader can build a new one.
        /// </summary>
        protected void DestroySubHeader()
        {
            if (SubHeaderBar == null)
                return;

            try
            {
                SubHeaderBar.RemoveAllViews();
                MainView.RemoveView(SubHeaderBar);
                SubHeaderBar = null;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception in JALLALIXApp.Droid.Activities.BaseActivity.DestroySubHeader: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Uses black text; see the overload for the create-once rule.
        /// </summary>
        protected void ShowNoResultMessage(string text = "Data kunne ikke vises")
        {
            ShowNoResultMessage(Color.Black, text);
        }

        /// <summary>
        /// Creates the text only once. While it is shown, later calls with different text or colour
        /// change nothing until RemoveNoResultMessage has cleared it. The text is centred
        /// vertically in MainView and gets id 50002.
        /// </summary>
        protected void ShowNoResultMessage(Android.Graphics.Color textColor , string text = "Data kunne ikke vises")
        {
            if (NoResultMessageText == null)
            {
                NoResultMessageText = TextViewFactory.Create(this, text, 0, 0, -1, textColor, 16, true, GravityFlags.Center, true);
                (NoResultMessageText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(Android.Widget.LayoutRules.CenterVertical);
                NoResultMessageText.Id = 50002;
                MainView.AddView(NoResultMessageText);
            }
        }

        /// <summary>
        /// Detaches and disposes the text, then nulls the field so the next ShowNoResultMessage
        /// creates a new one.
        /// </summary>
        protected void RemoveNoResultMessage()
        {
            if (NoResultMessageText != null)
            {
                MainView.RemoveView(NoResultMessageText);
                NoResultMessageText.Dispose();
                NoResultMessageText = null;
            }
        }

        /// <summary>
        /// Increments before returning. With the start value of 200, the first call returns 201 and
        /// the second 202.
        /// </summary>
        protected int NextControlId()
        {
            ControlId++;

            return ControlId;
        }

        /// <summary>
        /// Read-only: after NextControlId has returned 202 this gives 201, and the counter is not
        /// changed.
        /// </summary>
        protected int PreviousControlId()
        {
            return ControlId - 1;
        }

        /// <summary>
        /// Paints the status bar dark grey (RGB 44, 44, 43), but only on Android major version 5 or
        /// higher. The version comes from Global when it exists with an OSVersion; otherwise it is
        /// parsed from Build.VERSION.Release. Errors are logged and ignored.
        /// </summary>
        protected void ColorizeStatusBar()
        {
            try
            {
                Color statusBarColor = new Color(44, 44, 43);

                if (Global.HasInstance && Global.Instance.OSVersion != null)
                {
                    if (Global.Instance.OSVersion.Major >= 5)
                    {
                        Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                        Window.SetStatusBarColor(statusBarColor);
                    }
                }
                else
                {
                    TalreLio.Sys.Version currentVersion = new TalreLio.Sys.Version(Build.VERSION.Release, 0, String.Empty, false);
                    if (currentVersion.Major >= 5)
                    {
                        Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                        Window.SetStatusBarColor(statusBarColor);
                    }
                }


            }
            catch (Exception exc)
            {
                System.Console.WriteLine(exc.Message);
            }


        }

        #region RX Interaction Support

        /// <summary>
        /// Idempotent: each handler is registered only when its handle is null, so calling this on
        /// every OnResume never registers a handler twice.
        /// </summary>
        public void RegisterInteractions()
        {
            if (legacyUserMessageHandler == null)
            {

                legacyUserMessageHandler = AlreTor.BLL.RxUI.RxInteraction.Interactions.LegacyUserMessages.RegisterHandler(interaction => { this.HandleLegacyUserMessages(interaction); });

            }

            //Handler for all commands
            if (interactionHandler == null)
            {
                // The handler is async, so the interaction's output, set at the end, is delivered
                // only after the dialog has been answered or abandoned.
                interactionHandler = RxInteraction.Interactions.Commands.RegisterHandler(async (interaction) =>
                {
                    RxInteraction.Command command = interaction.Input;
                    RxInteraction.Command.RecoveryOption recoveryOption = RxInteraction.Command.RecoveryOption.NoDefinedOption;
                    AlertDialog? alertDialog = null;

                    switch (command.InteractionType)
                    {
                        // The dialog is posted to the main looper, while this thread-pool task
                        // loops until the dialog callback clears waiting or interactionHandler
                        // becomes null.
                        case RxInteraction.Command.InteractionTypes.AlertDialog:
                            bool waiting = true;

                            await Task.Run(() =>
                            {

                                new Handler(Looper.MainLooper).Post(() =>
                                {


                                    AlreTor.BLL.CurrentPlatform.Utilities.DialogUtils.ShowAlert(this,
                                        command.Message.EmptyIfNull(),
                                        command.Caption.EmptyIfNull(),
                                        command.AlertButtonTitle,
                                        null,
                                        () =>
                                        {

                                            // Runs on the main thread when the alert's button is
                                            // pressed; clearing waiting ends the loop below, and
                                            // the interaction then returns NoDefinedOption.
                                            waiting = false;
                                        });


                                });



                                // The loop also stops after UnregisterInteractions clears the
                                // handler.
                                while (waiting)
                                {
                                    //wait 'untill' command is done. 
                                    if (interactionHandler == null)
                                    {
                                        recoveryOption = RxInteraction.Command.RecoveryOption.NoDefinedOption;
                                        waiting = false;
                                    }
                                }
                            });

                            break;

                        // Shows a two-choice confirmation and waits in the same way as the alert
                        // case. The first button yields RecoveryCommand1's option and the second
                        // yields RecoveryCommand2's. The third callback only stops waiting,
                        // leaving NoDefinedOption.
                        case RxInteraction.Command.InteractionTypes.ConfirmationDialog:
                            waiting = true;
                            await Task.Run(() =>
                            {

                                new Handler(Looper.MainLooper).Post(() =>
                                {


                                    alertDialog = AlreTor.BLL.CurrentPlatform.Utilities.DialogUtils.ShowConfirmation(this,
                                        command.Caption,
                                        command.Message,
                                        command.RecoveryCommand1.CommandName,
                                        command.RecoveryCommand2.CommandName,
                                        (dialog) =>
                                        {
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
                                            waiting = false;
                                        });


                                });

                                while (waiting)
                                {
                                    //wait 'untill' command is done. 
                                    if (interactionHandler == null && alertDialog != null)
                                    {
                                        alertDialog.Dismiss();
                                        recoveryOption = RxInteraction.Command.RecoveryOption.NoDefinedOption;
                                        waiting = false;
                                    }
                                }
                            });
                            break;

                        // Dispose, AppReview, EmailSend and unknown types fall through with
                        // recoveryOption still NoDefinedOption.
                        case RxInteraction.Command.InteractionTypes.Dispose:
                            break;
                        case RxInteraction.Command.InteractionTypes.CalendarSync:
                            // CalendarSync is the only type passed to the overridable
                            // HandleRxInteraction; the option it returns becomes the interaction's
                            // output.
                            recoveryOption = await HandleRxInteraction(interaction);
                            break;

                        case RxInteraction.Command.InteractionTypes.AppReview:

                            break;
                        case RxInteraction.Command.InteractionTypes.EmailSend:

                            break;
                        default:

                            break;
                    }

                    // Every path reaches this call, so each command interaction receives an
                    // output.
                    interaction.SetOutput(recoveryOption);
                });
            }

        }

        /// <summary>
        /// Disposing ends the registrations; setting interactionHandler to null is also what the
        /// wait loops watch in order to stop.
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
        /// Fire-and-forget handling: the dialog, toast or HUD work is posted or subscribed, and the
        /// output is set to NoDefinedOption straight away without waiting for the user.
        /// Confirmation buttons run the commands' own actions instead of returning an option.
        /// </summary>
        private void HandleLegacyUserMessages(IInteractionContext<RxInteraction.Command, RxInteraction.Command.RecoveryOption> interaction)
        {
            var command = interaction.Input;

            switch (command.InteractionType)
            {
                case RxInteraction.Command.InteractionTypes.AlertDialog:
                    new Handler(Looper.MainLooper).Post(() =>
                    {

                        DialogUtils.ShowAlert(this, command.Message, command.Caption);

                    });


                    break;

                case RxInteraction.Command.InteractionTypes.ConfirmationDialog:
                    new Handler(Looper.MainLooper).Post(() =>
                    {



                        DialogUtils.ShowConfirmation(this,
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
                            });



                    });
                    break;


                case RxInteraction.Command.InteractionTypes.CalendarSync:

                    break;

                case RxInteraction.Command.InteractionTypes.AppReview:

                    break;

                case RxInteraction.Command.InteractionTypes.Toast:
                    //LongDuration set to display duration is above 2000 miliseconds.
                    var toastDuration = command.DisplayDuration > 2000 ? ToastLength.Long : ToastLength.Short;
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        var toast = Toast.MakeText(this, command.Message, toastDuration);
                        toast.SetGravity(GravityFlags.Center, 0, 0);
                        toast.Show();



                    });
                    break;

                case RxInteraction.Command.InteractionTypes.Hud:
                    // Each Hud command adds two subscriptions to valueObservables; they live until
                    // OnDestroy calls UnsubscribeValueObservables, not until OnPause.
                    valueObservables.Add(
                            command.HudMessageViewModel.WhenAnyValue(vm => vm.Message)
                            .SkipWhile(x => x == null)
                            .Subscribe(x => {
                                // Dismissing before showing replaces the current spinner, so each
                                // new message shows one spinner with the new text. SkipWhile only
                                // drops leading nulls, and a null that arrives later is still
                                // passed on.
                                DialogUtils.Hud.Dismiss(this);
                                DialogUtils.Hud.ShowSpinner(this, x);
                            }));

                            valueObservables.Add(
                                command.HudMessageViewModel.WhenAnyValue(vm => vm.RequestDismissal)
                                .Subscribe(x => {
                                    // Only a true value dismisses the HUD; false values are
                                    // ignored.
                                    if(x == true)
                                    DialogUtils.Hud.Dismiss(this);
                                }));

                    break;

                default:
                    break;
            }


            interaction.SetOutput(RxInteraction.Command.RecoveryOption.NoDefinedOption);
        }


        /// <summary>
        /// Disposes every collected subscription and then clears the list, so repeated calls, such
        /// as from a second OnDestroy path, do nothing.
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

        #region RX Bindings

        /// <summary>
        /// Override to create view model bindings; SetupRX calls it first.
        /// </summary>
        protected virtual void SetupRXBindings()
        {
        }

        /// <summary>
        /// Override to subscribe to view model values; SetupRX calls it after the bindings.
        /// </summary>
        protected virtual void SetupRXValueObservables()
        {
        }

        /// <summary>
        /// Nothing in this class calls SetupRX, so a subclass has to call it itself once its views
        /// and view model exist.
        /// </summary>
        protected virtual void SetupRX()
        {
            SetupRXBindings();
            SetupRXValueObservables();
        }


        /// <summary>
        /// Default for CalendarSync commands: returns NoDefinedOption without showing anything;
        /// subclasses override it to answer with a real option.
        /// </summary>
        protected virtual async Task<RxInteraction.Command.RecoveryOption> HandleRxInteraction(IInteractionContext<RxInteraction.Command, RxInteraction.Command.RecoveryOption> interaction)
        {
            // Let inheriting activities/fragments.. handle custom interactions.
            await Task.Delay(0);
            return RxInteraction.Command.RecoveryOption.NoDefinedOption;
        }

        #endregion

        #region Intent Data

        /// <summary>
        /// Subscriptions owned by this activity, filled by the Hud handling and open to subclasses;
        /// emptied by UnsubscribeValueObservables.
        /// </summary>
        protected List<IDisposable> valueObservables = new List<IDisposable>();

        /// <summary>
        /// Overwrites intoField only when the extra exists; if the extra is missing or reading it
        /// throws, the field keeps its previous value. The overloads below apply the same rule to
        /// int, bool, double and float.
        /// </summary>
        protected void TrySetFromIntent(Intent intent, string name, ref string intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetString(name);
            }
            catch (Exception) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref int intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetInt(name);
            }
            catch (Exception) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref bool intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetBoolean(name);
            }
            catch (Exception) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref double intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetDouble(name);
            }
            catch (Exception) { }
        }

        protected void TrySetFromIntent(Intent intent, string name, ref float intoField)
        {
            try
            {
                if (Intent.HasExtra(name))
                    intoField = Intent.Extras.GetFloat(name);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Starts MainActivity with a plain intent and no flags; this activity is not finished
        /// here.
        /// </summary>
        public void SendUserToMain()
        {
            StartActivity(new Intent(this, typeof(MainActivity)));
        }
        #endregion

        /// <summary>
        /// Starting value of the control id counter; the first id that NextControlId hands out is
        /// 201.
        /// </summary>
        protected int ControlId = 200;

    }
}
