/*
 * A square, tappable check box built from a container, a check-mark image and a rounded
 * background. Every constructor sets layout parameters and calls Render. Render creates the
 * container and the mark once, matches the mark's visibility to the checked and hidden flags, and
 * on its first run subscribes the touch handler. Lifting a finger toggles the state through
 * Toggle, which raises Clicked, while setting Checked directly only redraws. The rounded
 * background is built on the first size change, so its size and colour are fixed at that moment.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio.Geometry;



namespace SyteRo.CustomUIControl
{
	public class CheckBox<TLayoutParams> : UIControl<TLayoutParams>
	{
		RelativeLayout box;
		ImageView mark;
		/// <summary>
		/// Counts Render calls; only the first call subscribes HandleTouch, so redraws from the
		/// property setters add no duplicate handlers.
		/// </summary>
		int renderCount = 0;
		bool isChecked;
		bool isCheckMarkHidden;

		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; Render(); }
		}

		public bool IsCheckMarkHidden
		{
			get { return isCheckMarkHidden; }
			set { isCheckMarkHidden = value; Render(); }
		}

		/// <summary>
		/// Shared by IsEnabled and IsClickable: clearing it through either property makes
		/// HandleTouch ignore touches, but only IsEnabled also dims the view and changes Enabled.
		/// </summary>
		bool clickable = true;

		public bool IsEnabled
		{
			get { return clickable; }
			set
			{
				clickable = value;

				this.SetAlpha(clickable ? 1.0f : 0.5f);
				Enabled = value;
			}
		}

		public bool IsClickable
		{
			get { return clickable; }
			set
			{
				clickable = value;
			}
		}
		public event EventHandler<EventArgs> Clicked;
		/// <summary>
		/// Set only by constructors and read only when SizeDidChange builds the background, so it
		/// must be known before the first size change.
		/// </summary>
		Color backgroundColor = Color.White;

		public CheckBox(Context context, int size) : base(context)
		{
			LayoutParameters = GetLayoutParams(size, size);
			Render();
		}

		public CheckBox(Context context, int size, Color backgroundColor) : base(context)
		{
			LayoutParameters = GetLayoutParams(size, size);
			this.backgroundColor = backgroundColor;
			Render();
		}

		public CheckBox(Context context, int size, int x) : base(context)
		{
			LayoutParameters = GetLayoutParams(x, 0, size, size);
			Render();
		}

		public CheckBox(Context context, int size, int x, int y) : base(context)
		{
			LayoutParameters = GetLayoutParams(x, y, size, size);
			Render();
		}

		public CheckBox(Context context, Int32 w, Int32 h, int x, int y) : base(context)
		{
			LayoutParameters = GetLayoutParams(x, y, w, h);
			Render();
		}

		public CheckBox(Context context, int size, bool initiallyChecked) : base(context)
		{
			LayoutParameters = GetLayoutParams(size, size);
			isChecked = initiallyChecked;
			Render();
		}

		public CheckBox(Context context, int size, bool initiallyChecked, Color backgroundColor) : base(context)
		{
			LayoutParameters = GetLayoutParams(size, size);
			isChecked = initiallyChecked;
			this.backgroundColor = backgroundColor;
			Render();
		}

		public CheckBox(Context context, int size, int x, bool initiallyChecked) : base(context)
		{
			LayoutParameters = GetLayoutParams(x, 0, size, size);
			isChecked = initiallyChecked;
			Render();
		}

		public CheckBox(Context context, int size, int x, int y, bool initiallyChecked) : base(context)
		{
			LayoutParameters = GetLayoutParams(x, y, size, size);
			isChecked = initiallyChecked;
			Render();
		}

		public CheckBox(Context context, Int32 w, Int32 h, int x, int y, bool initiallyChecked) : base(context)
		{
			LayoutParameters = GetLayoutParams(x, y, w, h);
			isChecked = initiallyChecked;
			Render();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			CleanUp();
		}



		void CleanUp()
		{


		}

		void Render()
		{
			renderCount++;

			if (box == null)
			{
				box = new RelativeLayout(Context);
				box.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, Classes.LP.MatchParent);
				this.AddView(box);
			}



			if (mark == null)
			{
				mark = new ImageView(Context);
				mark.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, Classes.LP.MatchParent);
				mark.LoadImageResource(Context, Resource.Drawable.Check);
				mark.SetScaleType(ImageView.ScaleType.CenterInside);
				this.AddView(mark);

			}

			// Invisible rather than Gone keeps the mark's space in the layout; e.g. checked with
			// the mark hidden still shows no mark.
			mark.Visibility = isChecked && !isCheckMarkHidden ? ViewStates.Visible : ViewStates.Invisible;

			if (renderCount == 1)
			{
				Touch += HandleTouch;
			}
		}

		Drawable GetUncheckedDrawable()
		{
			return Resources.GetDrawable(Resource.Drawable.RoundedRectBlack);
		}

		Drawable GetCheckedDrawable()
		{
			return Resources.GetDrawable(Resource.Drawable.CheckedBoxCross);
		}

		void HandleTouch(object sender, TouchEventArgs e)
		{
			if (!clickable)
				return;

			// Toggles on finger lift only, so Down and Move do nothing and each press counts once.
			if (e.Event.Action == MotionEventActions.Up)
			{
				Toggle();
			}
		}

		public void Toggle()
		{
			isChecked = !isChecked;
			mark.Visibility = isChecked && !isCheckMarkHidden ? ViewStates.Visible : ViewStates.Invisible;
			RaiseClicked();
		}

		void RaiseClicked()
		{
			if (Clicked != null)
				Clicked(this, EventArgs.Empty);
		}

		RelativeLayout background;
		protected override void SizeDidChange(Size newSize, Size oldSize)
		{
			if (background == null)
			{
				background = Helper.UIHelper.Graphics.CreateRoundedRect(this.Context, newSize.Width, newSize.Height, AndroidViewExtensions.Pixels(5), backgroundColor);
				// Index 0 puts the background beneath the container and mark that Render already
				// added; the null check keeps later size changes from adding a second one.
				this.AddView(background, 0);
			}
		}
	}
}
