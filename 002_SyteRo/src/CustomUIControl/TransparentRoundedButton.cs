/*
 * A pressable button built from an inflated layout that holds two backgrounds, an optional icon
 * and an optional label. Touch handling swaps between the up and pressed backgrounds. On release
 * it publishes a NavigationMessage with NavigationEventType and the view Id through the global
 * messenger hub. The constructor stores its arguments before calling Build because Build reads
 * them, and OnDraw builds again if the view has no children.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio;
using TalreLio.Geometry;
using TalreLio.Messaging.Messages;

namespace SyteRo.CustomUIControl
{
	public class TransparentRoundedButton : RelativeLayout
	{
		private Context context;
		private RelativeLayout backgroundUp, backgroundDown;
		private TextView label;
		private int[] iconViewMargins;
		private string title;
		private int iconResource;
		private ImageView iconView;
		public NavigationMessage.NavigationEvent NavigationEventType { private get; set; }

		public ImageView IconView
		{
			get
			{
				return iconView;
			}
		}

		public TransparentRoundedButton(Context context, string title, int iconResource, NavigationMessage.NavigationEvent navigationEventType = 0, int[] iconViewMargins = null) : base(context)
		{
			this.context = context;
			this.NavigationEventType = navigationEventType;
			this.title = title;
			this.iconResource = iconResource;
			this.iconViewMargins = iconViewMargins;

			Build();
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			// The layout is inflated only while this view holds no children yet.
			if (ChildCount == 0)
			{
				Build();
			}
		}

		/// <summary>
		/// Hides the icon when iconResource is zero or less, and hides the label when title is null
		/// or empty.
		/// </summary>
		private void Build()
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TransparentRoundedButton, this, true);

			backgroundUp = FindViewById<RelativeLayout>(Resource.Id.transparentRoundedButton);
			backgroundDown = FindViewById<RelativeLayout>(Resource.Id.transparentRoundedButtonPressed);
			iconView = FindViewById<ImageView>(Resource.Id.iconView);
			label = FindViewById<TextView>(Resource.Id.txtView);

			if (iconResource > 0)
			{
				iconView.SetImageResource(iconResource);
			}
			else
			{
				iconView.Visibility = ViewStates.Gone;
			}

			if (!string.IsNullOrEmpty(title))
			{
				label.Text = title;
			}
			else
			{
				label.Visibility = ViewStates.Gone;
			}

			ShowUpState();

			// The margins array is read as left, top, right, bottom and must hold at least four
			// values.
			if (iconViewMargins != null)
			{
				SetIconViewMargins(iconViewMargins[0], iconViewMargins[1], iconViewMargins[2], iconViewMargins[3]);
			}
		}

		private void ShowUpState()
		{
			backgroundUp.Visibility = ViewStates.Visible;
			backgroundDown.Visibility = ViewStates.Invisible;
		}

		private void ShowDownState()
		{
			backgroundUp.Visibility = ViewStates.Invisible;
			backgroundDown.Visibility = ViewStates.Visible;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				// Returning true for Down is what makes the view receive the later Up or Cancel of
				// the same gesture.
				case MotionEventActions.Down:
					ShowDownState();
					return true;
				case MotionEventActions.Up:
					ShowUpState();
					Global.GetInstance().MessengerHub.Publish(new NavigationMessage(this, NavigationEventType, Id));
					return true;
				// Cancel restores the up state without publishing, so an interrupted gesture does
				// not navigate.
				case MotionEventActions.Cancel:
					ShowUpState();
					return true;
			}

			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// If the icon's layout params are not LinearLayout params, the cast gives null. The
		/// resulting exception is caught and written to the console, and the margins stay
		/// unchanged.
		/// </summary>
		private void SetIconViewMargins(int left, int top, int right, int bottom)
		{
			try
			{
				(iconView.LayoutParameters as LinearLayout.LayoutParams).SetMargins(left, top, right, bottom);
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in TALTENEXFodbold_Android.View.CustomUIControl.TransparentRoundedButton.SetIconViewMargins: {0}", e.Message);
			}
		}
	}
}
