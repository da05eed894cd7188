// Stand-in of Xamarin's Java.* bindings: the base object, files and the interop attributes.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public string Path => AbsolutePath;

        public bool Exists() => System.IO.File.Exists(AbsolutePath);
    }
}
