/*
 * An image view wrapped in a UIControl that shows a picture from a URL, a file path, a camera or
 * other bitmap, or a placeholder, and later encodes it for upload. Each source records an
 * ImageType, which GetImageDataForUpload uses to choose between a marker string and base64 image
 * data. URL loads share one loading flag: a load requested while another is running is ignored.
 * Each load begins after a 500 ms delay, and the private overloads also show a centred progress
 * wheel with the image faded. Success fades the image back in; failure shows the placeholder and
 * an alert.
 */
using System;
using Android;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Android.Media;
using Android.Widget;
using Java.IO;

using Android.Graphics.Drawables;

using System.Diagnostics;
using SyteRo.Helper;
using TalreLio;

namespace SyteRo.CustomUIControl
{
    public class ExtendedImageView<TLayoutParams> : UIControl<TLayoutParams>
    {
        private int x;
        private int y;
        private int width;
        private int height;
        /// <summary>
        /// The child that shows the image. It fills this control, inset by imageMargin on every
        /// side.
        /// </summary>
        public ImageView imgMain;
        /// <summary>
        /// Guards the URL loaders and Reset. It is set when a load starts and cleared by every
        /// completion and failure path.
        /// </summary>
        bool loading;
        /// <summary>
        /// Starts as None, so a control that never loaded anything uploads as "0".
        /// </summary>
        private ImageType imageType;

        /* Properties */
        private float imageAlphaWhileLoading = 0.35f;
        private ProgressView.WheelColor progressWheelColor;
        private int imageMargin;
        public Bitmap bitmap = null;
        public long UploadDataLength { get; private set; }
        /// <summary>
        /// Called with true by the parameterless HandleImageLoaded. The public LoadImageFromUrl
        /// overload takes its own parameter with this name, which hides the field inside that
        /// method.
        /// </summary>
        public Action<bool> ImageFinishedLoading;

        /* Usage: Set x and y to 0 to use LP-wrap_content */
        public ExtendedImageView(Context context, int x, int y, int width, int height, int margin) : base(context)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
            this.progressWheelColor = ProgressView.WheelColor.White;
            // The margin goes through AndroidViewExtensions.Pixels before use. The other
            // constructors pass 5 instead.
            this.imageMargin = AndroidViewExtensions.Pixels(margin);
            Initialize();
        }

