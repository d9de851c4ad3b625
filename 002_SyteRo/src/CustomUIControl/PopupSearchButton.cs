/*
 * A tappable row, w by h pixels, with an icon in its left fifth and a title label in the remaining
 * four fifths. Both constructors store their arguments, call Render to build the view tree, then
 * hand the created label back through the out parameter. Callers can then change its text directly
 * or through SetText. Touches on the inner container dim the view while pressed and turn a finger
 * lift into a click on the control itself.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;

using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;

namespace SyteRo.CustomUIControl
{
	public class PopupSearchButton : RelativeLayout
	{
		Context context;
		float fontSize;
		string title;
		TextView textView;
		int w;
		int h;

		public PopupSearchButton(Context context, string title,int w,int h,out TextView tv) : base(context)
		{
			this.context = context;
			// Default label size in sp when no fontSize is given.
			this.fontSize = 14;
			this.title = title;
            this.w = w;
            this.h = h;
			Render();

			// Must follow Render, since textView is created there; before it the out value would
			// be null.
			tv = textView;
		}

		public PopupSearchButton(Context context, string title,int w,int h, float fontSize,out TextView tv) : base(context)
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


		private void Render()
		{
			var container = new RelativeLayout(context);
			container.LayoutParameters = new RelativeLayout.LayoutParams(w,h);



			LinearLayout ll=new LinearLayout(context);
			ll.Orientation=Orientation.Horizontal;
			ll.LayoutParameters=new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,ViewGroup.LayoutParams.MatchParent);
			// Weights 20 and 80 of 100 split the width; e.g. w = 300 gives about 60 pixels for the
			// icon and 240 for the label.
			ll.WeightSum=100;
			container.AddView(ll);

			RelativeLayout ivContainer=new RelativeLayout(context);
			ivContainer.LayoutParameters=new LinearLayout.LayoutParams(0,ViewGroup.LayoutParams.MatchParent,20);
			ll.AddView(ivContainer);

            var arrow = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(context, UIHelper.ButtonFactory.ContactAndLinkIcon.Calender, -1, -1);
			arrow.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
			ivContainer.AddView(arrow);

			RelativeLayout labelContainer=new RelativeLayout(context);
			labelContainer.LayoutParameters=new LinearLayout.LayoutParams(0,ViewGroup.LayoutParams.MatchParent,80);
			ll.AddView(labelContainer);

			textView = new TextView(context);
			textView.Text = title;
			textView.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
			textView.SetTextColor(Color.Black);
			textView.SetTextSize(ComplexUnitType.Sp, fontSize);
			textView.SetTypeface(null, TypefaceStyle.Normal);

			RelativeLayout.LayoutParams labelLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
			labelLayoutParams.LeftMargin = DisplayHelper.GetPixelsFromDips(10);

			textView.LayoutParameters = labelLayoutParams;
			labelContainer.AddView(textView);


			this.AddView(container);
			container.Touch += ComboButton_Touch;

		}

		void ComboButton_Touch(object sender, TouchEventArgs e)
		{
			var a=e.Event.Action;
			System.Console.WriteLine(a);

			switch (e.Event.Action)
			{
				case MotionEventActions.Cancel:
					this.SetAlpha(1);

					break;
				case MotionEventActions.Down:
					this.SetAlpha(0.6f);

					break;
				case MotionEventActions.Up:
					this.SetAlpha(1);

					// PerformClick runs on the control rather than the container, so click
					// listeners set on the PopupSearchButton receive the tap.
					this.PerformClick();
					break;
			}
		}

	}
}
