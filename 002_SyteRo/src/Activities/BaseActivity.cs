/*
 * Base Android activity that the app's screens build on, giving them shared lifecycle handling and
 * helpers for building views in code. On creation it can restore common saved data, removes the
 * window title and tints the status bar. Resume and pause switch AppFocusManager on and off, and
 * saving state writes the common data that restoring reads back. A subclass must assign
 * contentLayout before using the helpers that work on it: the content margin, the sub header and
 * the no-result message. Navigation bar helpers add back, home or add buttons to the top bar.
 * LoadUserTypes fetches user types, stores them and reports the result through the overridable
 * UserTypesLoaded hook.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalreLio;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using SyteRo.Utilities;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using AlreTor.BLL.CurrentPlatform.Helpers;
using System;
using ProgressDialog = SyteRo.CustomUIControl.ProgressDialog;

namespace SyteRo.Activities
{
    /// <summary>
    /// The attribute registers this class as an Android activity labelled BaseActivity.
    /// </summary>
    [Activity( Label = "BaseActivity" )]
    public class BaseActivity : Activity
    {
        protected int pg = 200;

        protected ViewGroup rootLayout;
        /// <summary>
        /// Container that the content margin, sub header and no-result message helpers all work on;
        /// each of them dereferences it, so a subclass must assign it before calling any of them.
        /// </summary>
        protected RelativeLayout contentLayout;
        /// <summary>
        /// Current sub header bar, or null when none is shown; SetupSubHeader assigns it and
        /// DestroySubHeader clears it.
        /// </summary>
        protected RelativeLayout subHeaderBar;
        /// <summary>
        /// Dialog opened by ShowProgress, kept so a second call can see it is still showing and
        /// HideProgress can dismiss it; null when none is open.
        /// </summary>
        protected ProgressDialog progressDialog;
        /// <summary>
        /// Created on the first ShowNoResultMessage call and reused until RemoveNoResultMessage
        /// disposes it.
        /// </summary>
        protected TextView noResultMessageText;

        bool displayContentMargin;
        /// <summary>
        /// Setting true gives contentLayout an 8-pixel margin on every side, and false sets all
        /// four margins to 0. If the container had no layout parameters yet, match-parent
        /// RelativeLayout parameters are created first so there is something to set margins on.
        /// </summary>
        protected bool DisplayContentMargin
        {
            get { return displayContentMargin; }
            set
            {
                displayContentMargin = value;

                if( contentLayout.LayoutParameters == null )
                    contentLayout.LayoutParameters = new RelativeLayout.LayoutParams( LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent );

                if( displayContentMargin )
                {
                    var lp = contentLayout.LayoutParameters as RelativeLayout.LayoutParams;
                    lp.SetMargins( 8, 8, 8, 8 );
                }
                else
                {
                    var lp = contentLayout.LayoutParameters as RelativeLayout.LayoutParams;
                    lp.SetMargins( 0, 0, 0, 0 );
                }
            }
        }

        protected int userId;
        /// <summary>
        /// A subclass sets this to true before base.OnCreate runs if it wants GlobalUI initialised
        /// and saved state restored during creation; when false, OnCreate skips both.
        /// </summary>
        protected bool recoverFromSavedInstanceState = false;
        /// <summary>
        /// True only when the flag above is set and the incoming bundle reports saved state, so
        /// subclasses can tell a recreation from a fresh start.
        /// </summary>
        protected bool fromSavedInstanceState = false;
        /// <summary>
        /// Activity class launched by the add button from setupFavoriteNavigationBar; it must be
        /// set before that button is tapped.
        /// </summary>
        protected Type AddButtonActivityType;

        /// <summary>
        /// Hook for restoring state; the base version restores only the data common to all screens,
        /// so overrides that skip base.RestoreSavedInstanceState lose it. During one recreation it
        /// can run from OnCreate and again from OnRestoreInstanceState, so overrides must cope with
        /// being called twice.
        /// </summary>
        protected virtual void RestoreSavedInstanceState( Bundle savedInstanceState )
        {
            BundleUtils.RestoreCommonSavedInstanceData( savedInstanceState );
        }

        protected override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );

            // Initialising GlobalUI before restoring means later code, such as
            // setupFavoriteNavigationBar, can read GlobalUI.Instance.
            if( recoverFromSavedInstanceState )
                GlobalUI.InitIfNeeded( this );

            // The && short-circuits, so the bundle is only inspected when the subclass opted in.
            fromSavedInstanceState = recoverFromSavedInstanceState && savedInstanceState.IsSavedInstanceState();

            if ( fromSavedInstanceState )
                RestoreSavedInstanceState( savedInstanceState );
            
            // Android accepts window features only before content is added, so subclasses must
            // call SetContentView after base.OnCreate.
            RequestWindowFeature( WindowFeatures.NoTitle );

            // A failure while tinting the status bar is written to the console and does not stop
            // creation.
            try
            {
                ColorizeStatusBar();
            }
            catch ( Exception e )
            {
                Console.WriteLine( e.Message );
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Each resume activates the focus manager and the matching pause deactivates it, so
            // the two overrides must stay paired.
            AppFocusManager.Instance.Activate();
        }

        protected override void OnPause()
        {
            base.OnPause();
            AppFocusManager.Instance.Deactivate();
        }

        public override void OnRequestPermissionsResult( int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults )
        {
            // Results for every request code are handed to PermissionHelper together with this
            // activity and the raw arrays.
            PermissionHelper.Instance.HandleOnRequestPermissionsResult( this, requestCode, permissions, grantResults );
        }

        protected override void OnSaveInstanceState( Bundle outState )
        {
            // The common data is written before base.OnSaveInstanceState so that it goes into the
            // bundle the framework keeps; RestoreSavedInstanceState reads it back.
            BundleUtils.PutCommonSavedInstanceData( ref outState );
            base.OnSaveInstanceState( outState );
        }

        protected override void OnRestoreInstanceState( Bundle savedInstanceState )
        {
            base.OnRestoreInstanceState( savedInstanceState );
            // Android calls this after OnStart only when there is saved state, so with
            // recoverFromSavedInstanceState set the restore hook runs here as well as in OnCreate.
            RestoreSavedInstanceState( savedInstanceState );
        }

        protected void SetTitle( string title )
        {
            // The title view is looked up on each call, so the content view containing
            // main_textview_title must already be set.
            var titleText = FindViewById<TextView>( Resource.Id.main_textview_title );
            titleText.Text = title;
        }

        protected void HideBottomBar()
        {
            var bottombar = FindViewById<RelativeLayout>( Resource.Id.main_tabbar );
            bottombar.Visibility = ViewStates.Gone;
        }

        protected void UnhideBackground()
        {
            var background = FindViewById<RelativeLayout>( Resource.Id.main_background_container );
            background.Visibility = ViewStates.Visible;
        }

        protected void HideBackground()
        {
            var background = FindViewById<RelativeLayout>( Resource.Id.main_background_container );
            // Invisible keeps the background's space in the layout, unlike the Gone used for the
            // bottom bar.
            background.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// A call while a dialog is still showing returns early, so repeated calls don't stack
        /// dialogs. A dialog that exists but is no longer showing is replaced by a new one, and any
        /// exception leaves progressDialog unchanged.
        /// </summary>
        protected void ShowProgress( bool modal = true )
        {
            try
            {
                if( progressDialog != null )
                {
                    if( progressDialog.IsShowing )
                        return;
                }

                progressDialog = ProgressDialog.Show( this, modal );
            }
            catch( Exception ex )
            {

            }
        }

        protected void HideProgress()
        {
            try
            {
                if( progressDialog != null )
                    progressDialog.Dismiss();

                // Clearing the field after dismissing lets the next ShowProgress create a new
                // dialog.
                progressDialog = null;
            }
            catch( Exception ex )
            {

            }
        }

        /// <summary>
        /// Builds a full-width bar 38 dp high and adds it to contentLayout. When the title has
        /// visible characters, the titled variant uses the given alignment and extra side margins;
        /// otherwise a bar without a title is created and those arguments go unused. Errors, such
        /// as a null contentLayout, are logged to the console.
        /// </summary>
        protected void SetupSubHeader( string title = "", GravityFlags textAlignment = GravityFlags.Center, int extraLeftMargin = 0, int extraRightMargin = 0 )
        {
            try
            {
                var heightPx = DisplayHelper.GetPixelsFromDips( 38 );
                if( title.HasVisibleCharacters() )
                    subHeaderBar = UIHelper.SubHeaderBar.Create( this, ViewGroup.LayoutParams.MatchParent, heightPx, title, textAlignment, extraLeftMargin, extraRightMargin );
                else
                    subHeaderBar = UIHelper.SubHeaderBar.Create( this, ViewGroup.LayoutParams.MatchParent, heightPx );

                // A fixed id lets views in the RelativeLayout be positioned against the bar; it
                // differs from the 50002 used by the no-result message.
                subHeaderBar.Id = 50000;
                contentLayout.AddView( subHeaderBar );
            }
            catch( Exception ex )
            {
                Console.WriteLine( "Exception in SyteRo.Activities.BaseActivity.SetupSubHeader: {0}", ex.Message );
            }
        }

        /// <summary>
        /// Two-line variant: both lines must have visible characters. If either is blank, the bar
        /// is created with no title at all, even when the other line had text.
        /// </summary>
        protected void SetupSubHeader( string titleLine1, string titleLine2, GravityFlags textAlignment = GravityFlags.Center, int extraLeftMargin = 0, int extraRightMargin = 0 )
        {
            try
            {
                var heightPx = DisplayHelper.GetPixelsFromDips( 38 );
                if( titleLine1.HasVisibleCharacters() && titleLine2.HasVisibleCharacters() )
                    subHeaderBar = UIHelper.SubHeaderBar.Create( this, ViewGroup.LayoutParams.MatchParent, heightPx, titleLine1, titleLine2, textAlignment, extraLeftMargin, extraRightMargin );
                else
                    subHeaderBar = UIHelper.SubHeaderBar.Create( this, ViewGroup.LayoutParams.MatchParent, heightPx );

                subHeaderBar.Id = 50000;
                contentLayout.AddView( subHeaderBar );
            }
            catch( Exception ex )
            {
                Console.WriteLine( "Exception in SyteRo.Activities.BaseActivity.SetupSubHeader: {0}", ex.Message );
            }
        }

        protected void DestroySubHeader()
        {
            // Returns at once when there is no bar, so callers can call it without checking first.
            if( subHeaderBar == null ) return;

            try
            {
                // Children are removed before the bar itself is detached. Nulling the field
                // afterwards lets SetupSubHeader create a new bar later.
                subHeaderBar.RemoveAllViews();
                contentLayout.RemoveView( subHeaderBar );
                subHeaderBar = null;
            }
            catch( Exception ex )
            {

            }
        }

        /// <summary>
        /// Tints the status bar dark grey (RGB 44, 44, 43) on Android 5 and above, the first
        /// release with Window.SetStatusBarColor, and does nothing on older versions. The version
        /// comes from Global when an instance with an OS version exists; otherwise it is parsed
        /// from Build.VERSION.Release. The DrawsSystemBarBackgrounds flag must be set for the
        /// colour to take effect.
        /// </summary>
        protected void ColorizeStatusBar()
        {
            try
            {
                var color = new Color( 44, 44, 43 );
                if( Global.HasInstance && Global.Instance.OSVersion != null )
                {
                    if( Global.Instance.OSVersion.Major >= 5 )
                    {
                        Window.AddFlags( WindowManagerFlags.DrawsSystemBarBackgrounds );
                        Window.SetStatusBarColor( color );
                    }
                }
                else
                {
                    var version = new TalreLio.Sys.Version( Android.OS.Build.VERSION.Release, 0, "", false );
                    if( version.Major >= 5 )
                    {
                        Window.AddFlags( WindowManagerFlags.DrawsSystemBarBackgrounds );
                        Window.SetStatusBarColor( color );
                    }
                }
            }
            catch( Exception ex )
            {
                Console.WriteLine( ex.Message );
            }
        }

        /// <summary>
        /// Adds bar buttons to main_topbar_content using sizes, margins and padding from
        /// GlobalUI.Instance, so GlobalUI must be initialised first. The back button has no
        /// horizontal rule, so it stays at the left edge, and it finishes this activity. The
        /// right-hand slot holds either the home button or, only when homeButton is false, the add
        /// button, because the two are chained with else-if.
        /// </summary>
        protected void setupFavoriteNavigationBar( bool backButton = true, bool homeButton = true, bool addButton = false )
        {
            var g = GlobalUI.Instance;

            if( backButton )
            {
                var backBtn = new GradientButton(
                    this,
                    g.NavigationBarButtonWidth, g.NavigationBarButtonHeight,
                    GradientButton.Icon.BackArrow,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    g.BarButtonIconMargin,
                    g.BarButtonCornerRadius, true,
                    new int[] { g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV, g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV }
                );

                ( backBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.CenterVertical );
                FindViewById<RelativeLayout>( Resource.Id.main_topbar_content ).AddView( backBtn );
                backBtn.Click += ( s, e ) =>
                {
                    this.Finish();
                };
            }

            if( homeButton )
            {
                // Unlike the other two buttons, the home button's icon margin is a fixed 5 dp
                // rather than GlobalUI's bar button icon margin.
                var homeBtn = new GradientButton(
                    this,
                    g.NavigationBarButtonWidth, g.NavigationBarButtonHeight,
                    GradientButton.Icon.Home,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    DisplayHelper.GetPixelsFromDips( 5 ),
                    g.BarButtonCornerRadius, true,
                    new int[] { g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV, g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV }
                );
                ( homeBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.CenterVertical );
                ( homeBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.AlignParentRight );
                FindViewById<RelativeLayout>( Resource.Id.main_topbar_content ).AddView( homeBtn );
                homeBtn.Click += ( s, e ) =>
                {
                    IntentHelper.StartMainActivity( this, true, true );
                };
            }
            else if( addButton )
            {
                var addBtn = new GradientButton(
                    this,
                    g.NavigationBarButtonWidth, g.NavigationBarButtonHeight,
                    GradientButton.Icon.Plus,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    g.BarButtonIconMargin,
                    g.BarButtonCornerRadius, true,
                    new int[] { g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV, g.NavigationBarButtonPaddingH, g.NavigationBarButtonPaddingV }
                );

                ( addBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.CenterVertical );
                ( addBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.AlignParentRight );
                FindViewById<RelativeLayout>( Resource.Id.main_topbar_content ).AddView( addBtn );
                addBtn.Click += ( s, e ) =>
                {
                    // The lambda reads AddButtonActivityType when the button is tapped, so a value
                    // assigned after setup is still used.
                    StartActivity( new Intent( this, AddButtonActivityType ) );
                };
            }
        }

        /// <summary>
        /// Same placement rules as setupFavoriteNavigationBar, but with fixed sizes passed through
        /// the Pixels extension instead of GlobalUI values. Buttons are 55 by 50, icon margin and
        /// corner radius are 4, and padding is 6 horizontally and 10 vertically.
        /// </summary>
        protected void SetupNavigationBar( bool backButton = true, bool homeButton = true, bool addButton = false )
        {
            var g = GlobalUI.Instance;

            if( backButton )
            {
                var backBtn = new GradientButton(
                    this,
                    55.Pixels(), 50.Pixels(),
                    GradientButton.Icon.BackArrow,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    4.Pixels(),
                    4.Pixels(), true,
                    new int[] { 6.Pixels(), 10.Pixels(), 6.Pixels(), 10.Pixels() }
                );
                // Id 101 lets other views in the top bar refer to the back button in
                // RelativeLayout rules.
                backBtn.Id = 101;

                ( backBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.CenterVertical );
                FindViewById<RelativeLayout>( Resource.Id.main_topbar_content ).AddView( backBtn );
                backBtn.Click += ( s, e ) =>
                {
                    this.Finish();
                };
            }

            if( homeButton )
            {
                var homeBtn = new GradientButton(
                    this,
                    55.Pixels(), 50.Pixels(),
                    GradientButton.Icon.Home,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    4.Pixels(),
                    4.Pixels(), true,
                    new int[] { 6.Pixels(), 10.Pixels(), 6.Pixels(), 10.Pixels() }
                );
                ( homeBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.CenterVertical );
                ( homeBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.AlignParentRight );
                FindViewById<RelativeLayout>( Resource.Id.main_topbar_content ).AddView( homeBtn );
                homeBtn.Click += ( s, e ) =>
                {
                    IntentHelper.StartMainActivity( this, true, true );
                };
            }
            else if( addButton )
            {
                var addBtn = new GradientButton(
                    this,
                    55.Pixels(), 50.Pixels(),
                    GradientButton.Icon.Plus,
                    GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                    4.Pixels(),
                    4.Pixels(), true,
                    new int[] { 6.Pixels(), 10.Pixels(), 6.Pixels(), 10.Pixels() }
                );

                ( addBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.CenterVertical );
                ( addBtn.LayoutParameters as RelativeLayout.LayoutParams ).AddRule( LayoutRules.AlignParentRight );
                FindViewById<RelativeLayout>( Resource.Id.main_topbar_content ).AddView( addBtn );
            }
        }

        protected void ShowNoResultMessage( string text = "Data kunne ikke vises" )
        {
            // Shortcut that shows the message in white.
            ShowNoResultMessage( Color.White, text );
        }

        /// <summary>
        /// The first call creates a text view at size 16 spanning the width, centred vertically in
        /// contentLayout with a margin of 10 at each side, and adds it. Later calls reuse that
        /// view, replace its text and make it visible again.
        /// </summary>
        protected void ShowNoResultMessage( Color textColor, string text = "Data kunne ikke vises" )
        {
            if( noResultMessageText == null )
            {
                noResultMessageText = UIHelper.TextViewFactory.Create( this, text, 0, 0, ViewGroup.LayoutParams.MatchParent, textColor, 16, true, GravityFlags.Center, true );
                (noResultMessageText.LayoutParameters as RelativeLayout.LayoutParams).With( lp =>
                {
                    lp.AddRule( LayoutRules.CenterVertical );
                    lp.SetMargins( 10.Pixels(), 0, 10.Pixels(), 0 );
                } );
                // Fixed id 50002, distinct from the sub header's 50000.
                noResultMessageText.Id = 50002;
                contentLayout.AddView( noResultMessageText );
            }
            else
            {
                noResultMessageText.Text = text;
                noResultMessageText.Visible();
            }
        }

        protected void RemoveNoResultMessage()
        {
            // Removing, disposing and nulling the view means the next ShowNoResultMessage builds a
            // new one; with no message shown, this does nothing.
            if( noResultMessageText != null )
            {
                contentLayout.RemoveView( noResultMessageText );
                noResultMessageText.Dispose();
                noResultMessageText = null;
            }
        }

        /// <summary>
        /// Creates a LinearLayout inside a RelativeLayout and returns it through the out parameter.
        /// Width and height default to -1, Android's MATCH_PARENT. A weightSum of 0 or less leaves
        /// the layout's default weight sum.
        /// </summary>
        protected void AddLinearLayout( out LinearLayout layout, RelativeLayout parent, int weightSum, Orientation orientation = Orientation.Vertical, int width = -1, int height = -1 )
        {
            layout = new LinearLayout( this );
            layout.Orientation = orientation;
            layout.LayoutParameters = new RelativeLayout.LayoutParams( width, height );
            if( weightSum > 0 ) layout.WeightSum = weightSum;
            parent.AddView( layout );
        }

        /// <summary>
        /// The child gets LinearLayout parameters, which a LinearLayout parent needs, and gets a
        /// weight only when weight is above 0. For example, weight 1 under a parent with weightSum
        /// 3 gives it a third of the parent's space along the orientation.
        /// </summary>
        protected void AddLinearLayout( out LinearLayout layout, LinearLayout parent, int weightSum, int weight = 0, Orientation orientation = Orientation.Vertical, int width = -1, int height = -1 )
        {
            layout = new LinearLayout( this );
            layout.Orientation = orientation;
            if( weight > 0 )
                layout.LayoutParameters = new LinearLayout.LayoutParams( width, height, weight );
            else
                layout.LayoutParameters = new LinearLayout.LayoutParams( width, height );
            if( weightSum > 0 ) layout.WeightSum = weightSum;
            parent.AddView( layout );
        }

        /// <summary>
        /// RelativeLayout child in a RelativeLayout parent, filling the parent by default.
        /// </summary>
        protected void AddRelativeLayout( out RelativeLayout layout, RelativeLayout parent, int width = -1, int height = -1 )
        {
            layout = new RelativeLayout( this );
            layout.LayoutParameters = new RelativeLayout.LayoutParams( width, height );
            parent.AddView( layout );
        }

        /// <summary>
        /// RelativeLayout child in a LinearLayout parent; as in the LinearLayout overload, weight
        /// is applied only when positive.
        /// </summary>
        protected void AddRelativeLayout( out RelativeLayout layout, LinearLayout parent, int weight = 0, int width = -1, int height = -1 )
        {
            layout = new RelativeLayout( this );
            if( weight > 0 )
                layout.LayoutParameters = new LinearLayout.LayoutParams( width, height, weight );
            else
                layout.LayoutParameters = new LinearLayout.LayoutParams( width, height );
            parent.AddView( layout );
        }

        /// <summary>
        /// Overwrites intoField only when an extra called name exists, so a caller can preset a
        /// default that survives a missing extra. An exception also leaves the field unchanged. The
        /// overloads below do the same for int, bool, double and float.
        /// </summary>
        protected void TrySetFromIntent( Intent intent, string name, ref string intoField )
        {
            try
            {
                if( Intent.HasExtra( name ) )
                    intoField = Intent.Extras.GetString( name );
            }
            catch( Exception ex )
            {

            }
        }

        protected void TrySetFromIntent( Intent intent, string name, ref int intoField )
        {
            try
            {
                if( Intent.HasExtra( name ) )
                    intoField = Intent.Extras.GetInt( name );
            }
            catch( Exception ex )
            {

            }
        }

        protected void TrySetFromIntent( Intent intent, string name, ref bool intoField )
        {
            try
            {
                if( Intent.HasExtra( name ) )
                    intoField = Intent.Extras.GetBoolean( name );
            }
            catch( Exception ex )
            {

            }
        }

        protected void TrySetFromIntent( Intent intent, string name, ref double intoField )
        {
            try
            {
                if( Intent.HasExtra( name ) )
                    intoField = Intent.Extras.GetDouble( name );
            }
            catch( Exception ex )
            {

            }
        }

        protected void TrySetFromIntent( Intent intent, string name, ref float intoField )
        {
            try
            {
                if( Intent.HasExtra( name ) )
                    intoField = Intent.Extras.GetFloat( name );
            }
            catch( Exception ex )
            {

            }
        }

        public void SendUserToMain()
        {
            // Opens MainActivity on top of this one without finishing this activity.
            StartActivity( new Intent( this, typeof( Main.MainActivity ) ) );
        }

        /// <summary>
        /// Requests the user type list for the given user. The handlers are attached before GetList
        /// is called, so a result raised during that call is still handled. Both outcomes run on
        /// the UI thread: on success the list is saved with UserType.Save before
        /// UserTypesLoaded(true) runs, while a failure saves nothing and reports false.
        /// </summary>
        protected void LoadUserTypes( int userId )
        {
            var dto = new UserTypeDTO();
            dto.OnComplete += ( sender, e ) =>
            {
                RunOnUiThread( ( ) =>
                {
                    UserType.Save( dto.ListOutput );
                    UserTypesLoaded( true );
                } );
            };

            dto.OnFailure += ( sender, e ) =>
            {
                RunOnUiThread( ( ) =>
                {
                    UserTypesLoaded( false );
                } );
            };

            dto.GetList( userId );
        }

        /// <summary>
        /// Empty hook that LoadUserTypes calls on the UI thread once the request ends; subclasses
        /// override it to react to the result.
        /// </summary>
        protected virtual void UserTypesLoaded( bool success )
        {
        }
    }
}
