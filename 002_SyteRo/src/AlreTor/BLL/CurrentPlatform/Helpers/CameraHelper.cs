/*
 * Starts the system image-capture activity once the camera permission is granted, and points the
 * photo at a fixed file under the public Pictures directory. LaunchCamera asks PermissionHelper
 * for the permission. Its first callback runs HandlePermissionCheckSuccess, which prepares the
 * folder and intent and launches the camera. Its second callback shows an alert. The calling
 * activity receives the result under the request code given to the constructor and reads the
 * photo's location through File.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;

using AlreTor.BLL.CurrentPlatform.Utilities;

namespace AlreTor.BLL.CurrentPlatform.Helpers
{
    public class CameraHelper
    {
        private Android.App.Activity activityContext;

        /// <summary>
        /// Null until a capture has been launched. Every launch uses the same name in the same
        /// folder, so each capture targets the same path.
        /// </summary>
        private Java.IO.File file;

        private Java.IO.File dir;

        private string directoryName;

        private int cameraActivityRequestCode;

        public Java.IO.File File
        {
            get
            {
                return file;
            }
        }

        public CameraHelper(Android.App.Activity activityContext, string directoryName, int cameraActivityRequestCode)
        {
            this.activityContext = activityContext;
            this.directoryName = directoryName;
            this.cameraActivityRequestCode = cameraActivityRequestCode;
        }

        public void LaunchCamera()
        {
            var message = PermissionHelper.Instance.GetPermissionRationale(Android.Manifest.Permission.Camera);

            PermissionHelper.Instance.Request(activityContext, Android.Manifest.Permission.Camera, message, PermissionHelper.RequestCodes.Camera, () =>
            {
                HandlePermissionCheckSuccess();
            }, () => { DialogUtils.ShowAlert(activityContext, "Forespørgsel om tilladelse til at bruge kameraet blev afvist!", "Info"); });
        }

        private void HandlePermissionCheckSuccess()
        {
            // Makes sure the named subfolder of Pictures exists before the camera starts.
            dir = FileUtils.CreatePicturesDirectory(directoryName);

            Intent intent = new Intent(MediaStore.ActionImageCapture);

            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
            intent.AddFlags(ActivityFlags.NoHistory);


            // The output Uri is built from this File, so the camera app writes the image here
            // rather than returning a thumbnail.
            file = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "capture_image");

            intent.PutExtra(MediaStore.ExtraOutput, Uri.FromFile(file));

            try
            {
                // When no installed activity can handle the capture intent, ResolveActivity
                // returns null and nothing is launched or reported.
                if (intent.ResolveActivity(activityContext.PackageManager) != null)
                {
                    activityContext.StartActivityForResult(intent, cameraActivityRequestCode);
                }
            }
            catch (ActivityNotFoundException ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
