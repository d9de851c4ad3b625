/*
 * A clickable button view built from an optional icon and an optional title label, with a
 * background taken from a colour scheme. Every constructor stores its geometry and options, sets
 * the layout parameters from the base GetLayoutParams and then calls Render once. Render adds the
 * icon and label as children, applies the normal background and subscribes HandleTouch. Touch
 * events swap between the normal and pressed backgrounds, and lifting the finger raises Clicked.
 * ShowSpinner and StopSpinner can temporarily replace the icon with a progress wheel by hiding and
 * restoring the icon view.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Drawing;
using Java.Util;

using SyteRo.Helper;
using TalreLio;

namespace SyteRo.CustomUIControl
{
    public class DialogButton<TLayoutParams> : UIControl<TLayoutParams>
        where TLayoutParams : ViewGroup.LayoutParams
    {
        /// <summary>
        /// Casts the view's current LayoutParameters to the generic type, so the cast throws if
        /// they have been replaced by an unrelated type.
        /// </summary>
        public TLayoutParams LP
        {
            get { return (TLayoutParams)this.LayoutParameters; }
        }

        /// <summary>
        /// Only Gray exists. ShowUpState and ShowDownState each map it to a drawable, and a value
        /// without a case in both switches leaves the background as it was.
        /// </summary>
        public enum ColorScheme
        {
            Gray
        }

        /// <summary>
        /// Position passed to GetLayoutParams by every constructor, together with the size below.
        /// </summary>
        private int x;
        private int y;
        /// <summary>
        /// Render derives the icon edge (Height / 2) and the icon left margin (Height / 3) from
        /// Height using integer division.
        /// </summary>
        private Size size;
        /// <summary>
        /// Title as given to the constructor. Only Render reads it, and the Title setter does not
        /// update it.
        /// </summary>
        private string title;
        /// <summary>
        /// Assigned only in Render, and only when the title has visible characters.
        /// </summary>
        private TextView label;
        private int titleFontSize;
        private TitleTextAlignmentMode titleTextAlignmentMode;
        private ColorScheme colorScheme;
        private Icon icon;
        /// <summary>
        /// Null when the button was built with Icon.None. In that case SetIcon does nothing, and
        /// ShowSpinner and StopSpinner skip the icon.
        /// </summary>
        private ImageView iconImageView;
        private Size activeSize;
        /// <summary>
        /// Set only by the constructors that take a single squareSize. Render then centres the icon
        /// and leaves its LeftMargin at 0.
        /// </summary>
        private bool square;

        /// <summary>
        /// Setting the scheme redraws the normal background right away. Any exception from that
        /// redraw is swallowed, so the new value is kept even if no drawable was applied.
        /// </summary>
        public ColorScheme Color
        {
            get
            {
                return colorScheme;
            }
            set
            {
                colorScheme = value;
                try { ShowUpState(); }
                catch (Exception e) { }
            }
        }

        /// <summary>
        /// Reports the flag kept by Enable and Disable, which starts as true.
        /// </summary>
        public bool IsEnabled { get { return enabled; } }
        public bool IsSquare { get { return square; } }
        public TextView LabelField { get { return label; } }

        /// <summary>
        /// Reads and writes go through the label, so a button without a label returns an empty
        /// string and ignores any value that is set.
        /// </summary>
        public string Title
        {
            get { if (label != null) { return label.Text; } return String.Empty; }
            set { if (label != null) { label.Text = value; } }
        }

        public ImageView IconImageView { get { return iconImageView; } }


        /// <summary>
        /// Icon-only button of width by height with no title passed. Square is false, so the icon
        /// is pinned left.
        /// </summary>
        public DialogButton(Context context, int x, int y, int width, int height, ColorScheme colorScheme, Icon icon) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(width, height);
            this.colorScheme = colorScheme;
            this.icon = icon;

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        /// <summary>
        /// Square icon button: both sides are squareSize and square is set, so Render centres the
        /// icon.
        /// </summary>
        public DialogButton(Context context, int x, int y, int squareSize, ColorScheme colorScheme, Icon icon)
            : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(squareSize, squareSize);
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.square = true;

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        /// <summary>
        /// Titled button. titleTextAlignmentMode decides the left margin, width and gravity Render
        /// gives the label.
        /// </summary>
        public DialogButton(Context context, int x, int y, int width, int height, string title, int titleFontSize, TitleTextAlignmentMode titleTextAlignmentMode, ColorScheme colorScheme, Icon icon) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(width, height);
            this.title = title;
            this.titleFontSize = titleFontSize;
            this.titleTextAlignmentMode = titleTextAlignmentMode;
            this.colorScheme = colorScheme;
			this.icon = icon;

            this.Clickable = true;
			this.LayoutParameters = GetLayoutParams (this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        /// <summary>
        /// Same as the titled constructor, but also stores linearWeight before Render. Render uses
        /// it to choose the label width when there is no icon, or when the mode is Center or Right.
        /// </summary>
        public DialogButton(Context context, int x, int y, int width, int height, string title, int titleFontSize, TitleTextAlignmentMode titleTextAlignmentMode, ColorScheme colorScheme, Icon icon, int linearWeight)
            : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(width, height);
            this.title = title;
            this.titleFontSize = titleFontSize;
            this.titleTextAlignmentMode = titleTextAlignmentMode;
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.linearWeight = linearWeight;

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        /// <summary>
        /// Square titled variant. Because the icon's LeftMargin stays 0, squareSize 80 gives a 40
        /// wide icon, and Left mode then puts the label at 40 with width 40.
        /// </summary>
        public DialogButton(Context context, int x, int y, int squareSize, string title, int titleFontSize, TitleTextAlignmentMode titleTextAlignmentMode, ColorScheme colorScheme, Icon icon) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(squareSize, squareSize);
            this.title = title;
            this.titleFontSize = titleFontSize;
            this.titleTextAlignmentMode = titleTextAlignmentMode;
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.square = true;

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }


        public DialogButton(Context context, int x, int y, int width, int height, ColorScheme colorScheme, Icon icon, int activeWidth, int activeHeight) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(width, height);
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.activeSize = new Size(activeWidth, activeHeight);

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        public DialogButton(Context context, int x, int y, int squareSize, ColorScheme colorScheme, Icon icon, int activeWidth, int activeHeight) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(squareSize, squareSize);
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.activeSize = new Size(activeWidth, activeHeight);
            this.square = true;

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        public DialogButton(Context context, int x, int y, int width, int height, string title, int titleFontSize, TitleTextAlignmentMode titleTextAlignmentMode, ColorScheme colorScheme, Icon icon, int activeWidth, int activeHeight) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(width, height);
            this.title = title;
            this.titleFontSize = titleFontSize;
            this.titleTextAlignmentMode = titleTextAlignmentMode;
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.activeSize = new Size(activeWidth, activeHeight);

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        public DialogButton(Context context, int x, int y, int squareSize, string title, int titleFontSize, TitleTextAlignmentMode titleTextAlignmentMode, ColorScheme colorScheme, Icon icon, int activeWidth, int activeHeight) : base(context)
        {
            this.x = x;
            this.y = y;
            this.size = new Size(squareSize, squareSize);
            this.title = title;
            this.titleFontSize = titleFontSize;
            this.titleTextAlignmentMode = titleTextAlignmentMode;
            this.colorScheme = colorScheme;
            this.icon = icon;
            this.activeSize = new Size(activeWidth, activeHeight);
            this.square = true;

            this.Clickable = true;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, (int)size.Width, (int)size.Height);

            Render();
        }

        /// <summary>
        /// Must run after the fields are set, because it reads size, icon, title,
        /// titleTextAlignmentMode, square and linearWeight. The icon view is added before the
        /// label, because the label's offset is computed from the icon's layout params.
        /// </summary>
        private void Render()
        {
            if (this.icon != Icon.None)
            {
                /* Icon */
                iconImageView = new ImageView(Context);
                // The icon is a square half the button height: a height of 60 gives a 30 by 30
                // icon, and a height of 45 gives 22 by 22.
                iconImageView.LayoutParameters = new RelativeLayout.LayoutParams((int)(size.Height / 2), (int)(size.Height / 2));
                (iconImageView.LayoutParameters as RelativeLayout.LayoutParams).With((RelativeLayout.LayoutParams lp) =>
                {
                    if (IsSquare) { lp.AddRule(LayoutRules.CenterInParent); } 
                    else {
                        lp.AddRule(LayoutRules.AlignParentLeft);
                        lp.AddRule(LayoutRules.CenterVertical);
                        // A third of the height, which is 20 for a height of 60.
                        lp.LeftMargin = (int)(size.Height / 3);
                    }
                });

                this.AddView(iconImageView);
                // SetIcon only acts once iconImageView exists, so it has to follow the creation
                // above.
                SetIcon(this.icon);
            }

            /* Title text */
            if (title.HasVisibleCharacters())
            {
                int marginLeft = 0;
                // A linearWeight of -1 gives the label the full button width. Any other weight
                // passes -1 as the width to the factory. The icon branches below can override
                // this.
                int width = linearWeight == -1f ? (int)size.Width : -1;
                
                if (iconImageView != null)
                {
                    RelativeLayout.LayoutParams params_ = (RelativeLayout.LayoutParams)iconImageView.LayoutParameters;

                    // Left and CenterRelativeToIcon start the label at the icon's right edge. For
                    // a 200 by 60 button, that is 20 + 30 = 50, leaving a label 150 wide. Center
                    // and Right keep margin 0 and the width from above.
                    if (titleTextAlignmentMode == TitleTextAlignmentMode.Left ||
                        titleTextAlignmentMode == TitleTextAlignmentMode.CenterRelativeToIcon)
                    {
                        /* Same as text */
                        marginLeft = params_.LeftMargin + params_.Width;
                        width = (int)size.Width - marginLeft;
                    }
                    else if (titleTextAlignmentMode == TitleTextAlignmentMode.AdjustedRelativeToIcon)
                    {
                        /* Center but not with totall width of button */
                        marginLeft = params_.LeftMargin + params_.Width - (params_.Width / 2);
                        // AdjustedRelativeToIcon starts the label at the icon's midpoint: 20 + 30
                        // - 15 = 35, leaving 165 of a 200 wide button.
                        width = (int)size.Width - marginLeft;
                    }
                }

                // Left and any mode not listed keep Left gravity. All three centring modes centre
                // within the label's own width, so CenterRelativeToIcon centres in the space right
                // of the icon.
                var alignment = GravityFlags.Left;

                if (titleTextAlignmentMode == TitleTextAlignmentMode.Center ||
                    titleTextAlignmentMode == TitleTextAlignmentMode.CenterRelativeToIcon ||
                    titleTextAlignmentMode == TitleTextAlignmentMode.AdjustedRelativeToIcon)
                {
                    alignment = GravityFlags.Center;

                }
                else if (titleTextAlignmentMode == TitleTextAlignmentMode.Right)
                {
                    alignment = GravityFlags.Right;
                }

                // White text at marginLeft and top 0. Its horizontal placement comes entirely from
                // the margin and width computed above.
                this.label = UIHelper.TextViewFactory.Create(
                    Context,
                    this.title,
                    marginLeft,
                    0,
                    width,
                    Android.Graphics.Color.White,
                    titleFontSize,
                    true,
                    alignment,
                    false);

                (label.LayoutParameters as RelativeLayout.LayoutParams).With((RelativeLayout.LayoutParams lp) =>
                {
                    // Vertical centring is added after creation, on the RelativeLayout params that
                    // the factory's result is cast to.
                    lp.AddRule(LayoutRules.CenterVertical);
                });

                this.AddView(label);
            }

            // The normal background is set once the children exist. Render runs only from
            // constructors, so HandleTouch is subscribed once per instance.
            ShowUpState();
            this.Touch += HandleTouch;
        }

        /// <summary>
        /// SetIcon maps each value except None and WhiteForward to a drawable. WhiteForward still
        /// creates an icon view, but leaves it without an image.
        /// </summary>
        public enum Icon
        {
            None,
            WhiteCheckmark,
            WhiteCross,
            WhiteDash,
            WhitePlus,
            WhiteForward,
            Share
        }

        private bool enabled = true;

        /// <summary>
        /// Restores full opacity and the view's Enabled flag. Disable below lowers opacity to 0.5
        /// and clears both flags.
        /// </summary>
        public void Enable()
        {
            enabled = true;
            /* Set visual state */
            this.SetAlpha(1.0f);
            this.Enabled = true;
        }

        public void Disable()
        {
            enabled = false;
            /* Set visual state */
            this.SetAlpha(0.5f);
            this.Enabled = false;
        }

        /// <summary>
        /// Only Center is acted on by ShowSpinner(SpinnerAlignment). The left-aligned wheel comes
        /// from the parameterless ShowSpinner.
        /// </summary>
        public enum SpinnerAlignment
        {
            Left,//DEFAULT
            Center,
            Right
        };

        /// <summary>
        /// Hides the icon rather than removing it, so StopSpinner can show it again. Then it places
        /// a white progress wheel at the left edge, vertically centred.
        /// </summary>
        public void ShowSpinner()
        {
            if (iconImageView.IsNotNull())
            {
                iconImageView.Invisible();
            }

            this.StartProgress(ProgressView.WheelColor.White)
                .With((p) =>
                {
                    (p.LayoutParameters as RelativeLayout.LayoutParams).With((lp) =>
                    {
                        lp.AddRule(LayoutRules.AlignParentLeft);
                        lp.AddRule(LayoutRules.CenterVertical);
                    });
                });
        }

        /// <summary>
        /// Undoes either ShowSpinner overload by making the icon visible again and stopping the
        /// progress view.
        /// </summary>
        public void StopSpinner()
        {
            if (iconImageView.IsNotNull())
            {
                iconImageView.Visible();
            }

            this.StopProgress();
        }

        /// <summary>
        /// Only Center has a case: it hides the icon and centres the wheel. Left and Right leave
        /// the button unchanged.
        /// </summary>
        public void ShowSpinner(SpinnerAlignment alignment)
        {
            switch (alignment)
            {
                case SpinnerAlignment.Center:

                    if (iconImageView.IsNotNull())
                    {
                        iconImageView.Invisible();
                    }

                    this.StartProgress(ProgressView.WheelColor.White)
                        .With((p) =>
                        {
                            (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                        });
                    break;

            }
        }


        /// <summary>
        /// Nothing happens unless Clickable is true, which every constructor sets. Down shows the
        /// pressed background, Up restores the normal one and then raises Clicked, and Cancel only
        /// restores. Move changes nothing, so the pressed look stays while the finger moves.
        /// </summary>
        private void HandleTouch(object sender, TouchEventArgs e)
        {
            if (this.Clickable)
            {
                switch (e.Event.Action)
                {
                    case MotionEventActions.Down:
                        ShowDownState();
                        break;
                    case MotionEventActions.Up:
                        ShowUpState();
                        RaiseClicked();
                        break;
                    case MotionEventActions.Cancel:
                        ShowUpState();
                        break;
                    case MotionEventActions.Move:
                        break;
                    default:
                        break;
                }
                
            }
        }

        /// <summary>
        /// Changes the image on the existing icon view. On a button built with Icon.None there is
        /// no view, so nothing changes. Share uses the platform's share menu icon rather than an
        /// app drawable.
        /// </summary>
        public void SetIcon(Icon i)
        {
            if (iconImageView != null)
            {
                switch (i)
                {
                    case Icon.WhiteForward:
                        break;
                    case Icon.WhiteCheckmark:
                        iconImageView.SetImageResource(Resource.Drawable.checkmark);
                        break;
                    case Icon.WhiteCross:
                        iconImageView.SetImageResource(Resource.Drawable.cross);
                        break;
                    case Icon.WhiteDash:
                        iconImageView.SetImageResource(Resource.Drawable.dash);
                        break;
                    case Icon.WhitePlus:
                        iconImageView.SetImageResource(Resource.Drawable.plus);
                        break;
                    case Icon.Share:
						iconImageView.SetImageResource (Android.Resource.Drawable.IcMenuShare);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Render reads the mode twice: first for the label's left margin and width, then for its
        /// gravity.
        /// </summary>
        public enum TitleTextAlignmentMode { Left, Center, CenterRelativeToIcon, Right, AdjustedRelativeToIcon }

        #region Set Color Scheme (Background resources)

        /// <summary>
        /// Normal background for the current scheme. It is applied by Render, by the Color setter,
        /// and on Up and Cancel touches.
        /// </summary>
        private void ShowUpState()
        {
            switch (colorScheme)
            {
                case ColorScheme.Gray:
                    this.Background = this.Resources.GetDrawable(Resource.Drawable.DialogButtonBorderScaleGrayDark);
                    break;
            }
        }

        /// <summary>
        /// Pressed background, shown from a Down touch until the following Up or Cancel.
        /// </summary>
        private void ShowDownState()
        {
            switch (colorScheme)
            {
                case ColorScheme.Gray:
                    this.Background = this.Resources.GetDrawable(Resource.Drawable.DialogButtonBorderScaleGrayDarkDown);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Raised only from an Up touch in HandleTouch. RaiseClicked checks for subscribers first,
        /// so a button with no handlers does not throw.
        /// </summary>
        public event EventHandler<EventArgs> Clicked;
        private void RaiseClicked()
        {
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }
    }
}
