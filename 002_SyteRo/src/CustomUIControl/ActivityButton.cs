using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SyteRo.CustomUIControl
{
    /// <summary>
    /// Action button of a list row: a round box with an icon or a count above a label. It is
    /// inflated from the row layout and remembers the row it belongs to, so shared click handlers
    /// can find the row's item.
    /// </summary>
    public class ActivityButton : RelativeLayout
    {
        public int RowIndex { get; set; }

        RelativeLayout box;
        ImageView iconView;
        TextView btnText;
        TextView labelText;

        public ActivityButton(Context context) : base(context) { }

        public ActivityButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Builds the box and the label once; later binds only change their content.
        /// </summary>
        public void Render()
        {
            var column = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            column.SetGravity(GravityFlags.CenterHorizontal);
            column.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            AddView(column);

            box = new RelativeLayout(Context);
            box.LayoutParameters = new LinearLayout.LayoutParams(40.Pixels(), 40.Pixels());
            box.SetBackgroundResource(Resource.Drawable.circle);
            column.AddView(box);

            iconView = new ImageView(Context);
            iconView.LayoutParameters = new RelativeLayout.LayoutParams(24.Pixels(), 24.Pixels());
            (iconView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            iconView.Gone();
            box.AddView(iconView);

            btnText = new TextView(Context) { Gravity = GravityFlags.Center };
            btnText.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            btnText.SetTextColor(Color.Black);
            box.AddView(btnText);

            labelText = new TextView(Context) { Gravity = GravityFlags.Center };
            labelText.SetTextSize(ComplexUnitType.Sp, 10);
            labelText.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            column.AddView(labelText);
        }

        public void SetLabelText(string text, Color color)
        {
            labelText.Text = text;
            labelText.SetTextColor(color);
        }

        /// <summary>
        /// Shows a text (a count) in the box in place of the icon.
        /// </summary>
        public void SetBtnText(string text)
        {
            btnText.Text = text;
            btnText.Visible();
            iconView.Gone();
        }

        /// <summary>
        /// Shows an icon in the box in place of the text.
        /// </summary>
        public void SetIcon(int resource)
        {
            iconView.SetImageResource(resource);
            iconView.Visible();
            btnText.Gone();
        }
    }
}
