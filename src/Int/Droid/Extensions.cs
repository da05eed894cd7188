using Android.Graphics;
using Android.Widget;

namespace Int.Droid.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Sets a font shipped in the app's Assets/fonts.
        /// </summary>
        public static void SetFont(this TextView view, string font) =>
            view.Typeface = Typeface.CreateFromAsset(view.Context.Assets, "fonts/" + font);
    }
}
