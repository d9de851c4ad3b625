/*
 * Extension methods for Android views: converting dp values to pixels, tinting image views when
 * pressed, fading, dimming or sliding views with view animations, putting text into child
 * TextViews, and adding or removing a tagged progress spinner. The opacity helpers use
 * AlphaAnimation with FillAfter, so the view keeps its final opacity once the animation ends,
 * while its Alpha property is left unchanged. StartProgress calls StopProgress first and tags each
 * spinner "_ProgressView_", so StopProgress can find it again and repeated calls replace the
 * spinner instead of stacking new ones.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Object = Java.Lang.Object;
using static Android.Widget.LinearLayout;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics;
using SyteRo.CustomUIControl;
using SyteRo.Helper;

namespace SyteRo
{
    public static class AndroidViewExtensions
    {

        /// <summary>
        /// Same result as Pixels(int): the value goes straight to DisplayHelper.
        /// </summary>
        public static int ToPixels(this int dips)
        {
            return DisplayHelper.GetPixelsFromDips(dips);
        }

        /// <summary>
        /// Darken keeps the darker of the image and filter colour for each channel, so dark gray
        /// dims the image. Passing false removes any colour filter, even one set by other code.
        /// </summary>
        public static void SetPressedEffect(this ImageView v, bool presset)
        {
            if (presset)
            {
                v.SetColorFilter(Color.DarkGray, PorterDuff.Mode.Darken);
            }
            else
            {
                v.ClearColorFilter();
            }
        }

        public static void SetPressedEffect(this ImageView v, bool presset, Color color)
        {
            if (presset)
            {
                v.SetColorFilter(color, PorterDuff.Mode.Darken);
            }
            else
            {
                v.ClearColorFilter();
            }
        }

        public static void FadeInFull(this View v, long duration)
        {
            AlphaAnimation alpha = new AlphaAnimation(0, 1)
            {
                Duration = duration,
                FillAfter = true
            };
            v.StartAnimation(alpha);
        }

        public static void FadeOutFull(this View v, long duration)
        {
            AlphaAnimation alpha = new AlphaAnimation(1, 0)
            {
                Duration = duration,
                FillAfter = true
            };
            v.StartAnimation(alpha);
        }

        /// <summary>
        /// A zero-length animation from alpha to alpha, held by FillAfter, fixes the drawn opacity.
        /// A view runs one animation at a time, so a later fade or ClearAlpha replaces this one.
        /// </summary>
        public static void SetAlpha(this View v, float alpha)
        {
            AlphaAnimation animation = new AlphaAnimation(alpha, alpha)
            {
                Duration = 0,
                FillAfter = true
            };
            v.StartAnimation(animation);
        }

        /// <summary>
        /// Holds the view at half opacity in the same way as SetAlpha(0.5f).
        /// </summary>
        public static void SetDisabledAlpha(this View v)
        {
            AlphaAnimation animation = new AlphaAnimation(0.5f, 0.5f)
            {
                Duration = 0,
                FillAfter = true
            };
            v.StartAnimation(animation);
        }

        /// <summary>
        /// Restores full opacity with another animation, which also replaces any fade still running
        /// on the view.
        /// </summary>
        public static void ClearAlpha(this View v)
        {
            AlphaAnimation animation = new AlphaAnimation(1, 1)
            {
                Duration = 0,
                FillAfter = true
            };
            v.StartAnimation(animation);
        }

        /// <summary>
        /// Absolute values are pixel offsets from the view's laid-out position. FillAfter keeps the
        /// view drawn at the end point, but its layout position and touch area stay where they
        /// were.
        /// </summary>
        public static void SlideBetween(this View v, float fromX, float toX, float fromY, float toY, long duration)
        {
            TranslateAnimation animation = new TranslateAnimation(Dimension.Absolute, fromX, Dimension.Absolute, toX, Dimension.Absolute, fromY, Dimension.Absolute, toY)
            {
                Duration = duration,
                FillAfter = true
            };
            v.StartAnimation(animation);
        }

        /// <summary>
        /// Only direct children are checked, and every TextView among them gets the same text,
        /// including subclasses such as Button.
        /// </summary>
        public static void SetText(this RelativeLayout layout, string text)
        {
            for (int i = 0; i < layout.ChildCount; i++)
            {
                if (layout.GetChildAt(i) is TextView)
                {
                    (layout.GetChildAt(i) as TextView).Text = text;
                }
            }
        }

        public static void SetText(this LinearLayout layout, string text)
        {
            for (int i = 0; i < layout.ChildCount; i++)
            {
                if (layout.GetChildAt(i) is TextView)
                {
                    (layout.GetChildAt(i) as TextView).Text = text;
                }
            }
        }

        /// <summary>
        /// Defaults to zero margins and a black wheel.
        /// </summary>
        public static ProgressView StartProgress(this ViewGroup v)
        {
            return StartProgress(v, 0, 0, 0, 0, ProgressView.WheelColor.Black);
        }

        public static ProgressView StartProgress(this ViewGroup v, ProgressView.WheelColor wheelColor)
        {
            return StartProgress(v, 0, 0, 0, 0, wheelColor);
        }

        public static ProgressView StartProgress(this ViewGroup v, ProgressView.WheelColor wheelColor, int rightMargin)
        {
            // Width and Height are 0 before the first layout pass. For a 300x80 container the
            // spinner ends rightMargin pixels inside the right edge and gets top margin 40.
            int leftMargin = Math.Max(0, v.Width - DisplayHelper.GetPixelsFromDips(25) - rightMargin);
            int topMargin = (int)(v.Height / 2);
            return StartProgress(v, leftMargin, topMargin, rightMargin, 0, wheelColor);
        }

        public static ProgressView StartProgress(this ViewGroup v, int leftMargin, int topMargin, int rightMargin, int bottomMargin)
        {
            return StartProgress(v, leftMargin, topMargin, rightMargin, bottomMargin, ProgressView.WheelColor.Black);
        }

        public static ProgressView StartProgress(this ViewGroup v, int leftMargin, int topMargin, int rightMargin, int bottomMargin, ProgressView.WheelColor wheelColor)
        {
            // Removes an earlier spinner first, so calling this twice leaves one spinner.
            v.StopProgress();
            ProgressView progressView = new ProgressView(v.Context, wheelColor)
            {
                Tag = "_ProgressView_"
            };

            // Only LinearLayout and RelativeLayout parents get a 25 dp square spinner. For any
            // other ViewGroup this returns null and adds nothing, but StopProgress has already
            // removed any existing spinner.
            if (v is LinearLayout)
            {
                LinearLayout.LayoutParams llParams = new LinearLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
                llParams.SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
                progressView.LayoutParameters = llParams;
            }
            else if (v is RelativeLayout)
            {
                RelativeLayout.LayoutParams rlParams = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
                rlParams.SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
                progressView.LayoutParameters = rlParams;
                progressView.IsInRelativeParent = true;
            }
            else
            {
                return null;
            }

            // The spinner is started before it is added, and the caller gets it back so it can be
            // kept.
            progressView.Start();
            v.AddView(progressView);
            
            return progressView;
        }


        public static void StopProgress(this ViewGroup v)
        {

            try
            {
                // FindViewWithTag also checks v itself. If the tagged view is not a ProgressView,
                // the cast throws, the catch discards the error and nothing is removed.
                ProgressView temp = (ProgressView)v.FindViewWithTag("_ProgressView_");
                if (temp != null)
                {
                    v.RemoveView(temp);
                    // After removal the managed wrapper is disposed, so any reference returned by
                    // StartProgress should not be used afterwards.
                    temp.Dispose();
                }
            }
            catch(Exception) { }
        }

        public static int Pixels(this int dips)
        {
            return DisplayHelper.GetPixelsFromDips(dips);
        }

        public static int SpecialPixels(this int pixels)
        {
            return DisplayHelper.GetSPFromPixels(pixels);
        }

        /// <summary>
        /// ApplyDimension scales dp by the display density. For example, 2.5 dp at density 3 gives
        /// 7.5, and Math.Round, which rounds halves to even, returns 8.
        /// </summary>
        public static int Pixels(this float dips)
        {
            float px = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dips, GlobalUI.Instance.Display.Metrics);
            return ((int)(Math.Round(px)));
        }

        /// <summary>
        /// Matches the exact runtime type only, so subclasses of T are skipped. Returns the first
        /// direct child that matches, in child order, or null if none matches.
        /// </summary>
        public static T FindViewByType<T>(this ViewGroup v) where T : View
        {
            for (int i = 0; i < v.ChildCount; i ++)
            {
                if (v.GetChildAt(i).GetType() == typeof(T))
                {
                    return v.GetChildAt(i) as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same exact-type match over direct children, keeps child order, and returns an
        /// empty list when nothing matches.
        /// </summary>
        public static List<T> FindViewsByType<T>(this ViewGroup v) where T : View
        {
            List<T> result = new List<T>();
            for (int i = 0; i < v.ChildCount; i++)
            {
                if (v.GetChildAt(i).GetType() == typeof(T))
                {
                    result.Add(v.GetChildAt(i) as T);
                }
            }

            return result;
        }



    }
}
