// Stand-in of Android's Android.Net.Uri: a parsed URI or file path.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string text) => new Uri(text);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme => _text.Contains("://") ? _text.Substring(0, _text.IndexOf("://")) : null;

        /// <summary>
        /// The decoded path: for file:// the file's path, for a plain path the path itself.
        /// </summary>
        public string Path => System.Uri.UnescapeDataString(Scheme == null ? _text : new System.Uri(_text).AbsolutePath);

        public string LastPathSegment => Path.TrimEnd('/').Substring(Path.TrimEnd('/').LastIndexOf('/') + 1);

        public override string ToString() => _text;
    }
}
