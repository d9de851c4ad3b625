/*
 * Stacks a background image, the main picture inset by a margin, an invisible white highlight
 * layer and an optional frame into a profile-picture control, placed at x, y through UIControl's
 * layout-parameter helper. Loaders fill the main picture from a URL, a file, a camera frame or a
 * bitmap and record the source in imageType. The loading flag blocks URL loads and Reset while a
 * fetch runs, and progress shows as a centred wheel over the picture dimmed to 0.35 alpha.
 * GetImageDataForUpload turns the current state into an upload string: a code for no image, a
 * remote image or a deletion, or else the picture's bytes in Base64.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using TalreLio;
using SyteRo.Classes;
using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
    public class ProfileImageView<TLayoutParams> : UIControl<TLayoutParams>
    {
        private int x, y, width, height;

        private ImageView imgMain, viewHighlight;

        private bool loading;

        /// <summary>
        /// Where the current picture came from; it starts as None and decides what
        /// GetImageDataForUpload returns.
        /// </summary>
        private ImageType imageType;
        enum ImageType
        {
            None, JALLALIX, Deleted, Library, Camera, Bitmap
        }
        /// <summary>
        /// Character length of the last Base64 string produced; returning a code leaves it
        /// unchanged.
        /// </summary>
        public long UploadDataLength { get; private set; }

        private int containerBackgroundResource, containerFrameResource;
        private ProgressView.WheelColor progressWheelColor;
        private float imageAlphaWhileLoading = 0.35f;
        private int imageMargin;

        public bool IsDeleted { get { return imageType == ImageType.Deleted; } }

        /// <summary>
        /// With blackBackground only the background resource is set and containerFrameResource
        /// stays 0, so no frame is drawn. Otherwise only the frame is set and the background
        /// resource stays 0.
        /// </summary>
        public ProfileImageView(Context context, int x, int y, int width, int height, bool blackBackground) : base(context)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;

            // x and y become left and top margins in the layout params, built before the children.
            LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);

            if (blackBackground)
                containerBackgroundResource = Resource.Drawable.profil_intervention_black;
            else
                containerFrameResource = Resource.Drawable.box_intervention_pic;


            progressWheelColor = ProgressView.WheelColor.White;
            imageMargin = 5.Pixels();



            Initialize();
        }

        /// <summary>
        /// Variant with both the standard background and the frame.
        /// </summary>
        public ProfileImageView(Context context, int x, int y, int width, int height) : base(context)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;

            LayoutParameters = GetLayoutParams(this.x, this.y, this.width, this.height);

            containerBackgroundResource = Resource.Drawable.profil_intervention;
            containerFrameResource = Resource.Drawable.box_intervention_pic;
            progressWheelColor = ProgressView.WheelColor.White;
            imageMargin = 5.Pixels();
            Initialize();
        }

     
        /// <summary>
        /// Every action goes to the base class unchanged.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var action = e.Action;

            switch (e.Action)
            {
                default:
                    return base.OnTouchEvent(e);
            }
        }

        /// <summary>
        /// Children are added bottom to top, and later views draw over earlier ones in a
        /// RelativeLayout. The frame is therefore drawn last, over the picture and the highlight.
        /// </summary>
        private void Initialize()
        {
            var bg = new ImageView(Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
            };

            bg.SetImageResource(containerBackgroundResource);

            bg.SetScaleType(ImageView.ScaleType.CenterInside);

            AddView(bg);

            imgMain = new ImageView(Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
            };

            (imgMain.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(imageMargin, imageMargin, imageMargin, imageMargin);

            LoadDefaultImage();

            imgMain.SetScaleType(ImageView.ScaleType.CenterCrop);

            AddView(imgMain);

            viewHighlight = new ImageView(Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
            };
            viewHighlight.SetBackgroundColor(Color.White);
            viewHighlight.SetScaleType(ImageView.ScaleType.CenterInside);
            viewHighlight.Visibility = ViewStates.Invisible;

            AddView(viewHighlight);


            // Resource ids are positive, so 0 here means no frame was chosen.
            if (containerFrameResource > 0)
            {
                var border = new ImageView(Context)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
                };

                border.SetImageResource(containerFrameResource);

                border.SetScaleType(ImageView.ScaleType.CenterInside);

                AddView(border);
            }
        }


        /// <summary>
        /// Does nothing while a load runs. Otherwise it shows the default picture and marks it
        /// Deleted, so the next upload string is "-1".
        /// </summary>
        public void Reset()
        {
            if (loading)
                return;

            LoadDefaultImage();

            imageType = ImageType.Deleted;
        }

        /// <summary>
        /// Leaves imageType and the loading flag untouched.
        /// </summary>
        public void LoadJallalixImage(string url)
        {
            imgMain.LoadPicassoFromUrlToImageView(Context, url);
        }

        public void LoadDefaultImage()
        {
            this.StopProgress();
            imgMain.SetImageResource(Resource.Drawable.upload_bg_rework_default);
        }

        public void LoadCameraImage(Bitmap bmp)
        {
            
            this.StopProgress();
            imgMain.SetImageBitmap(bmp);
            imageType = ImageType.Camera;
            // Loading is cleared here as well, so a camera image set during a URL fetch ends the
            // loading state.
            loading = false;
        }

        public void LoadBitmap(Bitmap bmp)
        {
            this.StopProgress();
            imgMain.SetImageBitmap(bmp);
            imageType = ImageType.Bitmap;
            loading = false;
        }

        /// <summary>
        /// Sets loading, starts the wheel and waits 500 ms before parsing url. A relative or
        /// malformed url makes the Uri constructor throw and takes the failure path. imageType
        /// takes the requested type only after a successful load.
        /// </summary>
        private void LoadImageFromUrl(string url, ImageType type)
        {
            if (loading)
                return;

            loading = true;
            StartProgressIndicator();

            PostDelayed(() =>
                {
                    try
                    {
                        var uri = new Uri(url, UriKind.Absolute);
                        imgMain.LoadFromUrlAsync(uri.AbsoluteUri, () =>
                        {
                            HandleImageLoaded();

                            imageType = type;
                        }, () =>
                        {
                            HandleImageLoadingFailed();
                        });
                    }
                    catch (Exception)
                    {
                        HandleImageLoadingFailed();
                    }
                }, 500);
        }

        public void LoadImageFromGallery(string path)
        {
            this.StopProgress();
            imgMain.LoadFromFile(path);

            imageType = ImageType.Library;
            loading = false;
        }

        private void HandleImageLoaded()
        {
            this.StopProgress();
            imgMain.Fade(imageAlphaWhileLoading, 1, 500);

            loading = false;
        }

        /// <summary>
        /// A duration of 0 snaps the picture straight back to full opacity.
        /// </summary>
        public void HandleImageLoaded(bool animateFade)
        {
            this.StopProgress();
            imgMain.Fade(imageAlphaWhileLoading, 1, animateFade ? 500 : 0);

            loading = false;
        }

        /// <summary>
        /// Restores full opacity and the default picture and sets imageType to None, so the next
        /// upload string is "0", then shows an alert.
        /// </summary>
        private void HandleImageLoadingFailed()
        {
            this.StopProgress();
            imgMain.Fade(imageAlphaWhileLoading, 1, 500);

            loading = false;

            LoadDefaultImage();

            imageType = ImageType.None;

            DialogHelper.ShowAlertDialog(Context, "Det gemte profilbillede kunne ikke hentes", "");
        }

        public string GetImageDataForUpload()
        {
            return GetImageDataForUpload(90);
        }

        /// <summary>
        /// None and JALLALIX give "0", and Deleted gives "-1". Library, Camera and Bitmap give the
        /// Base64 of imgMain's bytes at the given quality. Base64 turns every 3 bytes into 4
        /// characters, so 30,000 bytes give 40,000 characters in UploadDataLength. A failure while
        /// converting also gives "0".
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

                default:

                    try
                    {
                        var image = imgMain.ToByteArray(quality);

                        var retVal = Convert.ToBase64String(image, 0, image.Length);

                        UploadDataLength = retVal.Length;

                        return retVal;
                    }
                    catch (Exception)
                    {
                        return "0";
                    }
            }
        }

        /// <summary>
        /// Encodes at quality 90 and shows the raw byte count, its readable size and the readable
        /// size of the URL-encoded Base64 text, one per line. If the conversion throws, it shows
        /// the exception message instead.
        /// </summary>
        private void UploadImage()
        {
            try
            {
                var image = imgMain.ToByteArray(90);

                string captionTitle = "Image bytes til upload";
                string imageBytes = image.Length.ToString();
                string imageBytesAsFileSize = Convert.ToInt64(image.Length).ToReadableFileSize();

                var dataStringOriginal = Convert.ToBase64String(image, 0, image.Length).ToUrlEncoded();
                string dataString = Convert.ToInt64(dataStringOriginal.Length).ToReadableFileSize();

                DialogHelper.ShowAlertDialog(Context, string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, imageBytes, imageBytesAsFileSize, dataString), captionTitle);
            }
            catch (Exception ex)
            {
                DialogHelper.ShowAlertDialog(Context, string.Format("Kunne ikke konvertere billede til bytes.{0}{0}{1}", Environment.NewLine, ex.Message), "");
            }
        }

        public void StartProgressIndicator()
        {
            // Centres the progress wheel in this control and fades the picture from 1 to 0.35 over
            // 500 ms; HandleImageLoaded fades it back.
            this.StartProgress(progressWheelColor).With(p => (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent));

            imgMain.Fade(1, imageAlphaWhileLoading, 500);

            loading = true;
        }
    }
}
