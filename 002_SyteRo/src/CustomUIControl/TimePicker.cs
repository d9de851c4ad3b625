/*
 * A tappable row: an icon in the left fifth and a title text in the right four fifths, inside a
 * container of the given size. The constructor builds the views through Render and hands the
 * internal TextView back through the out parameter, so the caller can change the displayed text
 * later. Touches dim the whole control while pressed and call PerformClick on release.
 */
using System;
using Android;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;

using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
	public class TimePicker : RelativeLayout
	{
		private Context context;
		private float fontSize;
		private string title;
		private TextView textView;
		private int w;
		private int h;

		/// <summary>
		/// Uses a default font size of 14 sp.
		/// </summary>
		public TimePicker (Context context, string title, int w, int h, out TextView tv) : this (context, title, w, h, 14.0f, out tv)
		{
		}

		public TimePicker (Context context, string title, int w, int h, float fontSize, out TextView tv) : base (context)
		{
			this.context = context;
			this.fontSize = fontSize;
			this.title = title;
            this.w = w;
            this.h = h;

			Render ();

			// textView is assigned only inside Render, so it is read into the out parameter after
			// that call.
			tv = textView;
		}

		private void Render ()
		{
			/* Outer */
			RelativeLayout outerContainer = new RelativeLayout (context);
			outerContainer.LayoutParameters = new RelativeLayout.LayoutParams (w, h);

			/* Inner */
			LinearLayout innerContainer = new LinearLayout (context);
			innerContainer.Orientation = Orientation.Horizontal;
			innerContainer.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
			// WeightSum 100 with weights 20 and 80 splits the width. For w = 300, the icon column
			// gets 60 and the text column gets 240.
			innerContainer.WeightSum = 100;

			outerContainer.AddView (innerContainer);

			/* First inner container (left) */
			RelativeLayout firstContainer = new RelativeLayout(context);
			firstContainer.LayoutParameters = new LinearLayout.LayoutParams (0, LayoutParams.MatchParent, 20);
			innerContainer.AddView (firstContainer);

			/* Icon */
			RelativeLayout iconButton = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton (context, UIHelper.ButtonFactory.ContactAndLinkIcon.Time, -1, -1);
			iconButton.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);
			firstContainer.AddView (iconButton);

			/* Sec inner container (right) */
			RelativeLayout secContainer = new RelativeLayout (context);
			secContainer.LayoutParameters = new LinearLayout.LayoutParams (0, LayoutParams.MatchParent, 80);
			innerContainer.AddView (secContainer);


			/* Text */
			textView = new TextView (context);
			textView.Text = this.title;
			textView.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
			textView.SetTextColor (Android.Graphics.Color.Black);
			textView.SetTextSize (Android.Util.ComplexUnitType.Sp, fontSize);
			textView.SetTypeface (null, TypefaceStyle.Normal);
            RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            // Text starts 10 dp to the right of its column's edge.
            textParams.LeftMargin = DisplayHelper.GetPixelsFromDips(10);
			textView.LayoutParameters = textParams;
			secContainer.AddView (textView);

			/* Add to this layout */
			this.AddView (outerContainer);

			// The handler is attached to the outer container, but the dimming and PerformClick act
			// on this layout.
			outerContainer.Touch += ComboButton_Touch;
		}

		/// <summary>
		/// Logs every action to the console. Down dims to 0.6, Up restores opacity and calls
		/// PerformClick, and Cancel only restores opacity.
		/// </summary>
		private void ComboButton_Touch (object sender, TouchEventArgs e)
		{
			var eventTxt = e.Event.Action;
			Console.WriteLine (eventTxt.ToString ());

			switch (e.Event.Action) {
			case MotionEventActions.Cancel:
				this.SetAlpha (1.0f);
				break;
			case MotionEventActions.Down:
				this.SetAlpha (0.6f);
				break;
			case MotionEventActions.Up:
				this.SetAlpha (1.0f);
				this.PerformClick ();
				break;
			case MotionEventActions.Move:
				break;
			}
		}
	}
}
