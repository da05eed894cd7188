// Stand-in of Xamarin's Java.* bindings and Android.Runtime: the base object, files, exceptions and the interop attributes.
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

        protected virtual void Dispose(bool disposing) { }
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => AbsolutePath = System.IO.Path.GetFullPath(path);
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public bool Exists() => System.IO.File.Exists(AbsolutePath);
    }

    public class FileNotFoundException : System.IO.IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Interop
{
    /// <summary>Marks a method that Java calls by name; here only a marker.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}
