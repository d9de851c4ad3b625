using Android.Runtime;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SyteRo.Utilities
{
    public static class BitmapUtils
    {
		/// <summary>
		/// Rotate the given bitmap clock wise
		/// </summary>
		/// <param name="bitmap">bitmap to rotate</param>
		/// <param name="degrees">degrees to rotate</param>
		/// <returns>rotated bitmap</returns>
		public static Bitmap Rotate(Bitmap bitmap, float degrees)
		{
			Matrix matrix = new Matrix();
			matrix.PostRotate(degrees);

			// The final true enables bilinear filtering. A new bitmap is returned and the input is
			// left as it is, so the caller owns both.
			return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
		}

		/// <summary>
		/// Flip the given bitmap around the X and Y axis
		/// </summary>
		/// <param name="bitmap">bitmap to flip</param>
		/// <param name="horizontal">true to flip around horizontal axis</param>
		/// <param name="vertical">true to flip around vertical axis</param>
		/// <returns>flipped bitmap</returns>
		private static Bitmap Flip(Bitmap bitmap, bool horizontal, bool vertical)
        {
			Matrix matrix = new Matrix();
			// A scale of -1 on one axis mirrors the image, and 1 keeps the other axis unchanged.
			// PreScale applies this before any other transform on the matrix.
			matrix.PreScale(horizontal ? -1 : 1, vertical ? -1 : 1);

			return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
		}

		/// <summary>
		/// Flip the given bitmap around X axis
		/// </summary>
		/// <param name="bitmap">bitmap to flip</param>
		/// <returns>flipped bitmap</returns>
		public static Bitmap FlipHorizontal(Bitmap bitmap)
		{
			return Flip(bitmap, true, false);
		}

		/// <summary>
		/// Flip the given bitmap around Y axis
		/// </summary>
		/// <param name="bitmap">bitmap to flip</param>
		/// <returns>flipped bitmap</returns>
		public static Bitmap FlipVertical(Bitmap bitmap)
		{
			return Flip(bitmap, false, true);
		}

		/// <summary>
		/// Fix the orientation of the given bitmap, using EXIF informations
		/// from the given file's Uri.
		/// </summary>
		/// <param name="context">context used to establish the file path from the Uri</param>
		/// <param name="bitmap">bitmap to fix</param>
		/// <param name="fileUri">File's Uri</param>
		/// <returns>Fixed Bitmap</returns>
		public static async Task <Bitmap> FixOrientation(Context context, Bitmap bitmap, Android.Net.Uri fileUri, bool fromCamera = false)
		{
			// Any failure here returns the untouched bitmap, so a missing or unreadable EXIF block
			// never breaks image loading. This includes a URI that the content resolver cannot map
			// to a path.
			try
			{
				ExifInterface exif = null;
                // A camera capture URI is taken to already point to a file path, so the MediaStore
                // lookup is skipped.
                if (fromCamera)
                {
					exif = new ExifInterface(fileUri.Path);
				}
                else
                {
					exif = new ExifInterface(new Java.IO.File(GetFilePath(context, fileUri)).AbsolutePath);
				}
				// When the EXIF tag is absent, the orientation reads as Normal and the bitmap is
				// returned unchanged.
				int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);

				switch ((Android.Media.Orientation)orientation)
				{
					case Android.Media.Orientation.Rotate270:
						return Rotate(bitmap, 270);

					case Android.Media.Orientation.Rotate180:
						return Rotate(bitmap, 180);

					case Android.Media.Orientation.Rotate90:
						return Rotate(bitmap, 90);

					case Android.Media.Orientation.FlipHorizontal:
						return FlipHorizontal(bitmap);

					case Android.Media.Orientation.FlipVertical:
						return FlipVertical(bitmap);

					// Transpose, Transverse and unknown values fall here and are not corrected.
					default:
						return bitmap;
				}
			}
			catch (Exception ex) { }
			return bitmap;
		}

		/// <summary>
		/// Retrieve the path for the given file
		/// </summary>
		/// <param name="context">context to use</param>
		/// <param name="uri">file uri</param>
		/// <returns>File path</returns>
		static string GetFilePath(Context context, Android.Net.Uri uri)
		{
			string[] projection = { MediaStore.MediaColumns.Data };
			// This takes the first row's data column. A null cursor, or an empty cursor where
			// MoveToFirst fails, throws, and FixOrientation then catches that. The cursor is never
			// closed.
			Android.Database.ICursor cursor = context.ContentResolver.Query(uri, projection, null, null, null);

			int columnIndex = cursor.GetColumnIndex(MediaStore.MediaColumns.Data);
			cursor.MoveToFirst();

			return cursor.GetString(columnIndex);
		}

		public static Bitmap ResizeBitmap(Bitmap input, int destWidth, int destHeight)
        {
			return ResizeBitmap(input, destWidth, destHeight, GlobalUI.BitmapScaleType.Fit);
        }

        /// <summary>
        /// Only downscales. A bitmap that is already within both bounds is returned as the same
        /// instance, not a copy. In Fit mode the bound giving the smaller multiplier is used. For
        /// example, a 4000x3000 bitmap with a 1000x1000 bound gives a multiplier of 0.25, so the
        /// result is 1000x750.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap input, int destWidth, int destHeight, GlobalUI.BitmapScaleType scaleType)
        {
            int imgHeight = input.Height;
            int imgWidth = input.Width;

            var isResized = false;
            if (imgWidth > destWidth || imgHeight > destHeight)
            {
                isResized = true;

                if (scaleType == GlobalUI.BitmapScaleType.Fit)
                {
                    // Fit
                    if ((float)destWidth / imgWidth < (float)destHeight / imgHeight)
                    {
                        float sizeMultiplier = (float)destWidth / imgWidth;
                        destHeight = (int)(imgHeight * sizeMultiplier);
                    }
                    else
                    {
                        float sizeMultiplier = (float)destHeight / imgHeight;
                        destWidth = (int)(imgWidth * sizeMultiplier);
                    }
                }

                // In Fill mode, the width bound is used only when the image is portrait and wider
                // than destWidth. Otherwise the height bound sets the multiplier and the width
                // follows.
                if (scaleType == GlobalUI.BitmapScaleType.Fill)
                {
                    // Fill
                    if (imgWidth < imgHeight && imgWidth > destWidth)
                    {
                        float sizeMultiplier = (float)destWidth / imgWidth;
                        destHeight = (int)(imgHeight * sizeMultiplier);
                    }
                    else
                    {
                        float sizeMultiplier = (float)destHeight / imgHeight;
                        destWidth = (int)(imgWidth * sizeMultiplier);
                    }
                }
            }
            else
            {
                destWidth = imgWidth;
                destHeight = imgHeight;
            }

            if (isResized)
            {
                return Bitmap.CreateScaledBitmap(input, destWidth, destHeight, true);
            }
            else
            {
                return input;
            }
        }

        public static Bitmap LoadBitmap(string fileName)
        {
            try
            {
                // The bounds-only flag is cleared again before decoding, so this is a full decode
                // at sample size 1.
                BitmapFactory.Options options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true // Just decode bounds
                };
                options.InSampleSize = 1; // Without sample size

                options.InJustDecodeBounds = false;

                var img = BitmapFactory.DecodeFile(fileName, options);

                return img;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// sizeDivider must be non-zero, because integer division by 0 throws and then returns
        /// null. A failed decode gives a null image, and accessing Width on it also lands in the
        /// catch.
        /// </summary>
        public static Bitmap LoadAndDownSampleBitmap(string fileName, int sizeDivider)
        {
            try
            {
                var img = LoadBitmap(fileName);

                // Resize
                var resized = ResizeBitmap(img, img.Width / sizeDivider, img.Height / sizeDivider);

                return resized;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Bitmap DownSample(Bitmap bmp, int sizeDivider)
        {
            try
            {
                // Resize
                var resized = ResizeBitmap(bmp, bmp.Width / sizeDivider, bmp.Height / sizeDivider);

                return resized;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the largest power of two that still keeps both halved dimensions above the
        /// requested size. For example, 4000x3000 with a 500x500 request gives 4, because 2000/4 is
        /// 500 and that is not greater than 500.
        /// </summary>
        public static int CalculateInSampleSize(Bitmap bmp, int reqWidth, int reqHeight)
        {
            var height = bmp.Height;
            var width = bmp.Width;

            double inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }
    }
}
