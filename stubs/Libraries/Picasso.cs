// Stand-in of Picasso (Square.Picasso): shows an image on an ImageView; Get decodes and resizes a file.
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Square.Picasso
{
    public class Picasso
    {
        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator(uri);
    }

    public class RequestCreator
    {
        private readonly Android.Net.Uri _uri;
        private int _error, _placeholder, _width, _height;
        private bool _centerInside;

        internal RequestCreator(Android.Net.Uri uri) => _uri = uri;

        public RequestCreator Error(int resourceId) { _error = resourceId; return this; }

        public RequestCreator Placeholder(int resourceId) { _placeholder = resourceId; return this; }

        public RequestCreator Resize(int targetWidth, int targetHeight) { _width = targetWidth; _height = targetHeight; return this; }

        public RequestCreator CenterInside() { _centerInside = true; return this; }

        /// <summary>
        /// The file behind the uri, decoded; with Resize scaled to that size, or with CenterInside
        /// to fit inside it keeping its aspect. Throws IOException when it cannot be decoded.
        /// </summary>
        public Bitmap Get()
        {
            var b = BitmapFactory.DecodeFile(_uri?.Path ?? "") ?? throw new System.IO.IOException("Failed to decode " + _uri);
            var scale = Math.Min((double) _width / b.Width, (double) _height / b.Height);
            return _width <= 0 ? b : _centerInside
                ? Bitmap.CreateScaledBitmap(b, (int) Math.Round(b.Width * scale), (int) Math.Round(b.Height * scale), true)
                : Bitmap.CreateScaledBitmap(b, _width, _height, true);
        }

        /// <summary>
        /// No uri: the placeholder drawable (else the error one).
        /// </summary>
        public void Into(ImageView view)
        {
            if (_uri != null) view.SetImageURI(_uri);
            else if ((_error | _placeholder) != 0) view.SetImageResource(_placeholder != 0 ? _placeholder : _error);
        }
    }
}
