/*
 * Opens the device camera as soon as the screen is created and turns the captured photo into a
 * bitmap for the calling screen. OnCreate starts the capture through a CameraHelper kept in a
 * field. OnActivityResult reads that helper's File and hands a file URI to ProcessPickedImage.
 * ProcessPickedImage runs on a background task, corrects the orientation, stores the bitmap on the
 * shared GlobalUI instance, deletes the capture folder and finishes with Ok.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Helper;
using SyteRo.Utilities;
using Android.Content.PM;
using AlreTor.BLL.CurrentPlatform.Helpers;
using AlreTor.BLL.CurrentPlatform.Utilities;

namespace SyteRo.Activities.Camera
{
    [Activity(Label = "CameraActivity", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CameraActivity : BaseAppCompatActivity
    {
        CameraHelper camera;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CameraLayer);

            ContentLayout = FindViewById<RelativeLayout>(Resource.Id.cameraContainer);

            var cameraIcon = FindViewById<ImageView>(Resource.Id.CameraIcon);

            cameraIcon.LoadImageResource(this, Resource.Drawable.CameraIcon);



            SetupNavigationBar(true, true, false);
            HideBottomBar();
            // The helper must exist before OnActivityResult runs, because that method reads
            // camera.File; the 2 passed here is the request code OnActivityResult checks.
            camera = new CameraHelper(this, "HaandboldAppSnapshots", 2);
            camera.LaunchCamera();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 2)
            {
                if (resultCode == Result.Ok)
                {
                    try
                    {
                        var uri = Android.Net.Uri.FromFile(camera.File);

                        if (uri != null)
                        {
                            ProcessPickedImage(uri);
                            // Returning skips the cancel-and-finish steps below, because
                            // ProcessPickedImage finishes the activity itself once the bitmap is
                            // ready.
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        RunOnUiThread(() =>
                        {
                            DialogHelper.Hud.Dismiss(this);
                            DialogHelper.ShowAlertDialog(this, "Der opstod en fejl under behandling af billedet. Prøv venligst igen.", "Fejl");
                        });
                    }
                }

                // Reached when the camera result is not Ok, when the URI is null, or after the
                // catch above; in each case the caller receives Canceled.
                DialogHelper.Hud.Dismiss(this);

                SetResult(Result.Canceled);
                Finish();
            }
        }

        private void ProcessPickedImage(Android.Net.Uri uri)
        {
            Task.Run(async () =>
            {
                RunOnUiThread(() =>
                {
                    DialogHelper.Hud.ShowSpinner(this, "Behandler billedet...");
                });

                try
                {
                    // The bitmap is read before the capture folder is deleted below, so the file
                    // still exists at this point.
                    var bmp = MediaStore.Images.Media.GetBitmap(ContentResolver, uri);

                    bmp = await BitmapUtils.FixOrientation(this, bmp, uri, true);

                    // The bitmap reaches the caller through this shared property; the result
                    // intent carries only an integer extra.
                    GlobalUI.Instance.CameraImage = bmp;

                    FileUtils.DeleteRecursive(camera.File.ParentFile);

                    RunOnUiThread(() => DialogHelper.Hud.Dismiss(this));

                    var output = new Intent();
                    output.PutExtra("bmp", 42);
                    SetResult(Result.Ok, output);
                    Finish();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    RunOnUiThread(() =>
                    {
                        DialogHelper.Hud.Dismiss(this);
                        DialogHelper.ShowAlertDialog(this, "Der opstod en fejl under behandling af billedet. Prøv venligst igen.", "Fejl");
                    });
                }
            });
        }
    }
}
