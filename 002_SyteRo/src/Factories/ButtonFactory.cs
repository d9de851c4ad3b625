/*
 * Builds title-bar buttons, each a RelativeLayout wrapper around a centered TextView made by
 * TextViewFactory. The two-argument overloads default the text color to white and delegate. The
 * wrapper is pinned to the left or right edge only when the factory's type argument is
 * RelativeLayout.LayoutParams.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using Square.Picasso;

using TalreLio;

namespace SyteRo.Factories
{
	public class ButtonFactory<TLayoutParams> : UIFactory<TLayoutParams>
	{
		public View CreateTitleBarLeftTextButton(Context context, String title)
		{
			return CreateTitleBarLeftTextButton(context, title, Android.Graphics.Color.White);
		}

		public View CreateTitleBarLeftTextButton(Context context, String title, Android.Graphics.Color textColor){

			GlobalUI gui = GlobalUI.Instance;


			var layout = new RelativeLayout(context);

			// For any other type argument, the wrapper gets no LayoutParameters of its own, so its
			// eventual parent decides its size.
			if (typeof(TLayoutParams) == typeof(RelativeLayout.LayoutParams))
			{
				layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
				(layout.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
					lp.AddRule(LayoutRules.AlignParentLeft);
					// The margin keeps the button slightly away from the parent's edge.
					lp.LeftMargin = AndroidViewExtensions.Pixels(5);
				});
			}

			TextViewFactory<RelativeLayout.LayoutParams> tvFactory = new TextViewFactory<RelativeLayout.LayoutParams> ();
			// Arguments are position 0,0, wrap width, match height, size 17, not bold, centered
			// and no shadow. The inner factory is fixed to RelativeLayout params because btn sits
			// inside the RelativeLayout wrapper, which makes the cast below succeed.
			var btn = tvFactory.Create (context, title, 0, 0, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, textColor, 17, false, GravityFlags.Center, false);
			(btn.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
				// Centering within the wrapper plus center gravity keeps the title in the middle
				// of the full-height touch area.
				lp.AddRule(LayoutRules.CenterInParent);
			});
			btn.Gravity = GravityFlags.Center;

			layout.AddView (btn);

			return layout;
		}

		public View CreateTitleBarRightTextButton(Context context, String title)
		{
			return CreateTitleBarRightTextButton(context, title, Android.Graphics.Color.White);
		}

		/// <summary>
		/// Mirrors the left variant; only the align rule and the side of the margin differ.
		/// </summary>
		public View CreateTitleBarRightTextButton(Context context, String title, Android.Graphics.Color textColor){

			GlobalUI gui = GlobalUI.Instance;

			var layout = new RelativeLayout(context);

			if (typeof(TLayoutParams) == typeof(RelativeLayout.LayoutParams))
			{
				layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
				(layout.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
					lp.AddRule(LayoutRules.AlignParentRight);
					lp.RightMargin = AndroidViewExtensions.Pixels(5);
				});
			}

			TextViewFactory<RelativeLayout.LayoutParams> tvFactory = new TextViewFactory<RelativeLayout.LayoutParams> ();
			var btn = tvFactory.Create (context, title, 0, 0, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, textColor, 17, false, GravityFlags.Center, false);
			(btn.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
				lp.AddRule(LayoutRules.CenterInParent);
			});	
			btn.Gravity = GravityFlags.Center;

			layout.AddView (btn);

			return layout;
		}


	}
}
