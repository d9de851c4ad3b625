/*
 * Java.IO file helpers: a depth-first delete, and creation of a named folder under the public
 * Pictures directory. Both rethrow any exception they meet.
 */
using System;
using TalreLio;

using Environment = Android.OS.Environment;

namespace AlreTor.BLL.CurrentPlatform.Utilities
{
    public static class FileUtils
    {
        /// <summary>
        /// Children are deleted before their directory because Delete fails on a non-empty
        /// directory. Delete results are ignored, so true only means no exception occurred; a null
        /// item also returns true.
        /// </summary>
        public static bool DeleteRecursive(Java.IO.File item)
        {
            try
            {
                if (item != null)
                {
                    if (item.IsDirectory)
                    {
                        Java.IO.File[] items = item.ListFiles();

                        // ListFiles returns null when the directory cannot be listed, and then
                        // only the directory itself is tried.
                        if (items != null)
                        {
                            items.ForEach(x =>
                           {
                               DeleteRecursive(x);
                           });
                        }
                    }

                    item.Delete();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static Java.IO.File CreatePicturesDirectory(string dirName)
        {
            try
            {
                var storageDir = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), dirName);

                if (!storageDir.Exists())
                {
                    // Mkdirs also creates missing parent folders. The File is returned whether or
                    // not creation succeeded.
                    storageDir.Mkdirs();
                }

                return storageDir;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
