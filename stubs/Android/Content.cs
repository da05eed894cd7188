// Stand-in of Android's Context, Intent, PM enums, media store, permission names and IAttributeSet.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public Resources Resources => Resources.Instance;
        public AssetManager Assets => AssetManager.Instance;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        /// <summary>
        /// Only the layout inflater name is known, and any other name gives null, whereas Android
        /// returns the named system service.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? new LayoutInflater(this) : null;

        public void StartActivity(Intent intent) => Am.Start(intent); // queued on the main thread
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public Permission CheckSelfPermission(string permission) => Am.Check(permission);
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000 }

    public class Intent : Java.Lang.Object
    {
        internal readonly Type Component;
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        public Intent(Context packageContext, Type type) => Component = type;
        public ActivityFlags Flags { get; set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        private Intent Put(string name, object value) { _extras[name] = value; return this; }

        private T Get<T>(string name, T fallback) => _extras.TryGetValue(name, out var v) && v is T t ? t : fallback;
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public int GetIntExtra(string name, int defaultValue) => Get(name, defaultValue);
        public string GetStringExtra(string name) => Get<string>(name, null);
        public bool GetBooleanExtra(string name, bool defaultValue) => Get(name, defaultValue);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    /// <summary>No content provider here: queries find nothing (null).</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    /// <summary>
    /// Only three orientations exist here, whereas Android defines more, such as sensor and reverse
    /// ones.
    /// </summary>
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, ScreenSize = 0x400 }
}

namespace Android.Util
{
    public interface IAttributeSet { string GetAttributeValue(string namespaceUri, string name); }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
                public static Android.Net.Uri InternalContentUri { get; } = Android.Net.Uri.Parse("content://media/internal/images/media");

                public static class InterfaceConsts { public const string Data = "_data"; }
            }
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
