/*
 * A button showing an optional icon stacked above a title, with an optional numeric badge drawn
 * over the top of its right half. Every constructor stores its arguments and calls Render once.
 * Render builds the whole view tree, keeps the badge layout and label in fields, and wires the
 * touch handler to the inner layout. SetBadgeNumber later shows, hides or relabels that badge.
 * IsEnabled dims and disables both the control and its inner layout, and a finger lift becomes a
 * click on the control itself.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;

using SyteRo.Helper;
using TalreLio;

namespace SyteRo.CustomUIControl
{
	public class RoundButton : RelativeLayout
	{
		public bool IsEnabled
		{
			get { return enabled; }
			set
			{
				enabled = value;

				this.SetAlpha(enabled ? 1.0f : 0.5f);
				Enabled = value;

				// btn exists once Render has run; Android delivers touch-listener callbacks only
				// to enabled views, so disabling btn also stops ShinyButton_Touch from firing.
				if (btn != null){
						btn.Enabled = value;}

			}
		}

		Context context;
		string title;
		float fontSize;
		/// <summary>
		/// Zero, the default when a constructor omits it, means no icon is drawn.
		/// </summary>
		int iconResource;
		RelativeLayout btn;
		bool enabled = true;
		/// <summary>
		/// Zero or less hides the badge when it is built.
		/// </summary>
		int badgeNumber;
		TextView badgeText;
		LinearLayout llBadge;

		public RoundButton(Context context, string title) : base(context)
		{
			this.context = context;
			this.title = title;
			this.fontSize = 14;

			Render();
		}

		public RoundButton(Context context, string title, float fontSize) : base(context)
		{
			this.context = context;
			this.title = title;
			this.fontSize = fontSize;

			Render();
		}

		public RoundButton(Context context, string title, float fontSize,int iconResource): base(context)
		{
			this.context = context;
			this.title = title;
			this.fontSize = fontSize;
			this.iconResource = iconResource;

			Render();
		}

        public RoundButton(Context context, string title, float fontSize, int iconResource,int badgeNumber) : base(context)
        {
            this.context = context;
            this.title = title;
            this.fontSize = fontSize;
            this.iconResource = iconResource;
            this.badgeNumber = badgeNumber;

            Render();
        }

		public void SetBadgeNumber(int number){
			// Zero or a negative number collapses the badge with Gone and clears its text; e.g. 3
			// shows a visible badge reading "3".
			llBadge.Visibility = number > 0 ? ViewStates.Visible : ViewStates.Gone;
			badgeText.Text = number > 0 ? number.ToString() : "";
		}

		void Render()
		{
			btn = new RelativeLayout(context);
			btn.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);

			// This is needed to keep the image with the text.
			LinearLayout ll = new LinearLayout(context);
			ll.LayoutParameters = new LinearLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			ll.Orientation = Orientation.Vertical;

			btn.AddView(ll);

			// 32 dp square badge, converted to pixels for the current display density.
			int badgeWidth =DisplayHelper.GetPixelsFromDips(32);

			if (iconResource > 0)
			{
				LinearLayout imageContainer = new LinearLayout(context);
				imageContainer.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
				(imageContainer.LayoutParameters as LinearLayout.LayoutParams).Gravity = GravityFlags.CenterHorizontal;
				ll.AddView(imageContainer);

				ImageView imageView = new ImageView(context);
				imageView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
				imageView.SetScaleType(ImageView.ScaleType.CenterInside);
				imageView.SetAdjustViewBounds(true);
				imageView.LoadImageResource(context, iconResource);
				imageContainer.AddView(imageView);
			}

			// Added to btn after ll, so the badge layer is drawn over the icon and title rather
			// than beside them.
			llBadge = new LinearLayout(context);
			llBadge.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// WeightSum 2 with two children of weight 1 gives each half the width, so the badge
			// area starts at the midpoint.
			llBadge.WeightSum = 2;
			llBadge.Visibility = badgeNumber > 0 ? ViewStates.Visible : ViewStates.Gone;

			btn.AddView(llBadge);

			// Create 2 weighted views. 
			var left = new RelativeLayout(context);
			left.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1);
			llBadge.AddView(left);

			RelativeLayout right = new RelativeLayout(context);
			right.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1);
			right.SetGravity(GravityFlags.CenterHorizontal);
			llBadge.AddView(right);



			RelativeLayout badge = new RelativeLayout(context);
			badge.LayoutParameters = new LinearLayout.LayoutParams(badgeWidth,badgeWidth);

			(right.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = DisplayHelper.GetPixelsFromDips (4);
			right.AddView(badge);

			ImageView iv1 = new ImageView(context);
			iv1.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			iv1.SetScaleType(ImageView.ScaleType.CenterInside);
			iv1.SetImageResource(Resource.Drawable.BadgeBackground);

			badge.AddView(iv1);

			TextView tv=new TextView(context);
			// A fixed 28 dp height aligned to the top of the 32 dp badge keeps the number in the
			// upper part of the badge image.
			tv.LayoutParameters=new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, DisplayHelper.GetPixelsFromDips(28));
			tv.Text=badgeNumber>0?badgeNumber.ToString():"";
			tv.SetTextSize(ComplexUnitType.Sp,14);
			tv.SetTextColor(Color.White);
			tv.SetTypeface(null,TypefaceStyle.Bold);
			tv.Gravity=GravityFlags.Center;

			(tv.LayoutParameters as RelativeLayout.LayoutParams).With(lp=>{
				lp.AddRule(LayoutRules.AlignParentTop);
				lp.AddRule(LayoutRules.CenterHorizontal);
			});

			badge.AddView(tv);

			badgeText=tv;

			TextView textView = new TextView(context);
			textView.Text = title;
			// Without an icon the title centres both ways; with one it centres only horizontally
			// so it sits under the icon.
			textView.Gravity = iconResource == default(int) ? GravityFlags.Center : GravityFlags.CenterHorizontal;
			textView.SetTextColor(new Color(255, 147, 30));
			textView.SetTextSize(ComplexUnitType.Sp, fontSize);
			textView.SetTypeface(null, TypefaceStyle.Normal);



			RelativeLayout.LayoutParams labelLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);

			textView.LayoutParameters = labelLayoutParams;
			ll.AddView(textView);

			this.AddView(btn);
			// Touches go to btn, the inner layout, while clicks are raised on this control.
			btn.Touch += ShinyButton_Touch;

		}

		void ShinyButton_Touch(object sender, TouchEventArgs e)
		{
			var a = e.Event.Action;
			System.Console.WriteLine(a);

			switch (e.Event.Action)
			{
				// Only Up triggers a click; Down, Move and Cancel give no pressed feedback.
				case MotionEventActions.Down:
                    break;
				case MotionEventActions.Up:
					this.PerformClick();
					break;

				case MotionEventActions.Move:
					break;

				case MotionEventActions.Cancel:
					break;
			}
		}

		
	}
}
