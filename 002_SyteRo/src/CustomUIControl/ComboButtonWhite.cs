/*
 * Builds an outlined, tappable box that shows one line of black text, with or without a down-arrow
 * image on the right. On OS major version 4 or above it also stacks a hidden dialog-mode
 * ExtendedSpinner on top. Each constructor stores the title, font size and alignment in fields and
 * then calls RenderNoIcon or Render. Those methods build the view tree and assign textView, which
 * SetText then relies on. Touches on the inner container dim the control and turn a release into
 * PerformClick, so callers react through Click. The Enabled setter keeps the alpha in step with
 * the enabled flag.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Util;
using Android.Widget;
using Android.Views;
using TalreLio;
using SyteRo.Classes;

namespace SyteRo.CustomUIControl
{
    public class ComboButtonWhite : RelativeLayout
    {
        /// <summary>
        /// Null when the OS major version is below 4, because both render methods create it only
        /// inside that branch.
        /// </summary>
        public ExtendedSpinner InnerSpinner { get; private set; }

        Context context;
        string title;
        float fontSize;
        TextView textView;
        /// <summary>
        /// Read only by RenderNoIcon, since Render sets its own left-centred gravity. Constructors
        /// that don't assign it leave it with no flags.
        /// </summary>
        GravityFlags textAlignment;

        /// <summary>
        /// 14 sp text with the down-arrow layout.
        /// </summary>
        public ComboButtonWhite(Context context, string title) : base(context)
        {
            this.context = context;
            this.title = title;
            this.fontSize = 14;
            Render();
        }

        /// <summary>
        /// No-icon layout; the given gravity places the text inside the box.
        /// </summary>
        public ComboButtonWhite(Context context, string title, GravityFlags textAlignment) : base(context)
        {
            this.context = context;
            this.title = title;
            this.fontSize = 14;
            this.textAlignment = textAlignment;
            RenderNoIcon();
        }

        /// <summary>
        /// The int font size is widened to float and used as sp.
        /// </summary>
        public ComboButtonWhite(Context context, string title, int fontsize, GravityFlags textAlignment) : base(context)
        {
            this.context = context;
            this.title = title;
            this.fontSize = fontsize;
            this.textAlignment = textAlignment;
            RenderNoIcon();
        }

        public ComboButtonWhite(Context context, string title, float fontSize) : base(context)
        {
            this.context = context;
            this.title = title;
            this.fontSize = fontSize;

            Render();
        }

        /// <summary>
        /// Inflation constructor: attrs go only to the base class, the title starts empty and the
        /// text is centred, so the label comes later through SetText.
        /// </summary>
        public ComboButtonWhite(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.context = context;
            this.title = "";
            this.fontSize = 14;
            this.textAlignment = GravityFlags.Center;

            RenderNoIcon();
        }

        /// <summary>
        /// textView is assigned by both render methods during construction, so it is non-null once
        /// a constructor has returned.
        /// </summary>
        public void SetText(string text)
        {
            textView.Text = text;
        }


        private void RenderNoIcon()
        {
            var container = new RelativeLayout(context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent)
            };

            // SetMargins takes raw pixels: 3 left, 5 top, 4 right, 5 bottom inset the outline from
            // the container edges.
            var innerLayout = new RelativeLayout(context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
            };

            (innerLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(3, 5, 4, 5);

            container.AddView(innerLayout);

            // With no shape set, the ShapeDrawable draws its paint over its whole bounds. The
            // Stroke style turns that into an outline only, as wide as 2.Pixels() gives.
            ShapeDrawable sd = new ShapeDrawable();
            Paint paint = sd.Paint;
            paint.Color = Color.DarkGray;

            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = 2.Pixels();

            innerLayout.SetBackgroundDrawable(sd);

            textView = new TextView(context)
            {
                Text = title,
                Gravity = textAlignment,
            };

            textView.SetTextColor(Color.Black);
            textView.SetTextSize(ComplexUnitType.Sp, fontSize);
            textView.SetTypeface(null, TypefaceStyle.Normal);
            // Keeps long titles on one line instead of letting the box grow taller.
            textView.SetSingleLine(true);

            RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

            textView.LayoutParameters = textParams;

            innerLayout.AddView(textView);

            AddView(container);

            // The handler is on container, but it calls PerformClick on this control, so Click
            // subscribers on ComboButtonWhite fire on release.
            container.Touch += ComboButton_Touch;

            if (Global.Instance.OSVersion.Major >= 4)
            {
                // Added after container, so it draws above it in this RelativeLayout, but it
                // starts invisible; Dialog mode opens the choices in a dialog.
                InnerSpinner = new ExtendedSpinner(context, SpinnerMode.Dialog)
                {
                    Id = 50010,
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent),
                    Background = (context as Activity).Resources.GetDrawable(Resource.Drawable.dropdown_mask)
                };
                InnerSpinner.Hide();
                // After a forwarded selection the spinner hides itself again 500 ms later.
                // IgnoreItemSelectCount lets every ItemSelected event, including the first, reach
                // ItemSelectedAction.
                InnerSpinner.HideDelayedOnSelect = true;
                InnerSpinner.IgnoreItemSelectCount = true;

                // A one-item adapter holding an empty string.
                InnerSpinner.Adapter = Helper.UIHelper.ComboButtonFactory.CreateAdapter(context, new string[] { "" });

                AddView(InnerSpinner);
            }
        }

        /// <summary>
        /// Same layering as RenderNoIcon, but the text is left-centred with a 10 dp left margin. On
        /// top of it sits a horizontal row with WeightSum 100: an empty cell with weight 80 and the
        /// arrow with weight 20, so the arrow takes the right fifth of the width.
        /// </summary>
        private void Render()
        {
            var container = new RelativeLayout(context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent)
            };

            var innerLayout = new RelativeLayout(context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
            };

            (innerLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(3, 5, 4, 5);

            container.AddView(innerLayout);

            ShapeDrawable sd = new ShapeDrawable();
            Paint paint = sd.Paint;
            paint.Color = Color.DarkGray;

            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = 2.Pixels();

            innerLayout.SetBackgroundDrawable(sd);

            textView = new TextView(context)
            {
                Text = title,
                Gravity = GravityFlags.Left | GravityFlags.Center,
            };

            textView.SetTextColor(Color.Black);
            textView.SetTextSize(ComplexUnitType.Sp, fontSize);
            textView.SetTypeface(null, TypefaceStyle.Normal);
            textView.SetSingleLine(true);

            RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            textParams.LeftMargin = Helper.DisplayHelper.GetPixelsFromDips(10);

            textView.LayoutParameters = textParams;

            innerLayout.AddView(textView);

            LinearLayout containerLayout = new LinearLayout(context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
                WeightSum = 100
            };

            innerLayout.AddView(containerLayout);

            // Arrow height, 18 dp converted to pixels.
            var defaultIconSizeWidth = Helper.DisplayHelper.GetPixelsFromDips(18);



            RelativeLayout left = new RelativeLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, LP.MatchParent, 80)
            };

            containerLayout.AddView(left);

            // A width of 0 lets LinearLayout size the arrow by its weight alone. In a 200 px row,
            // weight 20 of 100 gives 40 px.
            int iconSizeWidth = 0;
            int iconSizeHeight = defaultIconSizeWidth;

            var downArrow = new ImageView(context);
            downArrow.SetImageResource(Resource.Drawable.down_arrow);
            // The white fill covers any text that runs underneath the arrow cell.
            downArrow.SetBackgroundColor(Color.White);
            downArrow.SetAdjustViewBounds(true);
            // CenterInside with adjusted bounds shrinks the arrow to fit its cell and keeps its
            // aspect ratio.
            downArrow.SetScaleType(ImageView.ScaleType.CenterInside);
            downArrow.LayoutParameters = new LinearLayout.LayoutParams(iconSizeWidth, iconSizeHeight, 20);

            (downArrow.LayoutParameters as LinearLayout.LayoutParams).With(lp =>
                                                                         {
                                                                             // Centred vertically in the row, with a small right
                                                                             // margin to keep it off the outline.
                                                                             lp.Gravity = GravityFlags.CenterVertical;
                                                                             lp.RightMargin = 2.Pixels();
                                                                         });

            containerLayout.AddView(downArrow);

       

            AddView(container);

            container.Touch += ComboButton_Touch;

            if (Global.Instance.OSVersion.Major >= 4)
            {

                InnerSpinner = new ExtendedSpinner(context, SpinnerMode.Dialog)
                {
                    Id = 50010,
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent),
                    Background = (context as Activity).Resources.GetDrawable(Resource.Drawable.dropdown_mask)
                };
                InnerSpinner.Hide();
                InnerSpinner.HideDelayedOnSelect = true;
                InnerSpinner.IgnoreItemSelectCount = true;

                InnerSpinner.Adapter = Helper.UIHelper.ComboButtonFactory.CreateAdapter(context, new string[] { "" });

                AddView(InnerSpinner);
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Half opacity marks a disabled control, and full opacity restores it. The alpha
                // is set before base.Enabled so both change together.
                if (!value)
                    this.SetAlpha(0.5f);
                else
                    this.SetAlpha(1);

                base.Enabled = value;
            }
        }

        /// <summary>
        /// Touches are ignored entirely while the control is disabled. Down dims to 0.6, Up
        /// restores alpha and clicks, and Cancel restores without clicking. Move does nothing, so a
        /// press that drags away and releases still clicks.
        /// </summary>
        private void ComboButton_Touch(object sender, View.TouchEventArgs e)
        {
            if (this.Enabled)
            {
                switch (e.Event.Action)
                {
                    case MotionEventActions.Down:
                        this.SetAlpha(0.6f);
                        break;
                    case MotionEventActions.Up:

                        this.SetAlpha(1);

                        this.PerformClick();
                        break;
                    case MotionEventActions.Move:
                        break;
                    case MotionEventActions.Cancel:
                        this.SetAlpha(1);
                        break;
                }
            }
        }
    }
}
