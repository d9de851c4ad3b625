/*
 * Draws a text label over a white rounded rectangle of the given width and height. Each
 * constructor stores position and size, may set padding, builds the layout params and then calls
 * RenderView, which relies on width and height already being set. Text reads and writes go
 * straight to the inner TextView.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio;
using TalreLio.Geometry;

namespace SyteRo.CustomUIControl
{
	public class RoundedBackgroundTextView<TLayoutParams> : UIControl<TLayoutParams>
	{
		private int x, y, width, height;
		public TextView TextView { get; private set; }

		public string Text
		{
			get { return TextView.Text; }
			set { TextView.Text = value; }
		}

		public event EventHandler<EventArgs> OnClicked;

		private void RaiseOnClicked()
		{
			if (OnClicked != null)
			{
				OnClicked(this, EventArgs.Empty);
			}
		}

		public RoundedBackgroundTextView(Context context, string text, int x, int y, int width, int height) : base (context)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;

			LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
			RenderView(text);
		}

		public RoundedBackgroundTextView(Context context, string text, int x, int y, int width, int height, int padding) : base(context)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;

			this.SetPadding(padding, padding, padding, padding);

			LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
			RenderView(text);
		}

		public RoundedBackgroundTextView(Context context, string text, int x, int y, int width, int height, int leftPadding, int topPadding, int rightPadding, int bottomPadding) : base(context)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;

			this.SetPadding(leftPadding, topPadding, rightPadding, bottomPadding);

			LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
			RenderView(text);
		}

		/// <summary>
		/// Adds the rounded background first and the text second, so the text is drawn on top of
		/// the background in the container.
		/// </summary>
		private void RenderView(string text)
		{
			RelativeLayout wrapper = UIHelper.Graphics.CreateRoundedRect(Context, width, height, AndroidViewExtensions.Pixels(5), Color.White);
			AddView(wrapper);

			// The text view spans the full width with centred gravity and is then centred
			// vertically, which places the text in the middle of the rectangle.
			TextView = UIHelper.TextViewFactory.Create(Context, text, 0, 0, width, Color.Black, 14, true, GravityFlags.Center, false);

			(TextView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
				lp.AddRule(LayoutRules.CenterVertical);
			});

			AddView(TextView);
		}
	}
}
