// Stands in for the Android API (Java.IO): a File is a path on the host's file system.
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string pathname) { path = pathname; }
        public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }

        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public bool IsDirectory => Directory.Exists(path);

        public File ParentFile
        {
            get
            {
                var parent = System.IO.Path.GetDirectoryName(path);
                return string.IsNullOrEmpty(parent) ? null : new File(parent);
            }
        }

        public bool Exists() => System.IO.File.Exists(path) || Directory.Exists(path);

        public bool Delete()
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path);
                else if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                else
                    return false;
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public File[] ListFiles() => Directory.Exists(path)
            ? System.Array.ConvertAll(Directory.GetFileSystemEntries(path), p => new File(p))
            : null;

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(path);
            return true;
        }

        public override string ToString() => path;
    }
}
