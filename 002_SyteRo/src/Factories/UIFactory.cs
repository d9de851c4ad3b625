/*
 * Gives factories layout params of the type named by the type argument, with x and y used as left
 * and top margins. For a LinearLayout, a weight is applied unless linearWeight still holds its -1
 * sentinel.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

using TalreLio;

namespace SyteRo.Factories
{
	public abstract class UIFactory<TLayoutParams>
	{
		/// <summary>
		/// -1 means no weight is set.
		/// </summary>
		protected float linearWeight = -1.0f;

		protected ViewGroup.LayoutParams GetLayoutParams(int x, int y, int width, int height)
		{
			ViewGroup.LayoutParams lp = null;

			// For any type argument other than these two layout param types, lp stays null and is
			// returned as null.
			if(typeof(TLayoutParams) == typeof(RelativeLayout.LayoutParams))
			{
				lp = new RelativeLayout.LayoutParams(width, height);
				(lp as RelativeLayout.LayoutParams).SetMargins(x, y, 0, 0);
			}
			else if (typeof(TLayoutParams) == typeof(LinearLayout.LayoutParams))
			{
				if (linearWeight == -1.0f) {
					lp = new LinearLayout.LayoutParams(width, height);
				} else {
					lp = new LinearLayout.LayoutParams(width, height, linearWeight);
				}
				(lp as LinearLayout.LayoutParams).SetMargins(x, y, 0, 0);
			}

			return lp;
		}
	}
}
