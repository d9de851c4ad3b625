/*
 * Shows a small translucent frame-animation spinner, 25 dips square, inside a Dialog. The static
 * Show helpers build a dialog, show it and return it so the caller can dismiss it later. The
 * constructors build the same image view and differ only in where it sits: centred, centred with a
 * left margin, or at the layout's default position. The animation is kept in a field and is
 * started only once the dialog window gains focus.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
	public class ProgressDialog : Dialog
	{
		/// <summary>
		/// Frame animation read from the image background; it is null if that background is not an
		/// AnimationDrawable.
		/// </summary>
		private AnimationDrawable animation;

		public static ProgressDialog Show(Context context, bool modal)
		{
			var dialog = new ProgressDialog(context, modal);
			dialog.Show();
			return dialog;
		}

		public static ProgressDialog ShowWithOffSet(Context context, bool modal, int Xoffset)
		{
			var dialog = new ProgressDialog(context, modal, Xoffset);
			dialog.Show();
			return dialog;
		}

		public ProgressDialog(Context context, bool modal, View v) : base(context, 2131820874)
		{
			// A non-modal dialog replaces the window flags with NotTouchModal alone, so touches
			// outside the dialog reach the windows behind it.
			if (!modal)
			{
				var wlp = Window.Attributes;
				wlp.Flags = WindowManagerFlags.NotTouchModal;
			}

			var img = new ImageView(context);
			img.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
			img.SetAlpha(0.75f);
			img.SetScaleType(ImageView.ScaleType.CenterInside);
			img.SetBackgroundResource(2130772012);
			animation = img.Background as AnimationDrawable;

			var lp = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
			(lp as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);

			AddContentView(img, lp);
		}

		/// <summary>
		/// Same as the centred form, plus Xoffset as the left margin of the image's layout params.
		/// </summary>
		public ProgressDialog(Context context, bool modal, int Xoffset) : base(context, 2131820874)
		{
			if (!modal)
			{
				var wlp = Window.Attributes;
				wlp.Flags = WindowManagerFlags.NotTouchModal;
			}

			var img = new ImageView(context);
			img.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
			img.SetAlpha(0.75f);
			img.SetScaleType(ImageView.ScaleType.CenterInside);
			img.SetBackgroundResource(2130772012);
			animation = img.Background as AnimationDrawable;

			var lp = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
			(lp as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
			(lp as RelativeLayout.LayoutParams).LeftMargin = Xoffset;
			AddContentView(img, lp);
		}

		public ProgressDialog(Context context, bool modal) : base(context, 2131820874)
		{
			if (!modal)
			{
				var wlp = Window.Attributes;
				wlp.Flags = WindowManagerFlags.NotTouchModal;
			}

			var img = new ImageView(context);
			img.SetAlpha(0.75f);
			img.SetScaleType(ImageView.ScaleType.CenterInside);
			img.SetBackgroundResource(2130772012);
			animation = img.Background as AnimationDrawable;
			// No centring rule is added, so the image takes the layout's default position instead
			// of the centre.
			AddContentView(img, new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25)));
		}

		/// <summary>
		/// Start is deferred until focus is gained because a frame animation started before its
		/// view is attached to a window does not run. Each later focus gain calls Start again.
		/// </summary>
		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);
			if (hasFocus)
				animation.Start();
		}
	}
}
