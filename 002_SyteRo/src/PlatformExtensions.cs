/*
 * Extension methods for the Android UI layer: they cast layout params, turn bitmaps, bytes and
 * views into one another, animate visibility, alpha and size, enable or dim views, load images
 * (mostly through Picasso) and forward dialog and HUD calls to DialogHelper. Most methods are
 * independent one-shot calls. ToByteArray(Bitmap, int) underlies the upload encoding, and
 * GetBitmap feeds the ImageView overloads of ToByteArray. The private AnimationListenerAdapter
 * lets FadeAlphaTo apply a visibility once a fade ends. Many methods catch exceptions and return
 * null or "0", or log to the console, instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using Java.Text;
using Java.Net;
using TalreLio;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using Android.Animation;
using Android.Views.Animations;
using Square.Picasso;
using SyteRo.Helper;
using Geometry = TalreLio.Geometry;

namespace SyteRo
{
	public static class PlatformExtensions
	{
		/// <summary>
		/// Yields null when lp is not a T.
		/// </summary>
		public static T As<T>(this ViewGroup.LayoutParams lp) where T : ViewGroup.LayoutParams
		{
			return lp as T;
		}

		/// <summary>
		/// Unlike As, a type mismatch here throws InvalidCastException instead of giving null.
		/// </summary>
		public static T Cast<T>(this ViewGroup.LayoutParams lp) where T : ViewGroup.LayoutParams
		{
			return (T)lp;
		}

		/// <summary>
		/// Lets an int literal convert directly, as in 16.GetPixelsFromDips(); the actual
		/// conversion is done by DisplayHelper.
		/// </summary>
		public static int GetPixelsFromDips(this int dips)
		{
			return DisplayHelper.GetPixelsFromDips(dips);
		}

		/// <summary>
		/// BeforeDescendants lets the group take focus ahead of any child, and FocusableInTouchMode
		/// makes that also hold in touch mode.
		/// </summary>
		public static void MakeFocusableBeforeDescendants(this ViewGroup vg)
		{
			vg.DescendantFocusability = DescendantFocusability.BeforeDescendants;
			vg.FocusableInTouchMode = true;
		}

		/// <summary>
		/// Builds a snapshot of the direct children at call time, so children added or removed
		/// later do not change the returned list.
		/// </summary>
		public static List<View> Children(this ViewGroup vg)
		{
			var arr = new List<View>();
			for (int j = 0; j < vg.ChildCount; j++)
			{
				arr.Add(vg.GetChildAt(j));
			}
			return arr;
		}

		/// <summary>
		/// A null array throws at bytes.Length and is caught, giving null. DecodeByteArray itself
		/// also returns null for data it cannot decode.
		/// </summary>
		public static Android.Graphics.Bitmap ToBitmap(this byte[] bytes)
		{
			try
			{
				return Android.Graphics.BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Quality 100 is the highest JPEG quality.
		/// </summary>
		public static byte[] ToByteArray(this Android.Graphics.Bitmap bmp)
		{
			return ToByteArray(bmp, 100);
		}

		/// <summary>
		/// The output is always JPEG, so any transparency is lost. The compression argument is the
		/// JPEG quality and Android accepts 0 to 100. Any exception, such as one from a null bitmap
		/// or a quality out of range, ends in null.
		/// </summary>
		public static byte[] ToByteArray(this Android.Graphics.Bitmap bmp, int compression)
		{
			try
			{
				var s = new MemoryStream();
				bmp.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, compression, s);
				byte[] byteArray = s.ToArray();
				return byteArray;
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Encodes as JPEG at quality 90 and then Base64. The string "0" is returned in place of
		/// data when compression gives null, when anything throws, or when the result has no
		/// visible characters.
		/// </summary>
		public static string ToImageDataForUpload(this Android.Graphics.Bitmap bmp)
		{
			try
			{
				byte[] bytes = ToByteArray(bmp, 90);
				if (bytes == null)
					return "0";
				
				string strData = System.Convert.ToBase64String(bytes, 0, bytes.Length);
				return strData.HasVisibleCharacters() ? strData : "0";
			}
			catch
			{
				return "0";
			}
		}

		/// <summary>
		/// The drawing rect has the view's own width and height, so both are 0 before the view has
		/// been laid out.
		/// </summary>
		public static Geometry.Size ActualSize(this View v)
		{
			Android.Graphics.Rect r = new Android.Graphics.Rect();
			v.GetDrawingRect(r); 
			return new Geometry.Size(r.Width(), r.Height()); 
		}

		/// <summary>
		/// Each call allocates a new ARGB_8888 bitmap the size of the view. A view that has no
		/// width or height yet gives null.
		/// </summary>
		public static Android.Graphics.Bitmap GetBitmap(this View v)
		{
			var w = v.ActualSize().Width;
			var h = v.ActualSize().Height;
			if (w == 0 || h == 0)
				return null;

			var b = Android.Graphics.Bitmap.CreateBitmap(w, h, Android.Graphics.Bitmap.Config.Argb8888);
            var c = new Android.Graphics.Canvas(b);
            // The view is laid out at (0, 0, w, h) only for the Draw call. Its original bounds,
            // saved here, are restored afterwards so its place in the parent does not change.
            int l = v.Left, t = v.Top, r = v.Right, btm = v.Bottom;
            v.Layout(0, 0, w, h);
            v.Draw(c);
            v.Layout(l, t, r, btm);
			return b;
		}

        /// <summary>
        /// Visible, Invisible and Gone all do nothing for a null view. Invisible keeps the view's
        /// layout space, while Gone releases it.
        /// </summary>
        public static void Visible(this View v)
        {
            if (v != null)
                v.Visibility = ViewStates.Visible;
        }

        public static void Invisible(this View v)
        {
            if (v != null)
                v.Visibility = ViewStates.Invisible;
        }

        public static void Gone(this View v)
        {
            if (v != null)
                v.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// An AlphaAnimation with FillAfter keeps the end alpha on screen but leaves View.Alpha
        /// unchanged, unlike FadeAlphaTo, which animates the Alpha property itself. The duration
        /// defaults to 500 ms.
        /// </summary>
        public static void Fade(this View v, float alphaFrom, float alphaTo, long duration = 500)
        {
            var a = new Android.Views.Animations.AlphaAnimation(alphaFrom, alphaTo) { Duration = duration, FillAfter = true };
            v.StartAnimation(a);
        }

        /// <summary>
        /// Alpha jumps to alphaFrom at once, then animates to alphaTo.
        /// </summary>
        public static void FadeAlphaBetween(this View v, float alphaFrom, float alphaTo, long durationMS, ViewStates visibilityOnDone)
        {
            v.Alpha = alphaFrom;
            FadeAlphaTo(v, alphaTo, durationMS, visibilityOnDone);
        }
        /// <summary>
        /// Same as the overload above but leaves visibility alone.
        /// </summary>
        public static void FadeAlphaBetween(this View v, float alphaFrom, float alphaTo, long durationMS)
        {
            v.Alpha = alphaFrom;
            FadeAlphaTo(v, alphaTo, durationMS);
        }

        /// <summary>
        /// The visibility is set only when the fade ends. For example, fading to 0 with Gone
        /// removes the view from layout after it has become transparent.
        /// </summary>
        public static void FadeAlphaTo(this View v, float alphaTo, long durationMS, ViewStates visibilityOnDone)
		{
			v.Animate()
				.Alpha(alphaTo)
				.SetDuration(durationMS)
				.SetListener(new AnimationListenerAdapter(animation => { v.Visibility = visibilityOnDone; }));
        }

        /// <summary>
        /// Passing null clears any listener left by the overload above. Animate() returns the same
        /// ViewPropertyAnimator each time and that animator keeps its listener, so without this an
        /// earlier visibility change would fire again at the end of this fade.
        /// </summary>
        public static void FadeAlphaTo(this View v, float alphaTo, long durationMS)
        {
            v.Animate()
                .Alpha(alphaTo)
                .SetDuration(durationMS)
                .SetListener(null);
        }

        /// <summary>
        /// Uses the decelerating curve.
        /// </summary>
        public static void AnimateHeight(this View v, int heightTo, long durationMS, Action complete)
		{
            AnimateHeight(v, heightTo, durationMS, Global.ViewAnimationCurve.Decel, complete);
        }

        /// <summary>
        /// The animation starts from MeasuredHeight, the last measured value, which is 0 for a view
        /// that has never been measured. The Accel, Decel and AccelDecel curves pick the matching
        /// interpolator, and any other value runs linearly.
        /// </summary>
        public static void AnimateHeight(this View v, int heightTo, long durationMS, Global.ViewAnimationCurve curve, Action complete)
		{
			var animator = ValueAnimator.OfInt(v.MeasuredHeight, heightTo);
			animator.SetDuration(durationMS);
			switch (curve)
			{
				case Global.ViewAnimationCurve.Accel:
					animator.SetInterpolator(new AccelerateInterpolator());
					break;
				case Global.ViewAnimationCurve.Decel:
					animator.SetInterpolator(new DecelerateInterpolator());
					break;
				case Global.ViewAnimationCurve.AccelDecel:
					animator.SetInterpolator(new AccelerateDecelerateInterpolator());
					break;
                default:
                    animator.SetInterpolator(new LinearInterpolator());
                    break;
			}

			// Each frame writes the value into LayoutParameters.Height and assigns the params
			// back, because that assignment requests a new layout and a change to lp.Height alone
			// would not.
			animator.Update += (sender, e) =>
			{
				var val = (int)animator.AnimatedValue;
				var lp = v.LayoutParameters;
				lp.Height = val;
				v.LayoutParameters = lp;
			};

			// complete may be null. Android also raises the end event after a cancel, so complete
			// runs then as well.
			animator.AnimationEnd += (sender, e) =>
			{
				complete?.Invoke();
			};

			animator.Start();
		}

		/// <summary>
		/// Uses the decelerating curve.
		/// </summary>
		public static void AnimateWidth(this View v, int widthTo, long durationMS, Action complete)
		{
            AnimateWidth(v, widthTo, durationMS, Global.ViewAnimationCurve.Decel, complete);
        }

        /// <summary>
        /// Mirrors AnimateHeight, but starts from MeasuredWidth and drives LayoutParameters.Width.
        /// </summary>
        public static void AnimateWidth(this View v, int widthTo, long durationMS, Global.ViewAnimationCurve curve, Action complete)
		{
			var animator = ValueAnimator.OfInt(v.MeasuredWidth, widthTo);
			animator.SetDuration(durationMS);
			switch (curve)
			{
				case Global.ViewAnimationCurve.Accel:
					animator.SetInterpolator(new AccelerateInterpolator());
					break;
				case Global.ViewAnimationCurve.Decel:
					animator.SetInterpolator(new DecelerateInterpolator());
					break;
				case Global.ViewAnimationCurve.AccelDecel:
					animator.SetInterpolator(new AccelerateDecelerateInterpolator());
					break;
				default:
					animator.SetInterpolator(new LinearInterpolator());
					break;
			}

			animator.Update += (sender, e) =>
			{
				var val = (int)animator.AnimatedValue;
				var lp = v.LayoutParameters;
				lp.Width = val;
				v.LayoutParameters = lp;
			};

			animator.AnimationEnd += (sender, e) =>
			{
				complete?.Invoke();
			};

			animator.Start();
		}

        /// <summary>
        /// Restores full opacity, which undoes the dimming applied by Disable.
        /// </summary>
        public static void Enable(this View v)
        {
            v.Enabled = true;
            AndroidViewExtensions.SetAlpha(v, 1);
        }
        /// <summary>
        /// When recursive is set, v is treated as a ViewGroup and only its direct children are
        /// enabled; grandchildren stay as they were.
        /// </summary>
        public static void Enable(this View v, bool recursive)
        {
            v.Enable();
            if (recursive)
                (v as ViewGroup).Children().ForEach(x =>
                {
                    x.Enable();
                });
        }

        /// <summary>
        /// Dims to alpha 0.65 as the visual sign of a disabled view.
        /// </summary>
        public static void Disable(this View v)
        {
            v.Enabled = false;
            AndroidViewExtensions.SetAlpha(v, 0.65f);
        }
        public static void Disable(this View v, float disabledAlpha)
        {
            v.Enabled = false;
            AndroidViewExtensions.SetAlpha(v, disabledAlpha);
        }
        /// <summary>
        /// When recursive is set, the direct children get the same alpha but deeper descendants do
        /// not.
        /// </summary>
        public static void Disable(this View v, float disabledAlpha, bool recursive)
        {
            v.Enabled = false;
            AndroidViewExtensions.SetAlpha(v, disabledAlpha);
            if (recursive)
                (v as ViewGroup).Children().ForEach(x =>
                {
                    x.Disable(disabledAlpha);
                });
        }

        /// <summary>
        /// Fit defers the load until the view is measured and scales the image to its bounds. The
        /// NoCache and NoStore policies mean Picasso's memory cache is neither read nor written. An
        /// exception thrown while building or starting the request is logged and passed to
        /// failureAction.
        /// </summary>
        public static void LoadFromUrl(this ImageView imgv, Context context, string strUrl, Action completeAction, Action<System.Exception> failureAction)
        {
            try
            {
                Picasso.Get().Load(strUrl).Fit().MemoryPolicy(MemoryPolicy.NoCache, MemoryPolicy.NoStore).Into(imgv, completeAction, failureAction);
            }
            catch (System.Exception e)
            {
                global::System.Console.WriteLine("Exception in TALTENEXFodbold_Android.AndroidViewExtensions.LoadFromUrl: {0}", e.Message);
                failureAction?.Invoke(e);
            }
        }

        /// <summary>
        /// With async false, the download and decode run on the calling thread, which blocks until
        /// both finish. Errors on that path are logged.
        /// </summary>
        public static void LoadFromUrl(this ImageView imgv, string strUrl, bool async = false)
        {
            try
            {
                if ( async )
                {
					// A background Java thread does the network read and decode. The bitmap is
					// posted to the main looper because views may only be changed on the UI
					// thread. Exceptions on this thread are dropped without a log.
					var thread = new Java.Lang.Thread(() =>
					{
						try
						{
                            URL url = new URL(strUrl);
                            Bitmap bmp = BitmapFactory.DecodeStream(url.OpenConnection().InputStream);
							Looper.Prepare();

							new Handler(Looper.MainLooper).Post(() =>
                            {
                                imgv.SetImageBitmap(bmp);
                            });
						}
						catch(System.Exception ex)
						{
						}
                    });
					thread.Start();
				}
				else
				{
					URL url = new URL(strUrl);
					Bitmap bmp = BitmapFactory.DecodeStream(url.OpenConnection().InputStream);
					imgv.SetImageBitmap(bmp);
				}
            }
            catch (System.Exception e)
            {
                global::System.Console.WriteLine("Exception in TALTENEXFodbold_Android.AndroidViewExtensions.LoadFromUrl: {0}", e.Message);
            }
        }

        /// <summary>
        /// Passes the default path through, so the downloaded file is named by that argument.
        /// </summary>
        public static void LoadFromUrlAsync(this ImageView imgv, string strUrl, Action completeAction, Action failureAction)
        {
            DownloadAsync(imgv, strUrl, completeAction, failureAction);
        }

        /// <summary>
        /// As an async void method it cannot be awaited, so results arrive only through
        /// completeAction and failureAction. The steps are: download the bytes, save them in
        /// TempDownloadFolderPath, read the image bounds, choose a sample size, decode again and
        /// set the bitmap.
        /// </summary>
        public static async void DownloadAsync(this ImageView imgv, string strUrl, Action completeAction, Action failureAction, string path = "1")
        {
            try
            {
                WebClient webClient = new WebClient();
                Uri url = new Uri(strUrl);

                Byte[] bytes = null;
                try
                {
                    bytes = await webClient.DownloadDataTaskAsync(url);
                }
                catch(System.Exception ex)
                {
                    failureAction?.Invoke();
                    return;
                }

                // Only a blank path falls back to the URL's file name. Any other path, including
                // the default, names the file, so every call with that default writes to the same
                // file.
                string filename = path.IsNullEmptyOrWhiteSpace() ? System.IO.Path.GetFileName(strUrl) : path;
                string localPath = System.IO.Path.Combine(Global.Instance.TempDownloadFolderPath, filename);

				FileStream fs = new FileStream(localPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                await fs.WriteAsync(bytes, 0, bytes.Length);
                fs.Close();

                BitmapFactory.Options options = new BitmapFactory.Options();
                // With InJustDecodeBounds set, the decode fills only OutWidth and OutHeight and
                // returns no bitmap.
                options.InJustDecodeBounds = true;

                var rzBmp = await BitmapFactory.DecodeFileAsync(localPath, options);
                // Divides by the view size along the image's shorter side, using integer division.
                // For example, a 2000x1000 image in a 500x250 view gives 1000 / 250 = 4, so the
                // image is decoded at 500x250. Android rounds the sample size down to a power of
                // two.
                options.InSampleSize = options.OutWidth > options.OutHeight ? (int)(options.OutHeight / imgv.Height) : (int)(options.OutWidth / imgv.Width);
                options.InJustDecodeBounds = false;
                var bmp = await BitmapFactory.DecodeFileAsync(localPath, options);

                imgv.SetImageBitmap(bmp);

                completeAction?.Invoke();
            }
            catch(System.Exception ex)
            {
                failureAction?.Invoke();
            }
        }

        /// <summary>
        /// Both this and the overload below forward to DialogHelper unchanged.
        /// </summary>
        public static void ShowConfirmation(this Context ctx, string title, string message, 
            string button1Title, string button2Title, Action<AlertDialog> button1Action, Action<AlertDialog> button2Action)
        {
            DialogHelper.ShowConfirmation(ctx, title, message, button1Title, button2Title, button1Action, button2Action);
        }
        public static void ShowConfirmation(this Context ctx, string title, string message, 
            string button1Title, string button2Title, Action<AlertDialog> button1Action)
        {
            DialogHelper.ShowConfirmation(ctx, title, message, button1Title, button2Title, button1Action);
        }
        /// <summary>
        /// Passes an empty title.
        /// </summary>
        public static void ShowAlertDialog(this Context ctx, string message)
        {
            DialogHelper.ShowAlertDialog(ctx, message, "");
        }
        public static void ShowAlertDialog(this Context ctx, string message, string title)
        {
            DialogHelper.ShowAlertDialog(ctx, message, title);
        }

        /// <summary>
        /// Maps true to showing the spinner HUD and false to dismissing it.
        /// </summary>
        public static void ShowHUD(this bool busy, Context context)
        {
            if (busy)
                context.ShowSpinnerHud();
            else
                context.DismissHud();
        }

        /// <summary>
        /// The spinner overloads differ only in the message and dim arguments they pass on; this
        /// one leaves both to DialogHelper's defaults.
        /// </summary>
        public static void ShowSpinnerHud(this Context context)
        {
            DialogHelper.Hud.ShowSpinner(context);
        }
        public static void ShowSpinnerHud(this Context context, bool dim)
        {
            DialogHelper.Hud.ShowSpinner(context, null, dim);
        }
        public static void ShowSpinnerHud(this Context context, string message, bool dim)
        {
            DialogHelper.Hud.ShowSpinner(context, message, dim);
        }

        public static void DismissHud(this Context context)
        {
            DialogHelper.Hud.Dismiss(context);
        }

        /// <summary>
        /// Quality 100 is the highest JPEG quality.
        /// </summary>
        public static byte[] ToByteArray(this ImageView iv)
        {
            return ToByteArray(iv, 100);
        }

        /// <summary>
        /// The ImageView passed in stays the caller's; only the bitmap drawn from it is disposed.
        /// A view with no size gives a null bitmap, and Compress then throws.
        /// </summary>
        public static byte[] ToByteArray(this ImageView iv, int compression)
        {
            if (iv == null)
                return null;

            using (var bmp = iv.GetBitmap())
            {
                var s = new MemoryStream();
                // JPEG encoding drops any transparency in the view's pixels.
                bmp.Compress(Bitmap.CompressFormat.Jpeg, compression, s);
                var byteArray = s.ToArray();
                return byteArray;
            }
        }

        /// <summary>
        /// Errors are logged to the console rather than thrown.
        /// </summary>
        public static void LoadFromFile(this ImageView iv, string filePath)
        {
            try
            {
                using (Bitmap bmp = BitmapFactory.DecodeFile(filePath))
                {
                    iv.SetImageBitmap(bmp);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Exception in dk.taltenex.Fodbold.PlatformExtensions.LoadFromFile: {0}", e.Message);
            }
        }

        /// <summary>
        /// Always requests a 600x200 target. OnlyScaleDown stops smaller images from being
        /// enlarged, and CenterCrop fills the target by trimming the longer side.
        /// </summary>
        public static void LoadPicassoFromUrlLargeImageToImageView(this ImageView v, Context context, string url, bool fit)
        {
            Picasso
            .Get()
            .Load(url)
            .Resize(600, 200)
            .OnlyScaleDown()
            .CenterCrop()
            .Into(v);

        }

        /// <summary>
        /// When fit is true, Fit waits for the view's measured size and scales to it; when false,
        /// the image loads at its source size.
        /// </summary>
        public static void LoadPicassoFromUrlToImageView(this ImageView v, Context context, string url, bool fit)
        {
            if (fit)
                Picasso.Get()
                    .Load(url)
                    .Fit()
                    .Into(v);
            else
                Picasso.Get()
                    .Load(url)
                    .Into(v);
        }

        public static void LoadPicassoFromUrlToImageView(this ImageView v, Context context, string url)
        {
            Picasso.Get()
                .Load(url)
                .Fit()
                .Into(v);
        }

        /// <summary>
        /// res is an Android resource id.
        /// </summary>
        public static void LoadPicassoFromResToImageView(this ImageView v, Context context, int res)
        {
            Picasso.Get()
                .Load(res)
                .Into(v);
        }

        public static void LoadImageResource(this ImageView v, Context context, int res)
        {
            LoadImageResource(v, context, res, false);
        }

        /// <summary>
        /// Only Dark and Medium set a drawable; any other value leaves the id at 0, which Picasso
        /// rejects, and that exception is logged. The bitmap is sized to half of size, so 1080x1920
        /// is decoded and center-cropped to 540x960.
        /// </summary>
        public static void LoadBackgroundImage(this ImageView v, Context context, Global.BackgroundImage img, System.Drawing.Size size)
        {
            try
            {
                int resource = 0;
                switch (img)
                {
                    case Global.BackgroundImage.Dark:
                        resource = Resource.Drawable.background_dark;
                        break;
                    case Global.BackgroundImage.Medium:
                        resource = Resource.Drawable.background_medium_opaque;
                        break;
                }

                Picasso.Get()
                    .Load(resource)
                    .Resize(size.Width/2, size.Height/2)
                    .CenterCrop()
                    .Into(v);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Exception ({0}) in PlatformAppExtensions.LoadBackgroundImage -> {1}", e.GetType().Name, e.Message);
            }

        }
        /// <summary>
        /// Same as the overload above, except that Medium maps to background_medium rather than
        /// background_medium_opaque, and completion or failure is reported through complete and
        /// error.
        /// </summary>
        public static void LoadBackgroundImage(this ImageView v, Context context, Global.BackgroundImage img, System.Drawing.Size size, Action complete, Action<System.Exception> error)
        {
            try
            {
                int resource = 0;
                switch (img)
                {
                    case Global.BackgroundImage.Dark:
                        resource = Resource.Drawable.background_dark;
                        break;
                    case Global.BackgroundImage.Medium:
                        resource = Resource.Drawable.background_medium;
                        break;
                }

                Picasso.Get()
                    .Load(resource)
                    .Resize(size.Width / 2, size.Height / 2)
                    .CenterCrop()
                    .Into(v, complete, error);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Exception ({0}) in PlatformAppExtensions.LoadBackgroundImage -> {1}", e.GetType().Name, e.Message);
            }

        }

        /// <summary>
        /// fit chooses between scaling to the measured view bounds and loading at source size;
        /// errors are logged.
        /// </summary>
        public static void LoadImageResource(this ImageView v, Context context, int res, bool fit)
        {
            try
            {
                if(fit)
                    Picasso.Get()
                        .Load(res)
                        .Fit()
                        .Into(v);
                else
                    Picasso.Get()
                        .Load(res)
                        .Into(v);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Exception ({0}) in PlatformAppExtensions.LoadImageResource -> {1}", e.GetType().Name, e.Message);
            }
        }

        public static string ToGMT(this Java.Util.Date dt)
        {
            // Uses the device's default locale; the time is formatted in GMT and the " GMT"
            // suffix is appended.
            SimpleDateFormat formatter = new SimpleDateFormat("dd MMM yyyy HH:mm:ss");
            formatter.TimeZone = Java.Util.TimeZone.GetTimeZone("GMT");
            // dt.Time is the instant in epoch milliseconds, formatted with the pattern above.
            var d = formatter.Format(dt.Time) + " GMT";
            return d;
        }

        /// <summary>
        /// Returns a shallow copy: the list is new but the elements are the same objects, so adding
        /// to or removing from it leaves rl unchanged.
        /// </summary>
        public static List<T> ToList<T>(this List<T> rl)
        {
            return new List<T>(rl);
        }

        /// <summary>
        /// Returns the enum's underlying integer value.
        /// </summary>
        public static int ToInt(this GlobalUI.ActivityRequestCode rq)
        {
            return (int) rq;
        }

        /// <summary>
        /// Runs the action synchronously when the current looper is the main looper; otherwise it
        /// hands the action to RunOnUiThread.
        /// </summary>
        public static void RunOnMainThread(this Activity activiy, Action a)
        {
            var myLooper = Looper.MyLooper();
            var mainLooper = Looper.MainLooper;
            if (myLooper == mainLooper)
            {
                a.Invoke();
            }
            else
            {
                activiy.RunOnUiThread(a);
            }
        }

        /// <summary>
        /// Only string, int, long, float, double and bool are read; any other T returns
        /// defaultValue even when the key exists. If the stored value has a different type,
        /// Android's getters return their own default (0, false or null) rather than defaultValue.
        /// </summary>
        public static T GetExtra<T>(this Activity a, string key, T defaultValue = default(T))
        {
            if (a.Intent.Extras != null && a.Intent.Extras.ContainsKey(key))
            {
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)a.Intent.Extras.GetString(key);
                }
                if (typeof(T) == typeof(int))
                {
                    return (T)(object)a.Intent.Extras.GetInt(key);
                }
                if (typeof(T) == typeof(long))
                {
                    return (T)(object)a.Intent.Extras.GetLong(key);
                }
                if (typeof(T) == typeof(float))
                {
                    return (T)(object)a.Intent.Extras.GetFloat(key);
                }
                if (typeof(T) == typeof(double))
                {
                    return (T)(object)a.Intent.Extras.GetDouble(key);
                }
                if (typeof(T) == typeof(bool))
                {
                    return (T)(object)a.Intent.Extras.GetBoolean(key);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with ties going to even, so 2.5f gives 2
        /// and 3.5f gives 4, unlike a cast, which truncates. Values outside the int range throw
        /// OverflowException.
        /// </summary>
        public static int ToInt(this float f)
        {
            return System.Convert.ToInt32(f);
        }

        /// <summary>
        /// Wraps a lambda so it can serve as an animator listener; only the end callback is
        /// overridden.
        /// </summary>
        private class AnimationListenerAdapter : AnimatorListenerAdapter
        {
            private Action<Animator> onAnimationEndAction;

            public AnimationListenerAdapter(Action<Animator> onAnimationEndAction)
            {
                this.onAnimationEndAction = onAnimationEndAction;
            }

            public override void OnAnimationEnd(Animator animation)
            {
                // The base handler runs before the stored action.
                base.OnAnimationEnd(animation);
                onAnimationEndAction.InvokeIfSet(animation);
            }
        }
    }
}
