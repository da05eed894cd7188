// Stand-in of Android's Typeface (fonts from the app's Assets) and Android.Text.Method's password masking.
using Android.Content.Res;

namespace Android.Graphics
{
    public class Typeface : Java.Lang.Object
    {
        private Typeface() { }

        /// <summary>Assets/PATH must exist (case-sensitive), else Java.IO.FileNotFoundException.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            mgr.Open(path).Dispose();
            return new Typeface();
        }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod { }

    /// <summary>The screen shows such a field's text as dots.</summary>
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { }
}
