/*
 * Builds a row of radio-style segments that acts as a segmented switch. Callers add segments with
 * AddSegment and then call Init. Init sizes the segments equally inside the side margins, adds
 * them, clicks the initial one and paints the start, middle and end backgrounds. The CheckedChange
 * handler keeps SelectedSegment current, repaints, and raises OnSegmentSelected. The
 * raiseCheckedChangeOnInit flag decides whether the initial click already passes through that
 * handler.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
	public class SegmentedControl : RadioGroup
	{
		private Context context;
		private List<SegmentedControlButton> segments;
		private int initiallySelectedIndex;
		public SegmentedControlButton SelectedSegment { get; private set; }
		/// <summary>
		/// Returns the position of SelectedSegment, or 0 when nothing matches, so a missing
		/// selection reads the same as the first segment.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				for (var i = 0; i < segments.Count; i++)
				{
					if (segments[i] == SelectedSegment)
					{
						return i;
					}
				}

				return 0;
			}
		}

		private bool raiseCheckedChangeOnInit; 

		public event EventHandler<EventArgs> OnSegmentSelected;

		private void RaiseOnSegmentSelected()
		{
			if (OnSegmentSelected != null)
			{
				OnSegmentSelected(this, EventArgs.Empty);
			}
		}

		public SegmentedControl(Context context, bool raiseCheckedChangeOnInit) : base(context)
		{
			this.context = context;
			this.raiseCheckedChangeOnInit = raiseCheckedChangeOnInit;
			segments = new List<SegmentedControlButton>();

			SetStyle();
		}

		public SegmentedControl(Context context, int initiallySelectedIndex, bool raiseCheckedChangeOnInit) : base(context)
		{
			this.context = context;
			this.initiallySelectedIndex = initiallySelectedIndex;
			this.raiseCheckedChangeOnInit = raiseCheckedChangeOnInit;
			segments = new List<SegmentedControlButton>();

			SetStyle();

		}

		public void SetEnabled(bool enabled)
		{
			segments.ForEach(item => { item.SetEnabled(enabled); });
		}

		public void SetEnabled(bool enabled, int segmentIndex)
		{
			segments[segmentIndex].SetEnabled(enabled);
		}

		public void Init()
		{
			Init(0);
		}

		/// <summary>
		/// A topMargin of zero or less leaves the existing top margin untouched.
		/// </summary>
		public void Init(int topMargin)
		{
			var lp = (this.LayoutParameters as RelativeLayout.LayoutParams);
			if (topMargin > 0)
			{
				lp.TopMargin = topMargin;
			}

			foreach (var segment in segments)
			{
				// Uses integer division: a 1080-pixel screen with 40-pixel margins and 3 segments
				// gives (1080 - 80) / 3 = 333 pixels each, leaving one pixel unused.
				segment.LayoutParameters.Width = (GlobalUI.Instance.Display.Metrics.WidthPixels - lp.LeftMargin - lp.RightMargin) / segments.Count;
				AddView(segment);
			}

			if (raiseCheckedChangeOnInit)
			{
				this.CheckedChange += SegmentedControl_CheckedChange;
			}

			// An out-of-range initial index matches no segment, so nothing is clicked.
			for (var i = 0; i < segments.Count; i++)
			{
				if (i == initiallySelectedIndex)
				{
					segments[i].PerformClick();
					break;
				}
			}

			RedrawChildrenBackgrounds();

			// On this path initiallySelectedIndex must be a valid index, because SelectedSegment
			// is then read straight from the list.
			if (!raiseCheckedChangeOnInit)
			{
				// because this control was designed to trigger a "CheckedChange" event in a specific nativ pattern, even on a triggered "Performclick" we hook up this event after the first triggers
				this.CheckedChange += SegmentedControl_CheckedChange;
				// But here we set the default option which whom we start (as there was no check-state event called as we did not have hooked up any event handlers at this point)
				SelectedSegment = segments[initiallySelectedIndex];
			}
		}

		private void SegmentedControl_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
		{
			RedrawChildrenBackgrounds();
			// RadioGroup gives generated ids to children added without one, and that is what lets
			// the checked id be found here.
			SelectedSegment = this.FindViewById<SegmentedControlButton>(CheckedRadioButtonId);
			RaiseOnSegmentSelected();
		}

		/// <summary>
		/// Pairs child i with segments[i], so the children must be exactly the segments in list
		/// order. With three segments, children 0, 1 and 2 get the start, middle and end drawables.
		/// A single segment gets the start drawable, because the first branch wins.
		/// </summary>
		private void RedrawChildrenBackgrounds()
		{
			for (var i = 0; i < this.ChildCount; i++)
			{
				var child = GetChildAt(i);
				var checkedState = (child as RadioButton).Checked;
				segments[i].SetSelected(checkedState);

				if (i == 0)
				{
					if ((child as RadioButton).Checked)
					{
						child.SetBackgroundResource(Resource.Drawable.segmented_control_start_selected);
					}
					else
					{
						child.SetBackgroundResource(Resource.Drawable.segmented_control_start_deselected);
					}

				}
				else if (i == ChildCount - 1)
				{
					if ((child as RadioButton).Checked)
					{
						child.SetBackgroundResource(Resource.Drawable.segmented_control_end_selected);
					}
					else
					{
						child.SetBackgroundResource(Resource.Drawable.segmented_control_end_deselected);
					}

				}
				else
				{
					if ((child as RadioButton).Checked)
					{
						child.SetBackgroundResource(Resource.Drawable.segmented_control_middle_selected);
					}
					else
					{
						child.SetBackgroundResource(Resource.Drawable.segmented_control_middle_deselected);
					}
				}
			}
		}

		public void AddSegment(string text, string tag)
		{
			segments.Add(new SegmentedControlButton(context) {Text = text, Tag = tag});
		}

		/// <summary>
		/// Init reads back these side margins to compute the segment widths.
		/// </summary>
		private void SetStyle()
		{
			Orientation = Android.Widget.Orientation.Horizontal;
			LayoutParameters = new RelativeLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

			var lp = (this.LayoutParameters as RelativeLayout.LayoutParams);
			lp.LeftMargin = GlobalUI.Instance.BaseSideMargin;
			lp.RightMargin = GlobalUI.Instance.BaseSideMargin;
		}
	}
}
