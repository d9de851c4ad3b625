/*
 * Builds a login panel on top of BaseLoginView. It inflates the title-bar layout, then builds a
 * username and password form in code and swaps it with a password-recovery form inside one shared
 * container, subViews. The close button, the new-account button and a successful login all end in
 * RaiseClose, and ActionAfterDismiss tells the host what to do next. Login sends the credentials
 * to the view model in Global and uses Post to bring both callbacks back to the UI thread before
 * any view is touched. The recovery form trades the title-bar close button for a back button, and
 * going back rebuilds the close button and the login form.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Factories;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.Messaging.TinyMessenger;
using TalreLio.ViewModel;
using Java.Lang;

namespace SyteRo.Activities.UserAccount.Login
{
    /// <summary>
    /// Holds one login panel whose sub-forms are built lazily and torn down when the other form is
    /// shown.
    /// </summary>
    public class MultiLoginView : BaseLoginView
    {
        /// <summary>
        /// These are null until ShowBasicLoginView has run. The login button handler and the
        /// container's touch handler read them.
        /// </summary>
        EditText txtUserName, txtPassword;
        ShinyButton loginButton;
        CheckBox<RelativeLayout.LayoutParams> cbRememberMe;

        List<TinyMessageSubscriptionToken> messageTokens;

        HorizontalNavigationScrollView horizontalScrollView;
        RelativeLayout subViews, loginTypeSelectionView;
        TransparentRoundedButton selectFacebookLoginButton, selectBasicLoginButton;
        ScrollView basicLoginView;
        /// <summary>
        /// This is non-null only while the recovery form is built. ShowForgotPasswordView builds
        /// the form only when this is null, and HideForgotPasswordShowLogin sets it back to null so
        /// the next visit builds it again.
        /// </summary>
        RelativeLayout forgotPasswordView;
        /// <summary>
        /// After the constructor or HideForgotPasswordShowLogin, navigationHomeBtn and btnAd refer
        /// to the same close button. ShowForgotPasswordView removes btnAd from the title bar before
        /// adding backBtn.
        /// </summary>
        public GradientButton navigationHomeBtn;
        public GradientButton btnAd;
        public GradientButton backBtn;
        /// <summary>
        /// This is typed as RelativeLayout but holds the ShinyButton that opens the recovery form.
        /// </summary>
        RelativeLayout createButton;

        public MultiLoginView(
            Context context) : base(context)
        {
            // Inflating with attachToRoot set to true makes the layout's views children of this
            // view, so the FindViewById calls below for tvTitle, llContainer and
            // llTitleButtonsContainer can find them.
            LayoutInflater inflater = (LayoutInflater)Context?.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.activity_multi_login, this, true);

            FindViewById<TextView>(Resource.Id.tvTitle).Text = "Login";

            // The order matters here. The view model must exist before Login or the recovery
            // button read it from Global, and InitScrollView must create subViews before
            // ShowBasicLoginView adds the form to it.
            InitViewModel();
            InitScrollView();
            ShowBasicLoginView();

            GATrack();
            
            GlobalUI ui = GlobalUI.Instance;
            // The close button is NavigationBarButtonWidth + 20 wide. The padding array repeats
            // the horizontal and vertical padding values as two pairs.
            btnAd = new GradientButton(context, ui.NavigationBarButtonWidth + 20,
                ui.NavigationBarButtonHeight, "Luk", GradientButton.ButtonType.BarButton,
                GradientButton.ColorProfile.BarDarkGrayOrangeBorder, ui.BarButtonIconMargin,
                ui.BarButtonCornerRadius, true, new int[]
                {
                    ui.NavigationBarButtonPaddingH, ui.NavigationBarButtonPaddingV,
                    ui.NavigationBarButtonPaddingH, ui.NavigationBarButtonPaddingV
                });

            // The casts assume the GradientButton constructor gave the button
            // RelativeLayout.LayoutParams. With any other type, `as` yields null and AddRule would
            // throw.
            navigationHomeBtn = btnAd;
            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            // The handler closes the panel without changing ActionAfterDismiss, so the host sees
            // whatever value it already holds.
            navigationHomeBtn.Click += (sender, e) =>{
                RaiseClose();
            };
            FindViewById<RelativeLayout>(Resource.Id.llTitleButtonsContainer).AddView(navigationHomeBtn);
        }

        /// <summary>
        /// A failure in the analytics call is swallowed, so tracking can never stop the panel from
        /// being built.
        /// </summary>
        static void GATrack()
        {
            try
            {
                AppAnalyticsTracker.TrackPageView("UserAccount/Login");
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// This replaces any earlier LoginViewModel held in Global, so each new panel starts from
        /// fresh login state.
        /// </summary>
        static void InitViewModel()
        {
            Global.Instance.LoginViewModel = new LoginViewModel();
        }

        /// <summary>
        /// Creates subViews as the single host for both forms. It fills the width, wraps its
        /// content in height, and is added to the inflated llContainer.
        /// </summary>
        void InitScrollView()
        {
            int pw = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            int ph = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            RelativeLayout vLayout = FindViewById<RelativeLayout>(Resource.Id.llContainer);
            subViews = new RelativeLayout(Context) { LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent) };
            vLayout.AddView(subViews);
        }
       
        void GoToSubview(ViewGroup v) => GoToSubview(v, 0);

        void GoToSubview(ViewGroup v, long delayMS)
        {
        }
        
        #region LOGIN VIEW
        /// <summary>
        /// Builds the form only when basicLoginView is null, so a second call while the form exists
        /// does nothing. The rebuild after recovery depends on ShowForgotPasswordView having set it
        /// to null.
        /// </summary>
        void ShowBasicLoginView()
        {
            if (basicLoginView == null)
            {
                // The width is the display's pixel width taken from GlobalUI, not MatchParent.
                basicLoginView = new ScrollView(Context) { LayoutParameters = new RelativeLayout.LayoutParams(GlobalUI.Instance.Display.Metrics.WidthPixels, LP.MatchParent), VerticalFadingEdgeEnabled = false };
                subViews.AddView(basicLoginView);

                RelativeLayout llContainer = new RelativeLayout(Context) { LayoutParameters = new ViewGroup.LayoutParams(LP.MatchParent, LP.WrapContent) };
                // Touching the empty background drops the keyboard from whichever field has focus.
                llContainer.Touch += (sender, e) =>
                {
                    // The username branch fires only on a finger-up event, while the password
                    // branch below runs on every touch event the container receives.
                    if(e.Event.Action == MotionEventActions.Up && this.txtUserName.IsFocused)
                        UIHelper.OnScreenKeyboard.Hide (Context, this.txtUserName);
                    
                    if (this.txtPassword.IsFocused)
                        UIHelper.OnScreenKeyboard.Hide (Context, this.txtPassword);
                };
                basicLoginView.AddView(llContainer);

                // A 20 dp margin is converted once to pixels and reused. Each text field's top
                // margin is half of it, rounded by Math.Round to the nearest even value: 41 px
                // gives 20.5, which rounds to 20.
                int margins = DisplayHelper.GetPixelsFromDips(20);

                // Prefills the username from the first stored account. If the lookup throws for
                // any reason, such as no stored row, the field starts empty.
                string user = string.Empty;
                try
                {
                    var entity = TalreLio.DAL.SQLite.Entity.UserAccount.GetFirst();
                    user = entity.Username;
                }
                catch (System.Exception)
                { }

                TextView lblName = UIHelper.TextViewFactory.Create(Context, "Brugernavn", 20.Pixels(), margins, LP.MatchParent, Color.White, 12, false, GravityFlags.Left);
                // The fixed ids from 201 to 212 let the RelativeLayout Below rules point at
                // sibling views, so they must stay unique within llContainer.
                lblName.Id = 201;
                llContainer.AddView(lblName);
                
                // A stored name with no visible characters is replaced by an empty string, so the
                // hint shows instead.
                txtUserName = new EditTextFactory<RelativeLayout.LayoutParams>().Create(Context, user.HasVisibleCharacters() ? user : "", "Indtast brugernavn eller håndbold-ID", 0, 0, LP.MatchParent, Color.Black, true, 20, false, GravityFlags.Center | GravityFlags.Left);
                txtUserName.Id = 202;
                txtUserName.SetSingleLine(true);
                txtUserName.SetTypeface(Typeface.Default, 0);
                txtUserName.SetHintTextColor(Color.LightGray);
                // Suggestions are turned off so the keyboard does not offer corrections for user
                // names.
                txtUserName.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
                (txtUserName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblName.Id);
                (txtUserName.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margins, (int)System.Math.Round(Convert.ToDouble(margins) / 2.0f), margins, 0);
                llContainer.AddView(txtUserName);

                // This invisible EditText has no id and no layout rule. It only receives a focus
                // request and a keyboard-hide call.
                EditText spoon2 = new EditText(Context) { Visibility = ViewStates.Invisible };
                spoon2.RequestFocus();
                llContainer.AddView(spoon2);
                UIHelper.OnScreenKeyboard.Hide (Context, spoon2);

                TextView lblPass = UIHelper.TextViewFactory.Create(Context, "Password", 20.Pixels(), margins, LP.MatchParent, Color.White, 12, false, GravityFlags.Left );
                lblPass.Id = 203;
                (lblPass.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtUserName.Id);
                llContainer.AddView(lblPass);

                txtPassword = new EditTextFactory<RelativeLayout.LayoutParams>().Create(Context, "", "Indtast password", 0, 0, LP.MatchParent, Color.Black, true, 20, false, GravityFlags.Center | GravityFlags.Left);
                txtPassword.Id = 204;
                txtPassword.SetHintTextColor(Color.LightGray);
                txtPassword.SetSingleLine(true);
                // Using |= keeps the input flags set by the factory and adds the password
                // variation, so typed characters are masked.
                txtPassword.InputType |= InputTypes.ClassText | InputTypes.TextVariationPassword;
                txtPassword.SetTypeface(Typeface.Default, 0);
                (txtPassword.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblPass.Id);
                (txtPassword.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margins, (int)System.Math.Round(Convert.ToDouble(margins) / 2.0f), margins, 0);
                llContainer.AddView(txtPassword);

                // A second invisible EditText that only receives a focus request and a
                // keyboard-hide call, after the password field has been added.
                EditText spoon = new EditText(Context) { Visibility = ViewStates.Invisible };
                spoon.RequestFocus();
                llContainer.AddView(spoon);
                UIHelper.OnScreenKeyboard.Hide (Context, spoon);

                // The row is laid out Below the password field, and its id 205 is the anchor for
                // the login button.
                LinearLayout rememberMeRow = new LinearLayout(Context);
                rememberMeRow.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent).With(lp => {
                    lp.TopMargin = 35.Pixels();
                    lp.LeftMargin = 30.Pixels();
                    lp.AddRule(LayoutRules.Below, txtPassword.Id);
                });
                rememberMeRow.Orientation = Orientation.Horizontal;
                rememberMeRow.SetHorizontalGravity(GravityFlags.Center);
                rememberMeRow.Id = 205;
                llContainer.AddView(rememberMeRow);

                cbRememberMe = new CheckBox<RelativeLayout.LayoutParams>(Context, 35.Pixels());
                rememberMeRow.AddView(cbRememberMe);

                // Remember equal to 1 checks the box. A missing account, an exception, or any
                // other value leaves it unchecked.
                int remember = 0;
                try
                {
                    remember = TalreLio.DAL.SQLite.Entity.UserAccount.GetFirst().Remember;
                }
                catch (System.Exception)
                { }
                cbRememberMe.Checked = remember == 1 ? true : false;

                TextView lblRememberMe = new TextViewFactory<LinearLayout.LayoutParams>().Create(Context, "Husk mig", 0, 0, 100.Pixels(), Color.White, 15, false, GravityFlags.Left );
                ((LinearLayout.LayoutParams)lblRememberMe.LayoutParameters).TopMargin = 6.Pixels();
                ((LinearLayout.LayoutParams)lblRememberMe.LayoutParameters).LeftMargin = 5.Pixels();
                lblRememberMe.Id = 206;
                rememberMeRow.AddView(lblRememberMe);
                
                // The button's top margin is margins × 1.4, rounded: for 40 px this gives 56 px.
                loginButton = new ShinyButton(Context, "Login", 18.0f)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, DisplayHelper.GetPixelsFromDips(60)),
                    Id = 207
                };
                (loginButton.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margins, (int)System.Math.Round(Convert.ToDouble(margins) * 1.4), margins, 0);
                (loginButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, rememberMeRow.Id);
                llContainer.AddView(loginButton);
                // The texts are read when the click happens, not when the form is built.
                loginButton.Click += (sender, e) => this.Login(txtUserName.Text, txtPassword.Text);

                // The divider's id, 212, is placed Below the login button (207) and serves as the
                // anchor for the recovery text (211).
                RelativeLayout dividerLine = new RelativeLayout(Context) { LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 2.Pixels()), Id = 212 };
                (dividerLine.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
                    lp.AddRule(LayoutRules.Below, loginButton.Id);
                    lp.TopMargin = 20.Pixels();
                });
                dividerLine.SetBackgroundColor(Color.LightGray);
                llContainer.AddView(dividerLine);

                TextView forgotPasswordLbl = UIHelper.TextViewFactory.Create(Context, "Hvis du ikke har et password eller har glemt det, kan du anmode om et nyt ved at indtaste dit brugernavn, email eller dit Håndbold-ID her", 20.Pixels(), margins, LP.MatchParent, Color.White, 14, false, GravityFlags.Left);
                forgotPasswordLbl.Id = 211;
                (forgotPasswordLbl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, dividerLine.Id);
                (forgotPasswordLbl.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = margins;
                llContainer.AddView(forgotPasswordLbl);

                // Two margin settings follow. The later SetMargins call inside With decides the
                // final margins, giving a top margin of margins rather than margins × 1.4.
                createButton = new ShinyButton(Context, "Få nyt password", 16.0f)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, DisplayHelper.GetPixelsFromDips(60)),
                    Id = 208
                };
                ((RelativeLayout.LayoutParams)createButton.LayoutParameters).SetMargins(margins, (int)System.Math.Round(Convert.ToDouble(margins) * 1.4), margins, 0);
                ((RelativeLayout.LayoutParams)createButton.LayoutParameters).With(lp => {
                    lp.SetMargins(margins, margins, margins, 0);
                    lp.AddRule(LayoutRules.Below, forgotPasswordLbl.Id);
                });
                llContainer.AddView(createButton);
                // Switches the panel to the recovery form, which removes this whole login form.
                createButton.Click += (sender, e) => 
                {
                    ShowForgotPasswordView();
                };

                // The form closes asking the host for the create-account screen.
                ShinyButton newAccountButton = new ShinyButton(Context, "Opret bruger", 16.0f)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, DisplayHelper.GetPixelsFromDips(60)),
                    Id = 209
                };
                ((RelativeLayout.LayoutParams)newAccountButton.LayoutParameters).With(lp => {
                    lp.SetMargins(margins, margins, margins, margins);
                    lp.AddRule(LayoutRules.Below, createButton.Id);
                });
                llContainer.AddView(newAccountButton);
                newAccountButton.Click += (sender, e) =>
                {
                    this.ActionAfterDismiss = DismissAction.CreateAccount;
                    this.RaiseClose();
                };
            }
        }

        /// <summary>
        /// Undoes ShowForgotPasswordView. It removes the recovery form and the back button, adds a
        /// new close button, and rebuilds the login form.
        /// </summary>
        void HideForgotPasswordShowLogin()
        {
            // The fade is started, and then the view is removed from subViews right away in the
            // next line.
            forgotPasswordView.FadeOutFull(300);
            subViews.RemoveView(forgotPasswordView);
            forgotPasswordView = null;
            // Takes out the back button that ShowForgotPasswordView added.
            FindViewById<RelativeLayout>(Resource.Id.llTitleButtonsContainer).RemoveView(backBtn);

            FindViewById<TextView>(Resource.Id.tvTitle).Text = "Login";

            GlobalUI ui = GlobalUI.Instance;
            // A new close button with its own click handler is created here, because the earlier
            // btnAd was removed from the title bar when the recovery form opened.
            btnAd = new GradientButton(base.Context, ui.NavigationBarButtonWidth + 20,
                                          ui.NavigationBarButtonHeight, "Luk", GradientButton.ButtonType.BarButton,
                                          GradientButton.ColorProfile.BarDarkGrayOrangeBorder, ui.BarButtonIconMargin,
                                          ui.BarButtonCornerRadius, true, new[]
                                          {
                                            ui.NavigationBarButtonPaddingH, ui.NavigationBarButtonPaddingV,
                                            ui.NavigationBarButtonPaddingH, ui.NavigationBarButtonPaddingV
                                          });

            navigationHomeBtn = btnAd;
            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            navigationHomeBtn.Click += (sender, e) =>
            {
                RaiseClose();
            };
            FindViewById<RelativeLayout>(Resource.Id.llTitleButtonsContainer).AddView(navigationHomeBtn);

            // basicLoginView was set to null when the recovery form opened, so this builds the
            // form again. The username is prefilled again from storage, and any password typed
            // earlier is gone.
            ShowBasicLoginView();
        }

        /// <summary>
        /// Each call creates a new back button and swaps it in for the close button. The recovery
        /// form itself is built only when forgotPasswordView is null.
        /// </summary>
        void ShowForgotPasswordView()
        {
            FindViewById<TextView>(Resource.Id.tvTitle).Text = "Nyt password";

            GlobalUI ui = GlobalUI.Instance;
            // Removes the current close button, so the back button takes its place at the left of
            // the title bar.
            FindViewById<RelativeLayout>(Resource.Id.llTitleButtonsContainer).RemoveView(btnAd);
            backBtn = new GradientButton(base.Context, ui.NavigationBarButtonWidth + 20, ui.NavigationBarButtonHeight,
                                                       GradientButton.Icon.BackArrow,
                                                       GradientButton.ButtonType.BarButton,
                                                       GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                                                       ui.BarButtonIconMargin, ui.BarButtonCornerRadius, true,
                                                       new[] { ui.NavigationBarButtonPaddingH,
                                                               ui.NavigationBarButtonPaddingV,
                                                               ui.NavigationBarButtonPaddingH,
                                                               ui.NavigationBarButtonPaddingV
                                                       });

            (backBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (backBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            backBtn.Click += (sender, e) => { HideForgotPasswordShowLogin(); };
            FindViewById<RelativeLayout>(Resource.Id.llTitleButtonsContainer).AddView(backBtn);

            if (forgotPasswordView == null)
            {
                int margins = DisplayHelper.GetPixelsFromDips(20);

                // The recovery form fills subViews in both directions.
                forgotPasswordView = new RelativeLayout(Context) { LayoutParameters = new ViewGroup.LayoutParams(LP.MatchParent, LP.MatchParent) };
                subViews.AddView(forgotPasswordView);

                TextView forgotPasswordInfo = UIHelper.TextViewFactory.Create(Context, "Hvis du ikke har et password eller har glemt det, kan du anmode om et nyt ved at indtaste dit brugernavn, e-mail eller dit Håndbold-ID her:", 0, margins, LP.MatchParent, Color.White, 14, false, GravityFlags.Left);
                ((RelativeLayout.LayoutParams)forgotPasswordInfo.LayoutParameters).SetMargins(margins, margins, margins, 0);
                // The ids from 300 to 307 only need to be unique among forgotPasswordView's
                // children, which the Below rules refer to.
                forgotPasswordInfo.Id = 300;
                forgotPasswordView.AddView(forgotPasswordInfo);

                TextView signInLbl = UIHelper.TextViewFactory.Create(Context, "E-mail, brugernavn eller Håndbold-ID", 0, margins, LP.MatchParent, Color.White, 14, true, GravityFlags.Left);
                (signInLbl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, forgotPasswordInfo.Id);
                (signInLbl.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margins, margins, margins, 0);
                signInLbl.Id = 301;
                forgotPasswordView.AddView(signInLbl);

                EditText resetPasswordTxt = new EditTextFactory<RelativeLayout.LayoutParams>().Create(Context, "", " E-mail / Brugernavn / Håndbold-ID", 0, 0, LP.MatchParent, Color.Black, true, 20, false, GravityFlags.Center | GravityFlags.Left);
                resetPasswordTxt.Id = 303;
                resetPasswordTxt.SetSingleLine(true);
                resetPasswordTxt.Hint = " E-mail / Brugernavn / Håndbold-ID";
                resetPasswordTxt.SetHintTextColor(Color.LightGray);
                txtPassword.InputType = InputTypes.Null;
                (resetPasswordTxt.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, signInLbl.Id);
                (resetPasswordTxt.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margins, margins / 2, margins, 0);
                forgotPasswordView.AddView(resetPasswordTxt);

                ShinyButton newPasswordBtn = new ShinyButton(Context, "Send nyt password", 20.0f)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, DisplayHelper.GetPixelsFromDips(60)),
                    Id = 307
                };
                ((RelativeLayout.LayoutParams)newPasswordBtn.LayoutParameters).With(lp => {
                    lp.SetMargins(margins, 45.Pixels(), margins, 0);
                    lp.AddRule(LayoutRules.Below, resetPasswordTxt.Id);
                });
                forgotPasswordView.AddView(newPasswordBtn);
                // Passes the raw text on without an emptiness check. Nothing in this handler reads
                // a result or shows feedback.
                newPasswordBtn.Click += (sender, e) =>
                {
                    var loginService = Global.Instance.LoginViewModel;
                    loginService.RecoverPassword(resetPasswordTxt.Text);
                };
                // Setting basicLoginView to null is what lets HideForgotPasswordShowLogin rebuild
                // the login form later.
                subViews.RemoveView(basicLoginView);
                basicLoginView = null;

                // The form fades in only when it was just built, because this is inside the null
                // check.
                forgotPasswordView.FadeInFull(300);
            }
        }
        #endregion

        /// <summary>
        /// Sends the credentials to the view model and waits for one of two callbacks. The first
        /// handles a completed request and the second a failed one. While the request runs, the
        /// button is disabled and shows a progress wheel.
        /// </summary>
        private void Login(string un, string pw)
        {
            // Empty or whitespace-only input returns at once, with no message and no request.
            if (!un.HasVisibleCharacters() || !pw.HasVisibleCharacters())
                return;

            // Disabling the button blocks repeated submissions while a request is pending. Both
            // callbacks enable it again.
            loginButton.IsEnabled = false;
            loginButton.StartProgress(ProgressView.WheelColor.White).With(p => {
                ((RelativeLayout.LayoutParams)p.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
                ((RelativeLayout.LayoutParams)p.LayoutParameters).AddRule(LayoutRules.CenterVertical);
                ((RelativeLayout.LayoutParams)p.LayoutParameters).RightMargin = 30.Pixels();
            });

            // The notification provider id comes from CoreSettings row 1 and stays 0 when that row
            // is missing or its value is not positive.
            var notificationProviderId = 0;
            var coreSettings = CoreSettings.GetSingle(1);
            if (coreSettings != null && coreSettings.NotificationProviderId > 0)
            {
                notificationProviderId = coreSettings.NotificationProviderId;
            }
            Global.Instance.LoginViewModel.GetUser(un, pw, notificationProviderId, login =>
            {
                // Post runs the block on the view's UI thread, because the callback may arrive on
                // another thread.
                Post(() =>
                {
                    loginButton.IsEnabled = true;
                    loginButton.StopProgress();
                    // A completed request does not mean a valid login, so success is judged from
                    // the view model's User.DBReturn and not from the callback argument.
                    if (Global.Instance.LoginViewModel.User.DBReturn.IsSuccess)
                    {
                        Global.Instance.LoginViewModel.With(vm => {
                            // Passing the checkbox state lets the remember choice be stored with
                            // the login; the view closes only after this, as logged in when
                            // User.Validate() passes, so the host goes on to the screen asked for.
                            vm.FinalizeLogin(1, cbRememberMe.Checked);
                            this.ActionAfterDismiss = vm.User.Validate() ? DismissAction.LoggedIn : DismissAction.None;
                            this.RaiseClose();
                        });
                    }
                    else
                    {
                        // Shown when the request completed but the view model reports no success.
                        // The panel stays open so the user can try again.
                        DialogHelper.ShowAlertDialog(base.Context, $"Login mislykkedes.{System.Environment.NewLine}{System.Environment.NewLine}Kontrollér at brugernavn og adgangskode er korrekt og prøv igen.", "");
                    }
                });
            }, login =>
            {
                // The second callback handles a request that failed outright. It restores the
                // button the same way and shows a shorter failure message.
                Post(() =>
                {
                    loginButton.IsEnabled = true;
                    loginButton.StopProgress();
                    DialogHelper.ShowAlertDialog(base.Context, "Login mislykkedes", "");
                });
            });
        }
    }
}
