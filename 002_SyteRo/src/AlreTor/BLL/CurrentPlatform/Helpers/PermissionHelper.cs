/*
 * Wraps Android runtime permission requests in one shared instance that holds a single pending
 * request at a time, made up of the caller's callbacks and a request code. Either public Request
 * path checks which permissions are already held, may first show an info dialog for external
 * storage, and then calls ActivityCompat.RequestPermissions. The activity's permission result has
 * to be passed on to HandleOnRequestPermissionsResult, which matches the request code, runs the
 * stored callback and resets the pending state through CleanUp. Every request writes the same
 * fields, so starting a new request before the previous result arrives replaces the earlier
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;

using TalreLio;
using AlreTor.BLL.CurrentPlatform.Utilities;
using AlreTor.BLL.CurrentPlatform.Delegates;

namespace AlreTor.BLL.CurrentPlatform.Helpers
{
    /// <summary>
    /// Shared through GetInstance or Instance, so all callers see the same pending callbacks,
    /// request code and base-permission marker.
    /// </summary>
    public class PermissionHelper
    {
        #region Constants

        public const string DefaultSinglePermissionRequestDeniedWarning = "Forespørgsel om tilladelse blev afvist!\n\nDette vil højst sandsynligt resultere i at app'en ikke fungerer efter hensigten!\n\nTryk 'Forespørg igen' hvis du ønsker at ombestemme dig.";
        public const string DefaultMultiplePermissionRequestDeniedWarning = "En el. flere forespørgsler om tilladelser blev afvist!\n\nDette vil højst sandsynligt resultere i at app'en ikke fungerer efter hensigten!\n\nTryk 'Forespørg igen' hvis du ønsker at ombestemme dig.";

        public const string DefaultPermissionRequestDeniedRetryButtonLabel = "Forespørg igen";

        /// <summary>
        /// Fallback body for the storage info dialog when Delegate is null or returns null from
        /// GetExternalStoragePermissionImportanceInfo.
        /// </summary>
        public const string DefaultExternalStoragePermissionImportanceInfo = "Du vil om et kort øjeblik blive bedt om at give tilladelse til, at denne app får adgang til billeder, medier og filer på din enhed.\n\nEn række af appens kernefunktionerne behøver dette for at fungere.\n\nDet anbefales derfor at give denne tilladelse.";

        #endregion

        #region Properties & Delegate

        /// <summary>
        /// Optional. When it is null, the multi-permission path shows the storage info dialog every
        /// time storage is needed, the default info text is used, and rationale text opens without
        /// an app name.
        /// </summary>
        public PermissionHelperDelegate Delegate { get; set; }

        #endregion

        #region Singleton

        static PermissionHelper instance;

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static PermissionHelper GetInstance()
        {
            if (instance == null)
            {
                instance = new PermissionHelper();
            }

            return instance;
        }

        public static PermissionHelper Instance
        {
            get
            {
                return PermissionHelper.GetInstance();
            }
        }
        #endregion

        /// <summary>
        /// Non-null once a base-permission request has started. Later base requests are then
        /// ignored until ClearBasePermissions sets it back to null.
        /// </summary>
        string[] basePermissions;
        bool isRequestingBasePermissions = false;

        /// <summary>
        /// Code of the request now waiting for a result. HandleOnRequestPermissionsResult ignores
        /// results whose code differs, and CleanUp returns it to Undefined.
        /// </summary>
        RequestCodes reqCode = RequestCodes.Undefined;
        Action grantedAction;
        Action deniedAction;
        Action<Permission[]> grantResultsAction;

        /// <summary>
        /// Requests each permission in the array that is not yet held and reports through
        /// grantResultsAction with the raw grant results. If no permission needed requesting, it
        /// reports null instead. When isBasePermissions is true and a base request was already
        /// made, the call returns at once without storing callbacks or reporting anything.
        /// </summary>
        public void Request(Android.App.Activity activity, string[] permissions, Action<Permission[]> grantResultsAction, Action deniedAction, bool isBasePermissions)
        {
            this.isRequestingBasePermissions = isBasePermissions;

            // Only accept further requests if base permissions are requested, but we 'have not yet requested any base permissions'
            if (this.isRequestingBasePermissions == true)
            {
                if (this.basePermissions != null)
                {
                    // Was already requested
                    return;
                }

                // Recording the array here is what makes a second base request take the early
                // return above.
                this.basePermissions = permissions;
            }

            this.grantResultsAction = grantResultsAction;
            this.deniedAction = deniedAction;

            var permissionsNeeded = new List<Tuple<string, bool>>();

            var ShouldShowAnyRationale = false;

            permissions.ForEachIfNotNull((x) =>
            {
                bool shouldShowRationale;
                var hasPermission = this.HasPermission(activity, x, out shouldShowRationale);

                if (!hasPermission)
                {
                    // Only missing permissions are kept, each with its own rationale flag. For
                    // example, with Camera held and location missing, the list has a single
                    // location entry.
                    permissionsNeeded.Add(Tuple.Create(x, shouldShowRationale));
                }

                // The flag is combined over every permission checked, not only the missing ones.
                ShouldShowAnyRationale |= shouldShowRationale;
            });

            string rationaleMessage = ShouldShowAnyRationale ? "For at fungere efter hensigten kræver denne app tilladelse til at anvende følgende:" : null;

            bool displayStorageWarning = false;

            if (permissionsNeeded.NotNullAndAny())
            {
                permissionsNeeded.ForEach((x) =>
                {
                    if (x.Item2)
                    {
                        rationaleMessage += $"{Environment.NewLine} - {this.GetPermissionDisplayTitle(x.Item1, out displayStorageWarning)}";
                    }                    
                });

                // Storage permissions get an info dialog before the system prompt, but only once
                // per delegate. The flag read here is set right after the dialog is shown, before
                // the user has answered it.
                if (permissionsNeeded.Exists((y) => (y.Item1 == Android.Manifest.Permission.WriteExternalStorage) || (y.Item1 == Android.Manifest.Permission.ReadExternalStorage)))
                {
                    // The user should be informed before these permissions are requested
                    bool shouldDisplayExternalStoragePermissionImportanceInfo = ((this.Delegate == null) || (this.Delegate.GetDidDisplayExternalStoragePermissionInfo() == false));
                    if (shouldDisplayExternalStoragePermissionImportanceInfo)
                    {
                        // Accepting or dismissing the dialog both go on to the system request,
                        // using the list captured by these lambdas.
                        DialogUtils.ShowConfirmation(activity, "Info", this.Delegate?.GetExternalStoragePermissionImportanceInfo() ?? PermissionHelper.DefaultExternalStoragePermissionImportanceInfo, "Fortsæt",
                                                    acceptAction: (dialog) =>
                                                    {
                                                        this.reqCode = RequestCodes.MultiplePermissions;
                                                        ActivityCompat.RequestPermissions(activity, permissionsNeeded.Select((x) => x.Item1).ToArray(), (int)this.reqCode);
                                                    },
                                                    cancelAction: (dialog) =>
                                                    {
                                                    },
                                                    dismissAction: (dialog) =>
                                                    {
                                                        this.reqCode = RequestCodes.MultiplePermissions;
                                                        ActivityCompat.RequestPermissions(activity, permissionsNeeded.Select((x) => x.Item1).ToArray(), (int)this.reqCode);
                                                    });
                        this.Delegate?.SetDidDisplayExternalStoragePermissionInfo(true);

                        // Returning here stops the request below from firing while the dialog is
                        // open; the dialog callbacks make the request instead.
                        return;
                    }
                }

                // Any other set of missing permissions goes straight to the system prompt under
                // MultiplePermissions, so the result handler sends it to grantResultsAction.
                this.reqCode = RequestCodes.MultiplePermissions;
                ActivityCompat.RequestPermissions(activity, permissionsNeeded.Select((x) => x.Item1).ToArray(), (int)this.reqCode);
            }
            else
            {
                // Nothing was missing, for example when the array is empty. The callback then gets
                // null rather than an array, and the pending state is cleared at once.
                this.grantResultsAction?.Invoke(null);
                this.CleanUp();
            }
        }

        public void Request(Android.App.Activity activity, string permission, string rationaleDialogMessage, RequestCodes requestCode, Action grantedAction, Action deniedAction)
        {
            this.Request(activity, permission, rationaleDialogMessage, "Forespørgsel", requestCode, grantedAction, deniedAction);
        }

        /// <summary>
        /// Handles one permission under the caller's request code. If the permission is already
        /// held, grantedAction runs immediately and nothing is requested. Otherwise the system
        /// prompt is shown, and for external storage the info dialog comes first. Here the dialog
        /// appears on every call, and the delegate's shown flag is neither checked nor set.
        /// </summary>
        public void Request(Android.App.Activity activity, string permission, string rationaleDialogMessage, string rationaleDialogCaption, RequestCodes requestCode, Action grantedAction, Action deniedAction)
        {
            this.grantedAction = grantedAction;
            this.deniedAction = deniedAction;

            // Stored before the check so that HandleOnRequestPermissionsResult can match the
            // coming result to this request.
            this.reqCode = requestCode;

            bool shouldRequestPermissionRationale;
            if (this.HasPermission(activity, permission, out shouldRequestPermissionRationale))
            {
                this.grantedAction?.Invoke();
                this.CleanUp();
            }
            else
            {
                if ((permission == Android.Manifest.Permission.WriteExternalStorage) || (permission == Android.Manifest.Permission.ReadExternalStorage))
                {
                        // The user should be informed before these permissions are requested
                        DialogUtils.ShowConfirmation(activity, "Info", this.Delegate?.GetExternalStoragePermissionImportanceInfo() ?? PermissionHelper.DefaultExternalStoragePermissionImportanceInfo, "Fortsæt",
                                                    acceptAction: (dialog) =>
                                                    {
                                                        this.Request(activity, permission, requestCode);
                                                    },
                                                    cancelAction: (dialog) =>
                                                    {
                                                    },
                                                    dismissAction: (dialog) =>
                                                    {
                                                        this.Request(activity, permission, requestCode);
                                                    });
                }
                else
                {
                    this.Request(activity, permission, requestCode);
                }
            }
        }

        void Request(Android.App.Activity activity, string permission, RequestCodes requestCode)
        {
            // The request code cast to int is what Android hands back to the activity's result
            // callback.
            ActivityCompat.RequestPermissions(activity, new string[] { permission }, (int)requestCode);
        }

        /// <summary>
        /// Results are ignored unless their code matches the pending request and at least one grant
        /// result is present. A result with no grant results therefore leaves the stored callbacks
        /// in place.
        /// </summary>
        public void HandleOnRequestPermissionsResult(Android.App.Activity activity, int requestCode, string[] permissions, Permission[] grantResults)
        {
            RequestCodes requestCodeValue = (RequestCodes)requestCode;
            if ((requestCodeValue == this.reqCode) && (grantResults != null) && (grantResults.Length > 0))
            {
                // A multi-permission code, or more than one result, goes to the array callback. A
                // single result calls grantedAction if granted, otherwise deniedAction.
                if ((this.reqCode == RequestCodes.MultiplePermissions) || (grantResults.Length > 1))
                {
                    // Only one type of permission needs to be handled differently here
                    this.grantResultsAction?.Invoke(grantResults);
                    this.CleanUp();
                }
                else
                {
                    // Only the first result is checked, because this branch is reached with
                    // exactly one result.
                    if (grantResults[0] == Permission.Granted)
                    {
                        this.grantedAction?.Invoke();
                    }
                    else
                    {
                        this.deniedAction?.Invoke();
                    }
                    this.CleanUp();
                }
            }
        }

        /// <summary>
        /// Lets the next base-permission request run instead of returning early.
        /// </summary>
        public void ClearBasePermissions()
        {
            this.basePermissions = null;
        }

        /// <summary>
        /// Drops the callbacks and the code after a result has been delivered, so a later result
        /// with the same code cannot run them again. basePermissions is left as it is.
        /// </summary>
        void CleanUp()
        {
            this.grantedAction = null;
            this.deniedAction = null;
            this.grantResultsAction = null;
            this.reqCode = RequestCodes.Undefined;
        }

        /// <summary>
        /// Before API level 23, permissions are granted at install time, so the check reports true
        /// without asking.
        /// </summary>
        public bool HasPermission(Android.App.Activity activity, string permission)
        {
            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
            {
                return true;
            }

            var res = ContextCompat.CheckSelfPermission(activity, permission);
            var hasPermission = res == Permission.Granted;

            return hasPermission;
        }

        /// <summary>
        /// Below API 23 the rationale flag stays false. Otherwise it comes from ActivityCompat,
        /// which sets it when the user has denied the permission before.
        /// </summary>
        bool HasPermission(Android.App.Activity activity, string permission, out bool shouldShowRequestPermissionRationale)
        {
            shouldShowRequestPermissionRationale = false;

            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
            {
                return true;
            }

            var res = ContextCompat.CheckSelfPermission(activity, permission);
            var hasPermission = res == Permission.Granted;

            shouldShowRequestPermissionRationale = ActivityCompat.ShouldShowRequestPermissionRationale(activity, permission);

            return hasPermission;
        }

        /// <summary>
        /// Both storage permissions set displayStorageWarning and share one label. Both location
        /// permissions share another label. Any other permission gives null.
        /// </summary>
        string GetPermissionDisplayTitle(string manifestPermission, out bool displayStorageWarning)
        {
            displayStorageWarning = false;

            switch (manifestPermission)
            {
                case Android.Manifest.Permission.Camera:
                    return "Kamera";
                case Android.Manifest.Permission.ReadExternalStorage:
                case Android.Manifest.Permission.WriteExternalStorage:
                    displayStorageWarning = true;
                    return "Eksternt lager";
                case Android.Manifest.Permission.AccessFineLocation:
                case Android.Manifest.Permission.AccessCoarseLocation:
                    return "GPS";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Opens the sentence with the app name when Delegate supplies one and with a generic
        /// opening otherwise. Unknown permissions give null.
        /// </summary>
        public string GetPermissionRationale(string manifestPermission)
        {
            var appName = this.Delegate?.GetAppName();
            var appNameCaptionStart = appName != null ? "'" + appName + "' anmoder " : "Der anmodes ";

            switch (manifestPermission)
            {
                case Android.Manifest.Permission.Camera:
                    return $"{appNameCaptionStart}om tilladelse til at anvende enhedens kamera.";
                case Android.Manifest.Permission.ReadExternalStorage:
                case Android.Manifest.Permission.WriteExternalStorage:
                    return $"{appNameCaptionStart}om tilladelse til at anvende enhedens eksterne lager.";
                case Android.Manifest.Permission.AccessFineLocation:
                case Android.Manifest.Permission.AccessCoarseLocation:
                    return $"{appNameCaptionStart}om tilladelse til at anvende enhedens GPS.";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Values are sent to Android as the int request code and cast back in
        /// HandleOnRequestPermissionsResult. Undefined marks that no request is pending.
        /// </summary>
        public enum RequestCodes
        {
            Undefined = 0,
            MultiplePermissions = 1,
            Camera = 2,
            Location = 3,
            ExternalStorage = 4
        }
    }
}
