/*
 * Builds a w-by-h tappable row with a calendar icon button in the left 20% and a left-aligned text
 * label in the right 80%, and turns touches into PerformClick so callers react through Click. Both
 * constructors run Render, which creates textView, and then return that label through the out
 * parameter. Callers can therefore change the text directly or through SetText.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyteRo.Classes;
using SyteRo.Helper;
using System;
using UIHelper = SyteRo.Helper.UIHelper;

namespace SyteRo.CustomUIControl
{
    public class DatePicker : RelativeLayout
    {
        Context context;
        float fontSize;
        string title;
        int w;
        int h;
        TextView textView;

        /// <summary>
        /// Default text size is 14 sp.
        /// </summary>
        public DatePicker(Context context, string title, int w, int h, out TextView tv) : base(context)
        {
            this.context = context;
            this.fontSize = 14;
            this.title = title;
            this.w = w;
            this.h = h;
            Render();
            // tv is assigned only after Render, because textView is null until Render creates it.
            tv = textView;
        }

        public DatePicker(Context context, string title, int w, int h, float fontSize, out TextView tv) : base(context)
        {
            this.context = context;
            this.fontSize = fontSize;
            this.title = title;
            this.w = w;
            this.h = h;


            Render();
            tv = textView;
        }

        public void SetText(string text)
        {
            textView.Text = text;
        }

        /// <summary>
        /// Tree: container (w by h) holding a horizontal LinearLayout with WeightSum 100. Its left
        /// cell (weight 20) holds the icon and its right cell (weight 80) holds the label. Both
        /// cells have width 0, so a 300 px row splits into 60 px and 240 px.
        /// </summary>
        private void Render()
        {
            var container = new RelativeLayout(context)
            {
                LayoutParameters = new LayoutParams(w, h),
            };

            LinearLayout containerLayout = new LinearLayout(context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
                WeightSum = 100
            };

            container.AddView(containerLayout);


            RelativeLayout left = new RelativeLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, LP.MatchParent, 20)
            };

            containerLayout.AddView(left);

            var btnContactIcons = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(context, Helper.UIHelper.ButtonFactory.ContactAndLinkIcon.Calender, -1, -1);

            // The icon button keeps its own size and sits at the top-left of the left cell.
            btnContactIcons.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            left.AddView(btnContactIcons);

            RelativeLayout right = new RelativeLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, LP.MatchParent, 80)
            };

            containerLayout.AddView(right);

            textView = new TextView(context)
            {
                Text = title,
                Gravity = GravityFlags.Left | GravityFlags.Center,
            };

            textView.SetTextColor(Color.Black);
            textView.SetTextSize(ComplexUnitType.Sp, fontSize);
            textView.SetTypeface(null, TypefaceStyle.Normal);

            RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            // 10 dp converted to pixels separates the label from the icon cell.
            textParams.LeftMargin = Helper.DisplayHelper.GetPixelsFromDips(10);

            textView.LayoutParameters = textParams;

            right.AddView(textView);

            AddView(container);

            // The touch handler is on container, but PerformClick runs on this control, so Click
            // subscribers on DatePicker receive the tap.
            container.Touch += ComboButton_Touch;
        }

        /// <summary>
        /// There is no Enabled check here: every touch dims or restores the alpha, and a release
        /// always clicks. Each action is also written to the console first.
        /// </summary>
        private void ComboButton_Touch(object sender, View.TouchEventArgs e)
        {
            var action = e.Event.Action;

            Console.WriteLine(action);

            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    this.SetAlpha(0.6f);
                    break;
                case MotionEventActions.Move:
                    break;
                case MotionEventActions.Up:

                    this.SetAlpha(1);

                    this.PerformClick();
                    break;
                case MotionEventActions.Cancel:
                    this.SetAlpha(1);
                    break;
            }
        }
    }
}
