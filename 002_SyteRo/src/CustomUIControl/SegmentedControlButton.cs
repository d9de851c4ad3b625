/*
 * A radio button styled as one segment, with bold, single-line, centred text whose colour follows
 * its selected and enabled state.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
	public class SegmentedControlButton : RadioButton
	{
		private bool selected;

		public SegmentedControlButton(Context context) : base(context)
		{
			SetStyle();
		}

		private void SetStyle()
		{
			Gravity = GravityFlags.Center;
			// Weight 1 shares the row evenly, though SegmentedControl.Init later overwrites Width
			// with an explicit pixel value.
			LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GlobalUI.Instance.SegmentedControlHeightPixels, 1.0f);

			SetTextColor(Color.White);
			SetButtonDrawable(2131165671);
			TextSize = 12;
			SetTypeface(null, TypefaceStyle.Bold);

			SetSingleLine(true);
			Ellipsize = TextUtils.TruncateAt.End;
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
		}

		/// <summary>
		/// Shows grey 180 for disabled text until the next SetSelected call, which switches it to
		/// the 225 used by UpdateTextColor.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			Enabled = enabled;
			SetTextColor(enabled ? Color.White : new Color(180, 180, 180));
		}

		public void SetSelected(bool selected)
		{
			this.selected = selected;
			UpdateTextColor();
		}

		/// <summary>
		/// The colour is white when selected and enabled, grey 150 when enabled but not selected,
		/// and light grey 225 whenever disabled, whatever the selection.
		/// </summary>
		public void UpdateTextColor()
		{
			if (selected && Enabled)
			{
				SetTextColor(Color.White);
			}
			else if (Enabled)
			{
				SetTextColor(new Color(150, 150, 150));
			}
			else
			{
				SetTextColor(new Color(225, 225, 225));
			}
		}
	}
}
