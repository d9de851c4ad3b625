/*
 * A RelativeLayout base whose type argument chooses which layout-parameter class a control builds
 * for its parent, RelativeLayout or LinearLayout. The four-argument helper also applies x and y as
 * left and top margins.
 */
using Android.Content;
using Android.Widget;
using Android.Views;
using TalreLio.Geometry;

namespace SyteRo.CustomUIControl
{
    public abstract class UIControl<TLayoutParams> : RelativeLayout
    {
        public Size ActualSize { get; private set; }

        public Size ActualOldSize { get; private set; }

        /// <summary>
        /// -1 means no weight; any other value is passed as the LinearLayout weight.
        /// </summary>
        protected float linearWeight = -1;

        public UIControl(Context context) : base(context)
        {
        }

        /// <summary>
        /// Returns null when TLayoutParams is neither of the two handled types.
        /// </summary>
        protected ViewGroup.LayoutParams GetLayoutParams(int width, int height)
        {
            ViewGroup.LayoutParams lp = null;

            if (typeof(TLayoutParams) == typeof(RelativeLayout.LayoutParams))
            {
                lp = new RelativeLayout.LayoutParams(width, height);
            }
            else if (typeof(TLayoutParams) == typeof(LinearLayout.LayoutParams))
            {
                if (linearWeight == -1f)
                    lp = new LinearLayout.LayoutParams(width, height);
                else
                    lp = new LinearLayout.LayoutParams(width, height, this.linearWeight);
            }

            return lp;
        }

        /// <summary>
        /// Example: (10, 20, 100, 50) gives a 100 by 50 box shifted 10 right and 20 down. The right
        /// and bottom margins are always 0.
        /// </summary>
        protected ViewGroup.LayoutParams GetLayoutParams(int x, int y, int width, int height)
        {
            ViewGroup.LayoutParams lp = GetLayoutParams(width, height);

            if (typeof(TLayoutParams) == typeof(RelativeLayout.LayoutParams))
            {
                (lp as RelativeLayout.LayoutParams).SetMargins(x, y, 0, 0);
            }
            else if (typeof(TLayoutParams) == typeof(LinearLayout.LayoutParams))
            {
                (lp as LinearLayout.LayoutParams).SetMargins(x, y, 0, 0);
            }

            return lp;
        }

        protected virtual void SizeDidChange(Size newSize, Size oldSize)
        {
        }
    }
}
