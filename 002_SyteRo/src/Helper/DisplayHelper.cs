/*
 * Converts between dips, pixels and screen percentages using the display metrics held by
 * GlobalUI.Instance. The static members read those shared metrics on every call, so the global
 * display must be set up first. Only the ScreenSize properties catch a failed read, and they
 * return an empty size when it happens. An instance merely stores the metrics it is given.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalreLio;
using TalreLio.Geometry;

namespace SyteRo.Helper {
	public class DisplayHelper
	{
		public Android.Util.DisplayMetrics Metrics { get; set; }

		public static System.Drawing.Size ScreenSize
		{
			get
			{
				try
				{
					return new System.Drawing.Size(GlobalUI.Instance.Display.Metrics.WidthPixels, GlobalUI.Instance.Display.Metrics.HeightPixels);
				}
				catch
				{
					// Any failure, such as the global display not being available yet, gives a 0
					// by 0 size.
					return new System.Drawing.Size();
				}
			}
		}

		public static System.Drawing.Size HalfScreenSize
		{
			get
			{
				try
				{
					return new System.Drawing.Size(GlobalUI.Instance.Display.Metrics.WidthPixels / 2, GlobalUI.Instance.Display.Metrics.HeightPixels / 2);
				}
				catch
				{
					return new System.Drawing.Size();
				}
			}
		}

		public DisplayHelper(Android.Util.DisplayMetrics metrics)
		{
			Metrics = metrics;
		}

		/// <summary>
		///  We need to account for device density, therefore we basically 
		///  recalculate the size into the screens coordination system
		/// </summary>
		public static int GetPixelsFromDips(int dips)
		{
			// ApplyDimension multiplies by the display density before rounding; for example, 25
			// dips at density 2.625 gives 65.625, which rounds to 66 pixels.
			int pixels = (int)Math.Round(Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dips, GlobalUI.Instance.Display.Metrics));
			return pixels;
		}

		/// <summary>
		/// A fromWidth of -1 means the full screen width. Multiplying before dividing keeps
		/// precision: 33 percent of 1080 is 35640 / 100 = 356 after truncation.
		/// </summary>
		public static int GetWidthPixelsByPercentage(int percentage, int fromWidth = -1)
		{
			int fromW = fromWidth;
			if (fromW == -1)
			{
				fromW = GlobalUI.Instance.Display.Metrics.WidthPixels;
			}
			int pixels = (fromW * percentage) / 100;
			return pixels;
		}

		public static int GetHeightPixelsByPercentage(int percentage, int fromHeight = -1)
		{
			int fromH = fromHeight;
			if (fromH == -1)
			{
				fromH = GlobalUI.Instance.Display.Metrics.HeightPixels;
			}
			int pixels = (fromH * percentage) / 100;
			return pixels;
		}

		public static Size GetSizePixelsByPercentage(int percentageW, int percentageH)
		{
			return new Size(GetWidthPixelsByPercentage(percentageW, -1), GetHeightPixelsByPercentage(percentageH, -1));
		}

		/// <summary>
		///  Calculate the screen size in dips
		/// </summary>
		public static SizeF ScreenSizeDips()
		{
			Android.Util.DisplayMetrics metrics = GlobalUI.Instance.Display.Metrics;
			return new SizeF(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
		}

		public static int StausBarHeightPixels()
		{
			// Treats the status bar as a fixed 25 dips rounded up, so at density 2.625 the result
			// of 65.625 becomes 66.
			return (int)System.Math.Ceiling(25 * GlobalUI.Instance.Display.Metrics.Density);
		}

		public static int GetSPFromPixels(int pixels)
		{
			// Pixels become scale-independent pixels by dividing by the scaled density, so the
			// result is smaller than the input, e.g. 28 / 2.0 gives 14.
			return (int)(pixels / GlobalUI.Instance.Display.Metrics.ScaledDensity);
		}
	}

}
