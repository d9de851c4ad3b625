/*
 * Pairs an optional text label with an input view whose kind is chosen from the generic argument
 * TControl. RenderView creates the label when labelText is set and builds the control by matching
 * the type's name. It then positions both, either side by side with the control right-aligned or
 * stacked with the control below the label. The label's fixed id lets the stacked layout refer to
 * it. A type name that matches no case leaves Control null, and nothing is added for it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio;
using TalreLio.Geometry;

namespace SyteRo.CustomUIControl
{
	public class UserInputControl<TControl, TLayoutParams> : UIControl<TLayoutParams> where TControl : View
	{
		private int x, y, width, height;
		private Orientation orientation;
		private string labelText;
		private object initialControlData;
		private Color labelColor = Color.White;
		private int labelFontSize = 14;
		/// <summary>
		/// Default side margins, which the layouts use unless the constructor taking sideMargins
		/// replaces them.
		/// </summary>
		private int leftSideMargin = AndroidViewExtensions.Pixels(20);
		private int rightSideMargin = AndroidViewExtensions.Pixels(20);
		private TextView label;
		public TControl Control { get; private set; }

		public UserInputControl(Context context, int x, int y, int width, int height) : base(context)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;

			LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
			RenderView();
		}

		public UserInputControl(Context context, int x, int y, int width, int height, Android.Widget.Orientation orientation, string labelText, object initialControlData) : base(context)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.orientation = orientation;
			this.labelText = labelText;
			this.initialControlData = initialControlData;

			LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
			RenderView();
		}

		public UserInputControl(Context context, int x, int y, int width, int height, Android.Widget.Orientation orientation, string labelText, object initialControlData, int[] sideMargins) : base(context)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.orientation = orientation;
			this.labelText = labelText;
			this.initialControlData = initialControlData;

			// sideMargins is read as left, then right, and needs at least two values.
			this.leftSideMargin = sideMargins[0];
			this.rightSideMargin = sideMargins[1];

			LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
			RenderView();
		}

		private void RenderView()
		{
			// The first constructor leaves labelText null, so it shows only the control, with no
			// orientation rules applied.
			if (labelText != null)
			{
				label = UIHelper.TextViewFactory.Create(Context, labelText, 0, 0, -1, labelColor, labelFontSize, true, GravityFlags.Left, false);
				label.Id = 201;
				AddView(label);
			}

			// Matching uses the simple type name, so a generic custom type appears with its arity
			// suffix, for example "CheckBox`1" for CheckBox<RelativeLayout.LayoutParams>.
			switch (typeof(TControl).Name)
			{
				case "EditText":
					Control = UIHelper.EditTextFactory.Create<RelativeLayout.LayoutParams>(Context, initialControlData == null ? "" : initialControlData.ToString(), "",-1, height, Color.White, 14, false, GravityFlags.Left | GravityFlags.CenterVertical) as TControl;
					break;

				case "CheckBox":
				case "CheckBox`1":
					// The namespace check tells this project's CheckBox apart from
					// Android.Widget.CheckBox, which has the same simple name and gets a plain
					// height-by-height box instead.
					if (typeof(TControl).Namespace == "SyteRo.CustomUIControl")
					{
						var control = new CheckBox<RelativeLayout.LayoutParams>(Context, height);
						if (initialControlData != null)
						{
							// A non-null initial value must be a bool; otherwise the cast throws.
							control.Checked = (bool)initialControlData;
						}
						// If TControl is not the type built here, the as cast gives null and no
						// control is added.
						Control = control as TControl;
						break;
					}
					else
					{
						var control = new CheckBox(Context);
						control.LayoutParameters = new RelativeLayout.LayoutParams(height, height);
						if (initialControlData != null)
						{
							control.Checked = (bool)initialControlData;
						}
						Control = control as TControl;
						break;
					}

				case "RoundedBackgroundTextView":
				case "RoundedBackgroundTextView`1":
					// No initial data gives an empty box, which is square, using height for both
					// sides.
					var txtView = new RoundedBackgroundTextView<RelativeLayout.LayoutParams>(Context, initialControlData == null ? "" : initialControlData.ToString(), 0, 0, height, height, AndroidViewExtensions.Pixels(5));
					Control = txtView as TControl;
					break;

				case "ComboButton":
					// A ComboButton from any other namespace leaves Control null.
					if (typeof(TControl).Namespace == "SyteRo.CustomUIControl")
					{
						var cb = new ComboButton(Context, initialControlData == null ? "" : initialControlData.ToString(), 16);
						cb.LayoutParameters = new RelativeLayout.LayoutParams(-1, height);
						Control = cb as TControl;
					}
					break;

				// Button and ShinyButton fill the container and ignore the initial data.
				case "Button":
					var btn = new Button(Context);
					btn.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
					Control = btn as TControl;
					break;

				case "ShinyButton":
					var shinyBtn = new ShinyButton(Context, "");
					shinyBtn.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
					Control = shinyBtn as TControl;
					break;
			}

			if (Control != null)
			{
				Control.Id = 202;
				AddView(Control);
			}

			if (label != null)
			{
				// An orientation other than Horizontal or Vertical leaves both views at their
				// default positions.
				switch (orientation)
				{
					case Android.Widget.Orientation.Horizontal:
						(label.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
						{
							lp.LeftMargin = leftSideMargin;
							lp.AddRule(LayoutRules.CenterVertical);
						});

						if (Control != null)
						{
							(Control.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
							{
								lp.RightMargin = rightSideMargin;
								lp.AddRule(LayoutRules.CenterVertical);
								lp.AddRule(LayoutRules.AlignParentRight);
							});
						}
						break;

					case Android.Widget.Orientation.Vertical:
						(label.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
						{
							lp.LeftMargin = leftSideMargin;
							lp.AddRule(LayoutRules.AlignParentTop);
						});

						if (Control != null)
						{
							(Control.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
							{
								// In the stacked layout the control sits a Pixels(5) gap below the
								// label and takes both side margins.
								lp.TopMargin = AndroidViewExtensions.Pixels(5);
								lp.LeftMargin = leftSideMargin;
								lp.RightMargin = rightSideMargin;
								lp.AddRule(LayoutRules.Below, label.Id);
							});
						}
						break;
				}
			}
		}
	}
}
