/*
 * Creates styled TextViews with a position, size, color, font size, bold flag, alignment and
 * optional shadow. Layout params come from the base class and match the type argument. The
 * shortest overload turns on the shadow for any color other than black, and its height is always
 * wrap content.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using TalreLio;

namespace SyteRo.Factories
{
	public class TextViewFactory<TLayoutParams> : UIFactory<TLayoutParams>
	{
		/// <summary>
		/// Shadow is on unless the color is exactly black; e.g. white text gets a shadow.
		/// </summary>
		public TextView Create(Context context, String text, int x, int y, int width, Color color, int fontSize, bool bold, GravityFlags textAlignment)
		{
			bool shadow = (color != Android.Graphics.Color.Black);


			return Create (context, text, x, y, width, color, fontSize, bold, textAlignment, shadow);
		}

		public TextView Create(Context context, String text, int x, int y, int width, Color color, int fontSize, bool bold, GravityFlags textAlignment, bool shadow){

			// Width may be a pixel count or -1 and -2 for match parent and wrap content.
			if (width == -1) {
				width = ViewGroup.LayoutParams.MatchParent;
			}else if(width == -2){
				width = ViewGroup.LayoutParams.WrapContent;
			}

			var tv = new TextView(context);
			tv.Text = text;
			tv.Gravity = textAlignment;
			tv.SetTextColor(color);
			// Dip units keep the size fixed relative to screen density, unlike sp, which follows
			// the user's font scale.
			tv.SetTextSize(Android.Util.ComplexUnitType.Dip, fontSize);
			// x and y become the left and top margins through GetLayoutParams.
			tv.LayoutParameters = GetLayoutParams(x, y, width, ViewGroup.LayoutParams.WrapContent);

			if (bold) {
				tv.SetTypeface (null, TypefaceStyle.Bold);
			}

			if (shadow) {
				AddShadow(tv);
			}

			return tv;
		}

		public TextView Create(Context context, String text, int x, int y, int width, int height, Color color, int fontSize, bool bold, GravityFlags textAlignment, bool shadow){

			if (width == -1) {
				width = ViewGroup.LayoutParams.MatchParent;
			}else if(width == -2){
				width = ViewGroup.LayoutParams.WrapContent;
			}if (height == -1) {
				height = ViewGroup.LayoutParams.MatchParent;
			}else if(height == -2){
				height = ViewGroup.LayoutParams.WrapContent;
			}

			var tv = new TextView(context);
			tv.Text = text;
			tv.Gravity = textAlignment;
			tv.SetTextColor(color);
			tv.SetTextSize(Android.Util.ComplexUnitType.Dip, fontSize);
			tv.LayoutParameters = GetLayoutParams(x, y, width, height);

			if (bold) {
				tv.SetTypeface (null, TypefaceStyle.Bold);
			}

			if (shadow) {
				AddShadow (tv);
			}

			return tv;
		}


		void AddShadow(TextView tv){
			// A blur radius of 0 with a 1 px right and down offset in half-transparent black
			// (alpha 127 of 255) gives a hard drop shadow.
			tv.SetShadowLayer(0, 1, 1, new Color(0, 0, 0, 127));
		}

	}
}
