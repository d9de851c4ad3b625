namespace AlreTor.BLL.CurrentPlatform.Delegates
{
    /// <summary>
    /// Permission helper delegate. Base class to be overridden in Xamarin.Android prior to any permission checks or requests.
    /// </summary>
    public class PermissionHelperDelegate
    {
        /// <summary>
        /// Defaults are: the info counts as already shown, the setter keeps nothing, and the app
        /// name and importance text are null. Subclasses supply real values.
        /// </summary>
        public virtual bool GetDidDisplayExternalStoragePermissionInfo()
        {
            return true;
        }

        public virtual void SetDidDisplayExternalStoragePermissionInfo(bool did)
        {
        }

        public virtual string GetAppName()
        {
            return null;
        }

        public virtual string GetExternalStoragePermissionImportanceInfo()
        {
            return null;
        }
    }
}
