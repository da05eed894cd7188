// Stand-in of Glide (Com.Bumptech.Glide): shows an image URL, or its placeholder, on an ImageView.
using Android.Content;
using Android.Widget;

namespace Com.Bumptech.Glide
{
    public class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager
    {
        public RequestBuilder Load(string url) => new RequestBuilder(url);
    }

    public class RequestBuilder
    {
        private readonly string _url;
        private int _error, _placeholder;

        internal RequestBuilder(string url) => _url = url;

        public RequestBuilder Error(int resourceId) { _error = resourceId; return this; }

        public RequestBuilder Placeholder(int resourceId) { _placeholder = resourceId; return this; }

        /// <summary>
        /// No URL: the error drawable (else the placeholder).
        /// </summary>
        public void Into(ImageView view)
        {
            if (!string.IsNullOrEmpty(_url)) view.SetImageURI(Android.Net.Uri.Parse(_url));
            else if ((_error | _placeholder) != 0) view.SetImageResource(_error != 0 ? _error : _placeholder);
        }
    }
}