        public ExtendedImageView(Context context, int x, int y, int width, int height) : base(context)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
            this.progressWheelColor = ProgressView.WheelColor.White;
            this.imageMargin = AndroidViewExtensions.Pixels(5);
            Initialize();
        }

        public ExtendedImageView(Context context, int x, int y, int width, int height, ProgressView.WheelColor color) : base(context)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);
            this.progressWheelColor = color;
            this.imageMargin = AndroidViewExtensions.Pixels(5);
            Initialize();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            MotionEventActions action = e.Action;

            return base.OnTouchEvent(e);
        }

        /* Methods */
        private void Initialize()
        {
            imgMain = new ImageView(Context);
            imgMain.LayoutParameters = new Android.Widget.RelativeLayout.LayoutParams(-1, -1);
            (imgMain.LayoutParameters as Android.Widget.RelativeLayout.LayoutParams).SetMargins(imageMargin, imageMargin, imageMargin, imageMargin);
            // CenterCrop scales the image to cover the whole view, keeping its aspect ratio and
            // cropping what overflows.
            imgMain.SetScaleType(ImageView.ScaleType.CenterCrop);
            this.AddView(imgMain);
        }

        /// <summary>
        /// Ignored while a load runs. Otherwise it shows the placeholder and marks the image
        /// Deleted, which makes upload return "-1".
        /// </summary>
        public void Reset()
        {
            if (loading)
            {
                return;
            }

            LoadDefaultImage();
            imageType = ImageType.Deleted;
        }

        /// <summary>
        /// Loads without keeping a bitmap copy, so the bitmap field keeps whatever it held before.
        /// </summary>
        public void LoadJallalixImage(string url)
        {
            LoadImageFromUrl(url, ImageType.JALLALIX);
        }

        public void LoadDefaultImage()
        {
            imgMain.SetImageResource(Resource.Drawable.photo_image_placeholder);
        }

        public void LoadCameraImage(Bitmap bmp)
        {
            bitmap = bmp;
            imgMain.SetImageBitmap(bmp);
            imageType = ImageType.Camera;
        }

        public void LoadBitmap(Bitmap bmp)
        {
            bitmap = bmp;
            imgMain.SetImageBitmap(bmp);
            imageType = ImageType.Bitmap;
        }

        public void LoadFromUrlAndSetBitmapAsJALLALIXImage(string url)
        {
            LoadImageFromUrlAndSetBitmap(url, ImageType.JALLALIX);
        }

        /// <summary>
        /// Unlike the private loaders, this shows no progress wheel and leaves imageType unchanged.
        /// Both callbacks fade the image in only if its alpha is below 1, clear loading and report
        /// the outcome. An invalid URL goes to HandleImageLoadingFailed, which does not call the
        /// callback passed here.
        /// </summary>
        public void LoadImageFromUrl(string url, Action<bool> ImageFinishedLoading)
        {
            if (loading)
            {
                return;
            }

            loading = true;

            this.PostDelayed(() =>
            {
                try
                {
                    // UriKind.Absolute makes a relative or malformed URL throw here, which sends
                    // control to the catch block.
                    Uri uri = new Uri(url, UriKind.Absolute);

                    imgMain.LoadFromUrlAsync(uri.AbsoluteUri,

                    () => //completed action
                    {
                        if (imgMain.Alpha < 1f)
                        {
                            imgMain.Fade(imageAlphaWhileLoading, 1.0f, 500);
                        }

                        loading = false;

                        if (ImageFinishedLoading != null)
                        {
                            ImageFinishedLoading(true);
                        }
                    },

                    () => //failed action
                    {
                        if (imgMain.Alpha < 1f)
                        {
                            imgMain.Fade(imageAlphaWhileLoading, 1.0f, 500);
                        }

                        loading = false;

                        if (ImageFinishedLoading != null)
                        {
                            ImageFinishedLoading(false);
                        }
                    });
                }
                catch
                {
                    HandleImageLoadingFailed();
                }
            }, 500);
        }

        void HandleImageLoadedAndInvokeImgFinished()
        {
        }

        /// <summary>
        /// Like the private LoadImageFromUrl, but also stores the loaded image in bitmap through
        /// GetBitmap.
        /// </summary>
        private void LoadImageFromUrlAndSetBitmap(string url, ImageType type)
        {
            if (loading)
            {
                return;
            }

            loading = true;
            StartProgressIndicator();

            this.PostDelayed(() =>
            {
                try
                {
                    Uri uri = new Uri(url, UriKind.Absolute);
                    // The failure callback clears loading and hides the progress wheel.
                    imgMain.LoadFromUrlAsync(uri.AbsoluteUri, () => { HandleImageLoaded(); imageType = type; bitmap = this.imgMain.GetBitmap(); }, () => { HandleImageLoadingFailed(); });
                }
                catch
                {
                    HandleImageLoadingFailed();
                }
            }, 500);
        }

        private void LoadImageFromUrl(string url, ImageType type)
        {
            if (loading)
            {
                return;
            }

            loading = true;
            StartProgressIndicator();

            this.PostDelayed(() =>
            {
                try
                {
                    Uri uri = new Uri(url, UriKind.Absolute);
                    // On success, imageType is set only after HandleImageLoaded returns, so
                    // ImageFinishedLoading still sees the previous type.
                    imgMain.LoadFromUrlAsync(uri.AbsoluteUri, () => { HandleImageLoaded(); imageType = type; }, () => { HandleImageLoadingFailed(); });
                }
                catch
                {
                    HandleImageLoadingFailed();
                }
            }, 500);
        }

        /// <summary>
        /// Loads at once and clears loading, without touching the progress wheel or the fade.
        /// </summary>
        public void LoadImageFromGallery(string path)
        {
            imgMain.LoadFromFile(path);
            imageType = ImageType.Library;
            loading = false;
        }

        /// <summary>
        /// Invokes ImageFinishedLoading before clearing loading, so a URL load started from inside
        /// that callback is ignored.
        /// </summary>
        private void HandleImageLoaded()
        {
            this.StopProgress();
            imgMain.Fade(imageAlphaWhileLoading, 1.0f, 500);

            if (ImageFinishedLoading != null)
            {
                ImageFinishedLoading(true);
            }

            loading = false;
        }

        /// <summary>
        /// Public variant that calls no callback. Passing false gives a fade duration of 0.
        /// </summary>
        public void HandleImageLoaded(bool animateFade)
        {
            this.StopProgress();
            imgMain.Fade(imageAlphaWhileLoading, 1.0f, animateFade ? 500 : 0);
            loading = false;
        }

        /// <summary>
        /// Falls back to the placeholder with type None, so a failed load uploads as "0" rather
        /// than as placeholder data. Then it shows an alert.
        /// </summary>
        private void HandleImageLoadingFailed()
        {
            this.StopProgress();
            imgMain.Fade(imageAlphaWhileLoading, 1.0f, 500);
            loading = false;
            LoadDefaultImage();
            imageType = ImageType.None;
            DialogHelper.ShowAlertDialog(Context, "Det gemte billede kunne ikke hentes", "");
        }

        #region Upload

        /// <summary>
        /// Uses quality 90.
        /// </summary>
        public string GetImageDataForUpload()
        {
            return GetImageDataForUpload(90);
        }

        /// <summary>
        /// JALLALIX and None both return "0", because a server-side image needs no re-upload. Deleted
        /// returns "-1". Other types send base64 JPEG data, and UploadDataLength is its length in
        /// characters, not bytes.
        /// </summary>
        public string GetImageDataForUpload(int quality)
        {
            switch (imageType)
            {
                case ImageType.None:
                    return "0";
                case ImageType.JALLALIX:
                    return "0";
                case ImageType.Deleted:
                    return "-1";
            }

            try
            {
                // Library, Camera and Bitmap all encode what imgMain currently shows, not the
                // bitmap field.
                var arr = imgMain.ToByteArray(quality);
                var base64 = System.Convert.ToBase64String(arr, 0, arr.Length);
                UploadDataLength = base64.Length;
                return base64;
            }
            catch (Exception e)
            {
                // On an encoding failure the error goes to the console, UploadDataLength keeps its
                // previous value and "0" is returned.
                System.Console.Write(e.Message);
                System.Console.Write(e.StackTrace);
            }

            return "0";
        }

        private void UploadImage()
        {
            try
            {
                var arr = imgMain.ToByteArray(90);
                var dialogTitle = "Image bytes til upload";          
                var byteCount = arr.Length.ToString();
                // The dialog lists three lines: the raw byte count, its readable size, and the
                // readable size of the URL-encoded base64 text.
                var readableSize = Convert.ToInt64(arr.Length).ToReadableFileSize();          
                var encoded = Convert.ToBase64String(arr, 0, arr.Length).ToUrlEncoded();
                var encodedSize = Convert.ToInt64(encoded.Length).ToReadableFileSize();

                DialogHelper.ShowAlertDialog(Context,
                    String.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, byteCount, readableSize, encodedSize),
                    dialogTitle);
            }
            catch (Exception e)
            {
                DialogHelper.ShowAlertDialog(Context, String.Format("Kunne ikke konvertere billede til bytes.{0}{0}{1}", System.Environment.NewLine, e.Message), "");
            }
        }

        #endregion

        /// <summary>
        /// Shows a centred wheel in progressWheelColor and fades the image from 1.0 to 0.35 over
        /// 500 ms. It also sets loading, so a caller using it directly blocks the URL loaders and
        /// Reset until a Handle method clears the flag.
        /// </summary>
        public void StartProgressIndicator()
        {
            this.StartProgress(progressWheelColor)
                .With((p) => (p.LayoutParameters as RelativeLayout.LayoutParams)
                .AddRule(LayoutRules.CenterInParent));

            imgMain.Fade(1.0f, imageAlphaWhileLoading, 500);
            loading = true;
        }

        /// <summary>
        /// Only None, JALLALIX and Deleted map to marker strings for upload; the other types upload
        /// image data.
        /// </summary>
        private enum ImageType
        {
            None,
            JALLALIX,
            Deleted,
            Library,
            Camera,
            Bitmap
        }
    }
}
